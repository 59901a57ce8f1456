/*
 * Runs one asynchronous GameObject load from a bundle on its own host object. LoadAssetAsync
 * starts the request. Update polls it each frame, passes a loaded asset to the callback, then
 * destroys the host.
 */
using UnityEngine;

public class LoadAsyncFromBundle : MonoBehaviour {

	private AssetBundle m_Bundle;
	private Ballistic.Asset.Utils.AssetLoader.AssetLoadedDelegate m_delegate;
	private AssetBundleRequest m_AssetBundleRequest;
	private bool m_StartedLoading = false;
	
	public void LoadAssetAsync(string p_name, AssetBundle p_bundle, Ballistic.Asset.Utils.AssetLoader.AssetLoadedDelegate p_delegate)
	{
		// Kept across scene loads so a pending load can still finish.
		DontDestroyOnLoad(gameObject);

		m_delegate = p_delegate;
		m_Bundle = p_bundle;
		m_AssetBundleRequest = p_bundle.LoadAsync(p_name, typeof(GameObject));
		m_StartedLoading = true;
	}

	void Update()
	{
		if( !m_StartedLoading )
		{
			return;
		}
		
		// With no request or bundle, the loader removes itself without calling back.
		if(m_AssetBundleRequest == null || m_Bundle == null)
		{
			Destroy(gameObject);
			return;
		}
		
		if(m_AssetBundleRequest.isDone)
		{
			//if we actually loaded the asset then send it to the supplied delegate
			if(m_AssetBundleRequest.asset != null)
			{
				m_delegate( m_AssetBundleRequest.asset );
			}
			else
			{
				// When the bundle holds no such asset, the callback is dropped without being
				// called.
				m_delegate = null;
			}
			Destroy(gameObject);
		}
	}
}
