using UnityEngine;
using Branevia.Asset.Utils;

namespace Branevia.Asset.Utils
{
    /// <summary>
    /// Helper passed by the Unity3D.WWW to the AssetBundleController to load a unity3d bundle
    /// This object is not related to Unity3D.WWW to avoid being destroyed when the AssetBundleController
    /// is destroyed when changing a scene
    /// </summary>
    public class WWWBundleLoader : MonoBehaviour
    {
        /// <summary>
        /// Order of this loader in the load queue, as given to StartLoading.
        /// </summary>
        public int QueueNumber = 0;
        public float CurrentProgress = 0.0f;
        public string AssetName = string.Empty;
        public bool Done = false;

        private bool m_startLoading = false;
        private bool m_SuccessfullyLoaded = false;
        private WWW m_WWW = null;
        private CacheLayer.AssetBundleToCache m_AssetBundleToCache;

        /// <summary>
        /// Raises the objects when the controller wants to load a asset
        /// </summary>
        /// <param name="p_WWW">The asset object returner by "new WWW(url)"</param>
        /// <param name="p_bundleToCache">the asset object to load</param>
        /// <param name="p_queueNumber">position of this loader in the load queue</param>
        public void StartLoading(WWW p_WWW, CacheLayer.AssetBundleToCache p_bundleToCache, int p_queueNumber)
        {
            // Unity throws if this tag is not defined in the project's tag list.
            tag = "bundleLoader";

            QueueNumber = p_queueNumber;
            AssetName = p_bundleToCache.AssetName;

            DontDestroyOnLoad( gameObject );

            m_AssetBundleToCache = new CacheLayer.AssetBundleToCache();

            // Update does nothing until this is set, so a loader without StartLoading stays idle.
            m_startLoading = true;
            m_WWW = p_WWW;
            m_AssetBundleToCache = p_bundleToCache;
            Done = true;
        }


        /// <summary>
        /// Managaes the bundle download and update the download progress
        /// </summary>
        void Update()
        {
            if( !m_startLoading )
                return;

            // Mirrors the WWW progress, from 0 to 1.
            CurrentProgress = m_WWW.progress;
            Done = m_WWW.isDone;

            // Whether the load succeeded or failed, the loader destroys itself once the WWW is
            // done.
            if( m_WWW.isDone )
            {
                if( string.IsNullOrEmpty( m_WWW.error ) )
                {
                    SingletonBehaviour<CacheLayer>.Instance.BundleLoadedByWWW( m_AssetBundleToCache.AssetName, m_WWW.assetBundle, m_AssetBundleToCache );
                }
                else
                {
                    Debug.LogError( "Bundle loader error [" + AssetName + "]: " + m_WWW.error );
                    // The failed bundle's callbacks are dropped, and its queue moves on.
                    m_AssetBundleToCache.ClearDelegate();
                    SingletonBehaviour<CacheLayer>.Instance.BundleLoadedByWWW( m_AssetBundleToCache.AssetName, null, m_AssetBundleToCache );
                }

                // Set before Kill so that Kill leaves loaded the bundle that was handed to the
                // cache.
                m_SuccessfullyLoaded = true;

                Kill();
            }
            else
            {
                Done = false;
            }
        }

        /// <summary>
        /// Kill the current object
        /// </summary>
        public void Kill()
        {
            // Kill can also run before the download finishes. Then the bundle is left alone, and
            // the WWW is disposed either way.
            if( m_WWW != null)
            {
                if( m_WWW.isDone && m_WWW.assetBundle != null && !m_SuccessfullyLoaded )
                {
                    // Unload(true) also unloads objects already loaded from the bundle.
                    m_WWW.assetBundle.Unload( true );
                }

                m_WWW.Dispose();
                m_WWW = null;
            }
            
            m_startLoading = false;
            Destroy( this.gameObject );
        }

        /// <summary>
        /// Kills all bundle loaders.
        /// </summary>
        public static void KillLoaders()
        {
            // Because of DontDestroyOnLoad, this also finds loaders started in earlier scenes.
            WWWBundleLoader[] _getAll = (WWWBundleLoader[])FindObjectsOfType( typeof( WWWBundleLoader ) );

            foreach( WWWBundleLoader _loader in _getAll )
            {
                _loader.Kill();
            }
        }
    }
} // end Branevia.Asset.Utils
