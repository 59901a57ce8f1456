/*
 * Drives the arsenal screen for one selected hero. SetHeroSelected stores the hero and, when the
 * player owns it, the player's copy; it then picks the normal or preview window and loads that
 * hero's loadouts. GetWeaponList builds the rows for the open weapon tab, counting owned weapons
 * per type and tier to decide credit-purchase unlocks, level gates and sort order. Equipping or
 * renaming edits a PlayerLoadout and sends it through PlatformManager.UpdateLoadout. Profile
 * updates only raise a flag, which Update handles on a later frame, and the m_isbuying and
 * m_equipping flags decide how that handling reacts.
 */
using System.Collections.Generic;
using com.branevia.ballistic.factory;
using com.branevia.ballistic.filter;
using com.branevia.ballistic.model;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using UnityEngine;

public class ArsenalScreenController : BallisticScreenController
{
    private Hero m_currentHero;

    /// <summary>
    /// Null when the player does not own the hero; the rest of the controller treats that as
    /// preview mode.
    /// </summary>
    private PlayerHero m_currentPlayerHero;

    /// <summary>
    /// Created in Start and refilled by GetWeaponList with the player's weapons usable by the
    /// current hero, so GetWeaponList must not run before Start.
    /// </summary>
    private List<Weapon> m_cachedWeaponByClassList;

    /// <summary>
    /// Sixteen counters of owned weapons, indexed Type * 4 + Tier; for example type value 1 and
    /// tier 2 land at index 6. ApplyPreviousTierRestriction compares them slot by slot with
    /// m_totalWeapons.
    /// </summary>
    private List<int> m_ownedWeapons;

    /// <summary>
    /// Counters of listed weapons with the same Type * 4 + Tier layout as m_ownedWeapons; rebuilt
    /// only on the non-preview path of GetWeaponList.
    /// </summary>
    private List<int> m_totalWeapons;

	/// <summary>
	/// Loadouts of the current player hero, fetched by GetLoadouts and indexed by the view's
	/// CurrentLoadoutIndex.
	/// </summary>
	private List<PlayerLoadout> m_currentPlayerLoadouts;

	/// <summary>
	/// Loadout shown in the view; GetWeaponList reads its skills for the True Grit rule, so it must
	/// be set before the secondary tab is built.
	/// </summary>
	private PlayerLoadout m_currentPlayerLoadout;

    /// <summary>
    /// Set by OnWeaponBuyClick and cleared by EquipCurrentWeapon, which equips the bought weapon
    /// once it exists in the player's items.
    /// </summary>
    private ArsenalWeaponWindow.WeaponItem m_weaponBeingBought;

    /// <summary>
    /// Raised by HandleProfileUpdate and cleared by Update; several updates arriving before the
    /// next handled frame collapse into one.
    /// </summary>
    private bool m_profileWasUpdated;

    /// <summary>
    /// Set by OnClassBuyClick; the next handled profile update clears it and clicks FakeButton
    /// instead of redrawing.
    /// </summary>
    private bool m_isbuying;

    /// <summary>
    /// Set after OnWeaponEquip sends a change, so the profile update that follows is consumed
    /// rather than redrawing the view.
    /// </summary>
    private bool m_equipping;

	protected override string Path
	{
		get { return "overview_arsenal"; }
	}

    /// <summary>
    /// Narrows the base view with an as-cast, so it is null when the base view is missing or of
    /// another type; the null checks below rely on that.
    /// </summary>
    protected ArsenalScreenView m_view
    {
        get
        {
            return base.m_view as ArsenalScreenView;
        }
    }

    public void SetLoadoutNumber(int p_number) 
    {
        if (this.m_view == null)
        {
            return;
        }

        // The index goes both to this view and to the shared loadout UI; GetSelectedLoadout then
        // loads the list if needed and shows that slot.
        this.m_view.CurrentLoadoutIndex = p_number;
        QCApplication.Instance.UI.Loadout.LoadoutIndex = p_number;
        this.m_view.SetLocalLoadout(GetSelectedLoadout(p_number));
    }

    public void EquipCurrentWeapon()
    {
        if (this.m_weaponBeingBought == null)
        {
            return;
        }

        // With no player instance of the bought weapon, the pending purchase is dropped and
        // nothing is equipped.
        List<PlayerWeapon> l_weaponList = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerWeapon>(this.m_weaponBeingBought.weapon.ItemId);

        if (l_weaponList == null || l_weaponList.Count <= 0)
        {
            this.m_weaponBeingBought = null;
            return;
        }

        // The slot to fill comes from the open tab, not from the weapon's own type; a tab outside
        // these four cases leaves the loadout unchanged but still sends it.
        WeaponType l_type = this.m_view.CurrentWindow.CurrentTab;
        // The loadout in the cached list is edited in place rather than copied.
        PlayerLoadout l_currentLoadout = this.m_currentPlayerLoadouts[this.m_view.CurrentLoadoutIndex];
        
        switch (l_type)
        {
            case WeaponType.PrimaryWeapon:
                // Only the first player instance of the weapon is used.
                l_currentLoadout.PrimaryWeaponId = l_weaponList[0].ItemId;
                break;
            case WeaponType.SecondaryWeapon:
                l_currentLoadout.SecondaryWeaponId = l_weaponList[0].ItemId;
                break;
            case WeaponType.MeleeWeapon:
                l_currentLoadout.MeleeWeaponId = l_weaponList[0].ItemId;
                break;
            case WeaponType.Explosive:
                l_currentLoadout.ExplosiveId = l_weaponList[0].ItemId;
                break;
        }
        
        this.m_weaponBeingBought = null;

		PlatformManager.Instance.UpdateLoadout(l_currentLoadout.ItemId, l_currentLoadout);
    }
    
    public void SetWeaponType(WeaponType p_weapon) 
    { 
        if (this.m_view == null) 
        {
            return;
        }

		// Window tab and view tab are kept equal; OnWeaponEquip and EquipCurrentWeapon read the
		// window's tab.
		this.m_view.CurrentWindow.CurrentTab = p_weapon;
		this.m_view.CurrentTab = p_weapon;
    }

    public void OnBuyButtonCancel()
    {
        if (!this.IsVisible) 
        {
            return;
        }

        this.m_view.OnBuyButtonCancel();
    }

    public PlayerLoadout GetSelectedLoadout(int p_index)
	{
        // Loads lazily; GetLoadouts assigns the list before it calls back into this method, so
        // this branch is not re-entered. With no player hero the result is null and
        // m_currentPlayerLoadout keeps its old value.
        if (this.m_currentPlayerLoadouts == null)
		{
            if (this.m_currentPlayerHero != null)
            {
                GetLoadouts();
            }
            else
            {
                Debug.LogError("ArsenalScreenController::GetSelectedLoadout There's no Current PlayerHero at ArsenalScreenController");
                return null;
            }
        }

        // p_index is not range-checked; it must be below the number of loadouts in the list.
        this.m_currentPlayerLoadout = this.m_currentPlayerLoadouts[p_index];

        return this.m_currentPlayerLoadout;
    }
    
    protected override void Start()
    {
        base.Start();
        // Both handlers are attached to PlatformManager's singleton events.
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += this.HandleProfileUpdate;
        PlatformManager.Instance.onItemPurchase += this.HandleItemPurchase;
        this.m_cachedWeaponByClassList = new List<Weapon>();
    }

    private void HandleItemPurchase(bool p_success, string p_itemId)
    {
        if (p_success)
        {
            Loadout l_loadout = GameItemContainer.Instance.GetGameItem(p_itemId) as Loadout;

            if (l_loadout != null && l_loadout.HeroUniqueIdentifier == this.m_currentHero.UniqueIdentifier)
            {
            }
        }
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();
    }

    /// <summary>
    /// Reads the current hero's loadouts again, when the player owns the hero, and redraws the
    /// open window.
    /// </summary>
    public void UpdateView()
    {
        if (this.m_currentPlayerHero != null)
        {
            this.GetLoadouts();
        }
        // The view is redrawn even in preview mode, where no loadouts are read.
        this.m_view.Enabling();
    }
    
	private void GetLoadouts()
	{

        if (this.m_currentPlayerHero == null)
        {
            Debug.LogError("ArsenalScreenController::GetLoadouts PlayerHero is null");
            return;
        }

		// Fetched by the player hero's ItemId; on null the names and shown loadout are left as
		// they were.
		this.m_currentPlayerLoadouts = PlayerItemContainer.Instance.GetHeroLoadouts(this.m_currentPlayerHero.ItemId);
        
        if (this.m_currentPlayerLoadouts == null)
        {
            Debug.LogError("ArsenalScreenController::GetLoadouts No list was returned given this PlayerHero ID:" + this.m_currentPlayerHero.ItemId);
            return;
        }

		for (int i = 0; i < this.m_currentPlayerLoadouts.Count; i++)
        {
			string l_name = this.m_currentPlayerLoadouts[i].Name;

			// A name still equal to the default pattern, for example "Loadout 2" on loadout number
			// 2, is replaced by the localized form; any other name is shown as typed.
			if (l_name == string.Format("Loadout {0}", this.m_currentPlayerLoadouts[i].LoadoutNumber))
			{
				l_name = string.Format(NGUILocalization.Localize("loadout_x"), this.m_currentPlayerLoadouts[i].LoadoutNumber);
			}

			this.m_view.SetLoadoutName(i, l_name);
        }

		// The view always gets three names; slots without a loadout get localized defaults
		// numbered from their position, so with one loadout slots 1 and 2 show numbers 2 and 3.
		for (int i = this.m_currentPlayerLoadouts.Count; i < 3; i++)
		{
			this.m_view.SetLoadoutName(i, string.Format(NGUILocalization.Localize("loadout_x"), i + 1));
		}

		// CurrentLoadoutIndex must be within the list; SetHeroSelected resets it to 0 on a hero
		// change for that reason.
		this.m_currentPlayerLoadout = this.m_currentPlayerLoadouts[this.m_view.CurrentLoadoutIndex];
		this.m_view.SetAvailableLoadouts(this.m_currentPlayerLoadouts.Count);
		this.m_view.SetLocalLoadout(this.GetSelectedLoadout(this.m_view.CurrentLoadoutIndex));
	}

	public void OnLoadoutRename(string p_name)
	{
		if (string.IsNullOrEmpty(p_name))
		{
			return;
		}

		// The update carries a fresh PlayerLoadout with only Name set, addressed by the selected
		// loadout's ItemId; the cached list keeps the old name until loadouts are read again.
		PlayerLoadout l_loadout = new PlayerLoadout();
		l_loadout.Name = p_name;

		PlatformManager.Instance.UpdateLoadout(this.GetSelectedLoadout(this.m_view.CurrentLoadoutIndex).ItemId, l_loadout);
	}
    public int GetClassPricePlatinum()
    {
		// Price of the hero's permanent purchase option in platinum; GetClassPriceCredits does the
		// same in credits.
		return GameItemUtils.GetPriceModel(this.m_currentHero).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Platinum);
    }

    public int GetClassPriceCredits()
    {
        return GameItemUtils.GetPriceModel(this.m_currentHero).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Credits);
    }

    public void OnClassBuyClick()
    {
        // Marks the buy so the next handled profile update triggers FakeButton's OnClick.
        this.m_isbuying = true;
        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayHero(this.m_currentHero, null);
    }

    private void DelayedHandleProfileUpdate()
    {
        // Update has already cleared the flag, so an update handled while the screen is hidden is
        // dropped, not kept for later.
        if (!IsVisible)
        {
            return;
        }

        if (m_isbuying)
        {
            m_isbuying = false;
            // SendMessage calls OnClick on FakeButton's components as if the player had clicked
            // it.
            this.m_view.FakeButton.SendMessage("OnClick");
        } 
        else if (m_equipping)
        {
            // OnWeaponEquip already updated the view locally, so this update is only consumed.
            m_equipping = false;
        }
        else
        {
            m_view.Enabling();
        }
    }

    private void HandleProfileUpdate()
    {
        this.m_profileWasUpdated = true;
    }

    private void Update()
    {
        // While the lockbox popup is visible the flag stays set and is checked again each frame,
        // so the screen reacts only after the popup closes.
        if (this.m_profileWasUpdated && !QCApplication.Instance.UI.LockboxPopup.IsVisible)
        {
            this.m_profileWasUpdated = false;
            this.DelayedHandleProfileUpdate();
        }
    }
    
    public void OnWeaponEquip(PlayerWeapon p_weapon) 
    {
        WeaponType l_type = this.m_view.CurrentWindow.CurrentTab;
        // Reads the loadout from the cached list at the view index, so the list must already be
        // loaded.
        this.m_currentPlayerLoadout = this.m_currentPlayerLoadouts[this.m_view.CurrentLoadoutIndex];
        PlayerLoadout l_loadout = this.m_currentPlayerLoadout;

        switch (l_type)
        {
            case WeaponType.PrimaryWeapon:
                l_loadout.PrimaryWeaponId = p_weapon.ItemId;
                break;
            case WeaponType.SecondaryWeapon:
                l_loadout.SecondaryWeaponId = p_weapon.ItemId;
                break;
            case WeaponType.MeleeWeapon:
                l_loadout.MeleeWeaponId = p_weapon.ItemId;
                break;
            case WeaponType.Explosive:
                l_loadout.ExplosiveId = p_weapon.ItemId;
                break;
        }
        // The view is updated before the change is sent, so the equip shows at once.
        m_view.SetLocalLoadout(l_loadout);

        this.m_currentPlayerLoadouts[this.m_view.CurrentLoadoutIndex] = l_loadout;
        m_currentPlayerLoadout = l_loadout;

		PlatformManager.Instance.UpdateLoadout(this.GetSelectedLoadout(this.m_view.CurrentLoadoutIndex).ItemId, l_loadout);
        
        // Set so the profile update that follows is consumed in DelayedHandleProfileUpdate instead
        // of redrawing.
        m_equipping = true;
    }

    public void OnWeaponBuyClick(ArsenalWeaponWindow.WeaponItem p_weapon)
    {
        this.m_weaponBeingBought = p_weapon;
        // requiredLevel and AvailableForLevel are those filled by ApplyLevelRestriction on the
        // non-preview path; preview rows leave them unset by this controller.
        QCApplication.Instance.UI.Modal.Purchase.DisplayWeapon(p_weapon.weapon, p_weapon.requiredLevel, p_weapon.AvailableForLevel, false, true, null);
    }

    public List<ArsenalWeaponWindow.WeaponItem> GetWeaponList2(WeaponType p_type)
    {
        // Preview means there is no player hero or the player does not own the hero; it then lists
        // available weapons instead of owned or rented ones.
        bool l_isPreview = this.m_currentPlayerHero == null || !PlayerItemUtils.HasHero(this.m_currentHero.UniqueIdentifier);

        WeaponFilter l_filter = FilterFactory.GetWeaponFilter();
        l_filter.FilterByClass(this.m_currentHero.UniqueIdentifier);
        l_filter.FilterByType(p_type);

        if (l_isPreview)
        {
            l_filter.FilterAvailableWeaponsByValue(true);
        }
        else
        {
            l_filter.FilterOwnedOrRentedWeaponsByValue(true);
        }

        l_filter.OrderByArsenalStandards();

        List<Weapon> l_result = l_filter.GetResult();

        List<ArsenalWeaponWindow.WeaponItem> l_list = new List<ArsenalWeaponWindow.WeaponItem>();
        for (int i = 0; i < l_result.Count; i++)
        {
            ArsenalWeaponWindow.WeaponItem l_weaponItem = new ArsenalWeaponWindow.WeaponItem();
            l_weaponItem.weapon = l_result[i];

            // Only the first player instance of each weapon is attached; rows without one keep
            // pWeapon null.
            List<PlayerWeapon> l_pLst = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerWeapon>(l_result[i].ItemId);

            if (l_pLst != null && l_pLst.Count > 0)
            {
                l_weaponItem.pWeapon = l_pLst[0];
            }

            l_list.Add(l_weaponItem);
        }

        return l_list;
    }

    public List<ArsenalWeaponWindow.WeaponItem> GetPreviewList(WeaponType p_type)
    {
        WeaponFilter t_filter = FilterFactory.GetWeaponFilter();

        // Shadow heroes use a dedicated weapon filter for the tab instead of the class and type
        // filters.
        if (this.m_currentHero.UniqueIdentifier.Equals(HeroClass.Shadow))
        {
            t_filter.FilterShadowWeapons(p_type);
        }
        else
        {
            t_filter.FilterByClass(this.m_currentHero.UniqueIdentifier);
            t_filter.FilterByType(p_type);
        }

        t_filter.OrderByArsenalStandards();

        List<GameItem> l_result = t_filter.GetResultAsGameItem();
        List<ArsenalWeaponWindow.WeaponItem> l_list = new List<ArsenalWeaponWindow.WeaponItem>();

        for (int i = 0; i < l_result.Count; i++)
        {
            ArsenalWeaponWindow.WeaponItem l_weapon = new ArsenalWeaponWindow.WeaponItem();
            // The as-cast yields null for any filtered item that is not a Weapon.
            l_weapon.weapon = l_result[i] as Weapon;

            l_list.Add(l_weapon);
        }

        return l_list;
    }

    

    public List<ArsenalWeaponWindow.WeaponItem> GetWeaponList(WeaponType p_type)
    {
        // The cache and counters are reset on each call, so they reflect only the tab being built.
        this.m_cachedWeaponByClassList.Clear();
        this.m_ownedWeapons = new List<int>();

        bool l_isPreview = this.m_currentPlayerHero == null || !PlayerItemUtils.HasHero(this.m_currentHero.UniqueIdentifier);

        // Preview returns before the counters are built, so below this point the player owns the
        // hero and the preview branches do not run.
        if (l_isPreview)
        {
            return this.GetPreviewList(p_type);
        }

        for (int i = 0; i < 16; ++i)
        {
            m_ownedWeapons.Add(0);
        }

        m_totalWeapons = new List<int>();
        for (int i = 0; i < 16; ++i)
        {
            m_totalWeapons.Add(0);
        }

        List<ArsenalWeaponWindow.WeaponItem> l_list = new List<ArsenalWeaponWindow.WeaponItem>();

        List<Weapon> l_intWeaponList = new List<Weapon>();

        if (!l_isPreview)
        {
            // Starts from every owned or rented player weapon, then keeps the ones the hero can
            // use.
            List<PlayerWeapon> l_pWeapons = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerWeapon>();
            for (int i = 0; i < l_pWeapons.Count; i++)
            {
                if (PlayerItemUtils.IsItemOwnedOrRented(l_pWeapons[i]))
                {
                    l_intWeaponList.Add(l_pWeapons[i].BaseGameItem as Weapon);
                }
            }
        }
        else
        {
            l_intWeaponList = GameItemContainer.Instance.GetItemsOfType<Weapon>();
        }

        for (int i = 0; i < l_intWeaponList.Count; i++)
        {
            if (l_intWeaponList[i].isAvailableForHero((int)m_currentHero.UniqueIdentifier))
            {
                m_cachedWeaponByClassList.Add(l_intWeaponList[i]);
            }
        }

        for (int i = 0; i < this.m_cachedWeaponByClassList.Count; i++)
        {
            // Explosives with item model "he_v1" are left out of every tab.
            if (this.m_cachedWeaponByClassList[i].Category == WeaponCategory.Explosive && this.m_cachedWeaponByClassList[i].ItemModel == "he_v1")
            {
                continue;
            }

            if (l_isPreview && !l_intWeaponList[i].Available)
            {
                continue;
            }

            WeaponType tWeaponType = this.m_cachedWeaponByClassList[i].Type;
            WeaponCategory tWeaponCategory = this.m_cachedWeaponByClassList[i].Category;

            bool l_hasTrueGrit = false;
            bool l_canInclude = false;
            bool l_isMelee = false;
            bool l_noSpecialMelee = true;

            if (!l_isPreview)
            {
                // Besides weapons of the tab's own type, three extra cases enter a tab: on the
                // secondary tab, machine pistols and submachine guns when the loadout has True
                // Grit; on the primary tab, grenade launchers and special melee weapons.
                l_hasTrueGrit = p_type == WeaponType.SecondaryWeapon &&
                    m_currentPlayerLoadout.HasSkill(HeroSkill.TrueGrit) &&
                    (tWeaponCategory == WeaponCategory.MachinePistol || tWeaponCategory == WeaponCategory.SubMachineGun);

                l_canInclude = p_type == WeaponType.PrimaryWeapon && tWeaponCategory == WeaponCategory.GrenadeLauncher;
                l_isMelee = p_type == WeaponType.PrimaryWeapon && tWeaponCategory == WeaponCategory.MeleeSpecial;
                // Special melee weapons are shown on the primary tab but kept off the melee tab.
                l_noSpecialMelee = tWeaponCategory != WeaponCategory.MeleeSpecial || p_type != WeaponType.MeleeWeapon;
            }

            if (tWeaponType == p_type || l_hasTrueGrit || l_canInclude || l_isMelee)
            {
                if (l_noSpecialMelee)
                {
                    ArsenalWeaponWindow.WeaponItem intWeapon = new ArsenalWeaponWindow.WeaponItem();
                    intWeapon.weapon = this.m_cachedWeaponByClassList[i];
                    intWeapon.pWeapon = null;

                    if (!l_isPreview)
                    {
                        List<PlayerWeapon> myPlayerWeaponInstanceList = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerWeapon>(this.m_cachedWeaponByClassList[i].ItemId);

                        if (myPlayerWeaponInstanceList != null && myPlayerWeaponInstanceList.Count > 0)
                        {
                            if (myPlayerWeaponInstanceList[0] == null)
                            {
                                Debug.LogError(string.Format("ArsenalScreenController::GetWeaponList PlayerWeapon {0} at repository is null. (It shouldn't be, that's why this is an error)", intWeapon.weapon.ItemModel));
                            }

                            intWeapon.pWeapon = myPlayerWeaponInstanceList[0];
                        }
                    }

                    // Special melee weapons are counted under the primary type row and set back to
                    // melee further down. The change is made on the Weapon object itself, so other
                    // readers see primary between the two writes.
                    if (intWeapon.weapon.Category == WeaponCategory.MeleeSpecial)
                    {
                        intWeapon.weapon.Type = WeaponType.PrimaryWeapon;
                    }

                    if (intWeapon.pWeapon != null && PlayerItemUtils.IsItemOwnedOrRented(intWeapon.pWeapon))
                    {
                        // Example: a weapon with type value 2 and tier 1 increments index 9; the
                        // 16-slot lists need Type * 4 + Tier below 16.
                        m_ownedWeapons[(int)intWeapon.weapon.Type * 4 + (int)intWeapon.weapon.Tier]++;
                    }
                    else if (!l_isPreview)
                    {
                        // Weapons without an owned or rented instance are left out in this mode.
                        continue;
                    }

                    m_totalWeapons[(int)intWeapon.weapon.Type * 4 + (int)intWeapon.weapon.Tier]++;

                    if (intWeapon.weapon.Category == WeaponCategory.MeleeSpecial)
                    {
                        intWeapon.weapon.Type = WeaponType.MeleeWeapon;
                    }

                    l_list.Add(intWeapon);
                }
            }
        }

        if (!l_isPreview)
        {
            // Order matters: the tier check reads the counters filled above, and level data is
            // added after. Both need the player hero, so they run only outside preview.
            l_list = this.ApplyPreviousTierRestriction(l_list);
            l_list = this.ApplyLevelRestriction(l_list, true);
        }

        // Called with isAscending false, so higher quality comes first.
        l_list = this.ApplyWeaponSorting(l_list, false);
        return l_list;
    }
    
    public void SetHeroSelected(Hero p_hero, PlayerHero p_playerHero)
    {
        // Switching to another hero resets the loadout slot to 0 so GetLoadouts does not index the
        // new hero's loadouts with the old slot. p_hero must not be null.
        if (this.m_currentHero != null && p_hero.UniqueIdentifier != this.m_currentHero.UniqueIdentifier) 
        {
            this.m_view.CurrentLoadoutIndex = 0;
        }

        this.m_currentHero = p_hero;
        this.m_currentPlayerHero = p_playerHero;

        if (this.m_currentPlayerHero != null)
        {
            // Owned heroes get the normal window and fresh loadouts; unowned ones get the preview
            // window, with loadout data left as before.
            this.m_view.CurrentWindow = this.m_view.Window;
            this.GetLoadouts();
        }
        else
        {
            this.m_view.CurrentWindow = this.m_view.PreviewWindow;
        }

    }
    
    public void RequestBuyLoadout()
    {
        QCApplication.Instance.UI.Modal.Purchase.DisplayLoadout(this.m_currentPlayerHero);
    }

    private List<ArsenalWeaponWindow.WeaponItem> ApplyWeaponSorting(List<ArsenalWeaponWindow.WeaponItem> p_list, bool isAscending)
    {
        // Doesn't order a small list (less than 2 elements)
        if (p_list.Count <= 1)
        {
            return p_list;
        }

        int t_multiplier = isAscending ? 1 : -1;

        // Same reference as p_list, so the sort happens in place and the caller's list changes
        // too.
        List<ArsenalWeaponWindow.WeaponItem> t_result = p_list;
        WeaponCategory t_2ndCategory;

        // The default weapon is the hero's default secondary when the first row is a sidearm,
        // otherwise the default primary; its category is placed first among equal-quality items.
        string defaultWeaponId = (p_list[0].weapon.Category == WeaponCategory.Sidearm) ? this.m_currentHero.DefaultSecondaryWeaponId : this.m_currentHero.DefaultPrimaryWeaponId;
 
        GameItem l_gameItem = GameItemContainer.Instance.GetGameItem(defaultWeaponId);
        Weapon l_defaultWeapon = l_gameItem as Weapon;
        WeaponCategory t_1stCategory = l_defaultWeapon.Category;

        // The second-priority category comes from the order before sorting: the row at index 1, or
        // index 2 when index 1 already has the first category. Example: categories [X, A, B] with
        // A first gives B second.
        if (p_list[1].weapon.Category == t_1stCategory)
        {
            if (p_list.Count > 2)
            {
                t_2ndCategory = p_list[2].weapon.Category;
            }
            else
            {                
                t_2ndCategory = p_list[1].weapon.Category;
            }
        }
        else
        {
            t_2ndCategory = p_list[1].weapon.Category;
        }

        t_result.Sort(delegate(ArsenalWeaponWindow.WeaponItem t_first, ArsenalWeaponWindow.WeaponItem t_next)
        {
            // First order weapons by Quality
            int l_result = t_first.weapon.Quality.CompareTo(t_next.weapon.Quality) * t_multiplier; 

            if (l_result == 0)
            {
                // Then order by Category 
                l_result = t_first.weapon.Category.CompareTo(t_next.weapon.Category);

                // Equal categories fall back to ItemId. For different categories the
                // first-priority one goes ahead, then the second-priority one; any other pair
                // returns 1.
                if (l_result == 0) 
                {
                    l_result = t_first.weapon.ItemId.CompareTo(t_next.weapon.ItemId);
                }                
                else if (t_first.weapon.Category == t_1stCategory)
                {
                    l_result = -1;
                }
                else if (t_next.weapon.Category == t_1stCategory)
                {
                    l_result = 1;   
                }
                else if (t_first.weapon.Category == t_2ndCategory)
                {
                    l_result = -1;
                }
                else
                {
                    l_result = 1;
                }
            }

            return l_result;
        });

        return t_result;
    }

    private List<ArsenalWeaponWindow.WeaponItem> ApplyLevelRestriction(List<ArsenalWeaponWindow.WeaponItem> p_list, bool p_override)
    {
        for (int i = 0; i < p_list.Count; ++i)
        {
            // Each row gets its required level from GameItemUtils and is available when the player
            // hero's level reaches it; level 10 against a required 12 gives false.
            p_list[i].requiredLevel = GameItemUtils.GetRequiredLevelForItem(p_list[i].weapon);
            p_list[i].AvailableForLevel = m_currentPlayerHero.Level >= p_list[i].requiredLevel;
        }
        
        return p_list;
    }

    private List<ArsenalWeaponWindow.WeaponItem> ApplyPreviousTierRestriction(List<ArsenalWeaponWindow.WeaponItem> p_list)
    { 
        for (int i = 0; i < p_list.Count; i++)
        {
            // Tier 0 weapons are always open for credit purchase.
            if ((int)p_list[i].weapon.Tier == 0)
            {
                p_list[i].AvailableForCreditPurchase = true;
            }
            else
            {
                bool l_unlocked = true;

                if (p_list[i].weapon.Category == WeaponCategory.MeleeSpecial)
                {
                    p_list[i].weapon.Type = WeaponType.PrimaryWeapon;
                }

                // A higher tier opens only when every lower tier in the same type row has all
                // listed weapons owned; for type 1, tier 2 it checks indexes 4 and 5. Special
                // melee is moved to the primary row for the check, matching how GetWeaponList
                // counted it.
                for (int j = (int)p_list[i].weapon.Type * 4; j < (int)p_list[i].weapon.Type * 4 + (int)p_list[i].weapon.Tier; j++)
                {
                    if (m_totalWeapons[j] != m_ownedWeapons[j])
                    {
                        l_unlocked = false;
                        break;
                    }
                }

                p_list[i].AvailableForCreditPurchase = l_unlocked;

                if (p_list[i].weapon.Category == WeaponCategory.MeleeSpecial)
                {
                    p_list[i].weapon.Type = WeaponType.MeleeWeapon;
                }
            }
        }
        
        return p_list;
    }

    public void HandleGetMoreWeaponsOnClick()
    {
        // Opens the weapons shop for this hero's class, passing this controller along.
        QCApplication.Instance.UI.Shop.OpenShop(this, ShopType.Weapons, this.m_currentHero.UniqueIdentifier);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the profile handler added in Start so the singleton no longer calls into this
        // destroyed controller.
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= this.HandleProfileUpdate;
    }
}
