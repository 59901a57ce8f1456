using System.Collections.Generic;
using Branevia.Asset.Utils;
using Ballistic.Asset.Utils;
using UnityEngine;

/// <summary>
/// Pre-caches every uncached bundle from the version list one at a time, highest priority first, so
/// later real loads hit the local cache.
/// </summary>
public class AssetPreLoader : MonoBehaviour
{	
	//this could be put somewhere in the config for this platform/app
	//all these maps will be loaded from the cache queue, everything else is passed to the weapon queue for now
	public static List<string> MapsToLoad = new List<string>() { "hollow", "corporate_park", "sunnsquare", "museum", "wonderdome" };
	
	private bool m_FirstLoad = true;

	private List<AssetVersioningData> m_AssetsToPreCache;
	
	public static bool StopPreCaching = false;
	
	public string DebugLoad = "" ;

	void Awake()
	{
		m_AssetsToPreCache = new List<AssetVersioningData>();
		m_FirstLoad = true;
	}

	void OnLevelWasLoaded(int p_level)
	{
		if(Application.loadedLevelName == "menu")
		{
		}
	}

	private void StartLoadingProccess()
	{
		if(!string.IsNullOrEmpty(DebugLoad))
		{
			SingletonBehaviour<CacheLayer>.Instance.LoadBundle(DebugLoad, 0, DebugAssetWasLoaded);
		}
		else
		{
			//load version information and start pre-loading from it.
			SingletonBehaviour<CacheLayer>.Instance.LoadVersioning(VersioningAssetWasLoaded);
		}
	}

	private void DebugAssetWasLoaded(string p_name, AssetBundle p_bundle)
	{
		GameObject go = Instantiate(p_bundle.mainAsset) as GameObject;
	}

	/// <summary>
	/// Also runs every time the version data is reloaded; the list is built on the first call only,
	/// later calls just resume from the remaining entries.
	/// </summary>
	private void VersioningAssetWasLoaded()
	{
		AssetVersioning versioning = SingletonBehaviour<CacheLayer>.Instance.AssetVersioning;

		if (m_FirstLoad)	// only once
		{
			// fill in assets to preload (must do it only once - in case the load exited prematurely (due to menu interaction).
			m_AssetsToPreCache.Clear();

			// sort assets to load first the high priority ones - order is ascending (higher priority == more priority to be loaded - the opposite of CompareTo())
			versioning.Bundles.Sort(delegate(AssetVersioningData a, AssetVersioningData b) {
				 return b.Priority.CompareTo(a.Priority);
			});
			
			foreach (AssetVersioningData bundle in versioning.Bundles)
			{
				if (SingletonBehaviour<CacheLayer>.Instance.IsBundleCachedAlready(Ballistic.Asset.Utils.AssetLoader.GetInnerPathToAsset(bundle.AssetName)) == false)
				{
					m_AssetsToPreCache.Add(bundle);
				}
			}

			// only do this once
			m_FirstLoad = false;
		}

		if (m_AssetsToPreCache.Count > 0)
		{
			int levelToLoadIn = MapsToLoad.Contains(m_AssetsToPreCache[0].AssetName) ? 2 : 1;
			SingletonBehaviour<CacheLayer>.Instance.LoadBundle(Ballistic.Asset.Utils.AssetLoader.GetInnerPathToAsset(m_AssetsToPreCache[0].AssetName), levelToLoadIn, AssetLoaded);
			m_AssetsToPreCache.RemoveAt (0);
		}
	}

	private int m_NumberOfAssetsAlreadyCached;
	/// <summary>
	/// Each pre-cached bundle is unloaded right away; only the on-disk cache entry is wanted.
	/// </summary>
	private void AssetLoaded( string p_name, AssetBundle p_bundle )
	{
		m_NumberOfAssetsAlreadyCached++;
		SingletonBehaviour<CacheLayer>.Instance.UnloadBundle(p_name, true);

		if (m_AssetsToPreCache.Count > 0)
		{
			// Stopping leaves the remaining entries in the list, so a later
			// VersioningAssetWasLoaded call resumes from them.
			if (StopPreCaching)
			{
				return;
			}

			int levelToLoadIn = MapsToLoad.Contains(m_AssetsToPreCache[0].AssetName) ? 2 : 1;
			SingletonBehaviour<CacheLayer>.Instance.LoadBundle(Ballistic.Asset.Utils.AssetLoader.GetInnerPathToAsset(m_AssetsToPreCache[0].AssetName), levelToLoadIn, AssetLoaded);
			m_AssetsToPreCache.RemoveAt (0);
		}
	}
}
