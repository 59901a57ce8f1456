using System;
using System.Collections.Generic;
using Branevia.Asset.Utils;
using UnityEngine;

namespace Ballistic.Asset.Utils
{
	/// <summary>
	/// Singleton front end over CacheLayer that turns asset names into hashed bundle paths, loads
	/// the prefab out of the bundle and keeps one inactive instance per asset name under a shared
	/// container.
	/// </summary>
	public class AssetLoader : SingletonBehaviour<AssetLoader>
	{
		/// <summary>
		/// Queue numbers index CacheLayer load queues, so each asset type is loaded serially within
		/// its own queue and types proceed in parallel; values must stay below
		/// CacheLayer.NumberOfLoadQueues * 2 or LoadBundle silently drops the request.
		/// </summary>
		public const int WeaponLoadQueue = 1;
		public const int MapLoadQueue = 2;
		public const int SoldierLoadQueue = 3;
		public const int PerkLoadQueue = 4;
		public const int CosmeticLoadQueue = 5;
		
		public delegate void AssetLoadedDelegate(UnityEngine.Object p_gameObject);
		public delegate void MapLoadedDelegate(string p_sceneName); 
		
		private Dictionary<string,GameObject> m_LoadedGameObjects;
		private Dictionary<string, AssetWaitingToBeLoaded> m_AssetsWaitingToBeLoaded; 		
		private Dictionary<string,MapWaitingToBeLoaded> m_MapsWaitingToBeLoaded;
		
		private GameObject m_LoadedAssetsCoinatiner;

		/// <summary>
		/// Bundles are stored under the MD5 of the name, split into a two-character folder: a hash
		/// "ab12…" becomes "ab/ab12…". Callers must pass the same name form used at build time,
		/// including any "_prefab" suffix.
		/// </summary>
		public static string GetInnerPathToAsset(string p_assetName)
		{
			string path = Crypto.ComputeMD5Hash(p_assetName);
			return path.Substring(0, 2) + "/" + path;
		}

		//should be called by each entry point in the class
		private void Initialize()
		{
			if(m_LoadedAssetsCoinatiner == null)
			{
				m_LoadedAssetsCoinatiner = new GameObject("LoadedAssets");
			}

			if(m_LoadedGameObjects == null)
			{
				m_LoadedGameObjects = new Dictionary<string, GameObject>();
			}

			if(m_AssetsWaitingToBeLoaded == null)
			{
				m_AssetsWaitingToBeLoaded = new Dictionary<string, AssetWaitingToBeLoaded>();                
			}

			if(m_MapsWaitingToBeLoaded == null)
			{
				m_MapsWaitingToBeLoaded = new Dictionary<string, MapWaitingToBeLoaded>();
			}
		}

		void Awake ()
		{
			// CacheLayer cannot build any bundle URL until a path provider is set, so this has to
			// run before the first load request.
			SingletonBehaviour<CacheLayer>.Instance.SetPathProvider(new BallisticPathProvider());
		}

		/// <summary>
		/// Destroying the container also destroys every cached instance parented under it; the next
		/// Initialize creates a fresh container.
		/// </summary>
		public void ClearAssetLoader()
		{
			if(m_LoadedAssetsCoinatiner != null)
			{
				GameObject.Destroy(m_LoadedAssetsCoinatiner);
			}

			if(m_AssetsWaitingToBeLoaded != null)
			{
				m_AssetsWaitingToBeLoaded.Clear();
			}

			if(m_LoadedGameObjects != null)
			{
				m_LoadedGameObjects.Clear();
			}

			if(m_MapsWaitingToBeLoaded != null)
			{
				m_MapsWaitingToBeLoaded.Clear();
			}
		}

		/// <summary>
		/// Requests the bundle of the given map from the cache layer.
		/// </summary>
		/// <param name="p_name">The scene name of the map you wish to load.</param>
		/// <param name="p_delegate">The callback for when the load is finished.</param>
		public void LoadMap( string p_name, MapLoadedDelegate p_delegate )
		{
			Initialize();

			MapWaitingToBeLoaded mapToLoad = new MapWaitingToBeLoaded();
			mapToLoad.RequestedName = p_name;
			mapToLoad.HashName = GetInnerPathToAsset(p_name);
			mapToLoad.Delegate += p_delegate;

			// Dictionary.Add throws if the same map is requested again before the previous request
			// finishes, because the hash key is still present.
			m_MapsWaitingToBeLoaded.Add(mapToLoad.HashName, mapToLoad);
			LoadAssetFromCacheLayer(mapToLoad.HashName, MapLoadQueue, MapBundleWasCachedByCacheLayer);
		}

		public void LoadSharedBundle(CacheLayer.AssetBundleLoadedDelegate p_delegate)
		{
			SingletonBehaviour<CacheLayer>.Instance.LoadBundle(GetInnerPathToAsset("Shared_prefab"), 0, p_delegate);
		}

		/// <summary>
		/// Cache keys here are the plain name, while waiting requests are keyed by the hash of name
		/// + "_prefab"; both must stay consistent with AssetWasLoadedAsyncFromBundle.
		/// </summary>
		public void LoadAsset( string p_name, AssetType p_type, AssetLoadedDelegate p_delegate = null)
		{
			Initialize();

			if(m_LoadedGameObjects.ContainsKey(p_name))
			{
				// A destroyed Unity object compares equal to null, so a stale entry is dropped and
				// the asset is reloaded.
				if(m_LoadedGameObjects[p_name] != null)
				{
					if(p_delegate != null)
					{
						p_delegate(m_LoadedGameObjects[p_name]);
					}

					return;
				}

				m_LoadedGameObjects.Remove(p_name);
			}

			p_name += "_prefab";
			
			string hash = GetInnerPathToAsset(p_name);

			// A second request for an asset already in flight only adds its callback; it starts no
			// second bundle load.
			if(m_AssetsWaitingToBeLoaded.ContainsKey(hash))
			{
				m_AssetsWaitingToBeLoaded[hash].Delegate += p_delegate;
				return;
			}

			//if we're not already loading this asset then create a waiting to be loaded object with the too and wait for the load
			AssetWaitingToBeLoaded assetToLoad = new AssetWaitingToBeLoaded();
			assetToLoad.RequestedName = p_name;
			assetToLoad.HashName = hash;
			assetToLoad.Delegate += p_delegate;

			m_AssetsWaitingToBeLoaded.Add(assetToLoad.HashName, assetToLoad);
			// AssetType values not listed here stay in the waiting table without any load being
			// started.
			switch (p_type)
			{
				case AssetType.WEAPON:
					LoadAssetFromCacheLayer(hash, WeaponLoadQueue, AssetBundleWasCachedByCacheLayer);
					break;
				case AssetType.SOLDIER:
					LoadAssetFromCacheLayer(hash, SoldierLoadQueue, AssetBundleWasCachedByCacheLayer);
					break;
				case AssetType.COSMETIC:
					LoadAssetFromCacheLayer(hash, CosmeticLoadQueue, AssetBundleWasCachedByCacheLayer);
					break;
				case AssetType.PERK:
					LoadAssetFromCacheLayer(hash, PerkLoadQueue, AssetBundleWasCachedByCacheLayer);
					break;
			}        
		}

		public void LoadAsset( string[] p_names, AssetType p_type, AssetLoadedDelegate p_delegate = null)
		{
			//call load asset for each name in the list
			for(int i = 0; i < p_names.Length; i++)
			{
				LoadAsset(p_names[i], p_type, p_delegate);
			}
		}

		/// <summary>
		/// Returns only what an earlier LoadAsset already instantiated; this never starts a load
		/// and throws if nothing has initialized the table yet.
		/// </summary>
		public GameObject LoadPreCachedAsset(string p_name)
		{
			if(m_LoadedGameObjects.ContainsKey(p_name))
			{
				return m_LoadedGameObjects[p_name];
			}
			else
			{
				return null;
			}
		}

		private void LoadAssetFromCacheLayer(string p_name, int p_queue, CacheLayer.AssetBundleLoadedDelegate p_delegate)
		{
			SingletonBehaviour<CacheLayer>.Instance.LoadBundle(p_name, p_queue, p_delegate);
		}

		//this will be called by the cachelayer so that we can start loading the data asynchronously from it
		private void AssetBundleWasCachedByCacheLayer(string p_name, AssetBundle p_bundle)
		{
			//load the objects asynchronously
			if(m_AssetsWaitingToBeLoaded.ContainsKey(p_name))
			{
				GameObject asyncLoader = new GameObject("Load [" + p_name + "] Async from bundle");
				LoadAsyncFromBundle loader = asyncLoader.AddComponent<LoadAsyncFromBundle>();
				loader.LoadAssetAsync(m_AssetsWaitingToBeLoaded[p_name].RequestedName, p_bundle, AssetWasLoadedAsyncFromBundle);
			}
		}

		/// <summary>
		/// The request is matched back by deriving the hash from the instance name, so the prefab
		/// name must equal the requested name without "_prefab".
		/// </summary>
		private void AssetWasLoadedAsyncFromBundle(UnityEngine.Object p_Object)
		{
			Initialize();
			
			GameObject assetLoaded = UnityEngine.Object.Instantiate(p_Object) as GameObject;
			
			// clean the loaded object as well.
			string prefabAppendix = "_prefab(Clone)";
			// Instantiate appends "(Clone)"; both suffix forms are stripped so
			// "rifle_prefab(Clone)" and "rifle(Clone)" both become "rifle".
			if (! assetLoaded.name.EndsWith(prefabAppendix))
			{
				prefabAppendix = "(Clone)";
			}
			
			if (assetLoaded.name.EndsWith(prefabAppendix))
			{
				assetLoaded.name = assetLoaded.name.Remove(assetLoaded.name.Length - prefabAppendix.Length);
			}

			string hash = GetInnerPathToAsset(assetLoaded.name + "_prefab");

			//check to see if we already have an asset loaded with the same name
			if(m_LoadedGameObjects.ContainsKey(assetLoaded.name))
			{
				//if we actually destroyed the original loaded item for some reason then erase it and include the new one
				if(m_LoadedGameObjects[assetLoaded.name] == null)
				{
					m_LoadedGameObjects.Remove(assetLoaded.name);
				}
				else
				{
					//if it isnt destroyed then just destroy this little object
					GameObject.Destroy(assetLoaded);
					return;
				}
			}
			
			m_LoadedGameObjects.Add(assetLoaded.name, assetLoaded);

			assetLoaded.transform.parent = m_LoadedAssetsCoinatiner.transform;
			
			LoadSubstances(assetLoaded);

			CamouflageInfoComponent camouflageInfo = assetLoaded.GetComponentInChildren<CamouflageInfoComponent>();
			if (camouflageInfo != null)
			{
				camouflageInfo.PopulateSkillmap(); //load texture skillmap	
			}

			// load any art required by child objects
			WeaponController weapControl = assetLoaded.GetComponent<WeaponController>();
			if (weapControl != null)
			{
				if (weapControl.SecondFunctionPrefab != null)
				{
					// The secondary prefab goes through this same path, so it gets its own cached
					// instance keyed by its own name.
					AssetWasLoadedAsyncFromBundle(weapControl.SecondFunctionPrefab);
				}
			}
			
			// Cached instances stay inactive; they are templates, not live objects.
			assetLoaded.SetActive(false);
			
			//we loaded this asset so ,yell it that it was loaded and send it to the callback object
			if(m_AssetsWaitingToBeLoaded.ContainsKey(hash))
			{
				//invoke and remove all stuff that was anonymously assigned to the delegate
				m_AssetsWaitingToBeLoaded[hash].FinishedLoading(assetLoaded);
				m_AssetsWaitingToBeLoaded.Remove(hash);
			}
		}

		private void LoadSubstances(GameObject p_object)
		{
			SubstanceHolder substanceHolder = p_object.GetComponent<SubstanceHolder>();

			if(substanceHolder == null)
			{
				return;
			}

			LoadTextures.LoadSubstances(substanceHolder.Substances);
		}

		/// <summary>
		/// Maps report success once the bundle is loaded; the scene itself is loaded by the
		/// callback using the returned name.
		/// </summary>
		private void MapBundleWasCachedByCacheLayer(string p_name, AssetBundle p_bundle)
		{
			m_MapsWaitingToBeLoaded[p_name].FinishedLoading(m_MapsWaitingToBeLoaded[p_name].RequestedName);
			m_MapsWaitingToBeLoaded.Remove(p_name);
		}
		
		//this struct will let us know when a given asset was being loaded from the server and is waiting to be loaded from cache
		public class AssetWaitingToBeLoaded
		{
			//the name that the asset was loaded with from the server
			public string RequestedName;
   
			//the filename but it's actually a hash calculated by the asset builder
			public string HashName; 

			public event AssetLoadedDelegate Delegate;

			/// <summary>
			/// Callbacks are cleared after firing so a request object never notifies twice.
			/// </summary>
			public void FinishedLoading(GameObject p_gameObject)
			{
				if(Delegate != null)
				{
					Delegate(p_gameObject);
				}

				Delegate = null;
			}
		}

		//this struct will let us know when a given map was startted to be loaded from the server and is waiting to be loaded from cache.
		public class MapWaitingToBeLoaded
		{
			//the name that the asset was loaded with from the server
			public string RequestedName;
   
			//the filename but it's actually a hash calculated by the asset builder
			public string HashName; 
			
			public event MapLoadedDelegate Delegate;
			
			public void FinishedLoading(string p_mapName)
			{
				if(Delegate != null)
				{
					Delegate(p_mapName);
				}
			}
		}

		public class BallisticPathProvider : CacheLayer.IPathProvider
		{
			private static string m_basePath;
			public string GetBasePath()
			{				
				if(string.IsNullOrEmpty(m_basePath))
				{
					String basePath = Application.dataPath;
					m_basePath = basePath + "/metadata/";	

					if (Application.platform == RuntimePlatform.OSXPlayer ||
					    Application.platform == RuntimePlatform.WindowsPlayer) 
					{
						m_basePath = "file://" + m_basePath;
					} 
					else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
					{
						if (Application.isPlaying) {
							m_basePath = "file://" + m_basePath;
						}
					}
				}
				return m_basePath;
			}
		}
	}
}
