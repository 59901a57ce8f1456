/*
 * Sends the player's requests to the game's platform backend and turns the replies into local
 * state changes and C# events. Public methods first check their input locally, such as an empty
 * string, a missing owned item or a wallet that is too small. They then build an EsObject, through
 * EsObjectRequestBuilder or by hand, and send it through the network server controller. Replies
 * enter through HandlePluginEvent, which switches on the Action value and hands each reply to a
 * private On* handler; that handler updates shared singletons such as UserProfile or the item
 * containers and then raises the matching event. Local rejections call the same On* handlers
 * directly, so listeners get one callback shape for client and server failures alike. A separate
 * path queues HTTP calls through RapiExecutor, and a few methods call JavaScript in the hosting
 * page.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using LitJson;

using Electrotank.Electroserver5.Api;

using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.config;


using Branevia.Integration.Rumble;

// Platform communication
using com.branevia.platform.model.response;
using com.branevia.platform.model.request;
using com.branevia.platform.rapi;
using com.branevia.platform.business.mapping;

using com.branevia.ballistic.model.settings.pricemodel;

namespace com.branevia.platform
{
    /// <summary>
    /// There is one instance, reached through Instance. Its events are multicast and keep their
    /// subscribers until they are removed or ResetListeners clears them all.
    /// </summary>
    public class PlatformManager 
    {
        public const string GAME_ID = "YOUR_GAME_ID";
        /// <summary>
        /// These are the names of JavaScript functions passed to Application.ExternalCall, so each
        /// must match a function defined by the page that hosts the player.
        /// </summary>
        public const string JS_PAYWALL_METHOD = "RG.openPaywall";
        public const string JS_REFRESH_BROWSER = "refreshBrowser";
        public const string JS_INITIALIZE_CANVAS = "gameSessionStarted";
        public const string JS_INVITE_FRIENDS_METHOD = "RG.social.openInviteFriends";
        /// <summary>
        /// Cache for BaseAddress; it is filled on the first read and reused afterwards.
        /// </summary>
        private string m_baseAddress;

        /// <summary>
        /// Holds prepared REST executors between ExecutePlatformCall enqueueing them and
        /// CheckForNextExecution starting them.
        /// </summary>
        protected Queue<RapiExecutor> m_rapiCalls;
        protected List<RumFriendship> m_rumFriends;
        protected List<SocialFriend> m_socialFriends;

        /// <summary>
        /// Short string codes for loadout slots. Every value in this set is different from the
        /// others, so each code names exactly one slot.
        /// </summary>
        public class InventorySlot
        {
            public const string PrimaryWeapon = "p";
            public const string PrimaryWeaponSkin = "ps";
            public const string SideArm =  "s";
            public const string SideArmWeaponSkin =  "ss";
            public const string Melee =  "m";
            public const string Explosive =  "e";
            public const string RenameLoadout =  "r";
            public const string Headgear = "h";
            public const string Character = "c";
            public const string Misc1 = "1";
            public const string Misc2 = "2";
            public const string Specialization = "rs";
        }

        /// <summary>
        /// Field keys used inside platform EsObject messages. Some values repeat: NICKNAME and
        /// LOADOUT_NEW_ITEM are both "n", and LOADOUT_SLOT and FB_TRIGGER are both "t". A key
        /// therefore only has meaning within the message of one particular Action.
        /// </summary>
        public class EsConstants
        {
            /// <summary>
            /// The reply handlers read this key with a default of false, so a reply that lacks it
            /// counts as a failure.
            /// </summary>
            public const string SUCCESS = "s";
            public const string NICKNAME = "n";
            public const string UPDATE_NICKNAME_ON_PLATFORM = "u";
            public const string LOADOUT_GUKEY = "l";
            public const string LOADOUT_SLOT = "t";
            public const string LOADOUT_NEW_ITEM = "n";
            public const string SPECIALIZATION_TREE = "p";
            public const string SPECIALIZATION_ID = "sp";
            public const string SPECIALIZATION_NAME = "sn";
            public const string CURRENCY_TO_USE = "c";
            public const string ITEM_TYPE_GUKEY = "i";
            public const string TARGET_ITEM = "ts";
            public const string ITEM_GUKEY = "j";
            public const string LOADOUT_TEAM_SLOT = "k";
            public const string ES_ITEM_SKIN_GUKEY = "ls";
            public const string ES_LOADOUT_NEW_NAME = "ln";
            public const string ES_CREDITS = "qc";
            public const string ES_PLATINUM = "qp";
            public const string ES_RUM_PLAYER_GUKEY = "rg";
			public const string FB_TRIGGER = "t";
			public const string FB_EXPLICITY = "e";
            public const string PLAYER_PREFS = "pp";
        }

        /// <summary>
        /// Each value is cast to a byte and stored under key "a" in outgoing messages, and
        /// HandlePluginEvent receives replies as the same values. Because the numbering is
        /// implicit, inserting or reordering members changes every value after that point on the
        /// wire.
        /// </summary>
        public enum Action
        {
            ChangeNickname,
            UpdateLoadout,
            ItemPurchase,
            SelectSkill,
            /// <summary>
            /// The explicit 5 leaves 4 unused and pushes every later member up by one:
            /// UpdateWalletInfo is 6, ChangeRegion 14 and SettingsSync 28. All values stay well
            /// inside the byte range used when they are sent.
            /// </summary>
            RenameSpecialization = 5,
			UpdateWalletInfo,
            WeaponXpTransfer,
            RumPlayerGukeySearch,
			PostOpenGraphStory,
			FreeItemsReceived,
			ChangePlayerPrefs,
			UpdateUserInfo,
            ConsumeItem,
            ChangeRegion,
            OpenPaywallTelemetry,
            ConsumableTransfer,
            SessionStart,
            ConnectionRefusedForMaxPing,
            GetNearbyRankings,
            GetTopRankings,
            EquipSkin,
            OpenLockbox,
            EarlyLockboxPurchase,
            PlayerItemSync,
            EquipVanityItem,
            ConfigItemSync,
            GameItemSync,
            SettingsSync
        }

        /// <summary>
        /// Built lazily from Application.dataPath with a trailing slash and then cached, so the
        /// platform check runs once per instance.
        /// </summary>
        public string BaseAddress
        {
            get
            {           
                if (String.IsNullOrEmpty(m_baseAddress))
                {
                    m_baseAddress = Application.dataPath + "/";

                    switch (Application.platform)
                    {                        
                        case RuntimePlatform.OSXEditor:
                        case RuntimePlatform.OSXPlayer:
                        case RuntimePlatform.WindowsPlayer:
                        case RuntimePlatform.WindowsEditor:
                        case RuntimePlatform.LinuxPlayer:
                            m_baseAddress = "file://" + m_baseAddress;
                            break;
                    }                
                }

                return m_baseAddress;
            }
        }

        /// <summary>
        /// Inside this class the bare name Action is the nested enum. Generic forms such as
        /// Action&lt;bool&gt; still resolve to System.Action&lt;T&gt; because the enum takes no
        /// type arguments, but the parameterless events further down must spell out System.Action.
        /// </summary>
        public event Action<bool> onNicknameChanged;
        public event Action<string, bool> onSpecializationUpdate;
        public event Action<bool,int,int> onWalletUpdated;
        public event Action<bool, string> onPlayerSearchComplete;
		public event Action<bool, string, bool> onFBStoryPublished;
        public event Action<List<FreeItemNotice>> onFreeItemReceived;
        public event Action<bool> onTransferResponse;
        public event Action<bool, string> onItemPurchase;
        public event Action<bool, string> onItemConsumed;
        public event Action<bool, string> onTransferConsumed;
        public event Action<bool> onSkillSelect;
        public event Action<bool> onEquipSkin;
        public event Action<bool> onVanityItemsChanged;
        public event Action<bool, LockboxOpenResponse> onLockboxOpen;
        public event Action<bool> onLoadoutUpdate;
        public event Action<RegionChangeResponse> onRegionChange;
        public event Action<LeaderboardRankingsResponse> onNearbyRankingsResponse;
        public event Action<LeaderboardRankingsResponse> onRankingsResponse;
        public event System.Action onPlayerProfileAndInventoryUpdate;
        public event System.Action onConfigItemSync;
        public event System.Action onGameItemSync;
        public event System.Action onPlayerItemSync;
        public event System.Action onSettingsSync;

        private Transform _container;
        /// <summary>
        /// Lazily creates a GameObject named "PlatformCallExecutors" to parent helper objects.
        /// Unity's overloaded null check also treats a destroyed object as null, so in that case a
        /// fresh container is built.
        /// </summary>
        protected Transform m_container
        {
            get
            {
                if (_container == null)
                {
                    GameObject container = new GameObject("PlatformCallExecutors");
                    // Keeps the container alive across scene loads, which matches the lifetime of
                    // the singleton that owns it.
                    GameObject.DontDestroyOnLoad(container);
                    _container = container.transform;
                }

                return _container;
            }
        }
        

        /// <summary>
        /// The one shared instance, built on first use.
        /// </summary>
        public static PlatformManager Instance
        {
            // Singleton<PlatformManager> creates and holds the instance, which is why the
            // constructor below takes no arguments.
            get { return Singleton<PlatformManager>.Instance; }
        }

        /// <summary>
        /// Only the REST queue is created here. Every event starts with no subscribers, and the
        /// nickname field starts as null.
        /// </summary>
        PlatformManager()
        {
            m_rapiCalls = new Queue<RapiExecutor>();
        }

        /// <summary>
        /// Clears every event this class declares, all 23 of them, which drops every subscriber at
        /// once. An event added later must also be nulled here, or its old subscribers will survive
        /// a reset.
        /// </summary>
        public void ResetListeners()
        {
            onNicknameChanged = null;
            onLoadoutUpdate = null;
            onSpecializationUpdate = null;
            onTransferResponse = null;            
            onItemConsumed = null;
            onTransferConsumed = null;
            onWalletUpdated = null;
            onPlayerSearchComplete = null;
            onFBStoryPublished = null;
            onFreeItemReceived = null;
            onPlayerProfileAndInventoryUpdate = null;
			
            onItemPurchase = null;
            onSkillSelect = null;
            onEquipSkin = null;
            onVanityItemsChanged = null;
            onLockboxOpen = null;
            onRegionChange = null;
            onNearbyRankingsResponse = null;
            onRankingsResponse = null;
            onConfigItemSync = null;
            onGameItemSync = null;
            onSettingsSync = null;
            onPlayerItemSync = null;
        }

        /// <summary>
        /// An empty region is never sent. It goes straight to OnRegionChanged with null data, so
        /// region listeners still get a callback through the same response builder the server reply
        /// uses.
        /// </summary>
        public void ChangeRegion(string p_region, bool p_forceProfileSave)
        {
            if (string.IsNullOrEmpty(p_region))
            {
                OnRegionChanged(null);
                return;
            }

            RegionChangeRequest request = new RegionChangeRequest(p_region, p_forceProfileSave);
            SendPlatformMessage(
                EsObjectRequestBuilder.BuildRegionChangeRequest(request));
        }

        public void RequestNearbyRankings()
        {
            // Rankings are requested for the current player's RumPlayerId. The result arrives
            // later through onNearbyRankingsResponse.
            NearbyRankingsRequest request = new NearbyRankingsRequest(UserProfile.Instance.RumPlayerId);
            SendPlatformMessage(
                EsObjectRequestBuilder.BuildNearbyRankingsRequest(request));
        }

        public void RequestTopRankings(int p_offset)
        {
            // The offset is passed through unchanged; paging and range checks, if any, are left to
            // the request type and the server.
            TopRankingsRequest request = new TopRankingsRequest(UserProfile.Instance.RumPlayerId, p_offset);
            SendPlatformMessage(
                EsObjectRequestBuilder.BuildTopRankingsRequest(request));
        }

        /// <summary>
        /// Reloads the hosting page for the region the platform currently reports, through the same
        /// JavaScript call as RedirectToRegion.
        /// </summary>
        public void RefreshCanvas()
        {
            RedirectToRegion(PlatformCanvas.Instance.RAPI.Localization.CurrentRegion);
        }

        public void ChangeNickname(string p_newNickname)
        {
            // The name is remembered before any check, because OnNicknameChanged writes this
            // stored value into the profile when a success arrives later. An empty name is stored
            // too, but that handler ignores an empty value.
            m_lastRequestedNickname = p_newNickname;

            if (string.IsNullOrEmpty(p_newNickname))
            {
                OnNicknameChanged(false);
                return;
            }

            // Asking for the current ScreenName counts as an immediate success with no server
            // round trip. OnNicknameChanged(true) then copies the name into UserData.Nickname.
            if (string.Equals(p_newNickname, UserProfile.Instance.ScreenName))
            {
                OnNicknameChanged(true);
                return;
            }
                
            
            // The server's answer arrives later as Action.ChangeNickname and runs through
            // HandlePluginEvent into OnNicknameChanged.
            RequestNicknameChangeOnServer(p_newNickname);
        }

        public void SearchRumPlayerGukey(string p_rumPlayerScreenName)
        {                       
            RequestRumPlayerGukey(p_rumPlayerScreenName);            
        }
	
	/// <summary>
	/// The return value only says whether a message was sent; a missing trigger returns false and
	/// reports failure to listeners at once. Whether the story was actually published arrives later
	/// through onFBStoryPublished.
	/// </summary>
	public bool PostOpenGraphStory(string p_trigger, bool p_explicity = false)
 	{ 
        if (string.IsNullOrEmpty(p_trigger))
        {
            OnStoryPublished(false, p_trigger, p_explicity);
            return false;
        }

		EsObject data = new EsObject();        
		// Built by hand rather than through EsObjectRequestBuilder. The "t" and "e" keys are the
		// same strings as EsConstants.FB_TRIGGER and FB_EXPLICITY, which HandlePluginEvent reads
		// back from the reply.
		data.setByte("a", (byte)Action.PostOpenGraphStory);
		data.setString("t", p_trigger);
		data.setBoolean("e",p_explicity);
		SendPlatformMessage(data);

        return true;
	} 

        public void UpdateWalletInfo()
        {
            RequestWalletUpdate();
        }
        
        public void SessionStart()
        {
            RequestSessionStart();
        }

        /// <summary>
        /// Does nothing when the paywall feature flag is off, unless the caller asks for the
        /// paywall-down error. HasEnoughMoney calls this without arguments, so a shortfall while
        /// the flag is off fails quietly.
        /// </summary>
        public void OpenPayWall(bool p_displayErrorIfDisabled = false)
        {
            if (PlatformCanvas.Instance.RAPI.FeatureFlags.PaywallEnabled)
            {
                // Fullscreen is left before each browser-side call in this class, presumably so
                // the page UI opened by JavaScript can be seen.
                if (Screen.fullScreen)
                {
                    Screen.fullScreen = false;
                }
            
                Application.ExternalCall(JS_PAYWALL_METHOD);
                
                // After the page call, a telemetry message is sent to the game server recording
                // that the paywall was opened.
                var openPaywallTeletryRequest = new OpenPaywallTelemetryRequest();
                var data = EsObjectRequestBuilder.BuildOpenPaywallTeletryRequest(openPaywallTeletryRequest);
                SendPlatformMessage(data);
            }
            else if (p_displayErrorIfDisabled)
            {
                QCApplication.Instance.Error.PayWallDown();
            }
        }
        
        public void RedirectToRegion(string p_targetRegion)
        {
            if (Screen.fullScreen)
            {
                Screen.fullScreen = false;
            }

            // The target region is passed as the single argument to the page's refresh function.
            Application.ExternalCall(JS_REFRESH_BROWSER, p_targetRegion);
        }

        public void InitializeCanvas(bool p_firstLogin)
        {
            // bool.ToString gives "True" or "False"; lowering it yields "true" or "false", the
            // spelling JavaScript uses for booleans.
            Application.ExternalCall(JS_INITIALIZE_CANVAS, p_firstLogin.ToString().ToLower());
        }

        public void OpenInviteFriends()
        {
            // When the feature flag is off this returns silently, with no error and no event.
            if (!PlatformCanvas.Instance.RAPI.FeatureFlags.InviteFriendsEnabled)
            {
                return;
            }

            if (Screen.fullScreen)
            {
                Screen.fullScreen = false;
            }

            Application.ExternalCall(JS_INVITE_FRIENDS_METHOD);
        }

        /// <summary>
        /// The public overload always reads through a POST form; the GET branch of the private
        /// overload is only reached by calling it directly.
        /// </summary>
        public void ReadRumPlayerInformation(string p_accountGukey, Action<JsonData, RapiExecutor> p_callback)
        {
            ReadRumPlayerInformation(p_accountGukey, true, p_callback);
        }

        public void PurchaseItem(string p_itemTypeGukey, InGameCurrency p_currency)
        {
            // With no period given, the purchase defaults to a permanent one.
            PurchaseItem(p_itemTypeGukey, p_currency, new PurchasePeriod(PeriodMode.Permanent));
        }

        public void PurchaseItem(string p_itemTypeGukey, InGameCurrency p_currency, PurchasePeriod p_purchasePeriod)
        {
            // An empty item id is rejected locally, and OnItemPurchase(false, null) tells
            // listeners with a null item id.
            if (string.IsNullOrEmpty(p_itemTypeGukey))
            {
                OnItemPurchase(false, null);
                return;
            }
            // If the wallet is short, HasEnoughMoney has already tried to open the paywall before
            // this reports failure.
            if (!HasEnoughMoney(p_itemTypeGukey, p_currency, null, p_purchasePeriod))
            {
                OnItemPurchase(false, null);
                return;
            }

            RequestItemPurchase(p_itemTypeGukey, p_currency, p_purchasePeriod);
        }

        /// <summary>
        /// Respec failures are reported through OnItemConsumed rather than OnItemPurchase, because
        /// the request goes out as a consumable purchase.
        /// </summary>
        public void PurchaseRespecSkills(string p_loadoutId, string p_respecId, InGameCurrency p_currency)
        {
            if (!HasEnoughMoney(p_respecId, p_currency))
            {
                OnItemConsumed(false, null);
                return;
            }

            // The loadout must exist among the player's items; this check runs after the price
            // check, so a shortfall opens the paywall even when the loadout is missing.
            if (PlayerItemContainer.Instance.GetPlayerItem(p_loadoutId) == null)
            {
                OnItemConsumed(false, null);
                return;
            }

            RequestSkillRespec(p_loadoutId, p_respecId, p_currency);
        }

        /// <summary>
        /// Unlike the other purchase methods, this skips the price and ownership checks and sends
        /// the request straight away.
        /// </summary>
        public void PurchaseHeroUnlock(string p_heroUnlockId, string p_playerHeroID, InGameCurrency p_currency, PurchasePeriod p_purchasePeriod)
        {
            RequestHeroUnlock(p_heroUnlockId, p_playerHeroID, p_currency, p_purchasePeriod);
        }

        public void PurchaseSubscription(string p_subscriptionId, InGameCurrency p_currency)
        {
            if (!HasEnoughMoney(p_subscriptionId, p_currency))
            {
                OnItemConsumed(false, null);
                return;
            }

            RequestSubscription(p_subscriptionId, p_currency);
        }


        /// <summary>
        /// Only the price of p_gameItemId is checked here; the source ids and quantities go to the
        /// builder unchanged. Local failure is reported through onTransferConsumed.
        /// </summary>
        public void PurchaseXPTransfer(string[] p_fromId, string p_toId, string p_gameItemId, InGameCurrency p_currency, int[] quantity)
        {
            if (!HasEnoughMoney(p_gameItemId, p_currency))
            {
                OnTransferConsumed(false, null);
                return;
            }

            RequestXPTransfer(p_fromId, p_toId, p_gameItemId, p_currency, quantity);
        }

        /// <summary>
        /// Goes through the same permanent item purchase request as PurchaseItem, and failures
        /// surface on onItemPurchase.
        /// </summary>
        public void PurchaseUpSell(string p_itemId, InGameCurrency p_currency)
        {
            if (!HasEnoughMoney(p_itemId, p_currency))
            {
                OnItemPurchase(false, null);
                return;
            }

            RequestItemPurchase(p_itemId, p_currency, new PurchasePeriod(PeriodMode.Permanent));
        }

        public void PurchaseLevelUp(string p_heroId, string p_levelUpId, InGameCurrency p_currency)
        {
            // The hero id is needed for the price check, because a LevelUp item is priced from the
            // hero's current level.
            if (!HasEnoughMoney(p_levelUpId, p_currency, p_heroId))
            {
                OnItemConsumed(false, null);
                return;
            }

            if (PlayerItemContainer.Instance.GetPlayerItem(p_heroId) == null)
            {
                OnItemConsumed(false, null);
                return;
            }

            RequestLevelUp(p_heroId, p_levelUpId, p_currency);
        }

        /// <summary>
        /// Consumables bought here report both local and server outcomes through onItemConsumed.
        /// </summary>
        public void PurchaseConsumable(string p_itemId, InGameCurrency p_currency)
        {
            if (!HasEnoughMoney(p_itemId, p_currency))
            {
                OnItemConsumed(false, null);
                return;
            }

            RequestConsumableItem(p_itemId, p_currency);
        }

        public void UpdateLoadout(string p_loadoutId, PlayerLoadout p_newLoadout)
        {
            // Fails locally, with onLoadoutUpdate(false), when the loadout is not owned or no new
            // loadout is given.
            if (PlayerItemContainer.Instance.GetPlayerItem(p_loadoutId) == null || p_newLoadout == null)
            {
                OnLoadoutUpdate(false);
                return;
            }

            RequestLoadoutUpdate(p_loadoutId, p_newLoadout);
        }
        
        public void SelectSkill(string p_loadoutId, HeroSkill p_skill)
        {
            // Only loadout ownership is checked; the skill itself is passed to the builder as it
            // is.
            if (PlayerItemContainer.Instance.GetPlayerItem(p_loadoutId) == null)
            {
                OnSkillSelect(false);
                return;
            }

            RequestSkillSelect(p_loadoutId, p_skill);
        }

        /// <summary>
        /// Equip and unequip requests, both here and for vanity items, go out with no local checks.
        /// Their replies are handled by OnEquipSkin and OnVanityItemsChanged.
        /// </summary>
        public void EquipSkin(string p_playerHeroId, string p_playerHeroSkinId)
        {
            RequestEquipSkin(p_playerHeroId, p_playerHeroSkinId);
        }

        public void EquipVanityItem(string p_playerHeroId, string p_playerVanityItemId)
        {
            RequestEquipVanity(p_playerHeroId, p_playerVanityItemId);
        }

        public void UnequipVanityItem(string p_playerHeroId, string p_playerVanityItemId)
        {
            RequestUnequipVanity(p_playerHeroId, p_playerVanityItemId);
        }

        public void UpdateUserInfo()
        {            
            RequestUserInfoUpdate();
        }

        /// <summary>
        /// An empty preferences string is dropped without a message or an event.
        /// </summary>
        public void SavePlayerPrefs(string p_playerPrefs)
        {
            if (string.IsNullOrEmpty(p_playerPrefs))
            {
                return;
            }

            RequestPlayerPrefsUpdate(p_playerPrefs);       
        }

        /// <summary>
        /// Both shorter overloads assume a permanent purchase period; the second also supplies the
        /// hero whose level feeds a LevelUp price.
        /// </summary>
        private bool HasEnoughMoney(string p_gameItemId, InGameCurrency p_currency)
        {
            return HasEnoughMoney(p_gameItemId, p_currency, null, new PurchasePeriod(PeriodMode.Permanent));
        }
        
        private bool HasEnoughMoney(string p_gameItemId, InGameCurrency p_currency, string p_heroId)
        {
            return HasEnoughMoney(p_gameItemId, p_currency, p_heroId, new PurchasePeriod(PeriodMode.Permanent));
        }

        /// <summary>
        /// Finds how many of the item the player already has, asks the item's price model for the
        /// price of the next one in the chosen currency and period, and compares that with the
        /// wallet balance. A price equal to the balance passes: a price of 100 against 100 held
        /// returns true.
        /// </summary>
        private bool HasEnoughMoney(string p_gameItemId, InGameCurrency p_currency, string p_heroId, PurchasePeriod p_purchasePeriod)
        {
            GameItem gameItem = GameItemContainer.Instance.GetGameItem(p_gameItemId);
            int currentAmount;
        
            if (gameItem is LevelUp)
            {
                PlayerHero playerHero = PlayerItemContainer.Instance.GetPlayerItem(p_heroId) as PlayerHero;
                // Levels past the first count as units already bought. A hero at level 4 gives 3,
                // and level 1 or 0 gives 0 because of the floor.
                currentAmount = Mathf.Max(playerHero.Level - 1, 0);
            }
            else if (gameItem is Loadout)
            {
                // Loadouts are priced by how many the player already owns, so the second copy can
                // cost more than the first.
                var count = PlayerItemContainer.Instance.GetPlayerItemCount(p_gameItemId);

                currentAmount = count;
            }
            else
            {
                // Every other item type is priced as a first purchase.
                currentAmount = 0;
            }

            int price = GameItemUtils.GetPriceModel(gameItem).GetPurchaseOption(p_purchasePeriod).GetPriceForCurrency(p_currency, currentAmount);
            
            // A negative price is the price model's error signal; it is logged and treated as
            // unaffordable, without opening the paywall.
            if (price < 0)
            {
                Debug.LogWarning("Error checking item price");
                return false;
            }

            if (price <= UserProfile.Instance.UserData.Wallet.GetCurrency(p_currency))
            {
                return true;
            }
            else
            {
                // On a shortfall the paywall opens before returning false, so every caller that
                // uses this check also triggers the paywall.
                OpenPayWall();
                return false;
            }
        }

        private void ReadRumPlayerInformation(string p_accountGukey, bool p_usePost, Action<JsonData, RapiExecutor> p_callback)
        {
            // The POST form and the GET query carry the same three fields: access token, account
            // gukey and a request for network profiles.
            if (p_usePost)
            {
                RapiExecutorData rapiData = new RapiExecutorData();
                rapiData.AddField("accessToken", PlatformCanvas.Instance.RAPI.Player.PlayerAccessToken);
                rapiData.AddField("gukey", p_accountGukey);    
                rapiData.AddField("showNetworkProfiles", "true");
                ExecutePlatformCall("/rapiGame/account/read", rapiData, p_callback);
            }
            else
            {
                // The values are joined into the query string as they are, without any URL
                // encoding.
                ExecutePlatformCall("/rapiGame/account/read?"+
                                     "accessToken=" + PlatformCanvas.Instance.RAPI.Player.PlayerAccessToken + "&" +
                                     "gukey="+p_accountGukey+"&" +
                                     "showNetworkProfiles="+"true", p_callback);
            }
        }

        /// <summary>
        /// These convenience overloads fill in a null form body, a null callback, or both.
        /// </summary>
        public void ExecutePlatformCall(string p_service)
        {
            ExecutePlatformCall(p_service, null, null);
        }

        public void ExecutePlatformCall(string p_service, Action<JsonData, RapiExecutor> p_callback)
        {
            ExecutePlatformCall(p_service, null, p_callback);
        }

        public void ExecutePlatformCall(string p_service, RapiExecutorData p_data)
        {
            ExecutePlatformCall(p_service, p_data, null);
        }

        /// <summary>
        /// Prefixes the service path with the platform URL, attaches the optional callback and
        /// queues the executor.
        /// </summary>
        public void ExecutePlatformCall(string p_service, RapiExecutorData p_data, Action<JsonData, RapiExecutor> p_callback)
        {
            // Without a valid API address and player gukey, nothing is queued; the callback is
            // invoked at once with null JSON and a null executor, so callbacks must handle nulls.
            if (!PlatformCanvas.Instance.IsApiAddressValid() || !PlatformCanvas.Instance.IsGukeyValid())
            {                
                if (p_callback != null)
                {
                    p_callback(null, null);
                }
                return;
            }

            // Executors come from RapiExecutor.GetExecutor, so Prepare must be called here before
            // each use.
            var rapiExecutor = RapiExecutor.GetExecutor();
            rapiExecutor.Prepare(PlatformCanvas.Instance.RAPI.General.PlatformUrl + p_service, p_data);

            if (p_callback != null)
            {
                // The callback is added to OnComplete before the executor is queued, so it is
                // already in place when execution starts.
                rapiExecutor.OnComplete += p_callback;
            }

            m_rapiCalls.Enqueue(rapiExecutor);

            // Each enqueue is followed right away by a dequeue, so in this class a call starts as
            // soon as it is queued rather than waiting for earlier calls.
            CheckForNextExecution();
        }

        /// <summary>
        /// Takes entries off the queue until it finds a non-null executor, then starts only that
        /// one. Any null entries are thrown away on the way.
        /// </summary>
        public void CheckForNextExecution()
        {
            RapiExecutor executor = null;

            while ((executor == null) && (m_rapiCalls.Count > 0))
            {
                executor = m_rapiCalls.Dequeue();
            }

            if (executor != null)
            {
                executor.Execute();
            }
        }

        /// <summary>
        /// Parses the server's user data into UserProfile and tells MapLoader it has arrived. The
        /// combined profile-and-inventory event fires only after login, so the first profile load
        /// during login stays silent.
        /// </summary>
        public void UpdatePlayerProfile(EsObject data, bool p_loginDone)
        {
            UserProfile.Instance.ParseUserData(data);
            MapLoader.Instance.UserProfileReceived();

            if(p_loginDone && onPlayerProfileAndInventoryUpdate != null)
            {
                onPlayerProfileAndInventoryUpdate();
            }
        }
        
        private void RequestSessionStart()
        {
            EsObject data = EsObjectRequestBuilder.BuildSessionStart();
            SendPlatformMessage(data);
        }

        /// <summary>
        /// Purchase, consumable and transfer requests are built by EsObjectRequestBuilder, and
        /// SendPlatformMessage sends them. Each reply comes back through HandlePluginEvent.
        /// </summary>
        private void RequestItemPurchase(string p_itemTypeGukey, InGameCurrency p_currency, PurchasePeriod p_purchasePeriod)
        {
            EsObject data = EsObjectRequestBuilder.BuildItemPurchaseRequest(p_itemTypeGukey, p_currency, p_purchasePeriod);
            SendPlatformMessage(data);
        }

        /// <summary>
        /// These two lockbox requests are public and have no local checks. Open replies reach
        /// onLockboxOpen, and early purchase replies reach onItemPurchase.
        /// </summary>
        public void RequestLockboxOpen(string p_lockboxId, bool p_isOpenAgain = false)
        {
            EsObject data = EsObjectRequestBuilder.BuildLockboxOpenRequest(p_lockboxId, p_isOpenAgain);
            SendPlatformMessage(data);
        }

        public void RequestLockboxEarlyPurchase(string p_lockboxGameItemId, InGameCurrency p_lockboxCurrency, InGameCurrency p_purchaseCurrency)
        {
            EsObject data = EsObjectRequestBuilder.BuildEarlyLockboxUnlockRequest(p_lockboxGameItemId, p_lockboxCurrency, p_purchaseCurrency);
            SendPlatformMessage(data);
        }

        private void RequestHeroUnlock(string p_heroUnlockId, string p_playerHeroID, InGameCurrency p_currency, PurchasePeriod p_purchasePeriod)
        {
            // Uses the four-argument consumable builder with the owned player item first and the
            // game item second. Respec and level-up below follow the same order.
            EsObject data = EsObjectRequestBuilder.BuildConsumablePurchaseRequest(p_playerHeroID, p_heroUnlockId, p_currency, p_purchasePeriod);
            SendPlatformMessage(data);
        }

        private void RequestBoost(string p_boostId, InGameCurrency p_currency, PurchasePeriod p_purchasePeriod)
        {
            // Uses the three-argument consumable builder: there is no owning item, only the game
            // item, currency and period.
            EsObject data = EsObjectRequestBuilder.BuildConsumablePurchaseRequest(p_boostId, p_currency, p_purchasePeriod);
            SendPlatformMessage(data);
        }

        private void RequestSubscription(string p_subscriptionId, InGameCurrency p_currency)
        {
            EsObject data = EsObjectRequestBuilder.BuildConsumablePurchaseRequest(p_subscriptionId, p_currency, new PurchasePeriod(PeriodMode.Permanent));
            SendPlatformMessage(data);
        }

        private void RequestSkillSelect(string p_loadoutId, HeroSkill p_skill)
        {
            EsObject data = EsObjectRequestBuilder.BuildSelectSkillRequest(p_loadoutId, p_skill);
            SendPlatformMessage(data);
        }

        private void RequestEquipSkin(string p_playerHeroId, string p_playerHeroSkinId)
        {
            EsObject data = EsObjectRequestBuilder.BuildEquipSkinRequest(p_playerHeroId, p_playerHeroSkinId);
            SendPlatformMessage(data);
        }

        private void RequestEquipVanity(string p_playerHeroId, string p_playerVanityItemId)
        {
            EsObject data = EsObjectRequestBuilder.BuildEquipVanityRequest(p_playerHeroId, p_playerVanityItemId);
            SendPlatformMessage(data);
        }

        private void RequestUnequipVanity(string p_playerHeroId, string p_playerVanityItemId)
        {
            EsObject data = EsObjectRequestBuilder.BuildUnequipVanityRequest(p_playerHeroId, p_playerVanityItemId);
            SendPlatformMessage(data);
        }

        private void RequestSkillRespec(string p_loadoutId, string p_respecId, InGameCurrency p_currency)
        {
            EsObject data = EsObjectRequestBuilder.BuildConsumablePurchaseRequest(p_loadoutId, p_respecId, p_currency, new PurchasePeriod(PeriodMode.Permanent));
            SendPlatformMessage(data);
        }

        private void RequestLevelUp(string p_heroId, string p_levelUpId, InGameCurrency p_currency)
        {
            EsObject data = EsObjectRequestBuilder.BuildConsumablePurchaseRequest(p_heroId, p_levelUpId, p_currency, new PurchasePeriod(PeriodMode.Permanent));
            SendPlatformMessage(data);
        }

        private void RequestConsumableItem(string p_itemId, InGameCurrency p_currency)
        {
            EsObject data = EsObjectRequestBuilder.BuildConsumablePurchaseRequest(p_itemId, p_currency, new PurchasePeriod(PeriodMode.Permanent));
            SendPlatformMessage(data);
        }

        private void RequestXPTransfer(string[] p_fromId, string p_toId, string p_gameItemId, InGameCurrency p_currency, int[] quantity)
        {
            EsObject data = EsObjectRequestBuilder.BuildTransferConsumableRequest(p_fromId, p_toId, p_gameItemId, p_currency, quantity);
            SendPlatformMessage(data);
        }

        private void RequestLoadoutUpdate(string p_loadoutId, PlayerLoadout p_newLoadout)
        {
            EsObject data = EsObjectRequestBuilder.BuildUpdateLoadoutRequest(p_loadoutId, p_newLoadout);
            SendPlatformMessage(data);
        }

        private void RequestWalletUpdate()
        {
            EsObject data = EsObjectRequestBuilder.BuildUpdateWalletRequest();
            SendPlatformMessage(data);
        }
        
        private void RequestUserInfoUpdate()
        {
            EsObject data = EsObjectRequestBuilder.BuildUserInfoRequest();
            SendPlatformMessage(data);            
        }

        private void RequestPlayerPrefsUpdate(string p_playerPrefs)
        {
            EsObject data = EsObjectRequestBuilder.BuildUpdatePlayerPrefsRequest(p_playerPrefs);
            SendPlatformMessage(data);
        }

        /// <summary>
        /// An empty screen name fails locally through OnPlayerSearchComplete(false, null) and sends
        /// nothing.
        /// </summary>
        private void RequestRumPlayerGukey(string p_rumPlayerScreenName)
        {
            if (string.IsNullOrEmpty(p_rumPlayerScreenName))
            {
                OnPlayerSearchComplete(false, null);
                return;
            }

            EsObject data = new EsObject();        
            // The reply carries the found gukey under EsConstants.ES_RUM_PLAYER_GUKEY, which
            // HandlePluginEvent reads with a null default.
            data.setByte("a", (byte)Action.RumPlayerGukeySearch);
            data.setString("n", p_rumPlayerScreenName);            
            SendPlatformMessage(data);
        }

        /// <summary>
        /// This is public and skips ChangeNickname's checks without storing
        /// m_lastRequestedNickname. On success, the profile gets whatever name was stored last, or
        /// nothing if that value is null.
        /// </summary>
        public void RequestNicknameChangeOnServer(string p_newNickname)
        {
            EsObject data = new EsObject();        
            data.setByte("a", (byte)Action.ChangeNickname);
            data.setString("n", p_newNickname);            
            SendPlatformMessage(data);
        }

        /// <summary>
        /// The flag is passed on to the builder; the reply is applied by OnPlayerItemsSynchronized.
        /// </summary>
        public void RequestPlayerItemSync(bool p_all = false)
        {
            EsObject data = EsObjectRequestBuilder.BuildPlayerItemSyncRequest(p_all);
            SendPlatformMessage(data);
        }

        /// <summary>
        /// The config, game item and settings syncs each get a reply routed to their own OnXSync
        /// handler, which fills its container.
        /// </summary>
        public void RequestConfigItemSync()
        {
            EsObject data = EsObjectRequestBuilder.BuildConfigItemSyncRequest();
            SendPlatformMessage(data);
        }

        public void RequestGameItemSync()
        {
            EsObject data = EsObjectRequestBuilder.BuildGameItemSyncRequest();
            SendPlatformMessage(data);
        }

        public void RequestSettingsSync()
        {
            EsObject data = EsObjectRequestBuilder.BuildSettingsSyncRequest();
            SendPlatformMessage(data);
        }

        /// <summary>
        /// Every outgoing platform message in this class, whether built by hand or by a builder,
        /// goes through this single call to the server controller.
        /// </summary>
        public void SendPlatformMessage(EsObject p_data)
        {
            NetworkManager.networkManager.serverController.SendPlatformEvent(p_data);            
        }

        /// <summary>
        /// Routes a server reply to its handler according to its action. Most cases read the
        /// success flag with a default of false. Actions without a case, such as SessionStart,
        /// ChangePlayerPrefs, UpdateUserInfo, OpenPaywallTelemetry and ConnectionRefusedForMaxPing,
        /// are ignored.
        /// </summary>
        public void HandlePluginEvent(Action p_action, EsObject p_data)
        {
            switch (p_action)
            {
                case Action.ChangeNickname:
                    OnNicknameChanged(p_data.getBoolean(EsConstants.SUCCESS, false));
                    break;

                case Action.UpdateLoadout:
                    OnLoadoutUpdate(p_data.getBoolean(EsConstants.SUCCESS, false));
                    break;

                case Action.ItemPurchase:
                    OnItemPurchase(p_data.getBoolean(EsConstants.SUCCESS, false), p_data);
                    break;

                case Action.SelectSkill:
                    OnSkillSelect(p_data.getBoolean(EsConstants.SUCCESS, false));
                    break;

                case Action.ConsumeItem:
                    OnItemConsumed(p_data.getBoolean(EsConstants.SUCCESS, false), p_data);                     
                    break;

                // These actions are received but deliberately do nothing here.
                case Action.RenameSpecialization:                    
                    break;

                case Action.UpdateWalletInfo:                                        
                    break;

                case Action.WeaponXpTransfer:                                        
                    break;

                case Action.RumPlayerGukeySearch:
                    OnPlayerSearchComplete(p_data.getBoolean(EsConstants.SUCCESS, false), p_data.getString(EsConstants.ES_RUM_PLAYER_GUKEY, null));
                    break;				
				// The trigger and explicit flag are read back from the reply, so listeners get the
				// values the server echoes, not the ones sent.
				case Action.PostOpenGraphStory:
					OnStoryPublished(p_data.getBoolean(EsConstants.SUCCESS, false), p_data.getString(EsConstants.FB_TRIGGER, null), p_data.getBoolean(EsConstants.FB_EXPLICITY, false));
					break;
				
				case Action.FreeItemsReceived:					
					break;
                // The whole reply goes to the region handler, which builds its own response
                // object, success flag included.
                case Action.ChangeRegion:
                    OnRegionChanged(p_data);
                    break;
                case Action.ConsumableTransfer:
                    OnTransferConsumed(p_data.getBoolean(EsConstants.SUCCESS, false), p_data);
                    break;

                case Action.GetNearbyRankings:
                    OnNearbyRankingArrived(p_data.getBoolean(EsConstants.SUCCESS, false), p_data);
                    break;

                case Action.GetTopRankings:
                    OnTopRankingsArrived(p_data.getBoolean(EsConstants.SUCCESS, false), p_data);
                    break;

                case Action.EquipSkin:
                    OnEquipSkin(p_data.getBoolean(EsConstants.SUCCESS, false));                    
                    break;

                case Action.OpenLockbox:
                    OnLockboxOpenArrived(p_data.getBoolean(EsConstants.SUCCESS, false), p_data);
                    break;

                // Early lockbox purchases report through the ordinary purchase handler and event.
                case Action.EarlyLockboxPurchase:
                    OnItemPurchase(p_data.getBoolean(EsConstants.SUCCESS, false), p_data);
                    break;

                case Action.EquipVanityItem:
                    OnVanityItemsChanged(p_data.getBoolean(EsConstants.SUCCESS, false));
                    break;

                // The four sync actions pass the raw data on and ignore the success flag; each
                // handler acts only when its response builder returns non-null.
                case Action.PlayerItemSync:
                    OnPlayerItemsSynchronized(p_data);
                    break;

                case Action.ConfigItemSync:
                    OnConfigItemSync(p_data);
                    break;

                case Action.GameItemSync:
                    OnGameItemSync(p_data);
                    break;

                case Action.SettingsSync:
                    OnSettingsSync(p_data);
                    break;
            }
        }

        /// <summary>
        /// Applies a player item sync to PlayerItemContainer and raises onPlayerItemSync.
        /// </summary>
        private void OnPlayerItemsSynchronized(EsObject p_data)
        {
            var response = EsObjectResponseBuilder.BuildPlayerItemSyncResponse(p_data);
            if (response != null)
            {
                PlayerItemContainer.Instance.Synchronize(response);

                if (onPlayerItemSync != null)
                {
                    onPlayerItemSync();
                }

                // The combined profile-and-inventory event fires only after login has completed,
                // matching UpdatePlayerProfile's rule, so syncs during login stay silent.
                if (NetworkManager.networkManager.serverController.LoginController.Complete &&
                    onPlayerProfileAndInventoryUpdate != null)
                {
                    onPlayerProfileAndInventoryUpdate();
                }
            }
        }

        /// <summary>
        /// Applies a config sync to ConfigItemContainer before notifying, so listeners see the
        /// updated container. A null response changes nothing and raises nothing.
        /// </summary>
        private void OnConfigItemSync(EsObject p_data)
        {
            var response = EsObjectResponseBuilder.BuildConfigItemSyncResponse(p_data);
            if (response != null)
            {
                ConfigItemContainer.Instance.Synchronize(response);

                if (onConfigItemSync != null)
                {
                    onConfigItemSync();
                }
            }
        }

        /// <summary>
        /// Same pattern as the config sync, but for GameItemContainer, which HasEnoughMoney and
        /// OnItemConsumed read from.
        /// </summary>
        private void OnGameItemSync(EsObject p_data)
        {
            var response = EsObjectResponseBuilder.BuildGameItemSyncResponse(p_data);
            if (response != null)
            {
                GameItemContainer.Instance.Synchronize(response);

                if (onGameItemSync != null)
                {
                    onGameItemSync();
                }
            }
        }

        /// <summary>
        /// Same pattern, applied to SettingsContainer and signalled by onSettingsSync.
        /// </summary>
        private void OnSettingsSync(EsObject p_data)
        {
            var response = EsObjectResponseBuilder.BuildSettingsSyncResponse(p_data);
            if (response != null)
            {
                SettingsContainer.Instance.Synchronize(response);

                if (onSettingsSync != null)
                {
                    onSettingsSync();
                }
            }
        }

        /// <summary>
        /// A reply with no data raises no event at all. Otherwise the success flag and the built
        /// response are both passed to onLockboxOpen.
        /// </summary>
        private void OnLockboxOpenArrived(bool p_success, EsObject p_data)
        {
            if (p_data == null)
            {
                return;
            }

            if (onLockboxOpen != null)
            {
                onLockboxOpen(p_success, EsObjectResponseBuilder.BuildLockboxOpenResponse(p_success, p_data));
            }
        }

        /// <summary>
        /// A failed top-rankings reply is dropped without telling listeners. The built response
        /// must also report success before onRankingsResponse fires.
        /// </summary>
        private void OnTopRankingsArrived(bool p_success, EsObject p_data)
        {
            if (!p_success)
            {
                return;
            }

            LeaderboardRankingsResponse response = EsObjectResponseBuilder.BuildRankingResponse(p_data);
            if (response.Success && onRankingsResponse != null)
            {
                onRankingsResponse(response);
            }
        }

        /// <summary>
        /// Same filtering as top rankings, but raised on onNearbyRankingsResponse.
        /// </summary>
        private void OnNearbyRankingArrived(bool p_success, EsObject p_data)
        {
            if (!p_success)
            {
                return;
            }

            LeaderboardRankingsResponse response = EsObjectResponseBuilder.BuildRankingResponse(p_data);
            if (response.Success && onNearbyRankingsResponse != null)
            {
                onNearbyRankingsResponse(response);
            }
        }

        private void OnRegionChanged(EsObject p_data)
        {
            // Also called with null data for an empty region request, so the builder must cope
            // with a null input.
            var response = EsObjectResponseBuilder.BuildRegionChangeResponse(p_data);

            // The preferred region is only written on success, and before listeners run, so they
            // can read the new value from UserProfile.
            if (response.Success)
            {
                UserProfile.Instance.UserData.PreferredRegion = response.TargetRegion;
            }
            
            if (onRegionChange != null)
            {
                onRegionChange(response);
            }
        }

        /// <summary>
        /// Set by ChangeNickname and cleared only after a successful change has been applied, so a
        /// failed attempt leaves the last requested name in place.
        /// </summary>
        protected string m_lastRequestedNickname = null;

        /// <summary>
        /// Called both for server replies and for the local shortcuts in ChangeNickname; in both
        /// cases the profile is updated before listeners hear the result.
        /// </summary>
        private void OnNicknameChanged(bool p_result)
        {
            if (p_result && !String.IsNullOrEmpty(m_lastRequestedNickname))
            {
                UserProfile.Instance.UserData.Nickname = m_lastRequestedNickname;
                m_lastRequestedNickname = null;
            }

            if (onNicknameChanged != null)
            {
                onNicknameChanged(p_result);
            }                        
        }

        /// <summary>
        /// Passes the search result to listeners; the gukey is null on local failure or when the
        /// reply lacks it.
        /// </summary>
        private void OnPlayerSearchComplete(bool p_success, string p_receivedGukey)
        {
            if (onPlayerSearchComplete != null)
            {
                onPlayerSearchComplete(p_success, p_receivedGukey);
            }
        }
        
        private void OnStoryPublished(bool p_success, string p_trigger, bool p_explicity)
        {
            if (onFBStoryPublished != null)
            {
                onFBStoryPublished(p_success, p_trigger, p_explicity);
            }
        }

        /// <summary>
        /// On success the item id is read from the reply and a user info refresh is sent. On
        /// failure listeners still get a call, with a null id.
        /// </summary>
        private void OnTransferConsumed(bool p_success, EsObject p_data)
        {
            string itemId = null;
            
            if (p_success)
            {
                if (p_data != null)
                {
                    itemId = p_data.getString(EsConstants.ITEM_TYPE_GUKEY, null);
                }            

                // Only the refresh request is sent here; listeners below run right away, not after
                // the refreshed data arrives.
                UpdateUserInfo();
            }

            if (onTransferConsumed != null)
            {
                onTransferConsumed(p_success, itemId);
            }
        }
			
		/// <summary>
		/// Same shape as OnTransferConsumed, with one extra step for Subscription items.
		/// </summary>
		private void OnItemConsumed(bool p_success, EsObject p_data)
        {
            string itemId = null;

            if (p_success)
            {
                if (p_data != null)
                {
                    itemId = p_data.getString(EsConstants.ITEM_TYPE_GUKEY, null);

                    var gameItem = GameItemContainer.Instance.GetGameItem(itemId);
                    // When the consumed item is a Subscription, a completed custom onboarding step
                    // named "exp_subscription" is removed, so it no longer counts as completed.
                    if (gameItem != null && gameItem is Subscription)
                    {
                        string onBoardingStep = "exp_subscription";
                        if (QCApplication.Instance.OnBoarding.HasCompletedCustomStep(onBoardingStep))
                        {
                            QCApplication.Instance.OnBoarding.RemoveCustomStep(onBoardingStep);    
                        }
                        
                    }

                }

                UpdateUserInfo();

            }

			if (onItemConsumed != null)
            {
				onItemConsumed(p_success, itemId);
			}
		}

        /// <summary>
        /// On success a user info refresh is requested. Listeners get the item id from the reply,
        /// or null when the failure was local and there is no data.
        /// </summary>
        private void OnItemPurchase(bool p_success, EsObject p_data)
        {
            if (p_success)
            {
                UpdateUserInfo();
            }

            if (onItemPurchase != null)
            {
                onItemPurchase(p_success, p_data == null ? null : p_data.getString(EsConstants.ITEM_TYPE_GUKEY, null));
            }
        }

        /// <summary>
        /// This handler and the ones below share one pattern: on success send a user info refresh,
        /// then notify listeners with the result.
        /// </summary>
        private void OnSkillSelect(bool p_success)
        {
            if (p_success)
            {
                UpdateUserInfo();
            }

            if (onSkillSelect != null)
            {
                onSkillSelect(p_success);
            }
        }

        private void OnEquipSkin(bool p_success)
        {
            if (p_success)
            {
                UpdateUserInfo();
            }

            if (onEquipSkin != null)
            {
                onEquipSkin(p_success);
            }
        }

        private void OnVanityItemsChanged(bool p_success)
        {
            if (p_success)
            {
                UpdateUserInfo();
            }

            if (onVanityItemsChanged != null)
            {
                onVanityItemsChanged(p_success);
            }
        }

        private void OnLoadoutUpdate(bool p_success)
        {
            if (p_success)
            {
                UpdateUserInfo();
            }

            if (onLoadoutUpdate != null)
            {
                onLoadoutUpdate(p_success);
            }
        }
    }
		
}
