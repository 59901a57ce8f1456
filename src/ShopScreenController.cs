/*
 * Drives a shop screen with tabs for weapons, boosts, heroes, lockboxes and skins, filling its
 * view with item adapters and sending buy and info clicks to the purchase modals and popups.
 * OpenShop or a menu click sets the current shop type, and each tab has a builder that queries
 * game items or filters and returns adapters to the view. The weapon tab also keeps the last built
 * weapon list and the filter index pair in fields, and RequestFiltering and the info button reuse
 * them. Profile updates only raise a flag, and Update turns that flag into a view refresh.
 */
using Branevia.Ballistic.Business.LevelGate;
using Branevia.Ballistic.Presentation.Adapter;
using com.branevia.ballistic.factory;
using com.branevia.ballistic.filter;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.levelgate;
using com.branevia.ballistic.model.item.game.levelgate.weaponshop;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopScreenController : BallisticScreenController
{
	private BonusSettings m_bonusSettings;
    private ShopType m_currentShopType;
    private LockBoxFilter m_lockBoxFilter;
    private WeaponFilter m_weaponFilter;
    private SkinFilter m_skinFilter;
    private List<IWeaponAdapter> m_weapons;
    private List<int> m_indexes;
    private BallisticScreenController m_caller;
    private HeroClass m_hero;
    /// <summary>
    /// Looks up the weapon shop level gates for the gate queries below; it is created in Start, so
    /// those queries need Start to have run.
    /// </summary>
    private UnlockableLevelGateFacade<WeaponShopGate> m_facade;
    /// <summary>
    /// Set by the profile event and cleared in Update, so several updates that arrive close
    /// together give only one refresh.
    /// </summary>
    private bool m_profileWasUpdated;


    protected override string Path
    {
        get { return "shop"; }
    }

    protected ShopScreenView m_view
    {
        get { return base.m_view as ShopScreenView; }
    }

    protected override void Start()
    {
        base.Start();

        // This subscription is not removed anywhere in this class.
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleProfileUpdate;

        m_facade = new UnlockableLevelGateFacade<WeaponShopGate>();
    }

    private void HandleProfileUpdate()
    {
        m_profileWasUpdated = true;
    }

    private void DelayedProfileUpdate()
    {
        if (m_view.IsVisible)
        {
            m_view.Refresh();
        }
    }

    /// <summary>
    /// The refresh waits until the lockbox popup is closed; the flag stays set while the popup is
    /// open, so the update is held rather than lost.
    /// </summary>
    private void Update()
    {
        if (m_profileWasUpdated && !QCApplication.Instance.UI.LockboxPopup.IsVisible)
        {
            m_profileWasUpdated = false;
            DelayedProfileUpdate();
        }
    }

    /// <summary>
    /// Boosts, Skins and any other type throw here. Weapons uses the list from the last GetWeapons
    /// call so the detail view can step through the same ordered list.
    /// </summary>
    public void OnInfoButtonClick(ShopType p_type, IItemAdapter p_gameItem)
    {
        switch (p_type)
        {
            case ShopType.Weapons:
                QCApplication.Instance.UI.DetailedWeapon.DisplayWeapon(m_weapons, GetWeaponIndex(p_gameItem));
                break;
			case ShopType.Heroes:
                QCApplication.Instance.UI.HeroOverview.SetCurrentHero((p_gameItem.GetGameItem() as Hero).UniqueIdentifier);
                break;
			case ShopType.Lockboxes:
                QCApplication.Instance.UI.LockboxPopup.Buy(p_gameItem.GetGameItem() as LockboxGameItem);
                break;
            default:
                throw new NotImplementedException();
        }
    }

    public void OnBuyButtonClick(ShopType p_type, IItemAdapter p_gameItem)
    {
        switch (p_type)
        {
            case ShopType.Weapons:
                // A weapon sold through a lockbox opens the lockbox purchase popup instead of the
                // weapon purchase modal.
                if (p_gameItem is ILockboxWeaponAdapter)
                {
                    QCApplication.Instance.UI.LockboxPopup.Buy(((ILockboxWeaponAdapter) p_gameItem).GetLockbox());
                }
                else
                {
                    QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayWeapon(p_gameItem.GetGameItem() as Weapon);
                }
                break;
            case ShopType.Boosts:
                DisplayBoost(p_gameItem.GetGameItem());
                break;
			case ShopType.Heroes:
                QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayHero(p_gameItem.GetGameItem() as Hero);
                break;
			case ShopType.Lockboxes:
                QCApplication.Instance.UI.LockboxPopup.Buy(p_gameItem.GetGameItem() as LockboxGameItem);
                break;
			case ShopType.Skins:
                QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplaySkin(p_gameItem.GetGameItem() as HeroSkin);
                break;
            default:
                throw new NotImplementedException();
        }
    }

    #region States
    public override void OnViewDisabled()
    {
        base.OnViewDisabled();

        // Runs after the base handling so that a 3D hero shown for the Skins tab is hidden when
        // the screen is disabled.
        DisableSpecifics();
    }

    private void SetCurrentType(ShopType p_type)
    {
        m_currentShopType = p_type;
        m_view.SetCurrentType(p_type);
    }

    /// <summary>
    /// Matches by id, not by reference, and returns -1 when the item is not in the current list.
    /// </summary>
    private int GetWeaponIndex(IItemAdapter p_weapon)
    {
        for (int i = 0; i < m_weapons.Count; i++)
        {
            if (m_weapons[i].GetId() == p_weapon.GetId())
            {
                return i;
            }
        }
        return -1;
    }

    private void DisplayBoost(GameItem p_gameItem)
    {
        if (p_gameItem == null)
        {
            Debug.LogError("ShopScreenController::DisplayBoost GameItem is null.");
            return;
        }

        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayBoost(p_gameItem as com.branevia.ballistic.model.item.game.boost.Boost);
    }

    /// <summary>
    /// Reads m_currentShopType, so it has to run before that field changes in order to undo what
    /// the type being left set up.
    /// </summary>
    private void DisableSpecifics()
    {
        switch (m_currentShopType)
        {
            case ShopType.Skins:
                QCApplication.Instance.UI.Hero3d.DisplayView(false);
                break;
        }
    }
	#endregion

	#region Shop Items
	public void OnMenuButtonClick(ShopType p_type)
	{
        // Called before SetCurrentType so that it hides the 3D hero of the tab being left (Skins),
        // not the new one.
        DisableSpecifics();
        SetCurrentType(p_type);
        m_view.SetFilterIndexes(m_indexes);
        switch (p_type)
		{
			case ShopType.Weapons:
				m_view.FillPanel(GetWeapons());
				break;
			case ShopType.Boosts:
                m_view.FillPanel(GetBoosts());
                break;
			case ShopType.Heroes:
				m_view.FillPanel(GetHeroesNotOwned());
				break;
			case ShopType.Lockboxes:
                m_view.FillPanel(GetLockboxes());
                break;
			case ShopType.Skins:
                m_view.FillPanel(GetSkins());
                break;
			default:
				throw new IndexOutOfRangeException("Retrieval function not implemented.");
		}
	}

    /// <summary>
    /// Builds the weapon list from two sources, weapons sold directly and lockboxes that hold one
    /// specific weapon, with matching conditions on both. Each filter is made once and cleared on
    /// later calls.
    /// </summary>
    private List<IItemAdapter> GetWeapons()
    {
        if (m_weapons == null)
        {
            m_weapons = new List<IWeaponAdapter>();
        }
        else
        {
            m_weapons.Clear();
        }

        if (m_weaponFilter == null)
        {
            m_weaponFilter = FilterFactory.GetWeaponFilter();
        }
        else
        {
            m_weaponFilter.Clear();
        }

        if (m_lockBoxFilter == null)
        {
			m_lockBoxFilter = FilterFactory.GetLockBoxFilter();
		}
		else
		{
			m_lockBoxFilter.Clear();
		}

		m_weaponFilter.FilterAvailableWeaponsByValue(true);
        m_lockBoxFilter.FilterAvailableByValue(true);

		// We want to get only weapons that are not owned
        m_weaponFilter.FilterOwnedWeaponsByValue(false);
        m_lockBoxFilter.FilterOwnedSpecificWeaponsByValue(false);

        if (m_indexes == null)
        {
			m_indexes = new List<int>();
        }

		// Pads the pair to two entries. Index 0 selects the hero class and index 1 the quality; 0
		// in either slot means no filter on that slot.
		while (m_indexes.Count < 2)
		{
            m_indexes.Add(0);
		}

		// The quality index is raised to at least 2, so the quality filter below is always applied
		// with a cast value of at least 1. For example, AddFilters sets it to 1 and it becomes 2
		// here.
		if (m_indexes[1] < 2)
		{
            m_indexes[1] = 2;
		}

        if (m_indexes != null && m_indexes.Count > 0)
        {
            if (m_indexes[0] > 0)
            {
                // The index is shifted down by one because 0 stands for all classes. An index of 3
                // filters on (HeroClass)2.
                m_weaponFilter.FilterByClass((HeroClass)(m_indexes[0] - 1));
                m_lockBoxFilter.FilterBySpecificWeaponHeroClass((HeroClass)(m_indexes[0] - 1));
            }

            if (m_indexes[1] > 0)
            {
                var quality = (ItemQuality)(m_indexes[1] - 1);
                m_weaponFilter.FilterByQuality(quality);
                m_lockBoxFilter.FilterBySpecificWeaponQuality(quality);
            }
        }

        m_weaponFilter.FilterByState(UIState.DisplayOnWeaponStore);
        m_lockBoxFilter.FilterByState(UIState.DisplayOnWeaponStore);

        // We remove default weapons
        m_weaponFilter.FilterDefaultWeapons(true);
        m_lockBoxFilter.FilterSpecificDefaultWeapons(true);

        // Lockbox weapons are added first, but the sort below sets the final order.
        m_weapons.AddRange(m_lockBoxFilter.GetResultAsWeaponAdapter());
        m_weapons.AddRange(m_weaponFilter.GetResultAsWeaponAdapter());

        // Higher sort priority comes first, then a lower category value. On ties, false sorts
        // before true, so direct weapons come before lockbox weapons.
        m_weapons = m_weapons.OrderByDescending(item => item.GetSortPriority()).ThenBy(item => (int)item.GetWeaponCategory()).ThenBy(item => item.IsLockbox()).ToList();

        // Copied item by item because a List<IWeaponAdapter> cannot be returned as a
        // List<IItemAdapter>. m_weapons stays typed for the info view.
        List<IItemAdapter> results = new List<IItemAdapter>();
        for (int i = 0; i < m_weapons.Count; i++)
        {
            results.Add(m_weapons[i]);
        }

        return results;
    }

    /// <summary>
    /// Returns the first gate whose quality matches, or null when there are no gates or none match.
    /// </summary>
    private WeaponShopGate GetTargetGate(ItemQuality p_quality)
    {
        var gates = m_facade.GetGates();
        if (gates == null || gates.Count <= 0)
        {
            return null;
        }

        WeaponShopGate targetGate = null;
        foreach (var weaponGate in gates)
        {
            if (weaponGate.GateForQuality.Equals(p_quality))
            {
                targetGate = weaponGate;
                break;
            }
        }

        return targetGate;
    }

    public bool IsGateLocked(ItemQuality p_quality)
    {
        var gate = GetTargetGate(p_quality);
        // A quality with no gate counts as unlocked.
        return gate != null && m_facade.IsGateLocked(gate);
    }

    public bool CanPurchaseUnlockGate(ItemQuality p_quality)
    {
        var gate = GetTargetGate(p_quality);
        return gate != null && m_facade.CanPurchaseUnlockGate(gate);
    }

    public List<HeroCountRequirement> GetHeroCountRequirements(ItemQuality p_quality)
    {
        var gate = GetTargetGate(p_quality);
        if (gate == null)
        {
            return null;
        }

        return gate.GetRequirements();
    }

    public int GetLevelGatePrice(ItemQuality p_quality)
    {
        var gate = GetTargetGate(p_quality);
        if (gate == null)
        {
            return 0;
        }

        // Only the permanent purchase option is read, in a single currency given by a cast
        // constant.
        var price = GameItemUtils.GetPriceModel(gate).GetPermanentPurchaseOption().GetPriceForCurrency((InGameCurrency)1);
        // A price of zero or less is logged but still returned, so callers can get 0 both here and
        // when no gate exists.
        if (price <= 0)
        {
            Debug.LogWarning("[ShopScreenController::GetLevelGatePrice] Level gate " + gate.ItemName + " has an invalid price in BP");
        }


        return price;
    }

    public void OnLevelGateBuyClick(ItemQuality p_currentItemQuality)
    {
        WeaponShopGate gate = GetTargetGate(p_currentItemQuality);
        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayLevelGate(gate);
    }

    private List<IItemAdapter> GetBoosts()
    {
        List<com.branevia.ballistic.model.item.game.boost.Boost> boosts = BoostListFactory.GetBoostList(BoostComponentController.BoostListType.All).GetBoostList();
        List<IItemAdapter> results = new List<IItemAdapter>();
        for (int i = 0; i < boosts.Count; i++)
        {
            if (boosts[i].IsUIStateSet(UIState.DisplayOnBoostStore))
            {
                results.Add(ItemAdapterFactory.Get(boosts[i]));
            }
        }
        return results;
    }

    private List<IItemAdapter> GetHeroesNotOwned()
    {
        List<Hero> heroes = GameItemContainer.Instance.GetItemsOfType<Hero>();
        List<IItemAdapter> results = new List<IItemAdapter>();
        for (int i = 0; i < heroes.Count; i++)
        {
            // Only heroes flagged for the hero store are considered. A hero is skipped when its
            // first player record is owned; any later records are not checked.
            if (heroes[i].IsUIStateSet(UIState.DisplayOnHeroStore))
            {
                var playerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerHero>(heroes[i].ItemId);
                if (playerItems != null && 
                    playerItems.Count > 0 &&
                    PlayerItemUtils.IsItemOwned(playerItems[0]))
                {
                    continue;
                }
                results.Add(ItemAdapterFactory.Get(heroes[i]));
            }
        }
        return results;
    }

    private List<IItemAdapter> GetLockboxes()
    {
        List<IItemAdapter> results = new List<IItemAdapter>();

        var lockboxes = GameItemContainer.Instance.GetItemsOfType<LockboxGameItem>();
        // Sorted by sort priority, then type, both descending, with item id as the tiebreak. The
        // final sort at the end is stable, so this order holds among adapters with equal priority.
        lockboxes = lockboxes.OrderByDescending(a => a.SortPriority).ThenByDescending(a => a.Type).ThenBy(a => a.ItemId).ToList();
        for (int i = 0; i < lockboxes.Count; i++)
        {
            if (lockboxes[i].IsUIStateSet(UIState.DisplayOnLockboxStore))
            {
                int platinumPrice = GameItemUtils.GetPriceModel(lockboxes[i]).GetCheapestPurchaseOption(InGameCurrency.Platinum);
                int creditPrice = GameItemUtils.GetPriceModel(lockboxes[i]).GetCheapestPurchaseOption(InGameCurrency.Credits);

                // An item is listed only if its cheapest option in platinum or in credits is
                // positive.
                if (platinumPrice > 0 || creditPrice > 0)
                {
                    results.Add(ItemAdapterFactory.Get(lockboxes[i]));
                }
            }
        }

		var bundles = GameItemContainer.Instance.GetItemsOfType<BetterBundle>();
        bundles = bundles.OrderByDescending(a => a.SortPriority).ThenByDescending(a => a.Quality).ThenBy(a => a.ItemId).ToList();
        for (int i = 0; i < bundles.Count; i++)
        {
            if (bundles[i].IsUIStateSet(UIState.DisplayOnLockboxStore))
            {
                int platinumPrice = GameItemUtils.GetPriceModel(bundles[i]).GetCheapestPurchaseOption(InGameCurrency.Platinum);
                int creditPrice = GameItemUtils.GetPriceModel(bundles[i]).GetCheapestPurchaseOption(InGameCurrency.Credits);

                if (platinumPrice > 0 || creditPrice > 0)
                {
					LockboxBundle lockBundle = bundles[i] as LockboxBundle;
					// Bundles that are not lockbox bundles, and lockbox bundles with no entries in
					// their lockbox dictionary, are left out.
					if (lockBundle != null && lockBundle.LockboxDictionary.Count > 0)
					{
						results.Add(ItemAdapterFactory.Get(lockBundle));
					}
				}
            }
        }

        // Lockboxes come before bundles in the list, and because OrderByDescending keeps the order
        // of equal keys, a lockbox stays ahead of a bundle with the same priority.
        return results.OrderByDescending(a => a.GetSortPriority()).ToList();
    }

    private List<IItemAdapter> GetSkins()
    {
        if (m_skinFilter == null)
        {
            m_skinFilter = FilterFactory.GetSkinFilter();
        }
        else
        {
            m_skinFilter.Clear();
        }

        // Keeps available, unowned, store-flagged, non-default skins that pass the platinum
        // cheapest-price filter.
        m_skinFilter.FilterAvailableByValue(true);
        m_skinFilter.FilterByState(UIState.DisplayOnHeroSkinStore);
        m_skinFilter.FilterOwnedByValue(false);
        m_skinFilter.FilterByCheapestPrice(InGameCurrency.Platinum, 1);
        m_skinFilter.FilterDefaultSkins(true);

        return m_skinFilter.GetResultAsItemAdapter();
    }
	#endregion

    #region Filters

    /// <summary>
    /// Copies the given list so that later changes by the caller do not affect m_indexes; null
    /// clears it instead. GetWeapons then pads an empty list back to [0, 2].
    /// </summary>
    private void SetFilterIndexes(List<int> p_list = null)
    {
        if (m_indexes == null)
        {
            m_indexes = new List<int>();
        }

        if (p_list != null)
        {
            m_indexes = new List<int>(p_list);
        }
        else
        {
            m_indexes.Clear();
        }
    }

    /// <summary>
    /// A missing type opens the lockbox tab. Filters are reset only when opening weapons with a
    /// hero, so other calls keep the previous indexes.
    /// </summary>
    public void OpenShop(BallisticScreenController p_caller = null, ShopType p_type =  ShopType.None, HeroClass p_hero = HeroClass.None)
    {
        m_caller = p_caller;
        m_hero = p_hero;

        if (p_type == ShopType.None)
        {
            p_type = ShopType.Lockboxes;
        }

        switch (p_type)
        {
            case ShopType.Weapons:
                if (p_hero != HeroClass.None)
                {
                    AddFilters(p_hero);
                }

                break;
        }

        SetCurrentType(p_type);
        m_view.SimulateMenuClick(p_type);
    }

    /// <summary>
    /// Stores the hero class shifted up by one, because index 0 means all classes. The quality slot
    /// is 1, which GetWeapons raises to 2.
    /// </summary>
    private void AddFilters(HeroClass p_hero)
    {
        List<int> list = new List<int>();
        list.Add((int)p_hero + 1);
        list.Add(1);
        SetFilterIndexes(list);
    }

    public void ResetFilterIndexes()
    {
        SetFilterIndexes();
    }

    /// <summary>
    /// Only the weapon tab supports filtering, and any other current type throws. p_list must hold
    /// at least two entries, and its quality slot is changed in place from 0 to 1.
    /// </summary>
    public void RequestFiltering(List<int> p_list)
    {
        switch (m_currentShopType)
        {
            case ShopType.Weapons:
                if (p_list[1] == 0)
                {
                    p_list[1] = 1;
                }

                SetFilterIndexes(p_list);
                m_view.FillPanel(GetWeapons());
                break;
            default:
                throw new IndexOutOfRangeException("No filtering implemented for this case: " + m_currentShopType);
        }
    }

    #endregion

	#region Skin Save
	public void LoadSkin(IItemAdapter p_skin)
	{
		QCApplication.Instance.UI.Hero3d.LoadHero(p_skin.GetGameItem() as HeroSkin, Soldier3dController.RequestOrigin.ShopSkins);
	}
	#endregion

    #region Button Clicks
    public void WeaponBackButtonClick()
    {
        // Going back to the arsenal clears m_caller, so a later back press does not return there
        // again.
        if (m_caller != null && m_caller is ArsenalScreenController)
        {
            m_view.GoToArsenal();
            m_view.CallOutWeaponsMenu();
            m_view.Hide();
            m_caller = null;
        }
        else
        {
            // Without an arsenal caller the screen stays open and switches to the lockbox tab.
            m_view.CallOutWeaponsMenu();
            m_view.SimulateMenuClick(ShopType.Lockboxes);
        }        
    }

    public void BackButtonClick()
    {
        if (m_caller != null)
        {
            // A skin screen caller gets back the hero that was passed to OpenShop; every other
            // caller leads to the main menu. The view is hidden in all cases.
            if (m_caller is SkinScreenController)
            {
                QCApplication.Instance.UI.HeroOverview.SetCurrentHero(m_hero);
                m_view.GoToSkins();
                m_caller = null;
            }
            else
            {
                m_view.GoToMainMenu();
                m_caller = null;
            }
        }
        else
        {
            m_view.GoToMainMenu();
        }
        m_view.Hide();
    }
    #endregion
}
