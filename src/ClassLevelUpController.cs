/*
 * Drives an onboarding screen that presents class level-ups one at a time and then hands off to
 * the subscription onboarding. Show runs a one-time Initialize, then asks DisplayNextClass for a
 * hero. When there is no view or nothing to show, Show goes straight to Complete. DisplayNextClass
 * takes the first hero from the first non-empty tier list and marks a per-class, per-tier custom
 * onboarding step as done. It uses m_totalCount as the remaining-count gate and tells the view
 * whether more level-ups follow.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game.hero;

public class ClassLevelUpController : BallisticScreenController
{
	/// <summary>
	/// The m_view.
	/// </summary>
	ClassLevelUpView m_view
	{
		get
		{
			return base.m_view as ClassLevelUpView;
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
            return "_onboard_weapons";
		}
	}

	/// <summary>
	/// The m_initialized.
    /// </summary>
    private bool m_initialized;

    /// <summary>
    /// The m_leveled up heroes.
    /// </summary>
    private Dictionary<WeaponTier, List<PlayerHero>> m_leveledUpHeroes;

    /// <summary>
    /// Number of level-ups still to present. DisplayNextClass returns false once this is zero or
    /// less, and decrements it for each hero shown.
    /// </summary>
    private int m_totalCount = 0;

    /// <summary>
    /// Initialize the controller
    /// </summary>
    private void Initialize()
    {
        // The guard makes setup run only once per controller instance, so later Show calls keep
        // the existing count and lists.
        if (m_initialized)
        {
            return;
        }
        m_initialized = true;

        m_totalCount = 0;

        // Before onboarding is complete the method returns here, so m_leveledUpHeroes stays
        // unassigned.
        if (!QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.CompletedOnBoarding))
        {
            return;
        }

        List<PlayerHero> m_playerHeroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();

        Dictionary<HeroClass, PlayerHero> m_playerHeroesPerId = new Dictionary<HeroClass, PlayerHero>();

        HeroClass heroClass;
        foreach (PlayerHero playerHero in m_playerHeroes)
        {
            heroClass = (playerHero.BaseGameItem as Hero).UniqueIdentifier;
            // Keeps the first hero seen for each class; later heroes of the same class are
            // ignored.
            if (!m_playerHeroesPerId.ContainsKey(heroClass))
            {
                m_playerHeroesPerId.Add(heroClass, playerHero);
            }
        }

        m_leveledUpHeroes = new Dictionary<WeaponTier, List<PlayerHero>>();
    }

    private string CreateCustomOnBoardingStepKey(HeroClass p_hero, WeaponTier p_weaponTier)
    {
        // Builds keys such as "wt_3_1" for hero class value 3 and tier value 1.
        return "wt_" + ((int)p_hero).ToString() + "_" + ((int)p_weaponTier).ToString();
    }

    public override void Show()
	{
		Initialize();

		if(m_view == null || !DisplayNextClass())
		{
			Complete();
		}
		else
		{
			base.Show();
		}
	}

	public bool DisplayNextClass()
    {
        if (m_totalCount <= 0)
        {
            return false;
        }

        foreach (var DictionaryEntry in m_leveledUpHeroes)
        {
            if (DictionaryEntry.Value == null || DictionaryEntry.Value.Count <= 0)
            {
                continue;
            }
            m_totalCount--;

            PlayerHero m_currentLeveledUp = DictionaryEntry.Value[0];
            Hero m_currentLeveledUpHero = m_currentLeveledUp.BaseGameItem as Hero;

            // Removing the head of the list means the next call picks the following hero in that
            // tier.
            DictionaryEntry.Value.RemoveAt(0);
            QCApplication.Instance.OnBoarding.SetCustomStepCompleted(CreateCustomOnBoardingStepKey(m_currentLeveledUpHero.UniqueIdentifier, DictionaryEntry.Key));

            // The last argument is true only while the count is still positive after the
            // decrement; for example, 2 becomes 1 and the view is told another class follows.
            m_view.SetClassLevelUp((m_currentLeveledUp.BaseGameItem as Hero).UniqueIdentifier, m_currentLeveledUp.Level, (m_totalCount > 0));
            // Breaking after one hero makes each call show exactly one. Only the list inside the
            // entry changes during the loop, not the dictionary being enumerated.
            break;
        }
        return true;
    }

    public void Complete()
    {
        QCApplication.Instance.UI.OnBoarding.Subscription.ShowSubscriptionOnBoarding();
    }
}
