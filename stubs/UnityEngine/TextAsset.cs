// Stand-in for the game engine's scripting API (UnityEngine): TextAsset, the contents of a text or binary file.
using System.Text;

namespace UnityEngine
{
	/// <summary>A file's contents as an asset: its bytes, and its text read as UTF-8.</summary>
	public class TextAsset : Object
	{
		private byte[] m_bytes;

		internal TextAsset(string p_name, byte[] p_bytes)
		{
			name = p_name;
			m_bytes = p_bytes;
		}

		/// <summary>The bytes decoded as UTF-8 (a leading byte order mark is skipped).</summary>
		public string text
		{
			get { return DecodeText(m_bytes); }
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		/// <summary>UTF-8 text of the bytes, without a leading byte order mark ("" for none).</summary>
		internal static string DecodeText(byte[] p_bytes)
		{
			if (p_bytes == null)
			{
				return "";
			}
			int l_start = p_bytes.Length >= 3 && p_bytes[0] == 0xEF && p_bytes[1] == 0xBB && p_bytes[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(p_bytes, l_start, p_bytes.Length - l_start);
		}
	}
}
