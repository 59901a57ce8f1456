/*
 * Builds the career statistics screen from the user profile and the player's owned heroes,
 * loadouts and weapons, feeding account-wide totals to the main view and per-class data to a class
 * stats view. Work starts once the server is connected: either at once in Awake or on the connect
 * event, which subscribes to ranking and inventory updates and requests nearby rankings. The class
 * list is rebuilt from owned heroes on connect and on each profile or inventory update. The full
 * stats are recomputed whenever the view is enabled or the player's own rank arrives, and the
 * stored rank is reused by later rebuilds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using com.branevia.platform;
using com.branevia.platform.model;
using com.branevia.platform.model.response;

using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.item;

using System.Linq;
using com.branevia.ballistic.notification.model;

/// <summary>
/// Career stats screen controller.
/// </summary>
public class CareerStatsController : BallisticScreenController
{
	/// <summary>
	/// Fetched in InitializeView; UpdateStatsData writes each class's data and weapons into it.
	/// </summary>
	private ClassStatsView m_classStatsView;
	/// <summary>
	/// Replaced with a new object on every UpdateStatsData, so the general stat totals that
	/// AddDataField accumulates start from empty each time.
	/// </summary>
	private CareerStatsData m_playerData;
	/// <summary>
	/// Keyed by hero class and overwritten per class on each rebuild; entries are never removed
	/// here.
	/// </summary>
	private Dictionary<HeroClass, CareerStatsData> m_heroesData;

	/// <summary>
	/// Stays -1 until a rankings response contains an entry matching the player's screen name, and
	/// is copied into the summary's Rank on every rebuild.
	/// </summary>
	private int m_playerRank = -1;

	protected override string Path {
		get {
			return "career_stats";
		}
	}

	protected CareerStatsView m_view {

		get { return base.m_view as CareerStatsView; }
	}

	private string ClassStatsPath {
		get {
			return "class_stats";
		}
	}

	protected override void InitializeView ()
	{
		base.InitializeView ();

		// The cast result is used directly, so the view at this path must be a ClassStatsView.
		m_classStatsView = GetView(ClassStatsPath) as ClassStatsView;
		m_classStatsView.SetController(this);
	}

	protected override void Awake ()
	{
		base.Awake ();

		// When already connected, the handler runs at once with a null event, which it does not
		// read; otherwise it waits for the connect event.
		if (NetworkManager.networkManager.serverController.isConnected){
			OnConnectedToServerEvent(null);
		}else{
			NetworkManager.networkManager.serverController.onConnectedToServer += OnConnectedToServerEvent; 
		}
		m_heroesData = new Dictionary<HeroClass, CareerStatsData> ();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		// Removes every handler this controller added, so a destroyed controller receives no
		// further callbacks.
		PlatformManager.Instance.onNearbyRankingsResponse -= OnNearbyRankingsResponse;
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= OnPlayerProfileAndInventoryUpdate;
		NetworkManager.networkManager.serverController.onConnectedToServer -= OnConnectedToServerEvent; 

	}

	private void OnConnectedToServerEvent (ConnectToServerEvent connectToServerEvent)
	{
		// Removing before adding leaves exactly one subscription of each handler, even when this
		// runs again after a reconnect.
		PlatformManager.Instance.onNearbyRankingsResponse -= OnNearbyRankingsResponse;
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= OnPlayerProfileAndInventoryUpdate;
		PlatformManager.Instance.onNearbyRankingsResponse += OnNearbyRankingsResponse;
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += OnPlayerProfileAndInventoryUpdate;
		// The reply arrives in OnNearbyRankingsResponse, which records the player's rank.
		PlatformManager.Instance.RequestNearbyRankings ();

		InitView();
	}
	
	/// <summary>
	/// Collects the class identifier of each owned hero, in container order, and hands the list to
	/// the class view so it can build one entry per class.
	/// </summary>
	private void InitView ()
	{
		List<PlayerHero> heroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero> ();
		List<HeroClass> classes = new List<HeroClass> ();
		foreach (PlayerHero ph in heroes) {
			HeroClass heroUID = (ph.BaseGameItem as Hero).UniqueIdentifier;
			classes.Add (heroUID);
		}
		m_classStatsView.InitWithClasses (classes);
	}

	private void OnPlayerProfileAndInventoryUpdate ()
	{
		InitView();
	}

	/// <summary>
	/// Looks for an entry whose name equals the current screen name, stores its rank and rebuilds
	/// the stats once the class view exists. A failed response keeps the previous rank.
	/// </summary>
	private void OnNearbyRankingsResponse (LeaderboardRankingsResponse p_response)
	{
		if (p_response.Success) {
			List<LeaderboardsRankingEntry> entries = p_response.RankingEntries;
			for (int i = 0; i < entries.Count; i++) {
				if (entries[i].PlayerName.Equals (UserProfile.Instance.ScreenName)) {
					m_playerRank = entries[i].Rank;
					if(m_classStatsView != null){
						UpdateStatsData();
					}
				}
			}
		}
	}
	
	public override void OnViewEnabled ()
	{
		base.OnViewEnabled ();
		UpdateStatsData ();
	}

	/// <summary>
	/// Adds the value to the player-wide total for this stat type, starting from 0 when the type is
	/// absent, and sets the class's own value. It needs a fresh m_playerData and an entry for
	/// p_class already stored in m_heroesData. For example, 12 headshots on one class and 5 on
	/// another give a player total of 17.
	/// </summary>
	private void AddDataField(HeroClass p_class, StatComponent.StatType p_type, int p_value)
	{
		if(!m_playerData.GeneralStats.ContainsKey(p_type)){
			m_playerData.GeneralStats[p_type] = 0;
		}
		m_playerData.GeneralStats[p_type] += p_value;
		m_heroesData[p_class].GeneralStats[p_type] = p_value;
	}
	

	
	/// <summary>
	/// Recomputes the player summary and every class's data from current profile and inventory,
	/// sending each class to the class view and the summary to the main view last.
	/// </summary>
	private void UpdateStatsData () {
		m_playerData = new CareerStatsData();
		m_playerData.PlayerName = UserProfile.Instance.ScreenName;
		m_playerData.MatchCount = UserProfile.Instance.UserData.Statistics.MatchesEnded;
		m_playerData.League = UserProfile.Instance.UserData.LeagueInformation.League;

		// Progress is SubLeague divided by 5, or by 6 while the league index is below the league
		// count. For example, SubLeague 3 gives 3/6 = 0.5 below the count and 3/5 = 0.6 otherwise.
		float maxProgressBarsPerLeague = 5f;
		// Only the first LeagueSettings entry is read.
		int leaguesCount = SettingsContainer.Instance.GetSettingsOfType<LeagueSettings>()[0].getLeagueInfo().Count;
		if (m_playerData.League < leaguesCount) {
			maxProgressBarsPerLeague++;
		}
		
		m_playerData.LeagueProgress = (UserProfile.Instance.UserData.LeagueInformation.SubLeague /
		                               maxProgressBarsPerLeague);
		m_playerData.Rating = UserProfile.Instance.UserData.Rating;
		m_playerData.Kills = UserProfile.Instance.UserData.Statistics.TotalKills;
		m_playerData.Deaths = UserProfile.Instance.UserData.Statistics.TotalDeaths;
		m_playerData.Wins = UserProfile.Instance.UserData.Statistics.Wins;
		// Every ended match that is not a win is counted as a loss.
		m_playerData.Losses = m_playerData.MatchCount -  m_playerData.Wins;
		m_playerData.Rank = m_playerRank;

		// Counts loadouts per hero class; a class with no loadouts gets no key.
		Dictionary<HeroClass, int> loadoutsCount = new Dictionary<HeroClass, int>();
		List<PlayerLoadout> loadouts = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerLoadout>();
		foreach (PlayerLoadout pl in loadouts) {
			HeroClass heroUID = (pl.BaseGameItem as Loadout).HeroUniqueIdentifier;
			if(!loadoutsCount.ContainsKey(heroUID)){
				loadoutsCount[heroUID] = 0;
			}
			loadoutsCount[heroUID]++;
		}
		List<PlayerHero> heroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
		int totalPlayTime = 0;
		float maxKd = 0;
		PlayerHero favoriteHero = null;
		// Sums play time across heroes and picks as favorite the hero with the highest kills per
		// death, using raw kills when deaths are 0. For example, 10/4 = 2.5 loses to 3 kills with
		// 0 deaths. Ties keep the earlier hero, and if every ratio is 0 no hero is favored.
		foreach (PlayerHero ph in heroes) {
			totalPlayTime += ph.TotalPlayTime;
			float kd = ph.TotalKills;
			if(ph.TotalDeaths > 0){
				kd /= ph.TotalDeaths;
			}
			if(kd > maxKd){
				maxKd = kd;
				favoriteHero = ph;
			}
		}

		int time = totalPlayTime;
		// Splits seconds into whole hours and leftover minutes: 7385 s gives 2 h and 123 % 60 = 3
		// min.
		m_playerData.Hours = time/3600;
		m_playerData.Minutes = (time/60) % 60; 
	
		List<PlayerWeapon> weapons = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerWeapon>();

		foreach (PlayerHero ph in heroes) {
			CareerStatsData heroData = new CareerStatsData ();
			HeroClass heroUID = (ph.BaseGameItem as Hero).UniqueIdentifier;
			m_heroesData[heroUID] = heroData;
			heroData.ClassMatchCount = ph.MatchesPlayed;
			heroData.MatchCount = m_playerData.MatchCount;
			heroData.Hours = ph.TotalPlayTime/3600;
			heroData.Minutes = (ph.TotalPlayTime/60) % 60; 
			heroData.CurrentLevel = ph.Level;
			heroData.MaxLevel = 30;
			// Below level 30, this shows current XP against the curve value for the current level.
			// At the cap, both values are the curve value at level 29, so progress reads as full.
			if (heroData.CurrentLevel < heroData.MaxLevel) {
				heroData.CurrentXP = ph.XP;
				heroData.NextLevelXP = SettingsContainer.Instance.GetSettingsOfType<HeroXPCurveSettings>()[0]
					.getXpLevel(ph.Level);
			} else {
				heroData.CurrentXP = SettingsContainer.Instance.GetSettingsOfType<HeroXPCurveSettings>()[0]
						.getXpLevel(heroData.MaxLevel - 1);
				heroData.NextLevelXP = heroData.CurrentXP;
			}
			
			// This gives the hero's share of total play time; the guard avoids dividing by zero
			// when no time is recorded.
			if(totalPlayTime > 0){
				heroData.PlayFrequency = ((float)ph.TotalPlayTime/totalPlayTime);
			}
			else{
				heroData.PlayFrequency = 0;
			}
			
			heroData.Kills = ph.TotalKills;
			heroData.Deaths = ph.TotalDeaths;
			heroData.Loadouts = loadoutsCount[heroUID];
			heroData.SkillPoints = ph.AvailableSkillPoints;
			
			// Each call adds to the player totals and sets this class's value for one stat type.
			AddDataField(heroUID, StatComponent.StatType.Headshot, ph.TotalHeadshots);
			AddDataField(heroUID, StatComponent.StatType.LongRangeHeadShot, ph.TotalMarksmanHeadshots);
			AddDataField(heroUID, StatComponent.StatType.SaviorKills, ph.TotalSaviorKills);
			AddDataField(heroUID, StatComponent.StatType.KillAssist, ph.TotalKillAssists);
			AddDataField(heroUID, StatComponent.StatType.CriticalAssist, ph.TotalCriticalAssists);
			AddDataField(heroUID, StatComponent.StatType.DefenseKills, ph.TotalDefenseKills);
			AddDataField(heroUID, StatComponent.StatType.DoubleKill, ph.TotalDoubleKills);
			AddDataField(heroUID, StatComponent.StatType.TripleKill, ph.TotalTripleKills);
			AddDataField(heroUID, StatComponent.StatType.MultiKill, ph.TotalMultiKills);
			AddDataField(heroUID, StatComponent.StatType.KillStreak5, ph.TotalKillStreaks5);
			AddDataField(heroUID, StatComponent.StatType.KillStreak10, ph.TotalKillStreaks10);
			AddDataField(heroUID, StatComponent.StatType.KillStreak25, ph.TotalKillStreaks25);
			
			bool isFavoriteHero = (favoriteHero == ph);
			List<ClassWeaponItem.ClassWeaponData> classWeapons = new List<ClassWeaponItem.ClassWeaponData>();
			
			// The full weapon list is scanned for every hero, so a weapon usable by several
			// classes is listed under each of them.
			foreach (PlayerWeapon pw in weapons) {
				Weapon weapon = pw.BaseGameItem as Weapon;
				if(weapon == null){
					Debug.Log ("[CareerStatsController.UpdateStatsData] GameWeapon is null! " + pw.ToString () + ", Id" + pw.ItemId);
					continue;
				}
				// Accepts primary and secondary weapons, plus melee weapons whose name does not
				// contain "dagger" in any letter case.
				if(weapon.Type == WeaponType.PrimaryWeapon || weapon.Type == WeaponType.SecondaryWeapon 
				   || (weapon.Type == WeaponType.MeleeWeapon && !weapon.ItemName.ToLower().Contains("dagger"))){
					if(weapon.isAvailableForHero((int)heroUID)){
						ClassWeaponItem.ClassWeaponData heroWeaponData = new ClassWeaponItem.ClassWeaponData();
						heroWeaponData.ItemName = weapon.ItemName;
						heroWeaponData.PrefabName = weapon.ItemModel;
						heroWeaponData.SkinName = weapon.SkinName;
						heroWeaponData.Type = weapon.Type;
						heroWeaponData.Quality = weapon.Quality;

						// Accuracy is hits over shots fired, so 30 hits from 120 shots gives 0.25;
						// with no shots fired it is 0.
						if(pw.ShotsFired > 0){
							heroWeaponData.Accuracy = (float)pw.ShotsHit / pw.ShotsFired;
						}
						else{
							heroWeaponData.Accuracy = 0;
						}
						heroWeaponData.ShotsFired = pw.ShotsFired;
						heroWeaponData.Kills = pw.TotalKills;
						classWeapons.Add( heroWeaponData );
					}
				}
			}
			
			m_classStatsView.SetClassData(heroUID, heroData, classWeapons, isFavoriteHero);
		}

		// Each rating history value is scaled by 2500 and rounded, so 0.6 becomes 1500.
		m_playerData.RatingHistory = UserProfile.Instance.UserData.RatingHistory.Select(x => Mathf.RoundToInt((float)(2500f * x))).ToList();
		m_playerData.ScoreHistory = UserProfile.Instance.UserData.ScoreHistory;

		m_view.UpdateData (m_playerData);
	}
}
