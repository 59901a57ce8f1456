using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//Provides the means to load asynchronously AssetBundles from the server, and have them cached in the local cache
//on the device as well. This reduces loading times, and also allows us to not restart editions of the game when
//a new asset needed to be pushed, we just load it from the server when loading the game the first time.
namespace Branevia.Asset.Utils {

	/// <summary>
	/// Loads asset bundles through Unity's versioned cache, one bundle at a time per queue number,
	/// and keeps the loaded bundles by name until they are unloaded.
	/// </summary>
	public class CacheLayer : SingletonBehaviour<CacheLayer>
	{
		public interface IPathProvider {
			string GetBasePath();
		}

		public delegate void AssetBundleLoadedDelegate(string p_name, AssetBundle p_bundle);
		public delegate void VersioningLoadedDelegate();
		
		public const int NumberOfLoadQueues = 10;
		public const string AssetVersioningName = "version.txt";
		private IPathProvider m_pathProvider;
		
		public class BundleLoadQueue
		{
			public bool IsLoading;
			public List<AssetBundleToCache> LoadingQueue;
			
			public BundleLoadQueue()
			{
				LoadingQueue = new List<AssetBundleToCache>();
			}
		}
		private BundleLoadQueue[] m_LoadQueues;
		public AssetVersioning AssetVersioning;
		private bool m_LoadingAssetVersioning = false;
		private event VersioningLoadedDelegate m_onVersioningLoaded;
		
		public class AssetBundleToCache
		{
			public string AssetName;
			public int QueueNumber;
			
			public event AssetBundleLoadedDelegate Delegate;
			public bool FinishedLoading(string p_name, AssetBundle p_bundle)
			{
				if(Delegate != null)
				{
					Delegate(p_name, p_bundle);
					Delegate = null;
					return true;
				}

				return false;
			}
			public void ClearDelegate()
			{
				Delegate = null;
			}
		}
		
		//Here the localobj container for the loaded objects which will be loaded from the cache hash
		private Dictionary<string, AssetBundle> m_LoadedBundles;
		
		private string m_source
		{
			get
			{
				if (m_pathProvider == null)
				{
					Debug.LogError("[CacheLayer] Trying to get bundle base path but no path provider was set!");
					return null;
				}
				return m_pathProvider.GetBasePath();
			}
		}

		public void SetPathProvider(IPathProvider p_pathProvider)
		{
			m_pathProvider = p_pathProvider;
		}
		
		void Awake ()
		{
			DontDestroyOnLoad(gameObject);
			
			m_LoadedBundles = new Dictionary<string, AssetBundle>();
		}
		
		public bool IsBundleCachedAlready(string p_name)
		{
			return Caching.IsVersionCached( m_source + p_name + ".unity3d", AssetVersioning.RetrieveVersion(p_name) );
		}
		
		public bool IsBundleLoadedOrBeingLoadedAlready(string p_name)
		{
			if(m_LoadedBundles.ContainsKey(p_name))
			{
				return true;
			}
			
			return false;
		}

		public void UnloadBundle (string p_name, bool p_willNeverUseThisBundleAgain)
		{
			if (m_LoadedBundles.ContainsKey(p_name))
			{
				m_LoadedBundles[p_name].Unload (p_willNeverUseThisBundleAgain);
				m_LoadedBundles.Remove(p_name);
			}
		}

		public void ClearBundles()
		{
			foreach(KeyValuePair<string, AssetBundle> bundlePair in m_LoadedBundles)
			{
				bundlePair.Value.Unload (true);
			}
			m_LoadedBundles.Clear();
			// Queue array length must match the bound checked in LoadBundle.
			m_LoadQueues = new BundleLoadQueue[NumberOfLoadQueues * 2];
		}

		public void LoadVersioning(VersioningLoadedDelegate p_delegate = null)
		{
			//if we already have a  version we don't need to load it again
			if(AssetVersioning != null)
			{
				//invoke the delegate regardless
				if(p_delegate != null)
				{
					p_delegate();
				}
				return;
			}
			
			if(p_delegate != null)
			{
				m_onVersioningLoaded += p_delegate;
			}
			
			if (!m_LoadingAssetVersioning)
			{
				StartCoroutine(LoadVersioningRoutine());
			}
		}
		
		IEnumerator LoadVersioningRoutine()
		{
			m_LoadingAssetVersioning = true;
			
			WWW www = new WWW(m_source + AssetVersioningName);
			
			yield return www;
			
			AssetVersioning = new AssetVersioning(new StreamReader(new MemoryStream(www.bytes)));
			
			m_LoadingAssetVersioning = false;
			
			// Requests queued before the version table arrived were only stored; they are started
			// here.
			if(m_LoadQueues != null)
			{
				for(var i = 0; i < m_LoadQueues.Length; i++)
				{
					var queue = m_LoadQueues[i];
					if(queue != null)
					{
						Load(i);
					}						
				}
			}

			if(m_onVersioningLoaded != null)
			{
				// The event is copied and cleared before invoking, so a callback that calls
				// LoadVersioning again is neither lost nor run twice.
				VersioningLoadedDelegate onVersioningLoaded = m_onVersioningLoaded;
				m_onVersioningLoaded = null;
				onVersioningLoaded();
			}
		}
		
		//this method will asynchronously load the loaded asset from the service as well
		public void LoadBundle(string p_name, int p_queueNumber, AssetBundleLoadedDelegate p_delegate)
		{
			if(p_queueNumber >= CacheLayer.NumberOfLoadQueues*2)
			{
				return;
			}
		
			if(m_LoadedBundles.ContainsKey(p_name))
			{
				//it seems that at some point we're actually getting loaded bundles which don't exist anymore
				if(m_LoadedBundles[p_name] != null)
				{
					if(p_delegate != null)
					{
						p_delegate(p_name, m_LoadedBundles[p_name]);
					}
					
					return;
				}
				
				m_LoadedBundles.Remove(p_name);
			}
			
			if(m_LoadQueues == null)
			{
				m_LoadQueues = new BundleLoadQueue[NumberOfLoadQueues*2];
			}

			if(m_LoadQueues[p_queueNumber] == null)
			{
				m_LoadQueues[p_queueNumber] = new BundleLoadQueue();
			}
			
			// Loading needs version numbers, so the first request also triggers the version table
			// download and waits in its queue.
			if((AssetVersioning == null) && !m_LoadingAssetVersioning)
			{
				LoadVersioning(null);
			}
			
			AssetBundleToCache newBundleToCache = new AssetBundleToCache();
			newBundleToCache.AssetName = p_name ;
			newBundleToCache.Delegate += p_delegate;
			newBundleToCache.QueueNumber = p_queueNumber ;
			
			m_LoadQueues[p_queueNumber].LoadingQueue.Add(newBundleToCache);
			
			//if is not already loading an asset then let's start the loading process
			if(AssetVersioning != null && !m_LoadQueues[p_queueNumber].IsLoading)
			{
				Load(p_queueNumber);
			}
		}
		
		/// <summary>
		/// If no callback handled the bundle it is unloaded and removed again; that queue is
		/// advanced either way.
		/// </summary>
		public void BundleLoadedByWWW(string p_name, AssetBundle p_bundle, AssetBundleToCache p_bundleToCache)
		{
			if(!m_LoadedBundles.ContainsKey(p_name))
			{
				m_LoadedBundles.Add(p_name, p_bundle);
				if(p_bundleToCache.FinishedLoading(p_bundleToCache.AssetName, p_bundle))
				{
					LoadNext(p_bundleToCache.QueueNumber);
				}
				else
				{
					// remove from the list so the pre-cacher can work properly
					m_LoadedBundles.Remove(p_name);
					if(p_bundle != null)
					{
						p_bundle.Unload(true);
					}
					LoadNext(p_bundleToCache.QueueNumber);
				}
			}
			else
			{
				p_bundleToCache.FinishedLoading(p_bundleToCache.AssetName, m_LoadedBundles[p_name]);
				LoadNext(p_bundleToCache.QueueNumber);
			}
		}
		
		/// <summary>
		/// Precondition: the queue at this index exists. IsLoading stays true until LoadNext finds
		/// the queue empty.
		/// </summary>
		private void Load(int p_queueNumber)
		{
			//we already finished loading all assets to load!
			if(m_LoadQueues[p_queueNumber].LoadingQueue.Count <= 0)
			{
				return;
			}
			
			//tell the load queue that were actually loading props, so whoever calls this tracks that flag and not fire unneeded load calls
			m_LoadQueues[p_queueNumber].IsLoading = true;
			AssetBundleToCache currentAsset = m_LoadQueues[p_queueNumber].LoadingQueue[0];
			m_LoadQueues[p_queueNumber].LoadingQueue.RemoveAt(0);
			
			if(m_LoadedBundles.ContainsKey(currentAsset.AssetName))
			{
				currentAsset.FinishedLoading(currentAsset.AssetName, m_LoadedBundles[currentAsset.AssetName]);
				LoadNext(currentAsset.QueueNumber);
				return;
			}
			
			GameObject www = new GameObject("loaderMonoBehavior_queue_" + p_queueNumber + "_asset_" + currentAsset.AssetName);
			
			WWWBundleLoader loader = www.AddComponent<WWWBundleLoader>();
			WWW wwwPointerToAsset = null;
			
			int version = AssetVersioning != null ? AssetVersioning.RetrieveVersion(currentAsset.AssetName) : 0;
            // While the version table is still downloading, the bundle is fetched directly and
            // bypasses the version cache.
            if(m_LoadingAssetVersioning)
			{
				wwwPointerToAsset = new WWW(m_source + currentAsset.AssetName + ".unity3d") ;
			}
			else
			{
				wwwPointerToAsset = WWW.LoadFromCacheOrDownload (m_source + currentAsset.AssetName + ".unity3d", version);
			}
			
			loader.StartLoading(wwwPointerToAsset , currentAsset, p_queueNumber) ;
		}
		
		private void LoadNext(int p_queueNumber)
		{
			if(m_LoadQueues[p_queueNumber] == null)
			{
				return;
			}
			
			//if the loading queue is null
			if(m_LoadQueues[p_queueNumber].LoadingQueue == null)
			{
				return;
			}
			
			if(m_LoadQueues[p_queueNumber].LoadingQueue.Count <= 0)
			{
				m_LoadQueues[p_queueNumber].IsLoading = false;
			}
			else
			{
				Load(p_queueNumber);
			}
		}
	}
}
