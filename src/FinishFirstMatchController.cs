/*
 * Controls the onboarding screen shown after the first match and picks the next screen when it
 * completes. Show skips to Complete when there is no view or the player already reached the
 * store-visit step. Complete opens the class level-up onboarding when the last match recorded no
 * hero statistics, and the end-game card rewards otherwise.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.hero;

public class FinishFirstMatchController : BallisticScreenController
{
	/// <summary>
	/// The m_view.
	/// </summary>
	FinishFirstMatchView m_view
	{
		get
		{
			return base.m_view as FinishFirstMatchView;
		}
	}

	/// <summary>
	/// Gets the path.
	/// </summary>
	/// <value>The path.</value>
    protected override string Path
    {
		get
		{
            return "_onboard_currencies";
		}
	}

	public override void Show()
	{
		if(m_view == null ||QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.WaitingAVisitToStore))
        {
            Complete();
        }
		else
		{
			base.Show();
        }
    }
	
    public void Complete()
    {
		// Without a valid application instance, nothing further happens.
		if (!QCApplication.IsValidInstance)
		{
			return;
		}

        List<Hero> m_heroes = GameItemContainer.Instance.GetItemsOfType<Hero>();
        Dictionary<HeroClass, PlayerHero> m_playerHeroesByIdentifier = new Dictionary<HeroClass, PlayerHero>();
        foreach (Hero hero in m_heroes)
        {
			// Heroes the player does not own are skipped; for each owned one, the first player
			// item is mapped to the hero's class.
			List<PlayerHero> phero = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerHero>(hero.ItemId);
			if(phero.Count == 0)
			{
				continue;
			}
            // Dictionary.Add throws if two heroes share a UniqueIdentifier.
            m_playerHeroesByIdentifier.Add(hero.UniqueIdentifier, phero[0]);
        }
        
		var matchEndData = BaseGameMode.GameEndData;

        List<HeroClass> leveledHeroes = new List<HeroClass>();
        // Every class with statistics from the last match is counted, so an empty statistics map
        // leads to the level-up screen.
        foreach (HeroClass heroClass in matchEndData.heroStatistics.Keys)
        {
            leveledHeroes.Add(heroClass);
        }

        if (leveledHeroes.Count <= 0)
        {
            QCApplication.Instance.UI.OnBoarding.ClassLevelUp.Show();
        }
        else
        {
            QCApplication.Instance.UI.EndGameCardRewards.Show();
        }
    }
}
