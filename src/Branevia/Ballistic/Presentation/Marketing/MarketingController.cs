/*
 * Downloads localized marketing banner images and hands them to the handlers registered for each
 * BannerLocation. In offline mode Start destroys the object. Otherwise banner definitions load
 * from settings once a server connection exists, and meanwhile the built-in game-loading banner
 * loads when canvas data is ready. RefreshBanners restarts the LoadBanners coroutine, which fills
 * m_loadedTextures per location and notifies listeners through SetLoadedTexture. After settings
 * load, Update polls the language every LANGUAGE_CHECK_DELAY seconds and reloads everything when
 * it changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Branevia.Integration.Rumble;
using Branevia.Integration.Rumble.Data;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.settings.marketing;
using com.branevia.platform;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.Marketing
{
	public class MarketingController : MonoBehaviour
	{

		#region ENGINE
		private void Start()
		{
			if (LocalCharacter.OFFLINE_MODE)
			{
				Destroy(gameObject);
				return;
			}

			InitializeDictionaries();
			// Stays false until LoadSettings runs, which keeps the language polling in Update
			// switched off.
			m_initialized = false;

			if (NetworkManager.networkManager.serverController.isConnected)
			{
				LoadSettings();
			}
			else
			{
				if (!PlatformCanvas.Instance.Initialized)
				{
					PlatformCanvas.Instance.AddListener(OnCanvasDataLoaded);
				}
				else
				{
					RefreshBanners();
				}

				NetworkManager.networkManager.serverController.onConnectedToServer += HandleServerConnection;
			}
		}
		private void OnCanvasDataLoaded(bool p_success, RAPI p_rapiObject)
		{
			RefreshBanners();
		}

		private void InitializeDictionaries()
		{
			if (m_banners == null)
			{
				m_banners = new List<DynamicBanner>();
				// The game-loading banner is added only when the list is first created, so it
				// stays the first entry and settings banners are appended after it.
				SetupGameLoadingBanner();
			}
			
			if (m_listeners == null)
			{
				m_listeners = new Dictionary<BannerLocation, Action<List<Texture>>>();
			}

			if (m_loadedTextures == null)
			{
				m_loadedTextures = new Dictionary<BannerLocation, List<Texture>>();
			}
		}

		private void SetupGameLoadingBanner()
		{
			m_banners.Add(new DynamicBanner(BannerLocation.GameLoading, GAME_LOADING_BANNER_IMAGE_NAME));
		}

		private void HandleServerConnection(ConnectToServerEvent p_connectionEvt)
		{
			// Unsubscribes first so this event loads settings at most once; a failed connection is
			// not retried here.
			NetworkManager.networkManager.serverController.onConnectedToServer -= HandleServerConnection;

			if (p_connectionEvt.Successful)
			{
				LoadSettings();
			}
		}

		private void LoadSettings()
		{
			m_initialized = true;
			List<BannerSettings> settings = SettingsContainer.Instance.GetSettingsOfType<BannerSettings>();

			if (settings != null && settings.Count > 0)
			{
				var setting = settings[0];
				if (setting != null && setting.GetBanners() != null && setting.GetBanners().Count > 0)
				{
					m_banners.AddRange(settings[0].GetBanners());
					RefreshBanners();
				}
			}
		}

		private void Update()
		{
			if (ShouldCheckLanguageChange())
			{
				CheckLanguageChange();
			}
		}

		private bool ShouldCheckLanguageChange()
		{
			if (!m_initialized)
			{
				return false;
			}

			m_languageCheckTimer -= Time.deltaTime;
			if (m_languageCheckTimer > 0)
			{
				return false;
			}

			// Adds the delay to the overshoot instead of resetting, e.g. timer 0.1 minus a 0.3
			// frame gives -0.2, returns true and leaves 0.3.
			m_languageCheckTimer += LANGUAGE_CHECK_DELAY;
			return true;
		}

		private void CheckLanguageChange()
		{
			// Reload only when the language differs from the one the last load pass used.
			if (string.Equals(m_targetLanguage, NGUILocalization.instance.currentLanguage))
			{
				return;
			}
			
			RefreshBanners();
		}
		#endregion

		#region PUBLIC METHODS
		private void RefreshBanners()
		{
			// Stopping the running pass first keeps downloads for an old language from landing in
			// the cleared dictionary.
			StopAllCoroutines();
			m_loadedTextures.Clear();
			StartCoroutine(LoadBanners());
		}

		private IEnumerator LoadBanners()
		{
			// Waits at least one frame, and until a language is known and the canvas holds the
			// asset path data that GetFullPath reads.
			do
			{
				yield return null;
				m_targetLanguage = NGUILocalization.instance.currentLanguage;
			}
			while(string.IsNullOrEmpty(m_targetLanguage) || !PlatformCanvas.Instance.Initialized);

			yield return null;
			const string languageException = "ru_RU";

			for (int i = 0; i < m_banners.Count; i++)
			{
				DynamicBanner banner = m_banners[i];
				
				// Any finished download, failed or not, records its location, so only the first
				// banner listed for a location is fetched per pass.
				if (banner == null || 
					banner.Location == BannerLocation.None || 
					(m_loadedTextures.ContainsKey(banner.Location))
					)
				{
					continue;
				}
				
				WWW loader = new WWW(GetFullPath(banner.ImageName));
				yield return loader;

				if (!string.IsNullOrEmpty(loader.error))
				{
					loader.Dispose();
					loader = null;
					
					// A failed download is retried with the English path, except when the language
					// is "ru_RU", which gets no retry.
					if (!m_targetLanguage.Equals(languageException))
					{
						// Try downloading image using english as language
						loader = new WWW(GetFullPath(banner.ImageName, true));
						yield return loader;
					}
				}

				if (loader != null)
				{
					// Check again after loading new image
					if (string.IsNullOrEmpty(loader.error))
					{
						SetLoadedTexture(banner.Location, loader.texture);
					}
					else
					{
						// No banner was downloaded for the specific language and location
						SetLoadedTexture(banner.Location, null);
					}
				
					loader.Dispose();
				}
				else
				{
					SetLoadedTexture(banner.Location, null);
				}
			}
		}

		private void SetLoadedTexture(BannerLocation p_location, Texture2D p_texture)
		{
			if (!m_loadedTextures.ContainsKey(p_location))
			{
				m_loadedTextures.Add(p_location, new List<Texture>());
			}

			// Avoids duplicate entries; listeners always receive the whole list for the location,
			// not just the new texture.
			if (! m_loadedTextures[p_location].Contains(p_texture))
			{
				m_loadedTextures[p_location].Add(p_texture);
			}
			
			if (m_listeners.ContainsKey(p_location))
			{
				m_listeners[p_location].Invoke(m_loadedTextures[p_location]);
			}

		}

		public void Register(Action<List<Texture>> p_handler, BannerLocation p_location)
		{
			// The dictionaries are created here too, so a banner can register before this
			// controller's Start runs.
			InitializeDictionaries();

			if (m_listeners.ContainsKey(p_location))
			{
				m_listeners[p_location] += p_handler;
			}
			else
			{
				m_listeners[p_location] = p_handler;
			}

			if (m_loadedTextures.ContainsKey(p_location))
			{
				// Late registrants get the textures already loaded at once instead of waiting for
				// the next pass.
				p_handler.Invoke(m_loadedTextures[p_location]);
			}
		}
		#endregion

		#region HELPERS
		private string GetFullPath(string p_imageName, bool p_useEnglishAsLanguage = false)
		{
			string language;

			if (p_useEnglishAsLanguage)
			{
				language = "en_us";
			}
			else
			{
				// e.g. "Pt BR" becomes "pt_br", giving
				// AssetPath/dynamic_banner/pt_br/game_loading.jpg.
				language = m_targetLanguage.ToLower().Replace(' ', '_');
			}

			if (PlatformCanvas.Instance.RAPI == null)
			{
				Debug.LogWarning("RAPI object was not initialized yet.");
			}
			else if (PlatformCanvas.Instance.RAPI.General == null)
			{
				Debug.LogWarning("RAPI.General data was not retrieved yet.");
			}
			
			return (PlatformCanvas.Instance.RAPI.General.AssetPath + "/dynamic_banner" + "/" + language + "/" + p_imageName);
		}
		#endregion

		#region CONSTANTS	
		private const string GAME_LOADING_BANNER_IMAGE_NAME = "game_loading.jpg";
		private const float LANGUAGE_CHECK_DELAY = 0.5f;
		#endregion

		private string m_targetLanguage;
        
		private List<DynamicBanner>                           		 m_banners;
		private Dictionary<BannerLocation, Action<List<Texture>>> m_listeners;
		private Dictionary<BannerLocation, List<Texture>>         m_loadedTextures;

		private float	m_languageCheckTimer;
		private bool	m_initialized;
	}
}
