/*
 * Shows a marketing banner texture for one configured BannerLocation and switches other scene
 * objects according to whether a banner arrived. It starts with the texture hidden and the absent
 * states applied. It then registers HandleBannerLoaded with the marketing controller on Start and
 * again after each scene load. The controller calls back with the textures loaded for that
 * location.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.settings.marketing;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.Marketing.Component
{
    [RequireComponent(typeof(UITexture))]
    public class BannerComponent : MonoBehaviour
    {

        #region EDITOR
        [SerializeField]
        private BannerLocation Location;
        [SerializeField]
        private UITexture TextureContainer;

        [SerializeField]
        private List<BannerObjectState> ObjectStateIfBannerPresent;
        [SerializeField]
        private List<BannerObjectState> ObjectStateIfBannerAbsent;
		
        #endregion

        #region ENGINE
        private void Awake()
        {
            TextureContainer.enabled = false;
            SetBannerState(false);
        }

        private void Start()
        {
            RegisterLocation();
        }
		
        private void OnLevelWasLoaded(int p_level)
        {
            RegisterLocation();
        }
        #endregion
		
        #region PUBLIC METHODS
        private void RegisterLocation()
        {
            QCApplication.Instance.Marketing.Register(HandleBannerLoaded, Location);
        }

        /// <summary>
        /// Only one of the two lists is applied; objects listed in neither keep their current
        /// state.
        /// </summary>
        private void SetBannerState(bool p_bannerPresent)
        {
            if (p_bannerPresent)
            {
                for (int i = 0; i < ObjectStateIfBannerPresent.Count; i++)
                {
                    ObjectStateIfBannerPresent[i].ApplyState();
                }
            }
            else
            {
                for (int i = 0; i < ObjectStateIfBannerAbsent.Count; i++)
                {
                    ObjectStateIfBannerAbsent[i].ApplyState();
                }
            }
        }

        private void HandleBannerLoaded(List<Texture> p_textures)
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so a
            // callback arriving after destruction is ignored.
            if (this == null)
            {
                return;
            }

            bool bannerPresent = p_textures != null && p_textures.Count > 0;

            if (bannerPresent)
            {
                // Random.Range with ints excludes the upper bound, so any index from 0 to Count -
                // 1 can be picked.
                TextureContainer.mainTexture = p_textures[Random.Range(0, p_textures.Count)];
                TextureContainer.MakePixelPerfect();
            }

            TextureContainer.enabled = bannerPresent;
            SetBannerState(bannerPresent);
        }
        #endregion
		
        [System.Serializable]
        public class BannerObjectState
        {
            [SerializeField]
            private GameObject Object;
            [SerializeField]
            private bool State;
			
            /// <summary>
            /// Sets the configured object active or inactive to match State.
            /// </summary>
            public void ApplyState()
            {
                Object.SetActive(State);
            }
        }
    }
}
