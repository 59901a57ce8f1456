// Stand-in for the game engine's scripting API (UnityEngine): Resources, assets read by name from the host's resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets by name from Host.ResourcesFolder: "&lt;folder&gt;/&lt;name&gt;.&lt;ext&gt;", where .txt, .bytes, .xml,
	/// .json and .csv files give a TextAsset and .png, .jpg and .jpeg files a blank Texture2D of the image's size.
	/// Nothing else is made: a name with no such file, or whose asset is not of the asked type, gives null.
	/// A loaded asset is kept, so loading it again gives the same object until it is unloaded.
	/// </summary>
	public static class Resources
	{
		private static readonly string[] s_textExtensions = { ".txt", ".bytes", ".xml", ".json", ".csv" };
		private static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg" };

		private static Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		#region Loading

		/// <summary>The asset at the path (relative to the resources folder, without extension) of the type, or null.</summary>
		public static Object Load(string p_path, Type p_systemTypeInstance)
		{
			foreach (string l_file in CandidateFiles(p_path))
			{
				Object l_asset = LoadFile(l_file, Path.GetFileName(p_path));
				if (l_asset != null && p_systemTypeInstance.IsInstanceOfType(l_asset))
				{
					return l_asset;
				}
			}
			return null;
		}

		public static T Load<T>(string p_path) where T : Object
		{
			return (T)Load(p_path, typeof(T));
		}

		private static IEnumerable<string> CandidateFiles(string p_path)
		{
			string l_base = Path.Combine(Host.ResourcesFolder, p_path);
			foreach (string l_extension in s_textExtensions)
			{
				yield return l_base + l_extension;
			}
			foreach (string l_extension in s_imageExtensions)
			{
				yield return l_base + l_extension;
			}
		}

		private static Object LoadFile(string p_file, string p_name)
		{
			Object l_asset;
			if (s_loaded.TryGetValue(p_file, out l_asset) && l_asset != null)
			{
				return l_asset;
			}
			if (!File.Exists(p_file))
			{
				return null;
			}
			byte[] l_bytes = File.ReadAllBytes(p_file);
			if (Array.IndexOf(s_imageExtensions, Path.GetExtension(p_file).ToLowerInvariant()) >= 0)
			{
				l_asset = Texture2D.FromImageBytes(l_bytes);
				l_asset.name = p_name;
			}
			else
			{
				l_asset = new TextAsset(p_name, l_bytes);
			}
			s_loaded[p_file] = l_asset;
			return l_asset;
		}

		#endregion

		#region Unloading and finding

		/// <summary>Forgets the loaded asset (a later Load reads its file anew).</summary>
		public static void UnloadAsset(Object p_assetToUnload)
		{
			foreach (KeyValuePair<string, Object> l_entry in s_loaded)
			{
				if (ReferenceEquals(l_entry.Value, p_assetToUnload))
				{
					s_loaded.Remove(l_entry.Key);
					return;
				}
			}
		}

		/// <summary>Forgets all loaded assets (a later Load reads the files anew).</summary>
		public static void UnloadUnusedAssets()
		{
			s_loaded.Clear();
		}

		/// <summary>All live objects of the type (Object.FindObjectsOfType).</summary>
		public static Object[] FindObjectsOfTypeAll(Type p_type)
		{
			return Object.FindObjectsOfType(p_type);
		}

		#endregion
	}
}
