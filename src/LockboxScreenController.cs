/*
 * Fills the lockbox screen with purchasable supply crates. When the view is enabled and on each
 * profile or inventory update, it resets the view's items, filters all lockbox game items, sorts
 * them and adds a card for each crate. A crate qualifies in one of two ways. It can be an
 * Advanced, Elite or Legendary type bought with one of three lockbox currencies, or an event crate
 * while the season event is active and lists its id. Each card carries the player's balance of the
 * crate's currency and its credit and early-unlock prices.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.platform;
using UnityEngine;
using com.branevia.platform.telemetry.events;
using com.branevia.platform.telemetry;
using com.branevia.ballistic.model.item.game.weapon;
using System.Linq;
using com.branevia.ballistic.model.item.game.hero;
public class LockboxScreenController : BallisticScreenController {
    
    #region Members
    protected LockboxScreenView m_view;
    #endregion
    #region Protected Members
    protected override string Path {
        get {
            return "notifications/notifications/screens/lockboxes";
        }
    }
    #endregion
    #region Public Methods

    protected override void InitializeView()
    {
        base.InitializeView();
        // The view is fetched by path with no root and bound back to this controller before any
        // data is pushed.
        m_view = GetView(Path, null) as LockboxScreenView;
        m_view.SetController(this);
    }
    
    protected override void Start() {
        base.Start();
        // Paired with the unsubscription in OnDestroy.
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleProfileUpdate;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleProfileUpdate;
    }
    
    public override void OnViewEnabled() {
        base.OnViewEnabled();
        UpdateData();
    }

    private void HandleProfileUpdate() {
        UpdateData();
    }

    private void UpdateData() {
        // Called at the start of every refresh, before any card is added.
        m_view.SetupItems();

        List<LockboxGameItem> items = GameItemContainer.Instance.GetItemsOfType<LockboxGameItem>();
        List<LockboxGameItem> validItems = new List<LockboxGameItem>();
        foreach(LockboxGameItem p_item in items) {
            if(IsValidLockbox(p_item)) {
                validItems.Add(p_item);
            }
        }
        // Sorted descending by the currency type's enum value, which sets the order the cards are
        // added.
        validItems = validItems.OrderByDescending(i => i.CurrencyType).ToList();
        foreach (LockboxGameItem p_item in validItems) {
            UpdateItemView(p_item);
        }
    }

    private void UpdateItemView(LockboxGameItem p_item) {
        // The player's balance of this crate's own currency, truncated to int.
        int currentQuantity = (int)UserProfile.Instance.UserData.Wallet.GetCurrency(p_item.CurrencyType);
        com.branevia.ballistic.model.settings.pricemodel.PurchaseOption purchaseOptions = GameItemUtils.GetPriceModel(p_item).GetPermanentPurchaseOption();
        int creditCost = 0;
        int bpEarlyUnlockCost = 0;
        // Prices are read only when a permanent purchase option exists; otherwise both stay 0.
        if (purchaseOptions != null) {
            creditCost = (int)p_item.GetCurrencyPrice();
            bpEarlyUnlockCost = (int)p_item.GetEarlyUnlockBpPrice();
        }
        // Crates with zero credit cost, including every crate without a permanent option, get no
        // card.
        if(creditCost > 0) {
        m_view.AddItem(p_item, new LockboxCardInfo(currentQuantity,creditCost, bpEarlyUnlockCost, 0, null));
        }
    }

    private bool IsValidLockbox(LockboxGameItem p_item) {
        LockboxType supplyCrateType = p_item.Type;
        if(supplyCrateType == LockboxType.Advanced
            || supplyCrateType == LockboxType.Elite
            || supplyCrateType == LockboxType.Legendary
            ) {
            if(p_item.CurrencyType == InGameCurrency.LockboxCurrency1
                || p_item.CurrencyType == InGameCurrency.LockboxCurrency2
                || p_item.CurrencyType == InGameCurrency.LockboxCurrency3) {
                return true;
            }
        }
        // The event branch is skipped entirely when no SeasonManager instance exists.
        if(SeasonManager.Instance != null) {
            if(p_item.CurrencyType == InGameCurrency.LockboxEventCurrency
                || p_item.CurrencyType == InGameCurrency.LockboxEventCurrency2) {
                if(SeasonManager.Instance.EventActive() && SeasonManager.Instance.GetEventLockboxItemIds().Contains(p_item.ItemId)) {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion
}
