using UnityEngine;
using com.branevia.ballistic.model.item.game;

namespace Branevia.Ballistic.Presentation.View
{
	/// <summary>
	/// Dynamic icon component.
	/// Just sets a downloadable texture to a NGUI Texture object.
	/// Includes a loading indicator while waiting for the texture to be ready.
	/// </summary>
	public class DynamicIconComponent : MonoBehaviour 
	{
		#region properties

		#region exposed-to-editor

		[SerializeField]
		private UITexture m_icon = null;

		[SerializeField]
		private UISprite m_bgSprite = null;

		[SerializeField]
		private GameObject m_loading = null;
		
		[SerializeField]
		private GameObject m_container = null;

		#endregion

		// The texture name currently requested
		private string m_waitingFor = null;

        /// <summary>
        /// Used in place of a failed download before any retry from m_failsafeUrl is tried.
        /// </summary>
        private Texture2D m_failsafe = null;
		private string m_failsafeUrl = null;

		/// <summary>
		/// True only while the failsafe URL request is in flight, so a second failure ends the
		/// attempt instead of looping.
		/// </summary>
		private bool m_isAttemptingFailsafe;

		/// <summary>
		/// Name of the last texture callback received, used to skip repeated requests for the same
		/// name.
		/// </summary>
		private string m_currentTexture;

		#endregion

		#region monobehaviour

		/// <summary>
		/// Unity calls OnEnable, not OnEnabled, so this runs only if something invokes it by name.
		/// </summary>
		private void OnEnabled()
		{
			// If there is no texture yet, show the loading indicator
			if (m_icon.mainTexture == null)
			{
				Loading();
			}
		}

		#endregion

		#region private-methods

		/// <summary>
		/// Triggers the loading indicator
		/// </summary>
		private void Loading()
		{
			if(m_loading != null)
			{
				m_loading.SetActive(true);
			}
			// The container stays hidden until a texture, or the failsafe, arrives in
			// OnTextureLoaded.
			m_container.SetActive(false);
		}

		#endregion

		#region public-methods

		public void SetEventTexture(string p_eventName, string p_imageName)
		{
			SetTexture(string.Format("{0}/{1}/{2}", "events", p_eventName, p_imageName));
		}

		public void SetMapThumbnail(GameMap p_map)
		{
			// Map and mode enum names are lowercased to form the path, e.g. "map_icons_small/<map
			// name in lowercase>".
			SetTexture(string.Format("{0}/{1}", "map_icons_small", p_map.ToString().ToLower()));
		}

		public void SetGameModeThumbnail(GameModeType p_mode)
		{
			SetTexture(string.Format("{0}/{1}", "gamemode_icons_small", p_mode.ToString().ToLower()));
		}

		public void SetWeaponTexture(string p_weaponModel, string p_weaponSkin)
		{
			// Example: model "ak" and skin "gold" request
			// "weapon_icons_small/weapon_icon_ak_gold".
			SetTexture(string.Format("{0}/{1}_{2}_{3}", "weapon_icons_small", "weapon_icon", p_weaponModel, p_weaponSkin));
		}

		public void SetVanityTexture(string p_itemName)
		{
			SetTexture(string.Format("{0}/{1}_{2}", "vanity_icons_small", "vanity_icon", p_itemName));
		}

		public void SetCollectionSetTexture(string p_setName, string p_name)
		{
			SetTexture(string.Format("{0}/{1}/{2}", "item_sets", p_setName, p_name));
		}

		public void SetFailsafe(Texture2D p_failsafe)
		{
			m_failsafe = p_failsafe;
		}

		public void SetFailsafeUrl(string p_textureUrl)
		{
			m_failsafeUrl = p_textureUrl;
		}
		
		/// <summary>
		/// Sets the icon texture
		/// </summary>
		/// <param name='p_textureName'>
		/// P_texture name.
		/// </param>
		public void SetTexture(string p_textureName)
		{
			// A name that already finished loading, even if it failed, is not requested again
			// until a different name is set.
			if(p_textureName == m_currentTexture)
			{
				return;
			}

			// Validating request
			if(m_icon == null)
			{
				Debug.LogError("[DynamicIconComponent.SetTexture] No icon set! Object: " + gameObject.ToString());
				return;
			}

			// Hide textures
			m_icon.gameObject.SetActive(false);
			Loading();

			// Save the waiting for
			m_waitingFor = p_textureName;

			// The callback can arrive after later SetTexture calls, so OnTextureLoaded compares
			// against m_waitingFor.
			TextureLoader.Instance.GetTexture(p_textureName, TextureLoader.ImageFileFormat.Png , OnTextureLoaded);
		}

		// When the texture is loaded, let's check if it was our request
		public void OnTextureLoaded(string p_name, Texture2D p_texture)
		{
			// If this object is already destroyed, ignore the event
			if(this == null || this.gameObject == null)
			{
				return;
			}
		
			// Check if the loaded file is what we were waiting for. There may be race conditions here
			if(p_name.Equals(m_waitingFor))
			{
				// Order on failure: the assigned Texture2D first, then one load from
				// m_failsafeUrl, then stay on the loading indicator.
				if(p_texture == null)
				{
					// Set fail safe
					if(m_failsafe != null)
					{
						p_texture = m_failsafe;
					}
					else
					{
						if(!m_isAttemptingFailsafe)
						{
							// Sets m_waitingFor to the failsafe URL, so the original name's
							// callback no longer matches.
							AttemptToLoadFailsafe();
							return;
						}
						else
						{
							// The failsafe URL also failed; the flag is reset and the loading
							// indicator stays shown.
							m_isAttemptingFailsafe = false;
							return;
						}
					}
				}

				m_container.SetActive(true);
				m_icon.gameObject.SetActive(true);
				m_icon.mainTexture = p_texture;

				if(m_loading != null)
				{
					m_loading.SetActive(false);
				}
			}

			// Remember the last loaded texture
			m_currentTexture = p_name;
		}

		private void AttemptToLoadFailsafe()
		{
			// If the failsafe is invalid, return
			if(string.IsNullOrEmpty(m_failsafeUrl))
			{
				return;
			}

			m_isAttemptingFailsafe = true;

			SetTexture(m_failsafeUrl);
		}

		public void SetBgSprite(string p_iconName, bool p_makePixelPerfect = false)
		{
			m_bgSprite.spriteName = p_iconName;

			if(p_makePixelPerfect)
			{
				m_bgSprite.MakePixelPerfect();
			}
		}

		public void SetBgSprite(ItemQuality p_quality, bool p_makePixelPerfect = false)
		{
			// Sprite names follow "shop_weapon_slot_" plus the lowercased quality name.
			SetBgSprite("shop_weapon_slot_" + p_quality.ToString().ToLower(), p_makePixelPerfect);
		}

		#endregion
	}
}
