/*
 * Keeps the army screen's hero list in step with the player's inventory. Start marks the profile
 * as changed and subscribes to the platform's profile-and-inventory event, and OnDestroy
 * unsubscribes. Both that event and the view being enabled call UpdateView. UpdateView returns
 * early while hidden, so a change that arrives then stays flagged until the view is next enabled.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.hero;

public class ArmyScreenController : BallisticScreenController
{
	/// <summary>
	/// Catalogue heroes, loaded the first time a visible update runs and not reloaded after that.
	/// </summary>
	private List<Hero> m_heroes = null;
	/// <summary>
	/// Dirty flag: set by Start and by each profile event, and cleared only once a visible update
	/// has pushed every hero to the view.
	/// </summary>
	private bool m_profileUpdated = false;

	protected override string Path
	{
		get{ return "army"; }
	}

	protected ArmyScreenView m_view
	{
		get{ return base.m_view as ArmyScreenView; }
	}


	protected override void Start()
	{
		base.Start();
		m_profileUpdated = true;
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleProfileUpdate;
	}
	
	public override void OnViewEnabled()
	{
		base.OnViewEnabled();
    QCApplication.Instance.OnBoarding.NotifyOnBoardingComplete();
		UpdateView();
	}

	private void HandleProfileUpdate()
	{
		m_profileUpdated = true;
		UpdateView();
	}
	
	public void SelectHero( HeroClass p_hero )
	{
		QCApplication.Instance.UI.HeroOverview.SetCurrentHero(p_hero);
	}
	

	private void UpdateView()
	{
		if( !IsVisible )
			return;

		if( m_heroes == null )
			m_heroes = GameItemContainer.Instance.GetItemsOfType<Hero>();

		if( m_profileUpdated )
		{
			m_profileUpdated = false;

			// Each hero is passed with its first matching player item, if any. A hero with no
			// player item is passed with null and owned set to false.
			for( int i = 0 ; i < m_heroes.Count; i++ )
			{
				List<PlayerHero> heroList = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerHero>(m_heroes[i].ItemId);
				PlayerHero playerHero = null;

        if (heroList != null && heroList.Count > 0)
        {
          playerHero = heroList[0];
        }

				bool heroOwned = false;
				if (playerHero != null) {
					heroOwned = PlayerItemUtils.IsItemOwned (playerHero);
				}

					m_view.SetHero (m_heroes [i], playerHero, heroOwned);
			}
		}
	}
	
	protected override void OnDestroy()
	{
    base.OnDestroy();
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleProfileUpdate;
	}
	
}
