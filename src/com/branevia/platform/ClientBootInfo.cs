using Electrotank.Electroserver5.Api;

namespace com.branevia.platform
{
	/// <summary>
	/// Boot performance figures sent with the login request: seconds from start to the menu, the page's
	/// load time (-1 when unknown) and the peak managed memory in bytes, each under a one-letter key.
	/// </summary>
	public class ClientBootInfo
	{
		private const string BOOT_TIME = "a";
		private const string PAGE_TIME = "b";
		private const string BOOT_MEMORY_BYTES_MAX = "c";

		public int BootTime { get; set; }
		public int PageTime { get; set; }
		public int BootMemoryBytesMax { get; set; }

		public EsObject ToEsObject()
		{
			EsObject data = new EsObject();
			data.setInteger(BOOT_TIME, BootTime);
			data.setInteger(PAGE_TIME, PageTime);
			data.setInteger(BOOT_MEMORY_BYTES_MAX, BootMemoryBytesMax);
			return data;
		}
	}
}
