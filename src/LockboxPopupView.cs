/*
 * Runs the lockbox popup: it picks a per-type UI config, fills the prize grid and final prize
 * display, switches groups of screen objects on and off, and forwards button presses to the
 * controller. The controller calls SetupLockbox first, which sets m_currentConfig; Open, Claim,
 * loading and prize display all dereference that config. Box animations and sounds start by
 * sending OnClick to trigger objects and by naming MasterAudio groups built from the lockbox type.
 * Coroutines wait on a shared m_waitingForAnimation flag, which WaitForAnimation sets and
 * AnimationFinished clears, before they change screens or call the controller. m_isOpenAgain and
 * m_numberOpens are reset on enable and on a lockbox switch, and they choose between open and
 * open-again and decide whether the daily extra prizes appear.
 */
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.platform;
using Branevia.Ballistic.Presentation.Tools;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// The lockbox popup view.
/// Handles assigning visual elements to the lockbox type being displayed.
/// Is the bulk of Lockbox Manager's UI functions.
/// </summary>
public class LockboxPopupView : BallisticScreen {

    // Configuration classes - used in editor
    [System.Serializable]
    public class LockboxUIConfig {
        // Type of lockbox this config is for
        public LockboxType Type;

        // Lockbox object.
        public GameObject BoxObject;

        // Display prize meshes
        public Renderer FinalPrizeRenderer;

        // Final prize glow
        public AnimatedMaterialProperty FinalPrizeGlow;

        // UIButtonMessage Calls
        public GameObject LockboxCallIn;
        public GameObject LockboxCallOut;

        // UIButtonMessage Calls for each state
        public GameObject CallOpen;
        public GameObject CallClose;
        public GameObject CallLoading;
        public GameObject CallOpenAgain;
        public GameObject CallHover;

        // Animation object (clips + config)
        public Animation AnimationHolder;

        // Animation state for loading clip
        public AnimationClip LoadingClip;

        // Dynamic Lockbox support
        public string DynamicLockboxAudioGroupString { get; set; }

        /// <summary>
        /// Sends OnClick to the call-in trigger, then plays a sound group named from the lowercased
        /// type, e.g. Event gives sfx_lockbox_event_in; Daily boxes get no call-in sound.
        /// </summary>
        public void CallIn() {
            LockboxCallIn.SendMessage("OnClick");
            string l_audio = "sfx_lockbox_" + Type.ToString().ToLower() + "_in";
            if (Type != LockboxType.Daily) {
                DoAudio(l_audio);
            }
        }

        public void CallOut() {
            LockboxCallOut.SendMessage("OnClick");
            string l_audio = "sfx_lockbox_" + Type.ToString().ToLower() + "_out";
            DoAudio(l_audio);
        }

        public void Open() {
            CallOpen.SendMessage("OnClick");
            // The dynamic audio suffix is appended as is, and a null suffix adds nothing in C#
            // concatenation. A config rigged with suffix S for type Event plays
            // sfx_lockbox_event_openS.
            string l_audio = "sfx_lockbox_" + Type.ToString().ToLower() + "_open" + DynamicLockboxAudioGroupString;
            DoAudio(l_audio);
        }

        public void Close() {
            CallClose.SendMessage("OnClick");
            string l_audio = "sfx_lockbox_" + Type.ToString().ToLower() + "_close";
            DoAudio(l_audio);
        }

        /// <summary>
        /// Unlike the other states, loading plays LoadingClip directly on AnimationHolder, enabling
        /// the component first; PlayMode.StopAll stops any other clip on it. The looping sound is
        /// ended later by StopLoadingSound.
        /// </summary>
        public void Loading() {
            if (!AnimationHolder.enabled) {
                AnimationHolder.enabled = true;
            }
            AnimationHolder.Play(LoadingClip.name, PlayMode.StopAll);
            string l_audio = "sfx_lockbox_" + Type.ToString().ToLower() + "_loading_loop";
            DoAudio(l_audio);
        }

        public void OpenAgain() {
            CallOpenAgain.SendMessage("OnClick");
            string l_audio = "sfx_lockbox_" + Type.ToString().ToLower() + "_openagain" + DynamicLockboxAudioGroupString;
            DoAudio(l_audio);
        }


        /// <summary>
        /// Without a MasterAudio instance, no sound is played and the animations still run.
        /// </summary>
        private void DoAudio(string p_group) {
            if (MasterAudio.Instance != null) {
                MasterAudio.PlaySoundAndForget(p_group, 1.0f);
            }
        }
    }


    [System.Serializable]
    public class PopupScreenConfiguration {
        // Which lockbox is enabled
        public LockboxPopupScreen Type;

        // Game objects with activity
        public List<PopupScreenElement> Elements;

        /// <summary>
        /// Turns every element off, whatever its Active flag says.
        /// </summary>
        public void DeactivateAll() {
            for (int i = 0; i < Elements.Count; i++) {
                Elements[i].ForceDeactivate();
            }
        }

        /// <summary>
        /// Only a configuration whose Type matches reacts, and each of its elements takes its own
        /// Active value, so an element can be forced hidden on that screen. Several configurations
        /// sharing one Type all apply.
        /// </summary>
        public void NotifyLockboxType(LockboxPopupScreen p_type) {
            if (Type == p_type) {
                for (int i = 0; i < Elements.Count; i++) {
                    Elements[i].ScreenActive();
                }
            }
        }
    }


    [System.Serializable]
    public class PopupScreenElement {
        /// <summary>
        /// Object toggled by this entry; Active is its state while the owning screen is shown.
        /// </summary>
        public GameObject Obj;
        public bool Active;

        public void ForceDeactivate() {
            Obj.SetActive(false);
        }

        public void ScreenActive() {
            Obj.SetActive(Active);
        }
    }

    // Different popup screens types, for configuration toggling
    public enum LockboxPopupScreen {
        /// <summary>
        /// None only clears the screen in SetLockboxScreen.
        /// </summary>
        None = 0,
        Daily,
        Store,
        OpenAgain,
        ClaimWeapon,
        ClaimOther,
    }

    // Array of lockbox configurations. Used to popuplate dictionary.
    [SerializeField]
    private LockboxUIConfig[] m_uiConfigs;

    // List of screens
    [SerializeField]
    private List<PopupScreenConfiguration> m_screenConfigurations;

    // Popup call in and out
    [SerializeField]
    private GameObject m_popupCallIn;
    [SerializeField]
    private GameObject m_popupCallOut;
    [SerializeField]
    private GameObject m_mainMenuStoreButton;

    // Generic Labels
    [SerializeField]
    private UILabel m_titleLabel;

    // Prize packs
    [SerializeField]
    private LockboxPrizeComponent m_bigPrize;
    [SerializeField]
    private LockboxPrizeComponent m_prizeTemplate;

    // Screen objects
    [SerializeField]
    private GameObject m_dailyLockboxComponents;
    [SerializeField]
    private GameObject m_openLockboxComponents;
    [SerializeField]
    private GameObject m_defaultBuyButtons;
    [SerializeField]
    private GameObject m_claimComponents;
    [SerializeField]
    private GameObject m_openAgain;
    [SerializeField]
    private GameObject m_prizeInfoComponents;

    // Prize details
    [SerializeField]
    private GameObject m_prizeBoostObject;
    [SerializeField]
    private GameObject m_prizeWeaponObject;
    [SerializeField]
    private Texture2D m_dummyPrizeTexture;
    [SerializeField]
    private UILabel m_genericPrizeLabel;
    [SerializeField]
    private UILabel m_weaponPrizeNameLabel;
    [SerializeField]
    private UILabel m_weaponPrizeInfoLabel;
    [SerializeField]
    private UILabel m_weaponPrizeClassLabel;
    [SerializeField]
    private UILabel m_categoryLabel;

    // Visual helpers
    [SerializeField]
    private float m_prizeTextureSizeMultiplier = 1.2f;

    // Shop button objects
    [SerializeField]
    private UILabel[] m_priceLabels;
    [SerializeField]
    private GameObject[] m_creditButtons;
    [SerializeField]
    private GameObject[] m_bpButtons;
    [SerializeField]
    private GameObject[] m_hoverTrigger;

    [SerializeField]
    private GameObject m_masteraudioGroupCreator;

    // Other prizes component
    [SerializeField]
    public Color m_bpPrizeLabelColor;
    [SerializeField]
    public Color m_normalPrizeLabelColor;
    [SerializeField]
    public LockboxExtraPrizesComponent m_extraPrizes;

    // Prizes instantiated
    private List<LockboxPrizeComponent> m_prizes;

    // Dictionaries used to configure the lockboxes based on prizes, to show
    private Dictionary<LockboxType, LockboxUIConfig> m_lockboxConfigs;

    // In current operation...
    private LockboxUIConfig m_currentConfig;

    // References
    protected LockboxPopupController m_controller {
        // Casts the base controller; this yields null if it is another controller type, and most
        // handlers below would then throw.
        get {
            return base.m_controller as LockboxPopupController;
        }
    }

    // Helpers
    private bool m_initialized;
    /// <summary>
    /// False until the first ShowPrize after enable or a lockbox switch, so that prize plays Open
    /// and later ones play OpenAgain.
    /// </summary>
    private bool m_isOpenAgain = false;
    /// <summary>
    /// Polled once per frame by the coroutines; AnimationFinished is the only code here that clears
    /// it.
    /// </summary>
    private bool m_waitingForAnimation;
    /// <summary>
    /// Counts prizes shown since enable or the last switch; SetLockboxScreen reads it to show the
    /// daily extra prizes only for the first one.
    /// </summary>
    private int m_numberOpens = 0;

    /// <summary>
    /// GetUIConfigs may initialize first if the controller asks early; the flag stops a second
    /// Initialize, whose repeated Dictionary.Add would throw.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        if (!m_initialized) {
            Initialize();
        }
    }

    private void Initialize() {
        // Popuplate the configuration dictionary
        m_lockboxConfigs = new Dictionary<LockboxType, LockboxUIConfig>();

        // Each LockboxType may appear once in m_uiConfigs: a duplicate makes Add throw. The
        // dictionary holds the same config objects, so later rigging of a config is seen through
        // both.
        for (int i = 0; i < m_uiConfigs.Length; i++) {
            m_lockboxConfigs.Add(m_uiConfigs[i].Type, m_uiConfigs[i]);
        }

        // Determine MasterAudio Presentation
        if ( MasterAudio.Instance != null ) {
            // The group creator object is switched on only when a MasterAudio instance exists.
            m_masteraudioGroupCreator.SetActive(true);
        }


        m_initialized = true;
    }

    /// <summary>
    /// Each enable starts a fresh session: open count and open-again state are reset, extra prize
    /// textures are cached, and all screen elements are hidden.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        m_isOpenAgain = false;
        m_numberOpens = 0;


        if (m_extraPrizes != null) {
            m_extraPrizes.CacheTextures();
        }

        // Reset the screen
        DeactivateAllElements();
    }
    #region Direct manipulation by controller

    /// <summary>
    /// After the base show, the popup's own call-in trigger fires; the box's call-in is separate
    /// (DoCallIn).
    /// </summary>
    public override void Show() {
        base.Show();

        // Automatic lockbox callin..
        m_popupCallIn.SendMessage("OnClick");
    }

    /// <summary>
    /// Requires m_currentConfig, i.e. SetupLockbox must have run.
    /// </summary>
    public void ForceHideBox() {
        m_currentConfig.AnimationHolder.gameObject.SetActive(false);
    }


    /// <summary>
    /// Order: popup call-out trigger, destroy prize clones, optionally open the store, notify the
    /// endgame lockbox screen if it is visible, then end looping sounds.
    /// </summary>
    public override void Hide() {
        m_popupCallOut.SendMessage("OnClick");

        ClearPrizes();

        // Trigger the store to show if Controller is set to do so.
        if (m_controller.GoToShopWhenClosed && m_mainMenuStoreButton != null && m_mainMenuStoreButton.activeInHierarchy) {
            m_mainMenuStoreButton.SendMessage("OnClick");
        }


        // Is this popup being closed at endgame?
        if (QCApplication.Instance.UI.EndgameLockboxes != null && QCApplication.Instance.UI.EndgameLockboxes.IsVisible) {
            // Lets the endgame lockbox screen know this popup has finished when it is the one on
            // display.
            QCApplication.Instance.UI.EndgameLockboxes.FinishedPopup();
        }

        StopLoadingSound();

    }

    private void StopLoadingSound() {
        if (MasterAudio.Instance != null) {
            // One custom event stops every loop, including the loading loop started by
            // LockboxUIConfig.Loading.
            MasterAudio.FireCustomEvent("stop_loops");
        }
    }

    // Notify the popup to set itself appropriate for a particular view
    public void SetLockboxScreen(LockboxPopupScreen p_screen) {
        // Everything is cleared first, so only the configurations matching p_screen end up
        // visible.
        DeactivateAllElements();

        if (p_screen == LockboxPopupScreen.None) {
            return;
        }

        for (int i = 0; i < m_screenConfigurations.Count; i++) {
            m_screenConfigurations[i].NotifyLockboxType(p_screen);
        }


        if (p_screen == LockboxPopupScreen.OpenAgain || p_screen == LockboxPopupScreen.Daily) {
            // Prices must be reset in case of switching from credits to BP
            SetPrices(m_controller.GetCurrentPrice(), m_controller.IsCurrentSoldByCredits());
            EnableHover(true);
        }

        if (p_screen == LockboxPopupScreen.Store) {
            // The store screen waits for the call-in animation callback before enabling hover.
            StartCoroutine(WaitAnimationToEnableHover());
        }

        if (p_screen == LockboxPopupScreen.ClaimOther || p_screen == LockboxPopupScreen.ClaimWeapon) {
            // ShowPrize increments m_numberOpens before its claim screen appears, so the first
            // daily prize sees 1 here and gets the extra prizes; a second prize sees 2 and does
            // not.
            if (m_currentConfig.Type == LockboxType.Daily && m_numberOpens <= 1) {
                m_extraPrizes.Show(true);
            }
        }


    }

    /// <summary>
    /// Destroys only the clones made from m_prizeTemplate, never the template itself; does nothing
    /// before the first SetupLockbox.
    /// </summary>
    public void ClearPrizes() {
        if (m_prizes == null) {
            return;
        }

        for (int i = 0; i < m_prizes.Count; i++) {
            Destroy(m_prizes[i].gameObject);
        }
        m_prizes = new List<LockboxPrizeComponent>();
    }


    // Directly open 
    public void OpenDirectly() {
        Debug.Log("Attempting to open lockbox directly");
        Show();
        DeactivateAllElements();
        DoCallIn();
        StartCoroutine(WaitToOpenDirectlyRoutine());
    }


    private void DoLoading() {
        m_currentConfig.Loading();
    }

    private void DoCallIn() {
        m_currentConfig.CallIn();
    }


    /// <summary>
    /// Unlike OpenDirectly, the daily screen with its claim button appears at once, without waiting
    /// for the call-in animation.
    /// </summary>
    public void OpenDaily() {
        Show();
        DeactivateAllElements();
        DoCallIn();
        SetLockboxScreen(LockboxPopupScreen.Daily);
    }

    #endregion
    #region UIButtonMessages

    /// <summary>
    /// The parameterless button entry points map to Buy: Buy and OpenAgain use Platinum, the
    /// ByCredits variants use Credits.
    /// </summary>
    public void Buy() {
        Buy(false, InGameCurrency.Platinum);
    }

    public void BuyByCredits() {
        Buy(false, InGameCurrency.Credits);
    }

    public void OpenAgainByCredits() {
        Buy(true, InGameCurrency.Credits);
    }

    public void Buy(bool p_isOpenAgain = false, InGameCurrency p_currency = InGameCurrency.Platinum) {
        // Buttons are hidden before the request so a purchase cannot be sent twice, and the
        // loading animation plays while the controller handles it.
        DeactivateAllElements();
        m_controller.RequestLockboxPurchase(p_isOpenAgain, p_currency);
        DoLoading();
    }

    public void OpenAgain() {
        Buy(true, InGameCurrency.Platinum);
    }

    /// <summary>
    /// With more event lockboxes pending, the popup stays open and the controller moves on;
    /// otherwise the box calls out and the popup hides after the animation callback.
    /// </summary>
    public void Close() {
        // Check for more lockboxes from an event
        if (m_controller.HasMoreLockboxesToOpen()) {
            DeactivateAllElements();
            m_controller.ClaimFinished();
        } else {
            // Callout
            StartCoroutine(CalloutAndHideRoutine());
        }
    }

    public void CloseOpenAgain() {
        Close();
    }

    // Waiting for animation - this is called when your animation finishes
    private void WaitForAnimation() {
        // One flag serves every waiter, so a single AnimationFinished releases all coroutines
        // waiting at that moment.
        m_waitingForAnimation = true;
    }

    /// <summary>
    /// Plays the box close; then either waits for the animation and shows the open-again screen, or
    /// waits and closes the popup.
    /// </summary>
    public void Claim() {
        DeactivateAllElements();
        m_currentConfig.Close();
        if (m_controller.ShouldShowOpenAgain()) {
            StartCoroutine(WaitAnimationToDisplayScreenRoutine(LockboxPopupScreen.OpenAgain));
        } else {
            StartCoroutine(CloseLockboxAndPopup());
        }
    }

    /// <summary>
    /// Daily prizes are opened through the controller without a purchase request; the loading
    /// animation runs meanwhile.
    /// </summary>
    public void ClaimDaily() {
        DeactivateAllElements();
        m_controller.OpenCurrentLockbox();
        DoLoading();
    }

    public void ShowNextLockbox() {
        // Pending waits are cancelled first so none of them sets a screen for the box being
        // replaced.
        StopAllCoroutines();
        StartCoroutine(ChangeLockboxesRoutine());
    }

    private void DelayedSetLockboxScreen(LockboxPopupScreen p_screen, float p_time) {
        // Sets the screen after p_time seconds of scaled game time.
        StartCoroutine(DelayedSetLockboxScreenRoutine(p_screen, p_time));
    }

    // Called when your animation finishes
    private void AnimationFinished() {
        m_waitingForAnimation = false;
    }
    #endregion

    #region User interface configuration
    // Controller will call this to set before showing
    public LockboxUIConfig GetUIConfigs(LockboxType p_type) {

        // Initialize as late as possible..
        if (!m_initialized) {
            Initialize();
        }

        if (m_lockboxConfigs.ContainsKey(p_type)) {
            return m_lockboxConfigs[p_type];
        } else {
            Debug.LogWarning("[LockboxUIConfig] Invalid or unregistered lockbox type requested!");
            // Send first one
            foreach (KeyValuePair<LockboxType, LockboxUIConfig> uiConfigPair in m_lockboxConfigs) {
                return uiConfigPair.Value;
            }
        }
        return null;
    }

    public void SetupLockbox(LockboxGameItem p_gameItem) {
        ClearPrizes();

        // Secondary Lockbox Override
        LockboxType l_type = p_gameItem.Type;
        // An Event lockbox paid in event currency while the season has several event lockboxes
        // uses the EventSecondary config instead.
        if (l_type == LockboxType.Event && SeasonManager.Instance.EventHasMultipleLockboxes() &&
            p_gameItem.CurrencyType == InGameCurrency.LockboxEventCurrency) {
            l_type = LockboxType.EventSecondary;
        }

        SetupLockbox(l_type, p_gameItem.GetRarePrizeInfo(), p_gameItem.GetNormalPrizeInfos(8));
        SetPrices(m_controller.GetCurrentPrice(), m_controller.IsCurrentSoldByCredits());
    }

    /// <summary>
    /// Picks m_currentConfig, sets up the rare prize if one is given, then clones the template once
    /// per normal prize. A null prize array leaves the grid untouched and m_prizes empty.
    /// </summary>
    public void SetupLockbox(LockboxType p_type, LockboxPrizeInfo p_mainPrize, LockboxPrizeInfo[] p_prizeInfos) {
        m_currentConfig = GetUIConfigs(p_type);

        // Prize setup
        if (p_mainPrize != null) {
            m_bigPrize.SetupRare(p_mainPrize);
        }

        m_prizes = new List<LockboxPrizeComponent>();

        if (p_prizeInfos != null) {
            for (int i = 0; i < p_prizeInfos.Length; i++) {

                // Instantiating a component clones its whole GameObject and returns the matching
                // component on the clone.
                LockboxPrizeComponent l_info = Instantiate(m_prizeTemplate) as LockboxPrizeComponent;

                // Each clone copies the template's parent, local position and scale; the grid
                // below lays them out.
                l_info.transform.parent = m_prizeTemplate.transform.parent;
                l_info.transform.localPosition = m_prizeTemplate.transform.localPosition;
                l_info.transform.localScale = m_prizeTemplate.transform.localScale;
                l_info.Setup(p_prizeInfos[i]);

                m_prizes.Add(l_info);
                // Activating each clone makes it visible whatever the template's own active state
                // is.
                l_info.gameObject.SetActive(true);
            }

            // Organize grid
            m_prizeTemplate.transform.parent.GetComponent<UIGridAlignByMiddle>().repositionNow = true;

            // Hide if none
            m_prizeTemplate.transform.parent.parent.gameObject.SetActive(p_prizeInfos.Length > 0);
        }


        // When we are already showing, changing lockboxes does this
        if (IsVisible) {
            // When the popup is already open, the new box plays its call-in straight away.
            DoCallIn();
        }
    }

    // Set up the final prize picked
    public void ShowPrize(LockboxPrizeInfo p_info) {
        if (p_info.PrizeBigTexture == null) {
            p_info.PrizeBigTexture = m_dummyPrizeTexture;
        }

        SetPrizeTexture(p_info.PrizeBigTexture);

        if (p_info.IsWeapon) {
            // Weapon labels and the glow share the item-quality color; other prizes use the
            // lockbox type's active color for the glow.
            Color l_color = ColorMapper.Instance.GetItemColor(p_info.Quality).QualityColor;

            ConfigureLabel(m_weaponPrizeNameLabel, NGUILocalization.Localize("item_" + p_info.PrizeName + "_name"), l_color);
            ConfigureLabel(m_weaponPrizeInfoLabel, p_info.GetPrizeInfo(), l_color);
            ConfigureLabel(m_weaponPrizeClassLabel, p_info.AvailableForClasses(), l_color);
            ConfigureLabel(m_categoryLabel, p_info.WeaponCategory(), l_color);

            m_currentConfig.FinalPrizeGlow.ColorValue = ColorMapper.Instance.GetItemColor(p_info.Quality).QualityColor;
        } else {
            m_genericPrizeLabel.text = p_info.GetPrizeInfo();
            m_currentConfig.FinalPrizeGlow.ColorValue = ColorMapper.Instance.GetLockboxColors(p_info.LockboxType).ActiveColor;

            Color l_newColor = m_normalPrizeLabelColor;

            // Special case, BP prizes always use their own color regardless of lockbox
            if (p_info.Item is CreditPrize && p_info.PrizeName.Contains("bp")) {
                l_newColor = m_bpPrizeLabelColor;
            }

            m_genericPrizeLabel.color = l_newColor;


        }

        // Open or open again?
        if (m_isOpenAgain) {
            m_currentConfig.OpenAgain();
        } else {
            m_currentConfig.Open();
            m_isOpenAgain = true;
        }

        // Set up to wait..
        LockboxPopupScreen l_screen = p_info.IsWeapon ? LockboxPopupScreen.ClaimWeapon : LockboxPopupScreen.ClaimOther;

        // The prize reveal ends the loading loop before the open animation's wait begins.
        StopLoadingSound();

        m_numberOpens++;

        // The claim screen for weapon or other prize appears only after the open animation signals
        // it has finished.
        StartCoroutine(WaitAnimationToDisplayScreenRoutine(l_screen));
    }


    /// <summary>
    /// The final prize quad is sized from the texture's pixel size: 256×128 with multiplier 1.2
    /// gives x 307.2 and y 153.6, while z is kept.
    /// </summary>
    private void SetPrizeTexture(Texture2D p_tex) {
        if (p_tex != null) {
            m_currentConfig.FinalPrizeRenderer.material.mainTexture = p_tex;
        }
        // Adjust scale by prize size
        var l_scale = m_currentConfig.FinalPrizeRenderer.transform.localScale;
        l_scale.x = p_tex.width * m_prizeTextureSizeMultiplier;
        l_scale.y = p_tex.height * m_prizeTextureSizeMultiplier;
        m_currentConfig.FinalPrizeRenderer.transform.localScale = l_scale;
    }

    /// <summary>
    /// "N0" formats with group separators and no decimals in the current culture, e.g. 12500
    /// becomes 12,500 under en-US. Credit buttons show only when p_isCredits is true and BP buttons
    /// only when it is false.
    /// </summary>
    public void SetPrices(int p_price, bool p_isCredits = false) {
        // Toggle prices
        for (int i = 0; i < m_priceLabels.Length; i++) {
            m_priceLabels[i].text = p_price.ToString("N0");
        }

        // Toggle credits vs. bp
        for (int i = 0; i < m_creditButtons.Length; i++) {
            m_creditButtons[i].SetActive(p_isCredits);
        }

        for (int i = 0; i < m_bpButtons.Length; i++) {
            m_bpButtons[i].SetActive(!p_isCredits);
        }
    }

    /// <summary>
    /// Null entries are skipped and only triggers whose state differs are toggled.
    /// </summary>
    private void EnableHover(bool p_enable) {
        // Hover triggers
        if (m_hoverTrigger != null && m_hoverTrigger.Length > 0) {
            for (int i = 0; i < m_hoverTrigger.Length; i++) {
                if (m_hoverTrigger[i] != null && m_hoverTrigger[i].activeSelf != p_enable) {
                    m_hoverTrigger[i].SetActive(p_enable);
                }
            }
        }

    }

    private void ConfigureLabel(UILabel p_label, string p_string, Color p_color) {
        p_label.text = p_string;
        p_label.color = p_color;
    }


    /// <summary>
    /// Besides every screen configuration, this also hides the extra prizes and the hover triggers.
    /// </summary>
    private void DeactivateAllElements() {
        for (int i = 0; i < m_screenConfigurations.Count; i++) {
            m_screenConfigurations[i].DeactivateAll();
        }

        m_extraPrizes.Show(false);

        EnableHover(false);
    }
    #endregion
    #region Coroutines

    /* As far as the buttons go - the flow should always be:
     * 
     *  [LockboxCallOut, ClaimOther] -> Done?
     *  [LockboxCallIn, Daily Screen] -> ClaimDaily
     *  ClaimDaily -> [LockboxLoading] -> [Prize Screen]
     * 
     *  [LockboxCallOut, Store] -> Open
     *  Open -> [LockboxOpen, Lockbox Loading], Potentially OpenAgain -> [LockboxOpenAgain, Lockbox Loading],
     *  ClaimOther -> Done?
     * 
     */

    // Call the out, wait for animation and then fire popup out
    private IEnumerator CalloutAndHideRoutine() {
        DeactivateAllElements();
        if (m_currentConfig != null) {
            m_currentConfig.CallOut();
            WaitForAnimation();
            while (m_waitingForAnimation) { yield return null; }
        }
        Hide();
    }

    // Open a lockbox with no daily screen
    private IEnumerator WaitToOpenDirectlyRoutine() {
        WaitForAnimation();
        while (m_waitingForAnimation) { yield return null; }
        DoLoading();
        m_controller.OpenCurrentLockbox();
    }

    // Wait for the lockbox's close animation, which Claim fired, before closing the popup
    private IEnumerator CloseLockboxAndPopup() {
        if (m_currentConfig != null) {
            // If m_currentConfig is null, the loop below runs with whatever flag state is left
            // over.
            WaitForAnimation();
        }
        while (m_waitingForAnimation) { yield return null; }
        // Close asks the controller again, so further event lockboxes keep the popup open.
        Close();
    }

    // Change lockboxes after all animations are complete
    private IEnumerator ChangeLockboxesRoutine() {
        // Fire the CallOut...
        m_currentConfig.CallOut();

        // Toggle off the edge cases
        m_isOpenAgain = false;
        m_numberOpens = 0;

        // Wait for the animation..
        WaitForAnimation();
        while (m_waitingForAnimation) { yield return null; }

        // OK - change the items in the popup while it's in "callout"

        m_controller.LockboxCalloutAnimationFinished();

        WaitForAnimation();
        while (m_waitingForAnimation) { yield return null; }

        m_controller.LockboxSwitchFinished();
    }

    // Wait for a call in animation to finish before showing hover
    private IEnumerator WaitAnimationToEnableHover() {
        WaitForAnimation();

        while (m_waitingForAnimation) { yield return null; }

        EnableHover(true);
    }

    // Wait for animation callback (i.e. box flip)
    private IEnumerator WaitAnimationToDisplayScreenRoutine(LockboxPopupScreen p_screen) {
        WaitForAnimation();
        while (m_waitingForAnimation) { yield return null; }
        SetLockboxScreen(p_screen);
    }

    /// <summary>
    /// The trailing yield only ends the coroutine a frame later.
    /// </summary>
    private IEnumerator DelayedSetLockboxScreenRoutine(LockboxPopupScreen p_screen, float p_time) {
        yield return new WaitForSeconds(p_time);

        SetLockboxScreen(p_screen);

        yield return null;
    }

    #endregion
    #region Dynamic Lockbox Support

    // Creates the model for a dynamic lockbox.
    public void CreateDynamicLockboxModel(GameObject p_template, LockboxType p_type, string p_audioGroup = "") {

        LockboxUIConfig l_configToCreate = GetUIConfigs(p_type);

        // Instantiate the prefab
        GameObject l_go = Instantiate(p_template) as GameObject;

        // Start with the parenting
        l_go.transform.parent = l_configToCreate.BoxObject.transform.parent;
        l_go.transform.localScale = l_configToCreate.BoxObject.transform.localScale;
        l_go.transform.localPosition = l_configToCreate.BoxObject.transform.localPosition;
        l_go.transform.localRotation = l_configToCreate.BoxObject.transform.localRotation;

        l_configToCreate.BoxObject.name += "_original";
        l_configToCreate.BoxObject.SetActive(false);

        // Get Renderer Component
        MeshRenderer l_prizeRenderer = l_go.transform.Find("lockbox_render/item/item_image").GetComponent<MeshRenderer>();
        AnimatedMaterialProperty l_prizeGlow = l_go.transform.Find("lockbox_render/item/item_background").GetComponent<AnimatedMaterialProperty>();

        // Get Animation Holder Component
        RigUIConfig(l_go.GetComponent<Animation>(), l_configToCreate, l_prizeRenderer, l_prizeGlow, p_audioGroup);
    }

    /// <summary>
    /// m_hoverTrigger must be non-null, since the List constructor rejects null; duplicates are
    /// ignored and the array is rebuilt only when one is added.
    /// </summary>
    public void AddHoverTrigger(GameObject p_hoverGo) {
        List<GameObject> l_list = new List<GameObject>(m_hoverTrigger);

        if (!l_list.Contains(p_hoverGo)) {
            l_list.Add(p_hoverGo);
            m_hoverTrigger = l_list.ToArray();
        }

    }

    // Set Animation and clips / Set UIConfigs / Set calls - for dynamic lockbox support
    private void RigUIConfig(Animation p_animationHolder, LockboxUIConfig p_uiConfig, MeshRenderer p_prizeRenderer, AnimatedMaterialProperty p_prizeGlow, string p_audioGroup) {
        // BoxObject becomes the object holding the Animation, i.e. the clone root, so later
        // ForceHideBox and rigging act on the clone.
        p_uiConfig.AnimationHolder = p_animationHolder;
        p_uiConfig.BoxObject = p_animationHolder.gameObject;

        p_uiConfig.FinalPrizeGlow = p_prizeGlow;
        p_uiConfig.FinalPrizeRenderer = p_prizeRenderer;
        p_uiConfig.DynamicLockboxAudioGroupString = p_audioGroup;

        RigCalls(p_animationHolder, p_uiConfig);
    }

    /// <summary>
    /// A null holder is logged but rigging continues, so the triggers would target a null
    /// animation.
    /// </summary>
    private void RigCalls(Animation p_animationHolder, LockboxUIConfig p_uiConfig) {
        //NOTE: Animation Holder might be null
        if (p_animationHolder == null) {
            Debug.LogError("[LockboxPopupView.RigCalls] Animation Holder is null!");
        }

        SetCallAnimationObject(p_uiConfig.CallOpen, p_animationHolder);
        SetCallAnimationObject(p_uiConfig.CallClose, p_animationHolder);
        SetCallAnimationObject(p_uiConfig.CallLoading, p_animationHolder);
        SetCallAnimationObject(p_uiConfig.CallOpenAgain, p_animationHolder);
        SetCallAnimationObject(p_uiConfig.LockboxCallIn, p_animationHolder);
        SetCallAnimationObject(p_uiConfig.LockboxCallOut, p_animationHolder);
        SetCallAnimationObject(p_uiConfig.CallHover, p_animationHolder);

    }

    /// <summary>
    /// Call objects without UIButtonPlayAnimation are left alone; others have their target list
    /// replaced by the single holder, so the OnClick sends in LockboxUIConfig animate the new box.
    /// </summary>
    private void SetCallAnimationObject(GameObject p_callContainer, Animation p_animationHolder) {
        UIButtonPlayAnimation l_button = p_callContainer.GetComponent<UIButtonPlayAnimation>();
        if (l_button != null) {
            var l_list = new List<Animation>();
            l_list.Add(p_animationHolder);
            l_button.target = l_list;
        }
    }
    #endregion
}
