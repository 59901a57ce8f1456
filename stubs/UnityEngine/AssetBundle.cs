// Stand-in for the game engine's scripting API (UnityEngine): AssetBundle and AssetBundleRequest over a downloaded file.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A downloaded bundle file. The stand-in reads no engine objects out of the file: a bundle named after the MD5 of
	/// an asset name the host registered (Host.RegisterPrefab), as the game's bundle files are named, holds that prefab,
	/// made by its builder when first asked for; any other bundle's one asset is a TextAsset of the file's bytes, named
	/// after the file (without its extension).
	/// </summary>
	public class AssetBundle : Object
	{
		/// <summary>The builders of the registered prefabs, by the MD5 (lower-case hex) of their asset name.</summary>
		private static readonly Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();

		private byte[] m_bytes;
		private Object m_mainAsset;

		internal AssetBundle(string p_name, byte[] p_bytes)
		{
			name = p_name;
			m_bytes = p_bytes;
		}

		/// <summary>Makes the bundle of that asset name hold the prefab the builder makes.</summary>
		internal static void Register(string p_assetName, Func<GameObject> p_builder)
		{
			StringBuilder l_hash = new StringBuilder();
			foreach (byte l_byte in MD5.HashData(Encoding.ASCII.GetBytes(p_assetName)))
			{
				l_hash.Append(l_byte.ToString("x2"));
			}
			s_prefabs[l_hash.ToString()] = p_builder;
		}

		internal static void ResetForHost()
		{
			s_prefabs.Clear();
		}

		/// <summary>The bundle's main asset: its registered prefab, else a TextAsset of the file's bytes.</summary>
		public Object mainAsset
		{
			get
			{
				if (m_mainAsset == null)
				{
					Func<GameObject> l_builder;
					m_mainAsset = s_prefabs.TryGetValue(name, out l_builder) ? (Object)l_builder() : new TextAsset(name, m_bytes);
				}
				return m_mainAsset;
			}
		}

		/// <summary>All assets of the bundle (its main asset).</summary>
		public Object[] LoadAll()
		{
			return new Object[] { mainAsset };
		}

		/// <summary>Loads the named asset of the type; done at once, its asset null where the bundle holds no such asset.</summary>
		public AssetBundleRequest LoadAsync(string p_name, Type p_type)
		{
			Object l_asset = mainAsset;
			if (p_name != l_asset.name || !p_type.IsInstanceOfType(l_asset))
			{
				l_asset = null;
			}
			return new AssetBundleRequest(l_asset);
		}

		/// <summary>Frees the bundle (it then counts as null); with p_unloadAllLoadedObjects the assets loaded from it are destroyed too.</summary>
		public void Unload(bool p_unloadAllLoadedObjects)
		{
			if (p_unloadAllLoadedObjects && m_mainAsset != null)
			{
				DestroyImmediate(m_mainAsset);
			}
			m_mainAsset = null;
			m_bytes = null;
			DestroyNow();
		}
	}

	/// <summary>The result of AssetBundle.LoadAsync (the stand-in loads at once, so it is done when made).</summary>
	public class AssetBundleRequest : AsyncOperation
	{
		private Object m_asset;

		internal AssetBundleRequest(Object p_asset)
		{
			m_asset = p_asset;
			m_isDone = true;
		}

		/// <summary>The loaded asset, null when the bundle held none of that name and type.</summary>
		public Object asset
		{
			get { return m_asset; }
		}
	}
}
