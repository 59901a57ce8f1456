/*
 * Shows end-of-match statistics one hero class at a time, taken from the per-class statistics in
 * the game end data, beside totals for the whole player. Start opens on the class with the most
 * game points and marks it as best. Next and previous step through the classes in a loop, and each
 * step reloads the current entry and rewrites every field of the view.
 */
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;
using System.Collections.Generic;
using com.branevia.platform;

public class StatisticsController : BallisticScreenController
{

	protected override string Path {
		get {
			return "statistics";
		}
	}
	protected StatisticsView m_view {
		get {
			return base.m_view as StatisticsView;
		}
	}

	private HeroStatistics m_currentHeroStatistics;
	private List<HeroClass> m_playerHeroes;
	private HeroClass m_bestHero;
	private int m_currentHeroIndex;

	/// <summary>
	/// Reads the entry at m_currentHeroIndex, so callers move the index before calling it; with no
	/// statistics it returns and changes nothing.
	/// </summary>
	private void SetCurrentDisplayClass(HeroClass p_class)
	{
		if( BaseGameMode.GameEndData.heroStatistics == null || BaseGameMode.GameEndData.heroStatistics.Count <= 0 )
			return;

		m_currentHeroStatistics = BaseGameMode.GameEndData.heroStatistics[m_playerHeroes[m_currentHeroIndex]];
	}

	protected override void Start(){
		base.Start();

		// With no statistics Start stops here and leaves m_playerHeroes null, which the next and
		// previous handlers check for.
		if( BaseGameMode.GameEndData.heroStatistics == null || BaseGameMode.GameEndData.heroStatistics.Count <= 0 )
			return;

		m_playerHeroes = new List<HeroClass>(BaseGameMode.GameEndData.heroStatistics.Keys);
		m_bestHero = FindBestHero();
		m_currentHeroStatistics = BaseGameMode.GameEndData.heroStatistics[m_bestHero];
		m_currentHeroIndex = m_playerHeroes.IndexOf(m_bestHero);
		FillViewData();
	}

	/// <summary>
	/// Keeps the first class with strictly more game points than the best found so far, so ties go
	/// to the earlier class: points of 40, 70 and 70 pick the second class. Needs at least one
	/// class, which Start ensures.
	/// </summary>
	private HeroClass FindBestHero(){
		HeroClass bestHero = m_playerHeroes[0];

		for(int i=0;i<m_playerHeroes.Count;i++){
			if( BaseGameMode.GameEndData.heroStatistics[m_playerHeroes[i]].GamePoints > BaseGameMode.GameEndData.heroStatistics[bestHero].GamePoints ){
				bestHero = m_playerHeroes[i];
			}
		}

		return bestHero;
	}

	private void FillViewData()
	{
		m_view.SetTotalHeroes(m_playerHeroes.Count);
		m_view.SetHeroClass(m_playerHeroes[m_currentHeroIndex], m_playerHeroes[m_currentHeroIndex] == m_bestHero);
		// The best weapon id is looked up in the item container only to show the weapon's name.
		var bestWeaponItem = GameItemContainer.Instance.GetGameItem(m_currentHeroStatistics.BestWeaponId);

		m_view.SetAssists(m_currentHeroStatistics.KillAssists);
		m_view.SetCriticalAssists(m_currentHeroStatistics.CriticalKillAssists);
		m_view.SetDefenseKills(m_currentHeroStatistics.DefenseKills);
		m_view.SetDoubleKills(m_currentHeroStatistics.DoubleKills);
		m_view.SetHeadshots(m_currentHeroStatistics.HeadShots);
		m_view.SetHeroDeaths(m_currentHeroStatistics.Deaths);
		m_view.SetHeroKillDeathRatio(m_currentHeroStatistics.KDRatio);
		m_view.SetHeroKills(m_currentHeroStatistics.Kills);
		m_view.SetHeroWeapon(bestWeaponItem.ItemName);
		m_view.SetKillStreak10(m_currentHeroStatistics.KillStreaksOf10);
		m_view.SetKillStreak5(m_currentHeroStatistics.KillStreaksOf5);
		m_view.SetKillStreak25(m_currentHeroStatistics.KillStreakOf25);
		m_view.SetLongRangeHeadshots(m_currentHeroStatistics.MarksmanHeadShots);
		m_view.SetMultiKills(m_currentHeroStatistics.MultiKills);
		m_view.SetSaviorKills(m_currentHeroStatistics.SaviourKills);
		m_view.SetTripleKills(m_currentHeroStatistics.TripleKills);
		// The totals come from the player's overall statistics and are the same on every page.
		m_view.SetTotalDeaths(BaseGameMode.GameEndData.playerStatistics.Deaths);
		m_view.SetTotalKillDeathRatio(BaseGameMode.GameEndData.playerStatistics.KDRatio);
		m_view.SetTotalScore(BaseGameMode.GameEndData.playerStatistics.GamePoints);
		m_view.SetTotalKills(BaseGameMode.GameEndData.playerStatistics.Kills);
	}

	public void ClickingNext(){
		if( m_playerHeroes == null || m_playerHeroes.Count <= 0 )
			return;

		// Wraps around: with three classes, next from index 2 goes to 0, and previous from index 0
		// goes to 2.
		if( m_currentHeroIndex == m_playerHeroes.Count-1 ){
			m_currentHeroIndex = 0;
		}else{
			m_currentHeroIndex++;
		}

		SetCurrentDisplayClass(m_playerHeroes[m_currentHeroIndex]);
		FillViewData();
	}

	public void ClickingPrevious(){
		if( m_playerHeroes == null || m_playerHeroes.Count <= 0 )
			return;

		if( m_currentHeroIndex == 0 ){
			m_currentHeroIndex = m_playerHeroes.Count-1;
		}else{
			m_currentHeroIndex--;
		}

		SetCurrentDisplayClass(m_playerHeroes[m_currentHeroIndex]);
		FillViewData();
	}

	public void ShareFacebook()
	{
	}

	public void ShareTwitter()
	{
	}
}
