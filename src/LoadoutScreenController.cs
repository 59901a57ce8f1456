/*
 * Drives the hero skill and loadout screen. It pulls the selected hero's loadouts from the player
 * item container and labels three loadout slots. It then pushes the chosen loadout's skill points,
 * skill tree and weapons to the view. SetHeroSelected loads the loadouts, UpdateLoadout picks one
 * by zero-based index, and HandleUserDataUpdate repeats both whenever the platform reports a
 * profile or inventory change. Purchases go out through modal dialogs, and a successful skill
 * purchase can award a free weapon that EquipFreeWeapon later writes into the current loadout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.hero.skill;
public class LoadoutScreenController : BallisticScreenController {
    #region Private Members

    /// <summary>
    /// Hero definition whose skill tree feeds the view; its UniqueIdentifier decides whether
    /// SetHeroSelected resets the slot index.
    /// </summary>
    private Hero m_hero;
    /// <summary>
    /// The player's owned hero, the source of loadouts, skill points and level; it is replaced by
    /// the container's entry on every profile update.
    /// </summary>
    private PlayerHero m_playerHero;
    private List<PlayerLoadout> m_loadouts;
    /// <summary>
    /// Set true whenever the hero or its data is reloaded, and cleared by UpdateLoadout once the
    /// view has been refreshed.
    /// </summary>
    private bool m_heroJustChanged;
    /// <summary>
    /// The loadout shown on screen, matched by LoadoutNumber equal to m_loadoutIndex + 1.
    /// </summary>
    private PlayerLoadout m_currentLoadout;
    /// <summary>
    /// Zero-based slot index, while loadout numbers are one-based.
    /// </summary>
    private int m_loadoutIndex;
    public bool m_controllerStarted;
    private enum ItemToBuy{
        None,
        Loadout,
        Level
    }
    /// <summary>
    /// Set only in Start and cleared when the player asks to unlock a skill; it is passed to the
    /// view with the skill points and read by HandleUserDataUpdate for the "sk_unlock" step.
    /// </summary>
    private bool m_displayUnlockSkillNotification;
    /// <summary>
    /// Weapon picked by CheckOnBoardingStatus and held until EquipFreeWeapon writes it into the
    /// current loadout.
    /// </summary>
    private PlayerWeapon m_lastWeaponAwarded;
    #endregion
    
    #region Protected Members

    protected override string Path  {
        get {
            return "overview_skills";
        }
    }
    
    protected LoadoutScreenView m_view {
        get {
            return _view as LoadoutScreenView;
        }
    }

	public bool HeroJustChanged { 
		get { return m_heroJustChanged; }
		set { m_heroJustChanged = value; }
	}

	public int LoadoutIndex {
		get {
			return m_loadoutIndex;
		}
		set {
			m_loadoutIndex = value;
			// The setter also pushes the index to the view, unlike the direct field writes in
			// SetHeroSelected and UpdateLoadout, which leave the view's index alone.
			if (m_view != null) {
				m_view.LoadoutIndex = value;
			} else {
				Debug.LogError("View is null!");
			}
		}
	}

    protected override void Start() {
        base.Start();
        // We record notifications presence only once, at the start.
        if (Application.loadedLevelName.Equals("3_end_game") && !QCApplication.Instance.OnBoarding.HasCompletedCustomStep("sk_unlock"
            )) {
            m_displayUnlockSkillNotification = true;
        }
        // These subscriptions are removed in OnDestroy and must stay paired with those removals.
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleUserDataUpdate;
        PlatformManager.Instance.onSkillSelect += HandleSkillPurchase;
    }

    void HandleSkillPurchase (bool p_success)
    {
        // A failed skill purchase awards nothing.
        if (!p_success) { return; }
        StartCoroutine(CheckOnBoardingStatus());
    }

    public void EquipFreeWeapon() {
        // Both are needed: the weapon comes from CheckOnBoardingStatus and the target loadout from
        // UpdateLoadout.
        if(m_lastWeaponAwarded == null ||
            m_currentLoadout == null) {
            return;
        }
        Weapon w = m_lastWeaponAwarded.BaseGameItem as Weapon;
        var t = w.Type;
        switch (t) {
            case WeaponType.PrimaryWeapon :
                m_currentLoadout.PrimaryWeaponId = m_lastWeaponAwarded.ItemId;
                break;
            case WeaponType.SecondaryWeapon :
                m_currentLoadout.SecondaryWeaponId = m_lastWeaponAwarded.ItemId;
                break;
            case WeaponType.MeleeWeapon :
                // Melee weapons of the MeleeSpecial category go into the primary slot rather than
                // the melee slot.
                if (w.Category == WeaponCategory.MeleeSpecial) {
                    m_currentLoadout.PrimaryWeaponId = m_lastWeaponAwarded.ItemId;
                } else {
                    m_currentLoadout.MeleeWeaponId = m_lastWeaponAwarded.ItemId;
                }
                break;
            case WeaponType.Explosive :
                m_currentLoadout.ExplosiveId = m_lastWeaponAwarded.ItemId;
                break;
        }
        // Cleared before the update is sent, so a second call returns early.
        m_lastWeaponAwarded = null;
        PlatformManager.Instance.UpdateLoadout(m_currentLoadout.ItemId, m_currentLoadout);
    }

    private IEnumerator CheckOnBoardingStatus() {
        // The null check runs before the wait; the loadout is read again after it.
        if (m_currentLoadout == null) { yield break; }
        yield return new WaitForSeconds(2f);
        foreach (OnBoardingParameters.FreeWeaponForSkill freeWeapon in OnBoardingParameters.Instance.FreeWeaponsOnSkillPurchase) {
            if (m_currentLoadout.HasSkill(freeWeapon.Skill)) {
                // The step key is built from the skill enum's integer, so a skill whose value is 7
                // gives "s_7".
                string skillOnBoardingStep = "s_" + (int)freeWeapon.Skill;
                if (!QCApplication.Instance.OnBoarding.HasCompletedCustomStep(skillOnBoardingStep)) {
                    // New skill, so implement corrresponding Free Weapon code.
                    Weapon weapon = GameItemContainer.Instance.GetGameItemByName(freeWeapon.WeaponName) as Weapon;
                    if (weapon != null) {
                        List<PlayerWeapon> playerWeapons = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerWeapon>(weapon.ItemId);
                        if (playerWeapons != null && playerWeapons.Count >= 1) {
                            PlayerWeapon playerWeapon = playerWeapons[0];
                            if (playerWeapon != null) {
                                m_lastWeaponAwarded = playerWeapon;
                                QCApplication.Instance.UI.Modal.Purchase.DisplayFreeWeapon(weapon);
                                QCApplication.Instance.OnBoarding.SetCustomStepCompleted(skillOnBoardingStep);
                                // Stops at the first award, so a single purchase grants at most
                                // one free weapon.
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleUserDataUpdate;
        PlatformManager.Instance.onSkillSelect -= HandleSkillPurchase;
    }
    
    /// <summary>
    /// Updates the copy of the hero used for the screen.
    /// </summary>
    /// <param name='p_hero'>
    /// The hero.
    /// </param>
    public void SetHeroSelected(Hero p_hero, PlayerHero p_playerHero) {
        // The index resets to zero only when a different hero replaces an existing one; the first
        // selection keeps the current index.
        if (m_hero != null) {
            if (p_hero.UniqueIdentifier != m_hero.UniqueIdentifier) {
		        m_loadoutIndex = 0;
			}
        }
        m_hero = p_hero;
        m_playerHero = p_playerHero;
        if (m_playerHero != null) {
            m_loadouts = PlayerItemContainer.Instance.GetHeroLoadouts(m_playerHero.ItemId);
            for (int i = 0; i < m_loadouts.Count; i++) {
                string loadoutName = m_loadouts[i].Name;
                // Names that still equal the default "Loadout N" text are swapped for the
                // localized "loadout_x" format, and custom names are kept.
                if (loadoutName == string.Format("Loadout {0}", m_loadouts[i].LoadoutNumber)) {
                    loadoutName = string.Format(NGUILocalization.Localize("loadout_x"), m_loadouts[i].LoadoutNumber);
                }
                m_view.SetLoadoutName(i, loadoutName);
            }

            // Slots the player lacks still get a label; with two loadouts, slot index 2 shows the
            // number 3.
            for (int i = m_loadouts.Count; i < 3; i++) {
                m_view.SetLoadoutName(i, string.Format(NGUILocalization.Localize("loadout_x"), (i + 1)));
            }
            
            m_view.SetAvailableLoadouts(m_loadouts.Count);
        }
        m_heroJustChanged = true;
    }

    public void SetWeaponSelected(WeaponType p_type) {
        QCApplication.Instance.UI.Arsenal.SetWeaponType(p_type);
        QCApplication.Instance.UI.Arsenal.SetLoadoutNumber(m_loadoutIndex);
    }
    
    public void StartSetup() {
        m_view.SetSelectedIconIndex(0);
        m_view.SelectLoadoutButton(m_loadoutIndex);
		m_controllerStarted = true;
    }
    
    public void UpdateLoadout(int p_loadoutIndex) {
        // The zero-based index is matched against the one-based LoadoutNumber, so index 1 selects
        // LoadoutNumber 2.
        for (int i = 0; i < m_loadouts.Count; i++) {
            if (p_loadoutIndex + 1 == m_loadouts[i].LoadoutNumber) {
                m_currentLoadout = m_loadouts[i];
                break;
            }
        }
        if (m_currentLoadout == null) {
            Debug.LogError("Loadout " + p_loadoutIndex + " is null.");
            return;
        }

        // Remaining points are the hero's available points minus those spent in this loadout, for
        // example 10 − 4 = 6.
        var p_skillPoints = m_playerHero.AvailableSkillPoints - m_currentLoadout.UsedSkillPoints;
        m_view.SetSkillPoints(p_skillPoints, m_displayUnlockSkillNotification);

        m_view.SetSkillTree(m_hero.SkillTree.SkillNodes, m_currentLoadout.Skills);
        m_view.SetWeapons(m_currentLoadout);
        // Respec is offered only when the loadout has skills, and buying a level only below level
        // 30.
        m_view.EnableRespec(m_currentLoadout.Skills.Count > 0);
        m_view.EnableBuyLevel(m_playerHero.Level < 30);
        m_view.RefreshSelectedIcon();
        // The index is stored only after the view is refreshed; the error path above leaves it
        // unchanged.
        m_loadoutIndex = p_loadoutIndex;
        QCApplication.Instance.UI.Arsenal.SetLoadoutNumber(p_loadoutIndex);
		m_heroJustChanged = false;
        
    }
    
    public void RequestRespec() {
        QCApplication.Instance.UI.Modal.Purchase.DisplayRespec(m_currentLoadout);
    }

    public void RequestBuyLevel() {
        QCApplication.Instance.UI.Modal.Purchase.DisplayLevelUp(m_playerHero);
    }

    public void RequestUnlockSkill(HeroSkill p_skill, int p_cost) {
        m_displayUnlockSkillNotification = false;
        QCApplication.Instance.UI.Modal.Purchase.DisplaySkill(m_currentLoadout, p_skill, p_cost);
    }

    public void RequestBuyLoadout () {
        QCApplication.Instance.UI.Modal.Purchase.DisplayLoadout(m_playerHero);
    }

    public void HandleUserDataUpdate() {
        if (m_playerHero == null) {
            return;
        }
        // In the end-game level, "sk_unlock" is marked once the unlock notification is no longer
        // pending. After that, "sk_back" is marked and the back indication shown a single time.
        if (Application.loadedLevelName.Equals("3_end_game")) {
            if (!m_displayUnlockSkillNotification) {
                QCApplication.Instance.OnBoarding.SetCustomStepCompleted("sk_unlock");
            }
            if (QCApplication.Instance.OnBoarding.HasCompletedCustomStep("sk_unlock") && !QCApplication.Instance.OnBoarding.HasCompletedCustomStep("sk_back")) {
                QCApplication.Instance.OnBoarding.SetCustomStepCompleted("sk_back");
                QCApplication.Instance.UI.HeroOverview.DisplayBackIndication(true);
            }
        }

        // The hero is replaced with the container's current entry for the same item id, so skill
        // points and level reflect the update.
        PlayerHero p_playerHero = PlayerItemContainer.Instance.GetPlayerItem(m_playerHero.ItemId) as PlayerHero;
        m_playerHero = p_playerHero;
        m_heroJustChanged = true;
        m_loadouts = PlayerItemContainer.Instance.GetHeroLoadouts(m_playerHero.ItemId);
        for (int i = 0; i < m_loadouts.Count; i++) {
            string loadoutName = m_loadouts[i].Name;
            if (loadoutName == string.Format("Loadout {0}", m_loadouts[i].LoadoutNumber)) {
                loadoutName = string.Format(NGUILocalization.Localize("loadout_x"), m_loadouts[i].LoadoutNumber);
            }
            m_view.SetLoadoutName(i, loadoutName);
            // The current loadout is re-picked with the same index-to-number rule as
            // UpdateLoadout.
            if (m_loadoutIndex + 1 == m_loadouts[i].LoadoutNumber) {
                m_currentLoadout = m_loadouts[i];
            }
        }
        for (int i = m_loadouts.Count; i < 3; i++) {
            m_view.SetLoadoutName(i, string.Format(NGUILocalization.Localize("loadout_x"), (i + 1)));
        }
        m_view.SetAvailableLoadouts(m_loadouts.Count);
        // The loadout details are redrawn only when the view is visible.
        if (m_view.IsVisible) {
            UpdateLoadout(m_loadoutIndex);
        }
    }
    
    public override void OnViewEnabled() {
        base.OnViewEnabled();
        // m_loadouts stays null until SetHeroSelected runs with a player hero.
        if (m_loadouts != null) {
            m_view.SetAvailableLoadouts(m_loadouts.Count);
        }
    }
    
    public void ItemJustPurchased() {
    }
    
    public void OnLoadoutRename(string p_name) {
        if (string.IsNullOrEmpty(p_name)) {
            return;
        }
        // Only Name is set on the object sent along with the current loadout's id.
        PlayerLoadout pl = new PlayerLoadout();
        pl.Name = p_name;
        PlatformManager.Instance.UpdateLoadout(m_currentLoadout.ItemId, pl);
    }
    #endregion
}
