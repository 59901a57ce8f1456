/*
 * Holds a player's career figures and shows them on a stats screen. A caller fills
 * CareerStatsData; UpdateData first sorts its GeneralStats into medal, left and right lists
 * through PopulateTables, then writes labels, badge, league slider, medal slots, both tables and
 * two history graphs. Graph plotters are created from a prefab the first time UpdateData needs
 * them and reused after that. Rating and score averages appear only once a history has
 * MinMatchesToShowGraphs entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CareerStatsData
{
	public String PlayerName;
	public int League;

	public float LeagueProgress;

	public int MatchCount;
	public int ClassMatchCount;

	public int Hours;
	public int Minutes;	

	public int Rating;
	public int Kills;
	public int Deaths;
	public int Rank;
	public int Wins;
	public int Losses;

	public int CurrentLevel;
	public int MaxLevel;

	public int CurrentXP;
	public int NextLevelXP;

	public int SkillPoints;

	public int Loadouts;

	public float PlayFrequency;

	public Dictionary<StatComponent.StatType, int> GeneralStats;

	public List<KeyValuePair<StatComponent.StatType, int>> Medals;
	public List<KeyValuePair<StatComponent.StatType, int>> LeftTable;
	public List<KeyValuePair<StatComponent.StatType, int>> RightTable;

	/// <summary>
	/// The constructor does not create these two lists, so they must be set before UpdateData reads
	/// their counts.
	/// </summary>
	public List<int> RatingHistory;
	public List<int> ScoreHistory;

	public CareerStatsData() {
		Medals = new List<KeyValuePair<StatComponent.StatType, int>>();
		LeftTable = new List<KeyValuePair<StatComponent.StatType, int>>();
		RightTable = new List<KeyValuePair<StatComponent.StatType, int>>();
		GeneralStats = new Dictionary<StatComponent.StatType, int>();
	}

	public float KillDeathRatio {
		get {
			// With no deaths the ratio is the kill count itself, so 7 kills and 0 deaths gives 7.
			// Multiplying by 1f forces float division, so 7 kills and 2 deaths gives 3.5 rather
			// than 3.
			if(Deaths == 0) {
				return Kills;
			}
			else {
				return (1f * Kills) / Deaths;
			}
		}
	}

	public void PopulateTables() {
		// Entries are appended to what the lists already hold, in GeneralStats enumeration order;
		// stat types not listed in the switch are logged and skipped.
		foreach (StatComponent.StatType type in GeneralStats.Keys) {
			List<KeyValuePair<StatComponent.StatType, int>> p_list = null;
			switch(type) {
			case StatComponent.StatType.Headshot:
			case StatComponent.StatType.SaviorKills:
			case StatComponent.StatType.LongRangeHeadShot:
			case StatComponent.StatType.KillAssist:
				p_list = Medals;
				break;
			case StatComponent.StatType.CriticalAssist:
			case StatComponent.StatType.DefenseKills:
			case StatComponent.StatType.DoubleKill:
			case StatComponent.StatType.TripleKill:
				p_list = LeftTable;
				break;
			case StatComponent.StatType.MultiKill:
			case StatComponent.StatType.KillStreak5:
			case StatComponent.StatType.KillStreak10:
			case StatComponent.StatType.KillStreak25:
				p_list = RightTable;
				break;
			}
			if (p_list == null) {
				Debug.LogWarning("[CareerStatsData::PopulateTables] Unknown stat type: " + type);
			} else {
				p_list.Add(new KeyValuePair<StatComponent.StatType, int>(type, GeneralStats[type]));
			}
		}
	}
}

public class CareerStatsView : BallisticScreen {
	
	[SerializeField]
	private UISprite m_badge;
	[SerializeField]
	private UILabel m_playerName;
	[SerializeField]
	private UILabel m_matchCount;
	[SerializeField]
	private UILabel m_timePlayed;
	[SerializeField]
	private UILabel m_maxLevel;
	[SerializeField]
	private UILabel m_league;
	[SerializeField]
	private UISlider m_leagueProgress;
	[SerializeField]
	private UILabel m_leagueProgressPercent;
	[SerializeField]
	private List<UISprite> m_stars;

	[SerializeField]
	private UILabel m_killDeathRatio;
	[SerializeField]
	private UILabel m_kills;
	[SerializeField]
	private UILabel m_deaths;
	[SerializeField]
	private UILabel m_rank;
	[SerializeField]
	private UILabel m_wins;
	[SerializeField]
	private UILabel m_losses;

	[SerializeField]
	private List<StatComponent> m_medalsList;

	[SerializeField]
	private StatTableComponent m_leftTable;
	[SerializeField]
	private StatTableComponent m_rightTable;

	[SerializeField]
	private CareerGraphComponent m_ratingGraph;
	[SerializeField]
	private CareerGraphComponent m_scoreGraph;
	[SerializeField]
	private GraphPlotter m_graphPlotterPrefab;
	[SerializeField]
	private UILabel m_avgRating;
	[SerializeField]
	private UILabel m_avgScore;

	[SerializeField]
	private List<UILabel> m_lastMatches;

	private GraphPlotter m_ratingGraphPlotter;
	private GraphPlotter m_scoreGraphPlotter;

    public int MinMatchesToShowGraphs = 2;

	protected CareerStatsController m_controller {
		get { return base.m_controller as CareerStatsController; }
	}

	public void UpdateData(CareerStatsData p_data) {
		p_data.PopulateTables ();

		// The badge sprite is "league_" plus the raw league number, e.g. league 3 gives
		// "league_3".
		m_badge.spriteName = "league_" + p_data.League;
		m_playerName.text = p_data.PlayerName;
		m_matchCount.text = p_data.MatchCount.ToString();
		m_timePlayed.text = string.Format(NGUILocalization.Localize("career_timeformat"), p_data.Hours, p_data.Minutes);
		m_maxLevel.text = p_data.Rating.ToString();
		// Negative leagues use the name key for league 0.
		m_league.text = string.Format(NGUILocalization.Localize("career_league"), NGUILocalization.Localize("league_name_" + (p_data.League < 0 ? 0 : p_data.League)));
		m_leagueProgress.sliderValue = p_data.LeagueProgress;
		// A progress of 0.456 shows as 46%.
		m_leagueProgressPercent.text = Mathf.RoundToInt(100 * p_data.LeagueProgress) + "%";

		m_killDeathRatio.text = string.Format ("{0:0.0}", p_data.KillDeathRatio);
		m_kills.text = p_data.Kills.ToString();
		m_deaths.text = p_data.Deaths.ToString();
		// A rank of 0 or below shows the localized not-available text.
		if (p_data.Rank > 0) {
			m_rank.text = p_data.Rank.ToString ();
		} else {
			m_rank.text = NGUILocalization.Localize("career_na");
		}
		m_wins.text = p_data.Wins.ToString();
		m_losses.text = p_data.Losses.ToString();

		// Medal slots are filled by position, so m_medalsList needs at least as many entries as
		// Medals.
		for (int i=0; i<p_data.Medals.Count; i++) {
			KeyValuePair<StatComponent.StatType, int> stat = p_data.Medals[i];
			m_medalsList [i].SetStat (stat.Key, stat.Value);
		}

		// These loops run over the table cells and index the data lists, so each data list needs
		// at least as many entries as its table has cells; extra entries are not shown.
		for (int i=0; i<m_leftTable.getCellCount(); i++) {
			StatCellComponent info = m_leftTable.getCell(i);
			info.SetInfo (p_data.LeftTable[i].Key, p_data.LeftTable[i].Value);
		}
		for (int i=0; i<m_rightTable.getCellCount(); i++) {
			StatCellComponent info = m_rightTable.getCell(i);
			info.SetInfo (p_data.RightTable[i].Key, p_data.RightTable[i].Value);
		}

		// GRAPHS
		if (m_ratingGraph.GraphPlotter == null) {
			// Plotters are made once per graph and placed at x 1000 and x 2000, apart from each
			// other.
			m_ratingGraph.GraphPlotter = Instantiate(m_graphPlotterPrefab) as GraphPlotter;
			m_ratingGraph.GraphPlotter.transform.position = new Vector3(1000, 0, 0);
		}
		if (m_scoreGraph.GraphPlotter == null) {
			m_scoreGraph.GraphPlotter = Instantiate(m_graphPlotterPrefab) as GraphPlotter;
			m_scoreGraph.GraphPlotter.transform.position = new Vector3(2000, 0, 0);
		}

		// RATING GRAPH

		const float RATING_MAX = 2500;
		// The rating graph gets a fixed maximum of 2500; the score graph is given -1 instead.
		m_ratingGraph.SetData (p_data.RatingHistory, RATING_MAX);
		if (p_data.RatingHistory.Count >= MinMatchesToShowGraphs) {
			// Average works in double and is rounded to a whole number, e.g. ratings 1200, 1350
			// and 1401 average 1317.
			m_avgRating.text = Mathf.RoundToInt((float)p_data.RatingHistory.Average()).ToString();
			foreach (UILabel label in m_lastMatches) {
				label.text = string.Format(NGUILocalization.Localize("career_last_n_matches"), p_data.RatingHistory.Count);
			}
		} else {
			m_avgRating.text = NGUILocalization.Localize("career_na");
			// Below the threshold the last-matches labels are hidden; the other branch only sets
			// their text.
			foreach (UILabel label in m_lastMatches) {
				label.gameObject.SetActive(false);
			}
		}

		// SCORE GRAPH
		m_scoreGraph.SetData (p_data.ScoreHistory, -1);
		if (p_data.ScoreHistory.Count >= MinMatchesToShowGraphs) {
			m_avgScore.text = Mathf.RoundToInt((float)p_data.ScoreHistory.Average()).ToString();
		} else {
			m_avgScore.text = NGUILocalization.Localize("career_na");
		}
	}
}
