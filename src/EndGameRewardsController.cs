/*
 * Drives the end-of-match rewards screen for one selected hero class. Each time the view is
 * enabled, and on profile updates while it is visible, RefreshHeroData rebuilds the owned-hero
 * map, sets each hero button and XP flag, and picks the hero to show. FillViewData then pushes
 * credits, XP, level-up and progress-bar values for that hero. Match results come from
 * BaseGameMode.GameEndData, current hero state from the player item container, and thresholds from
 * the XP curve settings. The public methods are view callbacks that switch the shown hero, open
 * purchase modals, or leave for the hero overview while remembering the hero so the same selection
 * comes back on return.
 */
using System.Collections.Generic;

using UnityEngine;

using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;

public class EndGameRewardsController : BallisticScreenController
{
	/// <summary>
	/// Match statistics for the shown hero, reassigned by RefreshHeroData and FillViewData;
	/// RefreshHeroData sets it to null when no hero has statistics.
	/// </summary>
	private HeroStatistics m_currentHeroStatistics;
	/// <summary>
	/// Owned heroes keyed by class, rebuilt on every refresh; FillViewData, BuyLevel and the
	/// level-up button index it with the current class.
	/// </summary>
	private Dictionary<HeroClass, PlayerHero> m_playerHeroes;
	/// <summary>
	/// Classes whose skill screen was opened from here; for these a level-up is shown without the
	/// new-level-to-allocate flag.
	/// </summary>
	private List<HeroClass> m_skillPointViewed;
	/// <summary>
	/// Classes whose arsenal screen was opened from here, each added at most once.
	/// </summary>
	private List<HeroClass> m_arsenalViewed;

	private HeroClass m_currentHero = HeroClass.None;

	/// <summary>
	/// Set when the player leaves for the skill or arsenal screen; while it is not None,
	/// RefreshHeroData reselects this class instead of picking one from the match statistics.
	/// </summary>
	private HeroClass m_previousHero = HeroClass.None;

	private bool m_isSubscriber;

	/// <summary>
	/// Makes leaving the game-room chat happen once per controller; it stays false while no
	/// conference manager exists, so a later enable tries again.
	/// </summary>
	private bool m_exitedConferenceChat = false;

    protected override string Path
    {
        get
        {
            return "rewards";
        }
    }

    protected EndGameRewardsView m_view
    {
        get
        {
			return base.m_view as EndGameRewardsView;
        }
    }

    #region Initialize.

    protected override void Awake()
    {
        base.Awake();

		m_skillPointViewed = new List<HeroClass>();
		m_arsenalViewed = new List<HeroClass>();
    }

    protected override void Start()
    {
        base.Start();

		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleProfileUpdate;
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleProfileUpdate;
	}

    #endregion
    #region Event handling.

	private void HandleProfileUpdate()
	{
		// A hidden view is skipped, because OnViewEnabled redraws it when it is shown again.
		if (!this.m_view.IsVisible)
		{
			return;
		}

		this.UpdateView();
	}

    #endregion
    #region View management.

	public override void OnViewEnabled()
	{
		base.OnViewEnabled();

		this.UpdateView();

		if( !m_exitedConferenceChat && XmppConferenceManager.Instance != null )
		{
			m_exitedConferenceChat = true;
			XmppConferenceManager.Instance.LeaveGameRoomChat( "exited_game" );
		}
	}

	private void UpdateView()
	{
		RefreshHeroData ();
		
		this.m_view.SetSelectedHeroButton( this.m_currentHero );
		
		// The class chosen by RefreshHeroData may be unowned, as with the Vanguard fallback, and
		// FillViewData indexes m_playerHeroes by it, so in that case the detail fields are not
		// refilled.
		if (m_playerHeroes.ContainsKey(m_currentHero))
		{
			FillViewData();
		}
	}

	public void RefreshHeroData ()
	{
		//Fill _playerHeroes with all the player's heroes
		List<Hero> _heroItems = GameItemContainer.Instance.GetItemsOfType<Hero> ();

		this.m_playerHeroes = new Dictionary<HeroClass, PlayerHero> ();
		
		HeroXPCurveSettings _xpSettings = (HeroXPCurveSettings)SettingsContainer.Instance.GetSettings (SettingType.HeroXPCurve);
		foreach (Hero _hero in _heroItems)
		{
			List<PlayerHero> _playerItem = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerHero> (_hero.ItemId);
			
			// A hero with no player item gets an unowned button status and no XP flag.
			if (_playerItem.Count > 0)
			{
				this.m_playerHeroes.Add (_hero.UniqueIdentifier, _playerItem [0]);

				int _xpThisGame = 0;
				// _xpInitialTotal holds the points this hero earned in the match and _xpFinalTotal
				// its XP before the match; a hero missing from either table contributes 0.
				int _xpInitialTotal = BaseGameMode.GameEndData.heroStatistics.ContainsKey(_hero.UniqueIdentifier) ? BaseGameMode.GameEndData.heroStatistics[_hero.UniqueIdentifier].TotalPoints : 0;
				int _xpFinalTotal = BaseGameMode.GameEndData.PreviousHeroData.ContainsKey(_hero.UniqueIdentifier) ? BaseGameMode.GameEndData.PreviousHeroData[_hero.UniqueIdentifier].XP : 0;

				// Only heroes below level 30 before the match get a threshold; at level 30 it
				// stays 0 and the flag passed below is false.
				if( BaseGameMode.GameEndData.PreviousHeroData.ContainsKey(_hero.UniqueIdentifier) &&
					BaseGameMode.GameEndData.PreviousHeroData[_hero.UniqueIdentifier].Level < 30 )
				{
					_xpThisGame = _xpSettings.getXpLevel( BaseGameMode.GameEndData.PreviousHeroData[_hero.UniqueIdentifier].Level );
				}

				// The flag is true when pre-match XP plus match points reach the curve value for
				// the pre-match level: 800 + 300 = 1100 against 1000 gives true, while 800 + 100 =
				// 900 gives false.
				this.m_view.SetHeroXPGained( _hero.UniqueIdentifier, _xpInitialTotal, _xpThisGame > 0 && !(_xpFinalTotal + _xpInitialTotal < _xpThisGame) );
				
				this.m_view.SetSoldierButtonStatus (_hero.UniqueIdentifier, PlayerItemUtils.IsItemOwned(PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerHero> (_hero.ItemId) [0]));
			}
			else
			{
				this.m_view.SetSoldierButtonStatus (_hero.UniqueIdentifier, false);
			}
		}

		List<HeroClass> _heroesWithStats = new List<HeroClass>(BaseGameMode.GameEndData.heroStatistics.Keys);
		// With no remembered hero, the first class in the statistics' key order is shown, or
		// Vanguard with null statistics when the match produced none.
		if (m_previousHero == HeroClass.None)
		{
			if (_heroesWithStats.Count == 0)
			{
				m_currentHero = HeroClass.Vanguard;
				this.m_currentHeroStatistics = null;
			}
			else
			{
				m_currentHero = _heroesWithStats[0];
				this.m_currentHeroStatistics = BaseGameMode.GameEndData.heroStatistics[m_currentHero];
			}
		}
		else
		{
			// The remembered hero is restored, but m_currentHeroStatistics is left as it was,
			// because FillViewData reloads it.
			m_currentHero = m_previousHero;
		}
		// The chosen class may not be in m_playerHeroes, for example the Vanguard fallback when that
		// hero is not owned; it then has no level up.
		PlayerHero _selectedPlayerHero;
		this.m_view.EnableLevelUpButton(m_playerHeroes.TryGetValue(m_currentHero, out _selectedPlayerHero) && _selectedPlayerHero.Level < 30);
	}
	
	/// <summary>
	/// m_currentHero must be a key of m_playerHeroes, and when it has match statistics also a key
	/// of PreviousHeroData, or the dictionary indexers throw KeyNotFoundException; UpdateView
	/// checks only the first.
	/// </summary>
	public void FillViewData()
	{
		// The key is built from the enum name, so Vanguard gives "item_Vanguard_name".
		this.m_view.SetClassName ("item_" + m_currentHero.ToString () + "_name");

		this.m_view.SetCreditsChallenges (0);

		HeroXPCurveSettings _xpSettings = (HeroXPCurveSettings)SettingsContainer.Instance.GetSettings (SettingType.HeroXPCurve);

		// Credits
		if (BaseGameMode.GameEndData.playerStatistics.CreditBoost == 0)
		{
			this.m_view.SetCreditsWithoutBoost (BaseGameMode.GameEndData.playerStatistics.TotalMoneyEarned);

			int _creditsWithBoost = BaseGameMode.GameEndData.playerStatistics.TotalMoneyEarned;

			float _creditsBoostMultiplier = SettingsContainer.Instance.GetSettingsOfType<BonusSettings> () [0].CreditBoostMultiplier;

			// With no boost applied, the boosted figure is only a projection: 200 credits and a
			// 0.5 multiplier give RoundToInt(200 * 1.5) = 300, passed with false.
			_creditsWithBoost = Mathf.RoundToInt (_creditsWithBoost * (1 + _creditsBoostMultiplier));

			this.m_view.SetCreditsWithBoost (_creditsWithBoost, false);
		}
		else
		{
			// With a boost applied, TotalMoneyEarned already includes it, so the unboosted figure
			// is the total minus the boost, for example 300 - 100 = 200.
			this.m_view.SetCreditsWithoutBoost (BaseGameMode.GameEndData.playerStatistics.TotalMoneyEarned - BaseGameMode.GameEndData.playerStatistics.CreditBoost);
			this.m_view.SetCreditsWithBoost (BaseGameMode.GameEndData.playerStatistics.TotalMoneyEarned, true);
		}

		bool _hasLeveledUp = false;

		// The curve value and current level are read from the post-match hero; _currentLevel later
		// decides between a ratio bar and a full bar.
		int _nextLevel = _xpSettings.getXpLevel(m_playerHeroes [m_currentHero].Level);
		int _currentXP = m_playerHeroes [m_currentHero].XP;
		int _currentLevel = m_playerHeroes [m_currentHero].Level;

		// Hero XP
		if (!BaseGameMode.GameEndData.heroStatistics.ContainsKey (m_currentHero))
		{
			this.m_view.SetXpEarnedWithoutBoost(0);
			this.m_view.SetXpEarnedWithBoost(0, false);
			this.m_view.SetLevelUp(false, false, false);
			this.m_view.SetSkillPoints(0);

			// At or above the curve's max level the bar is full and the XP and next-level numbers
			// are zeroed.
			if (_currentLevel >= _xpSettings.GetMaxLevel())
			{
				this.m_view.SetBarRatio(1f);
				this.m_view.SetCurrentXP(0);
				this.m_view.SetNextLevel(0);
			}
			else
			{
				this.m_view.SetNextLevel(_nextLevel);
				this.m_view.SetCurrentXP(_currentXP);

				// For example, 450 XP toward a curve value of 1000 fills the bar to 0.45.
				this.m_view.SetBarRatio((float)_currentXP / (float)_nextLevel);
			}
		}
		else
		{
			m_currentHeroStatistics = BaseGameMode.GameEndData.heroStatistics [m_currentHero];

			if (m_currentHeroStatistics.XpBoost > 0)
			{
				// The boost is already included, so the unboosted value is TotalPoints minus
				// XpBoost.
				this.m_view.SetXpEarnedWithoutBoost (m_currentHeroStatistics.TotalPoints - m_currentHeroStatistics.XpBoost);
				this.m_view.SetXpEarnedWithBoost (m_currentHeroStatistics.TotalPoints, true);
			}
			else
			{
				this.m_view.SetXpEarnedWithoutBoost (m_currentHeroStatistics.TotalPoints);

				int _xpWithBoostValue = m_currentHeroStatistics.TotalPoints;

				float _xpBoostMultiplier = SettingsContainer.Instance.GetSettingsOfType<BonusSettings> () [0].XpBoostMultiplier;

				// This is the same projection as for credits: 120 points with a 0.5 multiplier
				// show 180.
				_xpWithBoostValue = Mathf.RoundToInt (_xpWithBoostValue * (1 + _xpBoostMultiplier));

				this.m_view.SetXpEarnedWithBoost (_xpWithBoostValue, false);
			}

			// Levels and Skill points
			_nextLevel = _xpSettings.getXpLevel (this.m_playerHeroes [m_currentHero].Level);

			// Any difference between the current and pre-match level counts as a level-up.
			if (m_playerHeroes [m_currentHero].Level != BaseGameMode.GameEndData.PreviousHeroData [m_currentHero].Level)
			{
				_hasLeveledUp = true;
			}

			if (_hasLeveledUp)
			{
				bool _hasNewLevelToAllocate = !m_skillPointViewed.Contains (m_currentHero);

				this.m_view.SetLevelUp(true, _hasNewLevelToAllocate, false);
				// The skill points shown equal the levels gained, so going from level 4 to level 6
				// shows 2.
				this.m_view.SetSkillPoints (m_playerHeroes [m_currentHero].Level - BaseGameMode.GameEndData.PreviousHeroData [m_currentHero].Level);
			}
			else
			{
				this.m_view.SetLevelUp(false, false, false);
				this.m_view.SetSkillPoints (0);
			}
		}

		// This runs for both branches above and overwrites the no-statistics bar and next level
		// with the same values for the current level.
		if (_currentLevel < _xpSettings.GetMaxLevel())
		{
			this.m_view.SetBarRatio ((float)this.m_playerHeroes [m_currentHero].XP / (float)_nextLevel);
			this.m_view.SetNextLevel (_nextLevel);
		}
		else
		{
			this.m_view.SetBarRatio (1f);
			this.m_view.SetNextLevel( 0 );
		}

		this.m_view.SetCurrentLevel (_currentLevel);
		this.m_view.SetCurrentXP (m_playerHeroes [m_currentHero].XP);

		// Matches the level-30 cap used in RefreshHeroData.
		this.m_view.EnableLevelUpButton(this.m_playerHeroes[m_currentHero].Level < 30);
	}

	#endregion
	#region Public Methods

	public void SetCurrentHero (HeroClass p_class)
    {
        // The class is not checked here, so callers must pass an owned class to meet
        // FillViewData's preconditions.
        this.m_currentHero = p_class;
		this.FillViewData ();
	}

	public void BuyHero (HeroClass p_class)
	{
		QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayHero( GameItemUtils.GetHero( p_class ), null );
	}
	
	public void CustomizeHero ()
	{
		QCApplication.Instance.UI.HeroOverview.SetCurrentHero( this.m_currentHero );
	}

	public void BuyLevel ()
	{
		// Indexing m_playerHeroes throws when the current hero is unowned.
		QCApplication.Instance.UI.Modal.Purchase.DisplayLevelUp( m_playerHeroes[this.m_currentHero], null );
	}

	public void CustomizeArsenal ()
	{
		this.SetOverviewInfo ();
		// This class is remembered so the refresh after returning selects it again.
		this.m_previousHero = m_currentHero;
		
		if (m_currentHero != HeroClass.None && !m_arsenalViewed.Contains (m_currentHero))
		{
			m_arsenalViewed.Add (m_currentHero);
		}
	}

	public void SetOverviewInfo( )
	{
		Debug.Log( "EngGameRewardsController::SetOverviewInfo Sending informations of: " + m_currentHero );
		PlayerHero _playerHero;
		// An unowned class only logs an error, and the overview's hero is left unchanged.
		if( m_playerHeroes.TryGetValue( m_currentHero, out _playerHero ) )
		{
			Hero _hero = _playerHero.BaseGameItem as Hero;
			QCApplication.Instance.UI.HeroOverview.SetCurrentHero( _hero.UniqueIdentifier );
		}
		else
		{
			Debug.LogError( "EngGameRewardsController::SetOverviewInfo Couldn't find player: " + m_currentHero );
		}
	}

	public void CustomizeSkill ()
	{
		this.SetOverviewInfo ();
		// Once this class is marked as viewed, later level-ups for it are shown without the
		// allocation flag.
		this.m_previousHero = m_currentHero;
		
		if (m_currentHero != HeroClass.None && !m_skillPointViewed.Contains (m_currentHero))
		{
			m_skillPointViewed.Add (m_currentHero);
		}
	}
	#endregion
}
