/*
 * Holds the local player's session and profile state as a lazily created singleton. Construction
 * reads the channel and access token from the PlatformCanvas API and loads local stats. Server
 * data then fills it through ParseUserData, ParseSettings and SetGameItemReferences. It builds the
 * requests used during login, and CreateCompleteLoginRequest needs SetBootPerformance to have run
 * first. Later checks such as CanPlay and IsNoob read the parsed user data.
 */
using com.branevia.ballistic.model.user;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using com.branevia.platform.business.mapping;
using Branevia.Ballistic.Business.Item;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game;
using Branevia.Integration.Rumble;

namespace com.branevia.platform {
	public class UserProfile
    {
		//State
		public const int MAX_LOADOUTS = 5;
		public const int MAX_SPECIALIZATIONS = 5;
        public const int SPEC_UNLOCK_LEVEL = 2;


        private User m_userData;

		/// <summary>
		/// Needs the PlatformCanvas singleton ready, since the private constructor reads from it
		/// immediately.
		/// </summary>
		private UserProfile(){
            SessionNetwork = Singleton<Branevia.Integration.Rumble.PlatformCanvas> .Instance.RAPI.General.Channel;
            SessionToken = Singleton<Branevia.Integration.Rumble.PlatformCanvas> .Instance.RAPI.Player.PlayerAccessToken;
            LocalUserStats = new UserStats ();
        }

		public static GameClient LocalGameClient;
		public static GameClient CachedLocalGameClient;
		public static bool FirstLogin = false;

		public string SessionToken;
		public string SessionNetwork;

		public int WeaponXpBoostTimeLeft;

		private static UserProfile m_Instance = null;
		public static UserProfile Instance {
			get {
				if (m_Instance == null) {
					m_Instance = new UserProfile ();
				}
				return m_Instance;
			}
			// Assigning null is ignored, so the instance can be replaced but not cleared through
			// this setter.
			set {
				if (value == null) {
					return;
				}
				m_Instance = value;
			}
		}

		/// <summary>
		/// Null until ParseUserData runs; ScreenName, CanPlay and IsNoob read it.
		/// </summary>
		public User UserData
        {
			get{ 
				return m_userData;
			}
		}

		public string Gukey;
        /// <summary>
        /// Read from the PlatformCanvas API on every access rather than stored.
        /// </summary>
        public string RumPlayerId
        {
            get { return Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Player.PlayerGukey; }
        }
        public string ScreenName
        {
            get { return UserData == null ? null : UserData.Nickname; }
        }

        public UserStats LocalUserStats;
        #region Noob Protection
        private MatchmakingSettings m_matchmakingSettings;
        public bool IsNoob
        {
            get
            {
                // Caches the first MatchmakingSettings entry on first use, so settings must
                // already be parsed and non-empty; later ParseSettings calls don't change it.
                if (m_matchmakingSettings == null)
                {
                    //get noob protection settings container from your settings container
                    m_matchmakingSettings = SettingsContainer.Instance.GetSettingsOfType<MatchmakingSettings>()[0];
                }
                // && binds tighter than ||, so a player who hasn't completed the first match is
                // always a noob. Example: with protection enabled, a limit of 1000 and XP of 1500,
                // this gives false once the first match is done and true before.
                return m_matchmakingSettings.NoobProtectionEnabled && m_matchmakingSettings.MaxXPForNoobProtection > Instance.UserData.XP || !QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.CompletedFirstMatch);
            }
        }
        #endregion

		public void ParseUserData(EsObject p_data){
            m_userData = EsObjectToUserMapper.esObjectToUser(p_data);
			Gukey = m_userData.GamePlayerId;	
		}

		/// <summary>
		/// Gives each loaded game item its type's reference setter, filling the ItemSets lists that
		/// ItemSetFacade reads; run it after game items are loaded.
		/// </summary>
		public void SetGameItemReferences(){
			foreach (GameItem item in GameItemContainer.Instance.GetItemsOfType<GameItem>()) {
				GameItemReferenceSetterFactory.GetReferenceSetter (item).SetReferences (item);
			}
		}

		public void ParseSettings(EsObject[] p_settingArray){
			// Clears old settings first, so each call replaces the whole set; entries the mapper
			// returns as null are skipped.
			SettingsContainer.Instance.ResetContainer ();
			for (int i = 0; i < p_settingArray.Length; i++){
				var setting = EsObjectToSettingMapper.buildSetting (p_settingArray [i]);
				if (setting != null) {
					SettingsContainer.Instance.AddSettings (setting);
				}
			}
		}

		/// <summary>
		/// Each handler logs its outcome and unsubscribes itself, so it handles only one event.
		/// </summary>
		private void HandleItemPurchased(bool p_sucsess, string itemGameId){
			Debug.Log ("Sucsess = " + p_sucsess);
			Debug.Log ("itemGameId = " + itemGameId);
			PlatformManager.Instance.onItemPurchase -= this.HandleItemPurchased;
		}

		private void HandleSkillSelect(bool p_sucsess){
			Debug.Log ("Sucsess = " + p_sucsess);
			Debug.Log ("HandleSkillSelect DONE ");
			PlatformManager.Instance.onSkillSelect -= this.HandleSkillSelect;
		}

		private void HandleRespec(bool p_sucsess, string p_itemId){
			Debug.Log ("Sucsess = " + p_sucsess);
			Debug.Log ("HandleRespec DONE ");
			PlatformManager.Instance.onItemConsumed -= this.HandleRespec;
		}

		private void HandleLevelUp(bool p_sucsess, string p_itemId){
			Debug.Log ("Sucsess = " + p_sucsess);
			Debug.Log ("HandleLevelUp DONE ");
			PlatformManager.Instance.onItemConsumed -= this.HandleLevelUp;
		}

		private void HandleLoadoutUpdate(bool p_sucsess){
			Debug.Log ("Sucsess = " + p_sucsess);
			Debug.Log ("HandleLoadoutUpdate DONE ");
			PlatformManager.Instance.onLoadoutUpdate -= this.HandleLoadoutUpdate;
		}

		private void HandleUserInfoUpdate(){
			Debug.Log ("HandleUserInfoUpdate Done");
			PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= this.HandleUserInfoUpdate;
		}

		public Dictionary<PlayerHero, List<PlayerLoadout>> GetHeroesLoadouts(){
			return PlayerItemContainer.Instance.GetHeroesLoadouts ();
		}

        private ClientBootInfo m_bootInfo;

        /// <summary>
        /// Builds the LoginPlugin request from a byte marker, the player id, session token and
        /// network when present, client tech info, and boot performance data. m_bootInfo must
        /// already be set by SetBootPerformance.
        /// </summary>
        public PluginRequest CreateCompleteLoginRequest()
        {
            // Prepare response
            PluginRequest request = new PluginRequest();
            EsObject data = new EsObject();

            data.setByte("a", (byte)0);
            // Empty or null values are left out of the payload rather than sent.
            if (!string.IsNullOrEmpty(RumPlayerId))
            {
                data.setString(EsConstants.RUMBLE_KEY, RumPlayerId);
            }
            if (!string.IsNullOrEmpty(SessionToken))
            {
                data.setString(EsConstants.SESSION_TOKEN_KEY, SessionToken);
            }
            if (!string.IsNullOrEmpty(SessionNetwork))
            {
                data.setString(EsConstants.NETWORK_KEY, SessionNetwork);
            }

            // Device info
            data.setEsObject(EsConstants.CLIENT_TECH_INFO, ClientTechInfo.GetClientTechInfo().ToEsObject());

            // Performance data
            data.setEsObject("m", m_bootInfo.ToEsObject());

            request.Parameters = data;
            request.PluginName = "LoginPlugin";
            return request;
        }

        public LoginRequest CreateESLoginRequest()
        {
            // The player id doubles as the user name, with an empty password; the session token
            // travels in the plugin request instead.
            LoginRequest request = new LoginRequest
            {
                UserName = RumPlayerId,
                Password = string.Empty,
                EsObject = new EsObject(),
                UserVariables = new Dictionary<string, EsObject>()
            };

            return request;
        }

        /// <summary>
        /// Stores boot time, page time and peak memory for the next complete-login request.
        /// </summary>
        public void SetBootPerformance(int p_bootTime, int p_pageTime, int p_maxMemory)
        {
            m_bootInfo = new ClientBootInfo()
            {
                BootTime = p_bootTime,
                PageTime = p_pageTime,
                BootMemoryBytesMax = p_maxMemory
            };
        }

        public bool CanPlay()
        {
            // Requires ParseUserData to have run. Without flagging data the player may play;
            // otherwise play is blocked only when a present ban or suspension has State true.
            if (m_userData.Flagging == null)
            {
                return true;
            }
            return (m_userData.Flagging.BanInfo == null || !m_userData.Flagging.BanInfo.State)
                && (m_userData.Flagging.SuspensionInfo == null || !m_userData.Flagging.SuspensionInfo.State);
        }

        public int PossibleSpecializationPoints
        {
            get
            {
                return 1;
            }
        }




        public bool HasItemByType(string p_typeGukey)
        {
            return false;
        }

        /// <summary>
        /// Short field keys for EsObject payloads; CreateCompleteLoginRequest uses the player id,
        /// session token, network and client tech info keys.
        /// </summary>
        public class EsConstants
        {
            public const string RUMBLE_KEY = "a";
            public const string NETWORK_KEY = "b";
            public const string SESSION_TOKEN_KEY = "c";
            public const string GUKEY_KEY = "d";
            public const string VERSION_KEY = "e";
            public const string TYPE_KEY = "f";
            public const string SCREEN_NAME_KEY = "g";
            public const string SESSION_ID_KEY = "h";
            public const string GAME_INFO_KEY = "i";
            public const string USER_STATE_KEY = "j";
            public const string SESSION_START_KEY = "k";
            public const string IP_ADDRESS_KEY = "l";
            public const string SESSION_XP_KEY = "m";
            public const string CLIENT_TECH_INFO = "n";

            public const string CREDITS_KEY = "o";
            public const string PLATINUM_KEY = "p";

            public const string FIRST_SESSION_KEY = "q";
            public const string GAME_TO_BE_PLAYED_KEY = "r";

            public const string SUSPEND_INFO = "s";
            public const string BAN_INFO = "t";
        }
    }
}
