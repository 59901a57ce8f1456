/*
 * Coordinates the purchase dialogs and follows each purchase through to its platform result.
 * InitializeView finds the modal views by name, and Initialize subscribes once to the
 * PlatformManager purchase, skill, consumption and transfer events. Each Display or Purchase
 * method records m_lastPurchaseType and m_shouldCallPurchaseConfirmation before a request goes
 * out. When the platform reports back, the handlers read those two fields to decide what happens
 * next. A successful result can advance the processing modal to confirmation, while other results
 * close it; up-sell and expired-item flows can instead reopen their own dialogs. Expired weapons
 * and boosts build up in m_expiredItems, and their list is shown later, once Update sees that no
 * other modal is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Branevia.Ballistic.Utils.Localization;

using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;

/// <summary>
/// Hands itself to every modal view it finds through SetController and keeps the state that
/// connects a dialog opened here with the platform callback that arrives later.
/// </summary>
public class PurchaseModalController : BallisticScreenController
{
    /// <summary>
    /// Of these values, the branches here only compare against UpSell, ExpiredItem, Weapon, Boost
    /// and FreeWeapon; the other values are just recorded.
    /// </summary>
    public enum PurchaseType
    {
        None,
        Hero,
        Weapon,
        FreeWeapon,
        Boost,
        Respec,
		Skill,
		LevelUp,
        Unlock,
        Loadout,
        Subscription,
        XPTransfer,
        SpecialGear,
        UpSell,
        ExpiredItem,
        Skin
    }

    private BuySimpleModal m_simplePurchaseModal;
    private BuyProcessingModal m_purchaseProcessingModal;
    private BuyUpSellModal m_upSellPurchaseModal;
    private BuyConfirmationModal m_purchaseConfirmationModal;
    private RespecModal m_respecModal;
        
	private UnlockSkillModal m_unlockSkillModal;
	private BuyLoadoutModal m_buyLoadoutModal;
    private HeroUnlockModal m_unlockSpecialItemModal;
    private SubscriptionConfirmationModal m_subscriptionConfirmationModal;
    private BuyWeaponModal m_buyWeaponModal;
    private ExpiredItemsModal m_expiredItemsModal;

    private bool m_initialized;
    /// <summary>
    /// Captured when a platform callback arrives and passed to CallProcessingModalOut. When it is
    /// true, a success moves the processing modal on to confirmation; when false, the modal only
    /// closes. Setters include DisplayWeapon, DisplayBoost, DisplaySubscription, DisplayLoadout,
    /// Purchase, UnlockSkill and the XP, level-up and up-sell purchases, and the value lasts until
    /// the next one of them runs. A flow that sets nothing therefore inherits the previous choice.
    /// </summary>
    private bool m_shouldCallPurchaseConfirmation;
    /// <summary>
    /// Recorded when a dialog opens and read when the platform reports back, so it has to be set
    /// before any request whose result depends on it.
    /// </summary>
    private PurchaseType m_lastPurchaseType
    {
        get {
            return _lastPurchaseType;
        }
        set {
            _lastPurchaseType = value;
        }
    }

    private PurchaseType _lastPurchaseType;

    /// <summary>
    /// Filled lazily by DisplayUpSell through FetchUpSellItem. PurchaseUpSell reads it directly, so
    /// DisplayUpSell has to have found the bundle first.
    /// </summary>
    private Bundle m_upSellItem;

    /// <summary>
    /// The expired entry the user picked, removed from m_expiredItems after a successful purchase
    /// or consumption. DisplayWeapon also stores any weapon here, even one that is not expired, so
    /// that GetWeaponPrice can price it.
    /// </summary>
    private GameItem m_currentExpiredItem;
    /// <summary>
    /// Stays null until the first merge, and it holds no duplicates because MergeExpiredLists
    /// checks Contains before adding.
    /// </summary>
    private List<GameItem> m_expiredItems;
    /// <summary>
    /// Bracket view that CancelLevelPurchase reopens; m_shouldCallLevelBracket is true only while
    /// one was passed to DisplayLevelUp.
    /// </summary>
    private IBracketList m_currentBracketView;
    private bool m_shouldCallLevelBracket;
    /// <summary>
    /// Deferred request polled by Update, so the expired list waits until no other modal is on
    /// screen.
    /// </summary>
    private bool m_callExpiredModal;
    /// <summary>
    /// Screen that opened the weapon dialog; OnWeaponCancelClick reopens it and then clears it.
    /// </summary>
    private BallisticScreenController m_callerScreen;

    /// <summary>
    /// True while any registered modal is visible. Each field is null-checked because
    /// InitializeView leaves a field null when no view of the matching type is found.
    /// </summary>
    public override bool IsVisible
    {
        get {
            return (m_simplePurchaseModal != null && m_simplePurchaseModal.IsVisible) ||
                   (m_purchaseProcessingModal != null && m_purchaseProcessingModal.IsVisible) ||
                   (m_upSellPurchaseModal != null && m_upSellPurchaseModal.IsVisible) ||
                   (m_purchaseConfirmationModal != null && m_purchaseConfirmationModal.IsVisible) ||
                   (m_respecModal != null && m_respecModal.IsVisible) ||
                   (m_unlockSkillModal != null && m_unlockSkillModal.IsVisible) ||
                   (m_buyLoadoutModal != null && m_buyLoadoutModal.IsVisible) ||
                   (m_unlockSpecialItemModal != null && m_unlockSpecialItemModal.IsVisible) ||
                   (m_subscriptionConfirmationModal != null && m_subscriptionConfirmationModal.IsVisible) ||
                   (m_buyWeaponModal != null && m_buyWeaponModal.IsVisible) ||
                   (m_expiredItemsModal != null && m_expiredItemsModal.IsVisible);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        Initialize();
    }

    /// <summary>
    /// The m_initialized guard keeps the event handlers from being added twice; a second
    /// subscription would run each handler twice per platform callback.
    /// </summary>
    private void Initialize()
    {
        if (m_initialized)
        {
            return;
        }

        m_initialized = true;
        m_shouldCallLevelBracket = false;
        m_lastPurchaseType = PurchaseType.None;

        PlatformManager.Instance.onItemPurchase += HandleItemPurchase;
        PlatformManager.Instance.onSkillSelect += HandleSkillSelection;
        PlatformManager.Instance.onItemConsumed += HandleItemConsumption;
		PlatformManager.Instance.onTransferConsumed += HandleTransferConsumption;
    }

	/// <summary>
	/// Each view is looked up by name and cast with as, so a missing view or one of a different
	/// type leaves its field null. Most methods below call the processing, confirmation,
	/// subscription and expired-items modals without a null check, so those views must exist.
	/// </summary>
	protected override void InitializeView ()
	{
		m_simplePurchaseModal = GetView("_poupup_buy_simple") as BuySimpleModal;
		if( m_simplePurchaseModal != null )
		{
			m_simplePurchaseModal.SetController( this );
		}

		m_purchaseProcessingModal = GetView("_poupup_buy_processing") as BuyProcessingModal;
		if( m_purchaseProcessingModal != null )
		{
			m_purchaseProcessingModal.SetController( this );		
		}

        m_upSellPurchaseModal = GetView("_poupup_subscription_trial_ended") as BuyUpSellModal;
        if (m_upSellPurchaseModal != null)
        {
            m_upSellPurchaseModal.SetController(this);
        }

		m_purchaseConfirmationModal = GetView("_poupup_buy_confirmation") as BuyConfirmationModal;
		if( m_purchaseConfirmationModal != null )
		{
			m_purchaseConfirmationModal.SetController( this );
		}
        
		m_respecModal = GetView("_poupup_respec_skill") as RespecModal;
		if( m_respecModal != null )
		{
			m_respecModal.SetController( this );
		}

		m_unlockSkillModal = GetView("_poupup_unlock_skill") as UnlockSkillModal;
		if( m_unlockSkillModal != null )
		{
			m_unlockSkillModal.SetController( this );
		}

		m_buyLoadoutModal = GetView("_poupup_unlock_loadout") as BuyLoadoutModal;
		if( m_buyLoadoutModal != null )
		{
			m_buyLoadoutModal.SetController( this );
		}

		m_unlockSpecialItemModal = GetView("_poupup_activate_special_gear") as HeroUnlockModal;
		if( m_unlockSpecialItemModal != null )
		{
			m_unlockSpecialItemModal.SetController( this );
        }

		m_subscriptionConfirmationModal = GetView("_poupup_subscription_confirmation") as SubscriptionConfirmationModal;
		if( m_subscriptionConfirmationModal != null )
		{
			m_subscriptionConfirmationModal.SetController( this );
        }

        m_buyWeaponModal = GetView("_poupup_weapon") as BuyWeaponModal;
		if( m_buyWeaponModal != null )
		{
			m_buyWeaponModal.SetController( this );
        }

        m_expiredItemsModal = GetView("_poupup_gun_rentals_expired") as ExpiredItemsModal;
        if (m_expiredItemsModal != null)
        {
            m_expiredItemsModal.SetController(this);
        }
    }

    /// <summary>
    /// The result goes straight to the delayed close-or-confirm step with a 0.5 second wait.
    /// </summary>
    private void HandleTransferConsumption(bool p_success, string p_itemId) {
        StartCoroutine(CallProcessingModalOut(0.5f, m_shouldCallPurchaseConfirmation, p_success));
    }

    /// <summary>
    /// The lookup only runs for a non-empty id. When the consumed item is a Starter subscription,
    /// the handler returns early and leaves the processing modal as it is.
    /// </summary>
    private void HandleItemConsumption(bool p_success, string p_itemId)
    {
        if (!string.IsNullOrEmpty(p_itemId)) {
            GameItem gameItem = GameItemContainer.Instance.GetGameItem(p_itemId);
            if (gameItem is Subscription) {
                Subscription subscription = gameItem as Subscription;
                if (subscription.Type == SubscriptionType.Starter) {
                    Debug.Log("PurchaseModalController::HandleItemConsumption(\"Ignoring processing modal as user purchased a Starter subscription.\")");
                    return;
                }
            }
        }

        // During an expired-item flow, a failure closes processing and shows the list again. A
        // success drops the chosen item from the list and shows the remaining items right away,
        // unless a confirmation is about to appear instead.
        if (m_lastPurchaseType == PurchaseType.ExpiredItem) {
            if (!p_success) {
                HideProcessingModal();
                DisplayExpiredItems();
            } else {
            	Debug.LogError ("REMOVING BOOST");
                m_expiredItems.Remove(m_currentExpiredItem);
                m_currentExpiredItem = null;

                if (!m_shouldCallPurchaseConfirmation) {
                    DisplayExpiredItems();
                }
            }
        }

        // Runs for every result that passed the Starter check, including the expired-item cases
        // above.
        StartCoroutine(CallProcessingModalOut(0.5f, m_shouldCallPurchaseConfirmation, p_success));
    }

    /// <summary>
    /// Skill selection waits 2 seconds before closing or confirming, instead of the 0.5 seconds
    /// used for item results.
    /// </summary>
    private void HandleSkillSelection(bool p_success)
    {
        StartCoroutine(CallProcessingModalOut(2f, m_shouldCallPurchaseConfirmation, p_success));
    }

    private void HandleItemPurchase(bool p_success, string p_gameItemId)
    {
        // A failed up-sell shows the offer again and closes processing, then returns before the
        // delayed step. A successful up-sell records the onboarding step through CancelUpSell and
        // then continues to the delayed step.
        if (m_lastPurchaseType == PurchaseType.UpSell) {
            if (!p_success) {
                DisplayUpSell();
                HideProcessingModal();
                return;
            } else {
                CancelUpSell();
            }
        } else if (m_lastPurchaseType == PurchaseType.ExpiredItem) {
            if (!p_success) {
                HideProcessingModal();
                DisplayExpiredItems();
            } else {
                m_expiredItems.Remove(m_currentExpiredItem);
                m_currentExpiredItem = null;
            }
        }
        StartCoroutine(CallProcessingModalOut(0.5f, m_shouldCallPurchaseConfirmation, p_success));
	}

    /// <summary>
    /// The confirmation flag is the value captured when the event arrived, not the value after the
    /// wait. Only success with the flag set calls CallConfirmationSingle; success without the flag,
    /// and any failure, calls CallOut.
    /// </summary>
    private IEnumerator CallProcessingModalOut(float p_delay, bool p_callConfirmation, bool p_success)
    {
        yield return new WaitForSeconds(p_delay);
        if (p_success) {
            if (p_callConfirmation) {
                m_purchaseProcessingModal.CallConfirmationSingle();
            } else {
                HideProcessingModal();
            }
        } else {
            HideProcessingModal();
        }
    }

    // Change Region:
    public void DisplayChangeRegion() {
		// Reuses the processing modal in its region-change mode and shows it directly.
		m_purchaseProcessingModal.SetChangingRegion();
		m_purchaseProcessingModal.Show();
	}

	public void HideProcessingModal() {
		m_purchaseProcessingModal.CallOut();
	}

    public void DisplayRespec(PlayerLoadout p_targetLoadout) {
		m_lastPurchaseType = PurchaseType.Respec;

		// Uses the first Respec item in the container. With no Respec items, respecTypes[0] throws
		// ArgumentOutOfRangeException.
		List<Respec> respecTypes = GameItemContainer.Instance.GetItemsOfType<Respec>();
        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayRespec(p_targetLoadout, respecTypes[0]);
	}

    public void OnWeaponBuyClick(Weapon p_weapon, PurchasePeriod p_purchasePeriod, InGameCurrency p_currency)
    {
        // Forwards with no target loadout, so the request goes through
        // PlatformManager.PurchaseItem.
        Purchase(p_weapon, p_purchasePeriod, p_currency);
    }

    public void OnWeaponCancelClick() {
        // Cancelling inside the expired flow goes back to the expired list. Otherwise the caller
        // is reopened only when its runtime type is exactly DetailedWeaponController, because
        // GetType().Equals does not match subclasses.
        if (m_lastPurchaseType == PurchaseType.ExpiredItem) {
            DisplayExpiredItems();
        } else if (m_callerScreen != null && m_callerScreen.GetType().Equals(typeof(DetailedWeaponController))) {
            ((DetailedWeaponController)m_callerScreen).Reopen();
            m_callerScreen = null;
        }
    }

    public void OnBoostCancelClick()
    {
        if (m_lastPurchaseType == PurchaseType.ExpiredItem) {
            DisplayExpiredItems();
        } else {
            Debug.Log("PurchaseModalController::OnBoostCancelClick Not showing expired modal: " + m_lastPurchaseType);
        }
    }

    /// <summary>
    /// The flag is cleared before the list is shown, so each deferred request shows the list once,
    /// on the first frame when AnyModalVisible is false.
    /// </summary>
    private void Update()
    {
        if (m_callExpiredModal && !QCApplication.Instance.UI.Modal.AnyModalVisible) {
            m_callExpiredModal = false;
            DisplayExpiredItems();
        }
    }

    /// <summary>
    /// Merges first. If the expired modal is hidden, showing it is left to Update; if it is already
    /// visible, its rows are rebuilt at once with the new entries.
    /// </summary>
    public void CallExpiredModal(List<GameItem> p_list)
    {
        Debug.Log("PurchaseModalController::CallExpiredModal p_list.Count: " + p_list.Count);
        MergeExpiredLists(p_list);

        if (!m_expiredItemsModal.IsVisible) {
            m_callExpiredModal = true;
        } else {
            DisplayExpiredItems(p_list);
        }
    }

    /// <summary>
    /// Adds only the entries not already present, keeping their order. For example, existing [A, B]
    /// merged with [B, C] gives [A, B, C].
    /// </summary>
    private void MergeExpiredLists(List<GameItem> p_list)
    {
        Debug.Log("PurchaseModalController::MergeExpiredLists p_list.Count: " + p_list.Count);
        if (m_expiredItems == null) {
            m_expiredItems = new List<GameItem>();
        }

        for (int i = 0; i < p_list.Count; i++) {
            if (!m_expiredItems.Contains(p_list[i])) {
                m_expiredItems.Add(p_list[i]);
            }
        }
    }

    /// <summary>
    /// Does nothing while the list is null. An emptied list hides the modal and resets the purchase
    /// type to None, which ends the expired flow.
    /// </summary>
    public void DisplayExpiredItems()
    {
        if (m_expiredItems != null) {
            if (m_expiredItems.Count > 0) {
                Debug.Log("PurchaseModalController::DisplayExpiredItems()");
                DisplayExpiredItems(m_expiredItems);
            } else {
                Debug.LogWarning("PurchaseModalController::DisplayExpiredItems m_expiredItems has no more weapons or boosts to show, so we're hiding it.");
                m_expiredItemsModal.Hide();
                m_lastPurchaseType = PurchaseType.None;
            }
        }
    }

    /// <summary>
    /// ClearView runs before the rows are added again so that nothing is listed twice. The loop
    /// covers the whole merged list, not just p_list, and resets the current pick so that a new one
    /// must be chosen.
    /// </summary>
    public void DisplayExpiredItems(List<GameItem> p_list)
    {
        Debug.Log("PurchaseModalController::DisplayExpiredItems(List<Weapon> p_list)");
        if (p_list != null && p_list.Count > 0) {
            m_expiredItemsModal.ClearView();

            MergeExpiredLists(p_list);

            m_currentExpiredItem = null;
            for (int i = 0; i < m_expiredItems.Count; i++) {
                GameItem gameItem = m_expiredItems[i];
                // Weapons get a hero-list label; any other item is added as a boost row.
                if (gameItem is Weapon) {
                    Weapon weapon = gameItem as Weapon;
                    string heroList = string.Empty;
                    // Weapons usable by every hero show one localized label instead of a list of
                    // heroes.
                    if (weapon.IsAvailableForAllHeroes()) {
                        heroList = NGUILocalization.Localize("all_classes_simple");
                    } else {
                        heroList = LocalizationFacade.GetLocalizedHeroListForWeapon(weapon, false);
                    }

                    m_expiredItemsModal.AddWeapon(weapon.ItemName,
                                                  weapon.ItemModel.ToLower(),
                                                  weapon.ItemId,
                                                  weapon.Category.ToString().ToLower(),
                                                  weapon.Quality.ToString().ToLower(),
                                                  heroList,
                                                  weapon.SkinName);
                } else {
                    m_expiredItemsModal.AddBoost(gameItem.ItemName, gameItem.ItemModel, gameItem.ItemId);
                }
            }

            Debug.Log("PurchaseModalController::DisplayExpiredItems(List<Weapon> p_list) Showing Modal");
            m_expiredItemsModal.Show();
        } else {
            Debug.LogError("PurchaseModalController::DisplayExpiredItems(List<PlayerWeapon> p_list) p_list is null or count is zero.");
        }
    }

    /// <summary>
    /// Passes p_shouldCallExpiredModal as true, so the dialog opens in the ExpiredItem flow. If the
    /// item is not a Weapon, the as cast passes null.
    /// </summary>
    public void ExpiredWeaponOnClick(string p_id)
    {
        m_currentExpiredItem = GameItemContainer.Instance.GetGameItem(p_id);
        if (m_currentExpiredItem != null) {
            DisplayWeapon(m_currentExpiredItem as Weapon, 0, true, true, false);
        } else {
            Debug.LogError("PurchaseModalController::ExpiredWeaponOnClick Couldn't fetch GameItem from GameItemContainer by id: " + p_id);
        }
    }

    public void ExpiredBoostOnClick(string p_id)
    {
        m_currentExpiredItem = GameItemContainer.Instance.GetGameItem(p_id);
        // Sets ExpiredItem itself and opens the unified dialog directly, without going through
        // DisplayBoost. m_shouldCallPurchaseConfirmation therefore keeps whatever value it had
        // before.
        m_lastPurchaseType = PurchaseType.ExpiredItem;
        if (m_currentExpiredItem != null) {
            QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayBoost(m_currentExpiredItem as Boost);
        } else {
            Debug.LogError("PurchaseModalController::ExpiredWeaponOnClick Couldn't fetch GameItem from GameItemContainer by id: " + p_id);
        }
    }

    /// <summary>
    /// m_expiredItems has to have been created by an earlier merge, because Clear on a null list
    /// throws.
    /// </summary>
    public void OnExpiredModalContinueClick()
    {
        m_lastPurchaseType = PurchaseType.None;
        m_expiredItems.Clear();
    }

    /// <summary>
    /// Of the parameters, this method reads only the weapon, p_shouldCallExpiredModal and
    /// p_callerScreen. A success then moves to confirmation, because the flag is set to true.
    /// </summary>
    public void DisplayWeapon(Weapon p_weapon, int p_level, bool p_hasLevel, bool p_shouldCallExpiredModal = false, bool p_shouldShowEquipButton = true, BallisticScreenController p_callerScreen = null)
    {
        m_currentExpiredItem = p_weapon;
        m_lastPurchaseType = (p_shouldCallExpiredModal) ? PurchaseType.ExpiredItem : PurchaseType.Weapon;
        m_shouldCallPurchaseConfirmation = true;

        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayWeapon(p_weapon);
        m_callerScreen = p_callerScreen;
    }

    /// <summary>
    /// Only Credits are checked against the wallet; every other currency returns true. For example,
    /// 500 credits against a price of 600 returns false.
    /// </summary>
    public bool CheckWallet(InGameCurrency p_currency, int p_price)
    {
        if (p_currency == InGameCurrency.Credits) {
            return UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Credits) >= p_price;
        }

        return true;
    }

    /// <summary>
    /// Prices whatever m_currentExpiredItem holds, so DisplayWeapon or an expired click must have
    /// set it first.
    /// </summary>
    public int GetWeaponPrice(PurchasePeriod p_purchasePeriod, InGameCurrency p_currency)
    {
        return GameItemUtils.GetPriceModel(m_currentExpiredItem).GetPurchaseOption(p_purchasePeriod).GetPriceForCurrency(p_currency);
    }

    /// <summary>
    /// Skips the processing step and goes straight to confirmation. The FreeWeapon type makes
    /// EquipLastPurchase equip through the loadout UI.
    /// </summary>
    public void DisplayFreeWeapon(Weapon p_weapon)
    {
        m_lastPurchaseType = PurchaseType.FreeWeapon;
        m_purchaseConfirmationModal.SetFreeWeapon(p_weapon);
        m_purchaseProcessingModal.CallConfirmationSingle();
    }

    /// <summary>
    /// Only free and regular weapon purchases equip anything; every other type falls through.
    /// </summary>
    public void EquipLastPurchase()
    {
        switch (m_lastPurchaseType) {
            case PurchaseType.FreeWeapon:
                QCApplication.Instance.UI.Loadout.EquipFreeWeapon();
                break;
            case PurchaseType.Weapon:
                QCApplication.Instance.UI.Arsenal.EquipCurrentWeapon();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Loads the skill into the processing modal, then sends the selection. UnlockSkill turns
    /// confirmation off, and the result comes back through HandleSkillSelection.
    /// </summary>
    public void DisplaySkill(PlayerLoadout p_targetLoadout, HeroSkill p_skill, int p_cost)
    {
        m_lastPurchaseType = PurchaseType.Skill;
        m_purchaseProcessingModal.SetSkill(p_skill);
        UnlockSkill(p_targetLoadout, p_skill);
    }

    public void DisplayNicknameProcessing()
    {
        m_purchaseProcessingModal.SetNicknameProcessing();
    }

    public void DisplayBoost(Boost p_boost, InGameCurrency p_currency, bool p_shouldCallExpiredModal = false)
    {
        m_lastPurchaseType = (p_shouldCallExpiredModal) ? PurchaseType.ExpiredItem : PurchaseType.Boost;
        m_shouldCallPurchaseConfirmation = true;

        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayBoost(p_boost);
    }

    /// <summary>
    /// Prepares the three modals without sending a request; PurchaseSubscription sends it, always
    /// in Platinum.
    /// </summary>
    public void DisplaySubscription(Subscription p_subscription, int p_discountPrice)
    {
        m_lastPurchaseType = PurchaseType.Subscription;
        m_shouldCallPurchaseConfirmation = true;

        m_subscriptionConfirmationModal.SetSubscription(p_subscription, p_discountPrice);
        m_purchaseProcessingModal.SetSubscription(p_subscription);
        m_purchaseConfirmationModal.SetSubscription(p_subscription);
    }

    public void PurchaseSubscription(Subscription p_subscription)
    {
        PlatformManager.Instance.PurchaseSubscription(p_subscription.ItemId, InGameCurrency.Platinum);
    }

	/// <summary>
	/// Confirmation is off for loadouts. The first Loadout whose hero identifier matches is used;
	/// with no match, null goes to the unified dialog together with the hero's current loadout
	/// count.
	/// </summary>
	public void DisplayLoadout(PlayerHero p_targetPlayerHero)
    {
		m_lastPurchaseType = PurchaseType.Loadout;
		m_shouldCallPurchaseConfirmation = false;

		List<Loadout> loadouts = GameItemContainer.Instance.GetItemsOfType<Loadout>();
		Hero hero = p_targetPlayerHero.BaseGameItem as Hero;
		Loadout baseLoadout = null;
		
		for( int i = 0; i < loadouts.Count; i++ )
		{
			if( loadouts[ i ].HeroUniqueIdentifier.Equals( hero.UniqueIdentifier ) )
			{
				baseLoadout = loadouts[ i ];
				break;
			}
		}
        List<PlayerLoadout> l = PlayerItemContainer.Instance.GetHeroLoadouts(p_targetPlayerHero.ItemId);
        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayLoadout(baseLoadout, l.Count, hero.UniqueIdentifier.ToString().ToLower());
    }

	/// <summary>
	/// A bracket view is kept only so that cancelling can reopen it. When several items of one kind
	/// exist, the last one in container order wins.
	/// </summary>
	public void DisplayLevelUp(PlayerHero p_targetPlayerHero, IBracketList p_currentBracketView = null)
    {
		m_lastPurchaseType = PurchaseType.LevelUp;
        m_currentBracketView = p_currentBracketView;
        m_shouldCallLevelBracket = !(m_currentBracketView == null);

		List<LevelUp> items = GameItemContainer.Instance.GetItemsOfType<LevelUp>();
		LevelUpBundle levelUpBundle = null;
		MaximizeLevel levelUpMaximize = null;
		LevelUp levelUp = null;

        foreach (LevelUp item in items) {
            if (item is LevelUpBundle) {
                levelUpBundle = item as LevelUpBundle;
			} else if( item is MaximizeLevel ) {
				levelUpMaximize = item as MaximizeLevel;
            } else {
                levelUp = item;
			}
		}
        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayLevelUp(p_targetPlayerHero, levelUp, levelUpBundle, levelUpMaximize);
    }

    public void Purchase(GameItem p_item, InGameCurrency p_currency)
    {
        // Without a period, the purchase is permanent.
        Purchase(p_item, new PurchasePeriod(PeriodMode.Permanent), p_currency);
    }

    public void Purchase(GameItem p_item, PurchasePeriod p_purchasePeriod, InGameCurrency p_currency)
    {
        Purchase(p_item, p_purchasePeriod, p_currency, null);
    }

    /// <summary>
    /// The period is required here, unlike in Purchase. A missing hero is sent as an empty id, and
    /// m_lastPurchaseType is left unchanged.
    /// </summary>
    public void PurchaseHeroUnlock(GameItem p_item, InGameCurrency p_currency, PlayerHero p_playerHero = null, PurchasePeriod p_purchasePeriod = null)
    {
        if (p_item == null)
        {
            throw new System.ArgumentNullException("p_item", "GameItem to be purchased cannot be null.");
        }

        if (p_purchasePeriod == null)
        {
            throw new System.ArgumentNullException("p_purchasePeriod", "PurchasePeriod to purchase cannot be null.");
        }

        m_shouldCallPurchaseConfirmation = false;
        PlatformManager.Instance.PurchaseHeroUnlock(p_item.ItemId, (p_playerHero == null) ? string.Empty : p_playerHero.ItemId, p_currency, p_purchasePeriod);
    }

    /// <summary>
    /// Sends the request before preparing the confirmation modal, and neither purchase flag is
    /// changed here.
    /// </summary>
    public void PurchaseBoost(Boost p_boost, InGameCurrency p_currency, PurchasePeriod p_purchasePeriod)
    {
        if (p_purchasePeriod == null)
        {
            throw new ArgumentNullException("p_purchasePeriod", "PurchasePeriod to purchase cannot be null.");
        }

        PlatformManager.Instance.PurchaseItem(p_boost.ItemId, p_currency, p_purchasePeriod);
        m_purchaseConfirmationModal.SetBoost(p_boost, false);

    }

    public void Purchase(GameItem p_item, PurchasePeriod p_purchasePeriod, InGameCurrency p_currency, PlayerLoadout p_targetLoadout)
    {
        if (p_item == null)
        {
            throw new System.ArgumentNullException("p_item", "GameItem to be purchased cannot be null.");
        }

        // A Respec needs a target loadout and turns confirmation off before the null check, so the
        // flag is already false if the check throws. Every other item goes to PurchaseItem with
        // the period as given.
        if (p_item is Respec)
        {
            m_shouldCallPurchaseConfirmation = false;

            if (p_targetLoadout == null)
            {
                throw new System.ArgumentNullException("p_targetLoadout", "PlayerLoadout cannot be null when buying a skill Respec.");
            }

            PlatformManager.Instance.PurchaseRespecSkills(p_targetLoadout.ItemId, p_item.ItemId, p_currency);
        }
        else
        {
            PlatformManager.Instance.PurchaseItem(p_item.ItemId, p_currency, p_purchasePeriod);
        }
    }



    /// <summary>
    /// The confirmation flag is cleared before the check, so it stays false even when this throws.
    /// </summary>
    public void UnlockSkill(PlayerLoadout p_targetLoadout, HeroSkill p_skill)
    {
        m_shouldCallPurchaseConfirmation = false;

        if (p_targetLoadout == null)
        {
            throw new System.ArgumentNullException("p_targetLoadout", "PlayerLoadout cannot be null when unlocking a skill.");
        }

        PlatformManager.Instance.SelectSkill(p_targetLoadout.ItemId, p_skill);
    }

    /// <summary>
    /// Both flags are set before validation. The displayed XP is XPAmount times the summed
    /// quantities: XPAmount 1000 with quantities [2, 3] gives 5000. The source ids are sent in the
    /// same order as p_from, next to the quantity array.
    /// </summary>
    public void PurchaseXPTransfer(List<PlayerHero> p_from, PlayerHero p_to, 
        XPTransfer p_xpItem, List<int> quantity)
    {
        m_shouldCallPurchaseConfirmation = true;
        m_lastPurchaseType = PurchaseType.XPTransfer;
        if (p_from == null)
        {
            throw new System.ArgumentNullException("p_from", "PlayerHero cannot be null when purchasing an XP Transfer.");
        }
        if (p_to == null)
        {
            throw new System.ArgumentNullException("p_to", "PlayerHero cannot be null when purchasing an XP Transfer.");
        }
        if (p_xpItem == null)
        {
            throw new System.ArgumentNullException("p_xpItem", "XPTransfer item cannot be null when purchasing an XP Transfer.");
        }
        int total = 0;
        for (int i = 0; i < quantity.Count; i++) {
            total += quantity[i];
        }
        m_purchaseProcessingModal.SetXPTransfer(p_xpItem.XPAmount * total);
        m_purchaseConfirmationModal.SetXPTransfer(p_xpItem.XPAmount * total);

        string[] fromIds = new string[p_from.Count];
        for (int i = 0; i < p_from.Count; i++) {
            fromIds[i] = p_from[i].ItemId;
        }

        PlatformManager.Instance.PurchaseXPTransfer(fromIds, p_to.ItemId, p_xpItem.ItemId, InGameCurrency.Platinum, quantity.ToArray());
    }

    public void PurchaseLevelUp(PlayerHero p_targetPlayerHero, LevelUp p_targetLevelUp, InGameCurrency p_currency)
	{
		m_shouldCallPurchaseConfirmation = true;

		if( p_targetPlayerHero == null )
		{
			throw new ArgumentNullException( "p_targetPlayerHero", "PlayerHero cannot be null when purchasing a level up." );
		}

		if( p_targetLevelUp == null )
		{
			throw new ArgumentNullException( "p_targetLevelUp", "LevelUp cannot be null when purchasing a level up." );
		}

		// A bundle shows its LevelCount, for example "+5". MaximizeLevel shows 30 minus the hero's
		// level, so level 22 gives "+8". Any other LevelUp shows "+1".
		string levelDisplay = string.Empty;
		if (p_targetLevelUp is LevelUpBundle) {
			levelDisplay = "+" + ((LevelUpBundle)p_targetLevelUp).LevelCount;
		} else if (p_targetLevelUp is MaximizeLevel) {
			levelDisplay = "+" + ((30 - p_targetPlayerHero.Level));
		} else {
			levelDisplay = "+1";
		}

		m_purchaseProcessingModal.SetLevel(levelDisplay);
		m_purchaseConfirmationModal.SetLevel(levelDisplay);

        PlatformManager.Instance.PurchaseLevelUp(p_targetPlayerHero.ItemId, p_targetLevelUp.ItemId, p_currency);
    }

    /// <summary>
    /// Matches on ItemName and returns the first bundle found, or null after logging.
    /// </summary>
    public Bundle FetchUpSellItem()
    {
        string upSellName = "hero_up_sell";
        List<Bundle> bundles = GameItemContainer.Instance.GetItemsOfType<Bundle>();
        for (int i = 0; i < bundles.Count; i++) {
            if (bundles[i].ItemName == upSellName) {
                return bundles[i];
            }
        }

        Debug.LogError("PurchaseModalController::FetchUpSellItem Couldn't find Bundle with item model equals: " + upSellName + ", Bundle List Count: " + bundles.Count);
        return null;
    }

    /// <summary>
    /// fullPrice adds up the permanent Platinum price of each bundle hero except Vanguard. For each
    /// bundle entry, the first PlayerHero of that type is used.
    /// </summary>
    public void DisplayUpSell()
    {
        if (m_upSellItem == null) {
            m_upSellItem = FetchUpSellItem();
        }

        if (m_upSellItem != null) {
            bool displayUpSell = false;
            int fullPrice = 0;
            for (int i = 0; i < m_upSellItem.ItemBundle.Count; i++) {
                PlayerHero playerHero = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerHero>(m_upSellItem.ItemBundle[i])[0];
                if ((playerHero.BaseGameItem as Hero).UniqueIdentifier != HeroClass.Vanguard) {
                    fullPrice += GameItemUtils.GetPriceModel(playerHero.BaseGameItem).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Platinum);
                }

                if (playerHero != null) {
                    if (!playerHero.IsOwned) {
                        displayUpSell = true;
                    }
                } else {
                    displayUpSell = true;
                }
            }

            displayUpSell = true;

            if (displayUpSell) {
                int price = GameItemUtils.GetPriceModel(m_upSellItem).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Platinum);
                m_upSellPurchaseModal.SetFullPrice(fullPrice);
                // Rounds the saving to a whole percent, then down to a multiple of 5. For example,
                // price 800 with fullPrice 1200 gives 33.33, which rounds to 33 and becomes 33 / 5
                // * 5 = 30.
                m_upSellPurchaseModal.SetDiscount(Mathf.RoundToInt((1f - (float)price / (float)fullPrice) * 100f) / 5 * 5);
                m_upSellPurchaseModal.SetPrice(price);
                m_upSellPurchaseModal.Show();
            } else {
                CancelUpSell();
                Debug.LogWarning("PurchaseModalController::DisplayUpSell Won't display UpSell for user already owns all bundle heroes.");
            }
        }
    }

    /// <summary>
    /// Shows the processing modal itself and prepares the confirmation before sending the request.
    /// HandleItemPurchase then acts on the UpSell type.
    /// </summary>
    public void PurchaseUpSell()
    {
        m_lastPurchaseType = PurchaseType.UpSell;
        m_shouldCallPurchaseConfirmation = true;
        m_purchaseProcessingModal.SetUpSell(m_upSellItem.ItemModel);
        m_purchaseProcessingModal.Show();
        m_purchaseConfirmationModal.SetUpSell(m_upSellItem.ItemModel);
        PlatformManager.Instance.PurchaseUpSell(m_upSellItem.ItemId, InGameCurrency.Platinum);
    }

    /// <summary>
    /// Also called after a successful up-sell purchase, so the onboarding step is recorded on both
    /// paths.
    /// </summary>
    public void CancelUpSell()
    {
        QCApplication.Instance.UI.OnBoarding.Subscription.RecordExpiredSubscriptionStep();
    }

    /// <summary>
    /// Click from the general one-price dialog (BuyGeneralModal). That dialog carries no item and
    /// InitializeView never registers it, so no purchase is pending here; the click is only logged.
    /// </summary>
    public void OnBuyGeneralClick(InGameCurrency p_currency)
    {
        Debug.LogWarning("PurchaseModalController::OnBuyGeneralClick no item is pending for " + p_currency + ".");
    }

    public void CancelItemPurchase()
    {
        QCApplication.Instance.UI.Arsenal.OnBuyButtonCancel();
    }

    /// <summary>
    /// A pending level bracket takes precedence. Otherwise only weapon, boost and expired-item
    /// flows get the weapon-cancel handling.
    /// </summary>
    public void OnUnifiedCancelClick()
    {
        if (m_shouldCallLevelBracket) {
            CancelLevelPurchase();
        } else if (m_lastPurchaseType == PurchaseType.Weapon || m_lastPurchaseType == PurchaseType.ExpiredItem || m_lastPurchaseType == PurchaseType.Boost) {
            OnWeaponCancelClick();
        }
    }

    public void OnUnifiedContinueClick()
    {
        // Has no effect until expired items have been merged at least once.
        DisplayExpiredItems();
    }

    /// <summary>
    /// Clearing the flag stops a later cancel from reopening the same bracket view again.
    /// </summary>
    public void CancelLevelPurchase()
    {
        if (m_shouldCallLevelBracket) {
            m_currentBracketView.Show();
        }

        m_shouldCallLevelBracket = false;
    }
}
