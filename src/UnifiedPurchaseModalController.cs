using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.levelgate;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings.pricemodel;
using Branevia.Ballistic.Presentation.Adapter;
using Branevia.Ballistic.Presentation.View;
using com.branevia.platform;
using System;
using UnityEngine;

using PurchaseType = Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal.PurchaseType;
using com.branevia.ballistic.model.settings;

/// <summary>
/// Shared purchase popup. A Display* call configures the view for one purchase type, Buy sends the
/// request, and the platform purchase events switch it to the confirmation state.
/// </summary>
public class UnifiedPurchaseModalController : BallisticScreenController
{
    /// <summary>
    /// Set in Buy and read by the result and Continue handlers, so those handlers reflect the last
    /// purchase started.
    /// </summary>
    PurchaseType m_type;

    protected override string Path
    {
        get { return "_poupup_purchase_general"; }
    }

    protected UnifiedPurchaseModal m_view
    {
        get { return base.m_view as UnifiedPurchaseModal; }
    }

    PlayerLoadout m_targetLoadout;
    string m_cachedPlayerHeroId;
    GameItem m_cachedGameItem;

    /// <summary>
    /// Each Display* call replaces the stored callback. It runs every time the view is disabled,
    /// including after a Continue that re-displays.
    /// </summary>
    Action m_closeCallback;

    public override void OnViewDisabled()
    {
        base.OnViewDisabled();
        if (m_closeCallback != null)
        {
            m_closeCallback();
        }
    }

    public void DisplaySkin(HeroSkin p_skin, Action p_closeCallback = null)
    {
        m_closeCallback = p_closeCallback;

        m_view.Setup(PurchaseType.Skin, p_skin, null, 0);
    }

    public void DisplayHero(Hero p_hero, Action p_closeCallback = null)
    {
        m_closeCallback = p_closeCallback;

        m_view.Setup(PurchaseType.Hero, p_hero, null, 0);
    }

    public void DisplayBoost(Boost p_boost, Action p_closeCallback = null)
    {
        m_closeCallback = p_closeCallback;

        m_view.Setup(PurchaseType.Boost, p_boost, null, 0);
    }

    public void DisplayWeapon(Weapon p_weapon, Action p_closeCallback = null)
    {
        m_closeCallback = p_closeCallback;

        m_view.Setup(PurchaseType.Weapon, p_weapon, null, 0);
    }

    public void DisplayLoadout(Loadout p_loadout, int p_playerLoadoutCount, string p_heroKey, Action p_closeCallback = null)
    {
        m_closeCallback = p_closeCallback;

        // p_playerLoadoutCount is accepted but not passed on.
        m_view.Setup(PurchaseType.Loadout, p_loadout, p_heroKey, 0);
    }

    public void DisplayLevelGate(WeaponShopGate p_gate, Action p_closeCallback = null)
    {
        m_closeCallback = p_closeCallback;

        m_view.Setup(PurchaseType.WeaponLevelGate, p_gate, null, 0);
    }

    public void DisplayPurchaseList(PurchaseList p_list, PurchaseType p_type, Action p_closeCallback = null)
    {
        m_closeCallback = p_closeCallback;

        m_view.Setup(p_type, p_list, null, 0);
    }

    /// <summary>
    /// Event tokens are bought as a consumable through a fixed purchase list, not with
    /// PurchaseItem.
    /// </summary>
    public void DisplayEventToken(Action p_closeCallback = null)
    {
        PurchaseList t_bundle = GameItemContainer.Instance.GetGameItemByName("purchase_list_event_token") as PurchaseList;
        DisplayPurchaseList(t_bundle, PurchaseType.SeasonEventToken, p_closeCallback);
    }

    public void DisplayLevelUp(PlayerHero p_targetPlayerHero, GameItem p_oneLevel, GameItem p_bundle = null, GameItem p_maxLevel = null, Action p_closeCallback = null)
    {
        m_closeCallback = p_closeCallback;

        // Hero id and one-level item are cached so Buy and Continue can repeat the level-up
        // without the caller.
        m_cachedPlayerHeroId = p_targetPlayerHero.ItemId;
        m_cachedGameItem = p_oneLevel;

        // The view receives a 0-based level, e.g. hero level 5 is passed as 4. p_bundle and
        // p_maxLevel are unused.
        int p_level = p_targetPlayerHero.Level - 1;

        string t_heroKey = (p_targetPlayerHero.BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower();
        m_view.Setup(PurchaseType.LevelUp, p_oneLevel, t_heroKey, p_level);
    }

    public void DisplayRespec(PlayerLoadout p_targetLoadout, Respec p_respec, Action p_closeCallback = null)
    {
        m_closeCallback = p_closeCallback;

        m_targetLoadout = p_targetLoadout;
        string t_heroKey = (m_targetLoadout.Hero.BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower();
        m_view.Setup(PurchaseType.Respec, p_respec, t_heroKey, 0);
    }

    public void DisplayGameItem(IItemAdapter p_item, Action p_closeCallback = null)
    {
        m_closeCallback = p_closeCallback;

        Weapon t_weapon = p_item.GetGameItem() as Weapon;
        LockboxGameItem t_lockbox = p_item.GetGameItem() as LockboxGameItem;
        HeroSkin t_heroSkin = p_item.GetGameItem() as HeroSkin;
        Boost t_boost = p_item.GetGameItem() as Boost;

        // A lockbox adapter overrides the item cast. Lockboxes go to the lockbox popup and take
        // priority over weapon, skin and boost; any other item type does nothing.
        if (p_item is ILockboxWeaponAdapter)
        {
            t_lockbox = (p_item as ILockboxWeaponAdapter).GetLockbox();
        }

        if (t_lockbox != null)
        {
            QCApplication.Instance.UI.LockboxPopup.Buy(t_lockbox);
        }
        else if (t_weapon != null)
        {
            DisplayWeapon(t_weapon, p_closeCallback);
        }
        else if (t_heroSkin != null)
        {
            DisplaySkin(t_heroSkin, p_closeCallback);
        }
        else if (t_boost != null)
        {
            DisplayBoost(t_boost, p_closeCallback);
        }
    }

    protected override void Start()
    {
        base.Start();
        // Purchase and consume results share one handler; both update the view only while it is
        // visible.
        PlatformManager.Instance.onItemPurchase += this.HandlePurchase;
        PlatformManager.Instance.onItemConsumed += this.HandlePurchase;
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleonProfileUpdated;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The platform manager outlives the level: a destroyed controller must not hear its events.
        PlatformManager.Instance.onItemPurchase -= this.HandlePurchase;
        PlatformManager.Instance.onItemConsumed -= this.HandlePurchase;
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleonProfileUpdated;
    }

    void HandleonProfileUpdated()
    {
        m_view.UpdateFunds();
    }

    /// <summary>
    /// This function is called when all purchase panels must be closed, basically, because a error in server.
    /// </summary>
    public void ForceClose()
    {
        m_view.Hide();
    }

    void HandlePurchase(bool p_success, string p_itemId)
    {
        if (m_view.IsVisible)
        {
            m_view.ShowCancelButton(false);
            m_view.ShowPurchaseGrid(false);
            m_view.ShowProcessing(false);
            m_view.ShowConfirmation(m_type, p_success, false);
            m_view.ShowError(!p_success);
        }
    } 

    /// <summary>
    /// Hides the grid and shows processing until HandlePurchase runs. LevelUp and Respec use the
    /// state cached by the last Display call.
    /// </summary>
    public void Buy(PurchaseType p_type, GameItem p_item, InGameCurrency p_currency, PurchasePeriod p_period)
    {
        m_type = p_type;

        m_view.ShowError(false);
        m_view.ShowPurchaseGrid(false);
        m_view.ShowProcessing(true);
        m_view.ShowConfirmation(p_type, false, false);

        switch (p_type)
        {
            case PurchaseType.LevelUp:
                {
                    PurchaseLevelUp(m_cachedPlayerHeroId, p_item.ItemId, p_currency);
                    break;
                }

            case PurchaseType.Respec:
                {
                    PurchaseRespec(m_targetLoadout.ItemId, p_item.ItemId, p_currency);
                    break;
                }
            case PurchaseType.SeasonEventToken:
                {
                    PurchaseConsumable(p_item.ItemId, p_currency);
                    break;
                }
            default:
                {
                    Purchase(p_item.ItemId, p_currency, p_period);
                    break;
                }
        }

       
    }

    private void Purchase(string p_itemId, InGameCurrency p_currency, PurchasePeriod p_period)
    {
        PlatformManager.Instance.PurchaseItem(p_itemId, p_currency, p_period);
    }

    private void PurchaseConsumable(string p_itemId, InGameCurrency p_currency)
    {
        PlatformManager.Instance.PurchaseConsumable(p_itemId, p_currency);
    }

    private void PurchaseRespec(string p_loadoutId, string p_itemId, InGameCurrency p_currency)
    {
        PlatformManager.Instance.PurchaseRespecSkills(p_loadoutId, p_itemId, p_currency);
    }

    private void PurchaseLevelUp(string p_playerHeroId, string p_itemId, InGameCurrency p_currency)
    {
        PlatformManager.Instance.PurchaseLevelUp(p_playerHeroId, p_itemId, p_currency);
    }

    public long GetWalletAmount(InGameCurrency p_currency)
    {
        return UserProfile.Instance.UserData.Wallet.GetCurrency(p_currency);
    }

    #region Click Events

    public void OnContinueClick()
    {
        switch (m_type)
        {
            case PurchaseType.LevelUp:
                {
                    PlayerHero t_playerHero = PlayerItemContainer.Instance.GetPlayerItem(m_cachedPlayerHeroId) as PlayerHero;
                    // At max level the popup closes. Otherwise it reopens for the next level with
                    // the same item and callback, so the player can keep levelling.
                    if (t_playerHero.Level == SettingsContainer.Instance.GetSettingsOfType<HeroXPCurveSettings>()[0].GetMaxLevel())
                    {
                        m_view.Hide();
                    }
                    else
                    {
                        DisplayLevelUp(t_playerHero, m_cachedGameItem, null, null, m_closeCallback);
                    }
                    break;
                }

            default:
                {
                    QCApplication.Instance.UI.Modal.Purchase.OnUnifiedContinueClick();
                    m_view.Hide();
                    break;
                }
        }
    }

    public void OnCancelClick()
    {
        QCApplication.Instance.UI.Modal.Purchase.OnUnifiedCancelClick();
        m_view.Hide();
    }
    #endregion

    internal void SetCallBack(Action p_closeCallback)
    {
        m_closeCallback = p_closeCallback;
    }
}
