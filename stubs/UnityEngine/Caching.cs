// Stand-in for the game engine's scripting API (UnityEngine): Caching, the versioned download cache of WWW.LoadFromCacheOrDownload.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The versioned cache that WWW.LoadFromCacheOrDownload fills (in memory, per URL and version). The stand-in
	/// holds no caching licence, so Authorize always refuses.
	/// </summary>
	public static class Caching
	{
		private static Dictionary<string, byte[]> s_entries = new Dictionary<string, byte[]>();

		/// <summary>Whether LoadFromCacheOrDownload has fetched this URL at this version.</summary>
		public static bool IsVersionCached(string p_url, int p_version)
		{
			return s_entries.ContainsKey(Key(p_url, p_version));
		}

		/// <summary>Asks for a licensed larger cache; the stand-in holds no licence and always answers false.</summary>
		public static bool Authorize(string p_name, string p_domain, long p_size, string p_signature)
		{
			return false;
		}

		#region Stand-in internals

		internal static bool TryGet(string p_url, int p_version, out byte[] p_bytes)
		{
			return s_entries.TryGetValue(Key(p_url, p_version), out p_bytes);
		}

		internal static void Store(string p_url, int p_version, byte[] p_bytes)
		{
			s_entries[Key(p_url, p_version)] = p_bytes;
		}

		/// <summary>Empties the cache (Host.Reset).</summary>
		internal static void ResetForHost()
		{
			s_entries.Clear();
		}

		private static string Key(string p_url, int p_version)
		{
			return p_version + "\n" + p_url;
		}

		#endregion
	}
}
