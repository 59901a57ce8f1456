/*
 * Shows an onboarding screen announcing armor unlocks for heroes who reached the lowest
 * armor-boost level requirement, then moves on to the spawn screen. Show needs a view and
 * completed onboarding. ComputeLeveledUpHeroes then collects qualifying heroes whose
 * "eq_<class>_2" custom step is not yet done. DisplayNextClass removes one hero per call, records
 * its step so it is not announced again, and passes the view the required level and whether more
 * heroes remain. Complete opens the spawn screen on each path of Show that does not display the
 * view.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.notification;
using com.branevia.ballistic.notification.model;

public class ClassUnlockEquipmentController : BallisticScreenController
{
	/// <summary>
	/// The m_view.
    /// </summary>
	protected ClassUnlockEquipmentView m_view
	{
		get
		{
			return base.m_view as ClassUnlockEquipmentView;
		}
	}

	/// <summary>
    /// The m_armor unlocked heroes.
    /// </summary>
	private List<PlayerHero> m_armorUnlockedHeroes;

    private List<LevelUpNotification> m_levelUpNotifications;
    
    /// <summary>
    /// Lowest level requirement across all armor boosts. It is computed in ComputeLeveledUpHeroes
    /// and shown with each unlock.
    /// </summary>
    private int m_requiredLevel;

	/// <summary>
	/// Gets the path.
	/// </summary>
	/// <value>The path.</value>
    protected override string Path
    {
		get
		{
            return "_onboard_equipment";
		}
	}

	/// <summary>
    /// Check if we have a class unlock and show it
    /// </summary>
	public override void Show()
	{
		// Either a missing view or unfinished onboarding skips the screen entirely.
		if(m_view == null || !QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.CompletedOnBoarding))
        {
            Complete();
        }
		else if(ComputeLeveledUpHeroes())
		{
			// Fills the view with the first queued hero before base.Show is called.
			DisplayNextClass();
			base.Show();
        }
		else
		{
			Complete();
		}
    }
    /// <summary>
    /// Computes the leveled up heroes.
    /// </summary>
    private bool ComputeLeveledUpHeroes()
    {
        // Returns false before onboarding completes, independently of the same check in Show.
        if (!QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.CompletedOnBoarding))
        {
            return false;
        }

        List<PlayerHero> playerHeroList = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();

        if (playerHeroList == null || playerHeroList.Count <= 0)
        {
            return false;
        }

        m_armorUnlockedHeroes = new List<PlayerHero>();
        Hero currentHero;

		List<ArmorBoost> boosts = GameItemContainer.Instance.GetItemsOfType<ArmorBoost> ();
		// Starting at int.MaxValue lets the loop keep the minimum; boosts requiring 5, 3 and 8
		// give 3. With no armor boosts it stays at int.MaxValue, so only a hero at that level
		// would qualify.
		m_requiredLevel = int.MaxValue;
		for(int i = 0; i < boosts.Count; i++)
		{
			int level = boosts[i].GetLowestLevelRequirement ();

			if(level < m_requiredLevel)
			{	
				m_requiredLevel = level;
			}
		}

		for(int i = 0; i < playerHeroList.Count; i ++)
		{
			currentHero = playerHeroList[i].BaseGameItem as Hero;
			// A hero qualifies when its level reaches the minimum, its custom step is unset and it
			// is not already listed. For example, with a minimum of 3, an unmarked level-4 hero is
			// added.
			if(playerHeroList[i].Level >= m_requiredLevel &&
				!QCApplication.Instance.OnBoarding.HasCompletedCustomStep(CreateCustomOnBoardingStepKey((int)currentHero.UniqueIdentifier, 2)) &&
				!m_armorUnlockedHeroes.Contains(playerHeroList[i]))
			{
				m_armorUnlockedHeroes.Add(playerHeroList[i]);
			}
		}

        return m_armorUnlockedHeroes.Count > 0;
    }

    /// <summary>
    /// Creates the custom on boarding step key.
    /// </summary>
    /// <returns>The custom on boarding step key.</returns>
    /// <param name="p_heroId">P_hero identifier.</param>
    /// <param name="p_equipmentId">P_equipment identifier.</param>
    private static string CreateCustomOnBoardingStepKey(int p_heroId, int p_equipmentId)
    {
        // Produces keys such as "eq_4_2" for hero id 4 and equipment id 2.
        return "eq_" + p_heroId.ToString() + "_" + p_equipmentId.ToString();
    }

    /// <summary>
    /// Displays the next class.
    /// </summary>
    public void DisplayNextClass()
	{
		// When the list is null or empty nothing is shown or recorded.
		if(m_armorUnlockedHeroes != null && m_armorUnlockedHeroes.Count > 0)
        {
			PlayerHero currentUnlockedArmor = m_armorUnlockedHeroes[0];
			Hero currentHero = currentUnlockedArmor.BaseGameItem as Hero;
			HeroClass currentClass = currentHero.UniqueIdentifier;

			// Removing the hero before computing mustDisplayNextClass makes the flag true only
			// when another hero is still queued.
			m_armorUnlockedHeroes.RemoveAt(0);
			bool mustDisplayNextClass = m_armorUnlockedHeroes.Count > 0;
			// The step is recorded at display time, so ComputeLeveledUpHeroes excludes this hero
			// on later runs.
			QCApplication.Instance.OnBoarding.SetCustomStepCompleted(CreateCustomOnBoardingStepKey((int)currentHero.UniqueIdentifier, 2));
			m_view.SetUnlockedArmor(currentClass, ArmorType.MediumArmor, m_requiredLevel, mustDisplayNextClass);
			return;
        }
    }
#region Activity handlers
	/// <summary>
    /// Complete this instance.
    /// </summary>
    public void Complete()
    {
        QCApplication.Instance.GameScreens.DisplaySpawnScreen(true, 0);
    }
}
#endregion
