/*
 * Aggregates a player's profile: rating and its history, ids, nickname, level, XP, region, a
 * mapping time and a score history, plus separate objects for statistics, wallet, boosts, league,
 * preferences, flagging, unlockables, subscription and vote kicks. Every property is a plain
 * get/set over a field, with no checks. There is no constructor, so all sub-objects and lists
 * start null until they are assigned.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.consumable;

namespace com.branevia.ballistic.model.user
{
	public class User
	{
		/// <summary>
		/// Stored as an int while RatingHistory holds doubles; nothing here keeps the two in step.
		/// </summary>
		private int 					m_rating;
		private List<double>			m_ratingHistory;
		private bool					m_betaPlayer;
		private string 					m_rumPlayerId;
		private string 					m_gamePlayerId;
		private string 					m_nickname;
		private int 					m_xp;
		private string 					m_preferredRegion;
		private long 					m_lastMappingTime;

		private UserStatistics			m_userStatistics;
		private UserWallet				m_userWallet;
		private UserBoostInformation	m_userBoostInformation;
		private UserLeagueInformation	m_userLeagueInformation;
		private UserPreferences			m_userPreferences;
		private UserFlagging			m_userFlagging;
		private UserUnlockableInformation m_userUnlockableInfo;
		private UserSubscriptionInformation m_userSubscriptionInformation;
		private UserVoteKickInformation m_userVoteKickInformation;

		/// <summary>
		/// Public field, null until assigned, unlike the other values, which sit behind properties.
		/// </summary>
		public List<int> ScoreHistory;

		#region getters & setters
		public int Rating
		{
			get
			{
				return m_rating;
			}
			set
			{
				m_rating = value;
			}
		}

		/// <summary>
		/// Returns the live list, so callers can append to it without going through the setter.
		/// </summary>
		public List<double> RatingHistory
		{
			get
			{
				return m_ratingHistory;
			}
			set
			{
				m_ratingHistory = value;
			}
		}

		public bool BetaPlayer
		{
			get
			{
				return m_betaPlayer;
			}
			set
			{
				m_betaPlayer = value;
			}
		}

		public string GamePlayerId
		{
			get
			{
				return m_gamePlayerId;
			}
			set
			{
				m_gamePlayerId = value;
			}
		}

		public string Nickname
		{
			get
			{
				return m_nickname;
			}
			set
			{
				m_nickname = value;
			}
		}
		/// <summary>
		/// Level and XP are separate fields; setting XP does not change Level.
		/// </summary>
		private int m_Level;
		public int Level
		{
			get
			{
				return m_Level;
			}
			set
			{
				m_Level = value;
			}
		}

		public int XP
		{
			get
			{
				return m_xp;
			}
			set
			{
				m_xp = value;
			}
		}

		public string PreferredRegion
		{
			get
			{
				return m_preferredRegion;
			}
			set
			{
				m_preferredRegion = value;
			}
		}

		public long LastMappingTime
		{
			get
			{
				return m_lastMappingTime;
			}
			set
			{
				m_lastMappingTime = value;
			}
		}

		/// <summary>
		/// Each sub-object is shared by reference: editing the returned instance edits this user's
		/// data.
		/// </summary>
		public UserStatistics Statistics
		{
			get{return m_userStatistics;}
			set{m_userStatistics = value;}
		}

		public UserWallet Wallet
		{
			get{return m_userWallet;}
			set{m_userWallet = value;}
		}

		public UserBoostInformation BoostInformation
		{
			get{return m_userBoostInformation;}
			set{m_userBoostInformation = value;}
		}

		public UserLeagueInformation LeagueInformation
		{
			get{return m_userLeagueInformation;}
			set{m_userLeagueInformation = value;}
		}

		public UserPreferences Preferences
		{
			get{return m_userPreferences;}
			set{m_userPreferences = value;}
		}

		public UserFlagging Flagging
		{
			get{return m_userFlagging;}
			set{m_userFlagging = value;}
		}

		public UserUnlockableInformation UnlockableInformation
		{
			get { return m_userUnlockableInfo; }
			set { m_userUnlockableInfo = value; } 
		}

		public UserSubscriptionInformation SubscriptionInformation
		{
			get{ return m_userSubscriptionInformation; }
			set{ m_userSubscriptionInformation = value; }
		}

		public UserVoteKickInformation VoteKick
		{
			get{ return m_userVoteKickInformation; }
			set{ m_userVoteKickInformation = value; }
		}
		#endregion
	}
}
