/*
 * Presents the pre-spawn screen: hero choice, loadout choice, the selected loadout's weapons and
 * skills, hero stats, and a locked-hero notice for the room's tier. The controller pushes data in
 * through the Set and Select methods. Hero or loadout picks made in the panels go back to the
 * controller's SelectHero and SelectLoadout, passing this view along. Show, Hide and
 * CallSpawningModal send "OnClick" to dedicated GameObjects instead of toggling the screen
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item;

public class SpawnView : BallisticScreen 
{
    [SerializeField]
    private GameObject m_callViewIn;
    [SerializeField]
    private GameObject m_callViewOut;

    [SerializeField]
    private SpawnArsenalPanel m_arsenal;
    [SerializeField]
    private SpawnHeroesPanel m_heroes;

    [SerializeField]
    private SpawnLoadoutSelectionPanel m_loadouts;

    [SerializeField]
    private SpawnSkillsPanel m_skills;
    [SerializeField]
    private SpawnSoldierStatsPanel m_soldierStats;
    [SerializeField]
    private SpawnSoldierStatsPanel m_lockedSoldierStats;

    [SerializeField]
    private SpawnEquipmentPanel m_equipmentPanel;

    [SerializeField]
    private GameObject m_modalCallIn;

    [SerializeField]
    private GameObject m_heroInformationContainer;

    [SerializeField]
    private GameObject m_lockedHeroInformationContainer;

    [SerializeField]
    private UILabel m_lblLockedHero;

    [SerializeField]
    private UIButtonMultiTarget m_respawnButton;
    /// <summary>
    /// Guards Initialize so the panel events are subscribed only once.
    /// </summary>
    private bool m_initialized;

    protected SpawnScreenController m_controller
    {
        get { return base.m_controller as SpawnScreenController;}
    }

    protected override void Start()
    {
        Initialize();
    }

    /// <summary>
    /// The data setters also call this, so the panel events are hooked even when the controller
    /// pushes data before Start runs.
    /// </summary>
    private void Initialize()
    { 
        if (m_initialized)
        {
            return;
        }

        m_initialized = true;

        m_heroes.onSoldierSelected += HandleHeroSelected;
        m_loadouts.onLoadoutSelected += HandleLoadoutSelected;
    }

    public void SetPlayable(bool p_playable, int p_roomBracket)
    {
        // Only one of the two containers is active: the hero details when playable, the locked
        // notice otherwise.
        if (m_heroInformationContainer != null)
            m_heroInformationContainer.SetActive(p_playable);

        if (m_lockedHeroInformationContainer != null)
            m_lockedHeroInformationContainer.SetActive(!p_playable);


        if (m_lblLockedHero != null)
        {
            // The bracket is zero-based and tiers start at 1, so bracket 0 looks up "tier_1".
            int tier = p_roomBracket + 1;
            m_lblLockedHero.text = string.Format(NGUILocalization.Localize("unavailable_for_bracket"), NGUILocalization.Localize("tier_" + tier));
        }

        // The respawn button is enabled for playable and locked heroes alike.
        if (m_respawnButton != null) m_respawnButton.isEnabled = true;
    }

    public void SetAvailableHeroes(List<HeroClass> p_availableHeroes, List<HeroClass> p_availableToPlayHeroes, HeroClass p_selected)
    {
        Initialize();
        
        m_heroes.SetAvailableHeroes(p_availableHeroes, p_availableHeroes);
        // Re-applies the given selection after the hero list is rebuilt.
        SelectHero(p_selected, true);
    }

    public void SelectHero(HeroClass p_selectedHero, bool p_propagateEvents)
    {
        m_heroes.SelectHero(p_selectedHero, p_propagateEvents);
    }

    public void SelectLoadout(int m_selectedLoadoutIdx, bool p_propagateEvents = true)
    {
        m_loadouts.Select(m_selectedLoadoutIdx, p_propagateEvents);
    }

    public void SetHeroData(PlayerHero p_playerHero, bool p_atMaxLevel, float p_progressTowardsNextLevel)
    {
        Initialize();

        m_soldierStats.SetPlayerHero(p_playerHero, p_atMaxLevel, p_progressTowardsNextLevel);
        // Both the playable and the locked stats panels get the same hero data, so either
        // container is current when SetPlayable switches between them.
        m_lockedSoldierStats.SetPlayerHero(p_playerHero, p_atMaxLevel, p_progressTowardsNextLevel);
    }

    public void SetLoadouts(List<PlayerLoadout> p_loadouts, bool p_propagateEvents = true)
    {
        Initialize();
        
        m_loadouts.SetLoadouts(p_loadouts, p_propagateEvents);
    }

    public void SetLoadoutData(PlayerLoadout p_playerLoadout, HeroSkillTree p_heroSkillTree)
    {
        Initialize();

        // Key bindings are read at call time, so the arsenal shows the bindings in force when the
        // loadout was last set.
        m_arsenal.SetLoadout(p_playerLoadout,
            OptionControls.GetKeyCode(KeyType.GetPrimaryWeapon),
            OptionControls.GetKeyCode(KeyType.GetSecondaryWeapon),
            OptionControls.GetKeyCode(KeyType.Grenade),
            OptionControls.GetKeyCode(KeyType.Melee));
            
        // The loadout's skills are shown against the hero's skill tree.
        m_skills.SetSkillTree(p_heroSkillTree, p_playerLoadout.Skills);
    }

    public void SetHeroArmor(ArmorType p_armor, bool p_active, bool p_locked, int p_minLevelToActivate, int p_cost)
    {
    }

    public void SetHeroGear(HeroGear p_gear, bool p_active, bool p_locked, int p_minLevelToActivate, int p_cost)
    {
    }

    private void HandleLoadoutSelected(int p_index)
    {
        // Forwards the panel's pick to the controller together with this view.
        m_controller.SelectLoadout(this, p_index);
    }

    private void HandleHeroSelected(HeroClass p_hero)
    {
        m_controller.SelectHero(this, p_hero);
    }

    public void Spawn()
    {
        m_controller.StartMatch();
    }

    public override void Show()
    {
        // SendMessage calls OnClick on the components of that GameObject; the base Show does not
        // run here.
        m_callViewIn.SendMessage("OnClick");    
    }

    public override void Hide()
    {
        m_callViewOut.SendMessage("OnClick");   
    }

    public void CallSpawningModal()
    {
        m_modalCallIn.SendMessage("OnClick");
    }

	public void SetTierWarning (bool p_primary, bool p_secondary, bool p_explosive, bool p_melee)
	{
	}
}
