/*
 * Runs one HTTP download per game object using Unity's WWW, polls it each frame and passes the
 * result to callbacks. GetExecutor creates the object under a shared container. Prepare binds it
 * to a LoadInfo, which is shared per address when caching is on. Execute either starts a request
 * or, for a cached address, answers or steps aside at once. Update waits for the request,
 * ConnectionDone stores the content in the LoadInfo, which fires every attached callback, and
 * ExecutorDone tells the owner once and destroys the object. Prepare must run before Execute, and
 * with caching on it relies on the static cache that GetExecutor creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BasicExecutor : MonoBehaviour
{
	public enum ContentType {
		texture, text
	}
	
	/// <summary>
	/// Per-address load state; with caching on, every executor prepared for the same address holds
	/// the same instance.
	/// </summary>
	private LoadInfo m_loadInfo;
	
	private bool m_useCache;
	/// <summary>
	/// Request started by Execute; stays null when Execute finishes without starting one.
	/// </summary>
	private WWW m_con;
	
	/// <summary>
	/// Raised at most once per executor and then cleared; BasicLoader uses it to free a connection
	/// slot.
	/// </summary>
	public event Action<BasicExecutor> onExecutorDone;
	
	/// <summary>
	/// With caching on, reuses the cached LoadInfo for the address or creates and caches one;
	/// without caching, each call gets its own.
	/// </summary>
	public void Prepare(string p_key, string p_address, ContentType p_contentType, Action<string, object> p_callback, bool p_useCache)
	{
		DontDestroyOnLoad (gameObject);
	
		m_useCache = p_useCache;

		if (m_useCache) {
			if (cache.ContainsKey (p_address)) {
				m_loadInfo = cache[p_address];
			} else {
				m_loadInfo = new LoadInfo(p_key, p_address, p_contentType);
				cache.Add(p_address, m_loadInfo);
			}
		} else {
			m_loadInfo = new LoadInfo(p_key, p_address, p_contentType);
		}

		// The wrapper passes this caller's own key, not the key stored in the LoadInfo. Example:
		// keys "a" and "b" on one URL attach to a single LoadInfo created with "a", yet the
		// callback for "b" still receives "b".
		m_loadInfo.onLoadComplete += (p_loadedKey, p_content) => p_callback(p_key, p_content);
	}
	
	/// <summary>
	/// With caching there are three outcomes: another executor already has the load in flight, the
	/// load already finished and its stored content is dispatched, or a new request starts. Without
	/// caching a request always starts.
	/// </summary>
	public void Execute()
	{
		
		// An empty address ends the executor at once, and no content callback is called.
		if(string.IsNullOrEmpty(m_loadInfo.GetAddress()))
		{
			Debug.LogError("Invalid URL for ImageLoaderExecutor ["+gameObject.name+"].");
			ExecutorDone();
			return;
		}
		
		if(m_useCache){
			// When another executor already runs this address, this one starts no request and
			// finishes at once; the running executor delivers its callback.
			if(!m_loadInfo.IsRunning()){
				// A finished load, including one that failed with null content, replays its stored
				// content to the handlers attached since the last dispatch.
				if(m_loadInfo.IsLoaded()){
					m_loadInfo.DispatchEvent();
					ExecutorDone();
				} else{
					m_loadInfo.SetIsRunning(true);
					m_con = new WWW(m_loadInfo.GetAddress());
				}
			} else{
				ExecutorDone();
			}
		} else{
			m_loadInfo.SetIsRunning(true);
			m_con = new WWW(m_loadInfo.GetAddress());
		}
	}
	
	/// <summary>
	/// Clearing the event after raising it means a second call notifies no one; Dispose then
	/// destroys the game object.
	/// </summary>
	private void ExecutorDone()
	{
		if (onExecutorDone != null) {
			onExecutorDone (this);
			onExecutorDone = null;
		}
					
		Dispose ();
	}

	/// <summary>
	/// Only a running load with a started request reaches ConnectionDone, and SetContent clears the
	/// running flag, so the result is handled once.
	/// </summary>
	private void Update ()
	{
		if (m_loadInfo == null)
            return;

        if (!m_loadInfo.IsRunning())
            return;
		
		if (m_con == null)
			return;
		
		if(!m_con.isDone) 
			return;
		
		ConnectionDone ();
	}
	
	/// <summary>
	/// A failed request stores null content, which still marks the LoadInfo as loaded and fires its
	/// handlers with null.
	/// </summary>
	private void ConnectionDone ()
	{
        if (!ConnectionError())
        {
            m_loadInfo.SetContent(m_con);
        }
        else
        {
			m_loadInfo.SetContent(null);
            Debug.LogError("BasicExecutor::ConnectionDone (error='" + m_con.error + "')");
        }

		ExecutorDone ();
	}

	private bool ConnectionError ()
	{
		// WWW reports failure through a non-empty error string.
		return !string.IsNullOrEmpty(m_con.error);
	}

	private void Dispose ()
	{
		if(m_con != null) {
			m_con.Dispose ();
		}

		GameObject.Destroy (gameObject);
	}
	
	#region Multiton
	
	internal class HttpResponseHeader {
        internal const string ContentType = "CONTENT-TYPE";
    }
	
	/// <summary>
	/// Holds one address's result, its loaded and running flags, and the handlers waiting for it.
	/// </summary>
	private class LoadInfo {
		private string m_key;
		private string m_address;
		private bool m_isLoaded;
		private bool m_isRunning;
		private WWW m_connection;
		private object m_content;
		private ContentType m_contentType;
		
		public LoadInfo(string p_key, string p_address, ContentType p_contentType){
			m_key = p_key;
			m_address = p_address;
			m_contentType = p_contentType;
			m_isLoaded = false;
			m_content = null;

			SetIsRunning(false);
		}
		
		public event Action<string, object> onLoadComplete;
		
		public void SetContent(WWW p_connection)
		{
			SetIsRunning(false);
			m_isLoaded = true;
			m_connection = p_connection;

			if(m_connection != null){
				switch(m_contentType)
				{
				case ContentType.texture:
					m_content = null;
					string headerType = null;
					
					// Texture content is kept only when the content type header begins with
					// "image"; otherwise handlers receive null.
					if(m_connection.responseHeaders.TryGetValue(HttpResponseHeader.ContentType, out headerType))
					{
						if(headerType.StartsWith("image"))
						{
							m_content = m_connection.texture;
						}
					}	
					break;
				case ContentType.text:
					m_content = m_connection.text;
					break;
				}
			}

			DispatchEvent();
		}

		public void SetIsRunning(bool p_isRunning){
			m_isRunning = p_isRunning;
		}

        public bool IsRunning()
        {
            return m_isRunning;
        }

        public bool IsLoaded()
        {
            return m_isLoaded;
        }
        
		/// <summary>
		/// Handlers are cleared after one dispatch, so each attached callback runs once, and later
		/// dispatches reach only handlers attached afterward.
		/// </summary>
		public void DispatchEvent(){
			if(onLoadComplete == null) return;

			onLoadComplete(m_key, m_content);
			onLoadComplete = null;
		}

        public string GetAddress()
        {
            return m_address;
        }
	}
	
	/// <summary>
	/// Maps address to LoadInfo; only loads with caching on add entries, and nothing in this class
	/// removes them.
	/// </summary>
	private static Dictionary<string, LoadInfo> cache;
	private static int m_executorCount = 0;
	private static GameObject m_ExecutorContainer;
	
	/// <summary>
	/// Each call creates a fresh executor named from a running counter (Executor_0, Executor_1,
	/// ...) under one container kept across scene loads. It also creates the cache on first use.
	/// </summary>
	public static BasicExecutor GetExecutor()
	{ 
		if(cache == null)
			cache = new Dictionary<string, LoadInfo>();

		if (m_ExecutorContainer == null) {
			m_ExecutorContainer = new GameObject("BasicExecutorContainer");
			DontDestroyOnLoad(m_ExecutorContainer);
		}
		
		GameObject s_instance = new GameObject("Executor_"+m_executorCount);
		m_executorCount++;
		
		s_instance.transform.parent = m_ExecutorContainer.transform;
		
		BasicExecutor loader = s_instance.AddComponent<BasicExecutor>();
		
		return loader;
	}
	#endregion
}
