// Stand-in for the game server (ElectroServer 5 with the game's plugins): the rules of the game modes in the game
// plugins (tickets, kills, capture points, the match time), their mode info, update and end messages with the
// match's rewards, and the empty game notices.
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>Game mode actions (the client's GameModeAction), under "g" of a GAME_MODE_ACTION message.</summary>
		private const string MODE_ACTION = "g";
		private const byte MODE_INFO = 0;
		private const byte MODE_END = 2;
		private const byte START_CAPTURE = 7;
		private const byte END_CAPTURE = 8;
		private const byte COMPLETE_CAPTURE = 9;
		private const byte MODE_UPDATE = 10;
		private const byte EMPTY_GAME = 11;

		/// <summary>The mode's data (GameModeData) and its team objects (TeamData).</summary>
		private const string MODE_DATA = "gd";
		private const string MFA_DATA = "m";
		private const string SMOKES_DATA = "s";
		private const string FRIENDLY_FIRE = "f";
		private const string MODE_START_TIME = "t";
		private const string POINTS_INFO = "pi";
		private const string TEAM_POINTS = "p";
		private const string TEAM_TICKETS = "t";
		private const string TEAM_START_TICKETS = "s";
		private const string TIME_LEFT = "3";
		private const string END_TIME = "e";
		private const string POINT_NAME = "n";
		private const string POINT_OWNER = "o";
		private const string POINT_CAPTURERS = "c";
		private const string POINT_CAPTURER_SCORES = "p";

		/// <summary>A capture point's state (PointInfo).</summary>
		private const string INFO_POINT_NAME = "pn";
		private const string INFO_POINT_OWNER = "po";
		private const string INFO_MFA_COST = "mc";
		private const string INFO_SMOKES_COST = "sc";
		private const string INFO_MFA_GAUGE = "mi";
		private const string INFO_SMOKES_GAUGE = "si";
		private const string INFO_MFA_PLAYERS = "mp";
		private const string INFO_SMOKES_PLAYERS = "sp";

		/// <summary>The match end: winner, rating, the player's and its hero's statistics, the restart time.</summary>
		private const string WINNER = "w";
		private const string RATING = "pr";
		private const string PLAYER_STATISTICS = "pst";
		private const string HERO_STATISTICS = "pt";
		private const string RESTART_TIME = "rt";
		private const string STATISTICS_COUNTERS = "a";
		private const string STATISTICS_FLAGS = "b";
		private const string STATISTICS_VALUES = "c";
		private const string STATISTICS_HERO = "h";
		private const string STATISTICS_BEST_WEAPON = "w";

		/// <summary>The server's notices (ServerCustomMessage), and their type under "b".</summary>
		private const byte SERVER_CUSTOM_MESSAGE = 30;
		private const string NOTICE_TYPE = "b";
		private const byte EMPTY_GAME_DETECTED = 1;
		private const byte EMPTY_GAME_REVOKED = 3;
		private const byte SERVER_RESTART = 4;
		/// <summary>The seconds of a timed notice (TimedCustomMessage).</summary>
		private const string NOTICE_TIME = "c";

		/// <summary>The empty game settings (type 12) and their keys.</summary>
		private const byte EMPTY_GAME_SETTINGS = 12;
		private const string EMPTY_GAME_ACTIVE = "b";
		private const string EMPTY_GAME_TIMEOUT = "c";
		private const string EMPTY_GAME_MIN_PLAYERS = "d";
		private const string EMPTY_GAME_WAIT = "e";
		private const string EMPTY_GAME_CLOSE = "f";

		/// <summary>The free for all mode, where every other player is an enemy.</summary>
		private const int FREE_FOR_ALL = 4;
		private const int CONQUEST = 1;
		private const int KING_OF_THE_HILL = 2;

		/// <summary>Tickets are counted a hundredfold: a death costs its team one ticket.</summary>
		private const int TICKET = 100;
		private const int CAPTURE_COST = 100;
		private const int CAPTURE_SCORE = 75;
		private const int WIN_CREDITS = 50;
		/// <summary>Experience a point of score gives.</summary>
		private const int EXPERIENCE_PER_POINT = 10;
		#endregion

		/// <summary>A capture point of a capture mode's room, known from the first player who entered it.</summary>
		private class CapturePoint
		{
			public string Name;
			/// <summary>The owner as the client's PointOwner: 0 neutral, 1 SMOKE, 2 MFA.</summary>
			public byte Owner;
			/// <summary>Each team's capture progress, 0 to CAPTURE_COST: [0] MFA, [1] SMOKE.</summary>
			public readonly float[] Gauges = new float[2];
			public readonly List<Session> Players = new List<Session>();
		}

		private partial class Room
		{
			public long StartTime;
			public long EndTime;
			public bool Ended;
			/// <summary>Each team's tickets and kills: [0] MFA, [1] SMOKE.</summary>
			public readonly int[] Tickets = new int[2];
			public int StartTickets;
			public readonly int[] TeamKills = new int[2];
			public readonly Dictionary<string, CapturePoint> Points = new Dictionary<string, CapturePoint>();
			/// <summary>Server time of the last timed rules run and of the last update sent.</summary>
			public long LastRulesTime;
			public long LastUpdateTime;
			/// <summary>Server time since which the room has too few players (0: enough), and whether the players were told.</summary>
			public long EmptySince;
			public bool EmptyNoticeSent;
			public int MostPlayers;
		}

		#region Host API
		/// <summary>Seconds a match lasts; when the time is up the team with more tickets (or the best player) wins.</summary>
		public int MatchSeconds { get; set; } = 600;

		/// <summary>
		/// The score that ends a match: each team starts with that many tickets (a death, or a capture by the other
		/// team, costs tickets; none left loses), and in free for all the first player with that many kills wins.
		/// </summary>
		public int ScoreLimit { get; set; } = 20;

		/// <summary>Seconds a team's players alone on a capture point take to capture it.</summary>
		public float CaptureSeconds { get; set; } = 5f;

		/// <summary>Seconds the end of a match tells the clients they have before the room's next match.</summary>
		public float RestartSeconds { get; set; } = 30f;

		/// <summary>
		/// Ends the match of the room with that id now (the rules' winner: more tickets, or the best player), as its
		/// time running out would. Returns false when no such room runs a match.
		/// </summary>
		public bool EndGame(int p_roomId)
		{
			Room l_room = m_rooms.Find(p_room => p_room.Id == p_roomId);
			if (l_room == null || l_room.Ended)
			{
				return false;
			}
			EndMatch(l_room, Leader(l_room));
			return true;
		}

		/// <summary>Tells the players of every game room that the server restarts in p_seconds (the ServerRestart notice).</summary>
		public void AnnounceRestart(int p_seconds)
		{
			foreach (Room l_room in new List<Room>(m_rooms))
			{
				EsObject l_notice = new EsObject();
				l_notice.setByte(ACTION, SERVER_CUSTOM_MESSAGE);
				l_notice.setByte(NOTICE_TYPE, SERVER_RESTART);
				l_notice.setInteger(NOTICE_TIME, p_seconds);
				SendToRoom(l_room, l_notice);
			}
		}

		/// <summary>Ends the match of the only room running one (see EndGame(int)); false when there is not exactly one.</summary>
		public bool EndGame()
		{
			List<Room> l_running = m_rooms.FindAll(p_room => !p_room.Ended);
			return l_running.Count == 1 && EndGame(l_running[0].Id);
		}
		#endregion

		private static bool EveryoneIsAnEnemy(Room p_room)
		{
			return p_room.Mode == FREE_FOR_ALL;
		}

		private static bool IsCaptureMode(Room p_room)
		{
			return p_room.Mode == CONQUEST || p_room.Mode == KING_OF_THE_HILL;
		}

		private static int TeamIndex(bool p_team)
		{
			return p_team ? 0 : 1;
		}

		/// <summary>A new room's match: its clock starts, each team gets its tickets.</summary>
		private void StartMatch(Room p_room)
		{
			p_room.StartTime = ServerTime;
			p_room.EndTime = p_room.StartTime + MatchSeconds * 1000L;
			p_room.LastRulesTime = p_room.StartTime;
			p_room.StartTickets = ScoreLimit * TICKET;
			p_room.Tickets[0] = p_room.StartTickets;
			p_room.Tickets[1] = p_room.StartTickets;
		}

		#region Mode requests
		/// <summary>
		/// The mode's requests: its info (the client's mode start: the player enters the match) is answered with the
		/// mode data, the time left and the end time, and the room gets the mode's update; capture modes take players
		/// entering and leaving their capture points.
		/// </summary>
		private void GameModeRequest(Session p_session, EsObject p_data)
		{
			Room l_room = p_session.Room;
			switch (p_data.getByte(MODE_ACTION, 255))
			{
				case MODE_INFO:
					EsObject l_info = ModeMessage(l_room, MODE_INFO);
					l_info.setLong(END_TIME, l_room.EndTime);
					Send(p_session, l_room.PluginName, l_info);
					SendModeUpdate(l_room);
					break;
				case START_CAPTURE:
					if (!IsCaptureMode(l_room) || l_room.Ended || !p_session.Spawned)
					{
						return;
					}
					string l_name = p_data.getString(POINT_NAME, string.Empty);
					CapturePoint l_point;
					if (!l_room.Points.TryGetValue(l_name, out l_point))
					{
						l_point = new CapturePoint { Name = l_name };
						l_room.Points[l_name] = l_point;
					}
					if (!l_point.Players.Contains(p_session))
					{
						l_point.Players.Add(p_session);
					}
					break;
				case END_CAPTURE:
					LeavePoints(l_room, p_session);
					break;
			}
		}

		private static void LeavePoints(Room p_room, Session p_session)
		{
			foreach (CapturePoint l_point in p_room.Points.Values)
			{
				l_point.Players.Remove(p_session);
			}
		}

		/// <summary>A game mode message: the action, the mode data and the seconds left.</summary>
		private EsObject ModeMessage(Room p_room, byte p_action)
		{
			EsObject l_message = new EsObject();
			l_message.setByte(ACTION, GAME_MODE_ACTION);
			l_message.setByte(MODE_ACTION, p_action);
			l_message.setEsObject(MODE_DATA, ModeData(p_room));
			l_message.setInteger(TIME_LEFT, (int)System.Math.Max(0L, (p_room.EndTime - ServerTime) / 1000L));
			return l_message;
		}

		/// <summary>The mode's data as GameModeData reads it: both teams, friendly fire, the start time, the points.</summary>
		private static EsObject ModeData(Room p_room)
		{
			EsObject l_data = new EsObject();
			l_data.setEsObject(MFA_DATA, TeamData(p_room, 0));
			l_data.setEsObject(SMOKES_DATA, TeamData(p_room, 1));
			l_data.setBoolean(FRIENDLY_FIRE, false);
			l_data.setLong(MODE_START_TIME, p_room.StartTime);
			List<EsObject> l_points = new List<EsObject>();
			foreach (CapturePoint l_point in p_room.Points.Values)
			{
				EsObject l_info = new EsObject();
				l_info.setString(INFO_POINT_NAME, l_point.Name);
				l_info.setByte(INFO_POINT_OWNER, l_point.Owner);
				l_info.setInteger(INFO_MFA_COST, CAPTURE_COST);
				l_info.setInteger(INFO_SMOKES_COST, CAPTURE_COST);
				l_info.setInteger(INFO_MFA_GAUGE, (int)l_point.Gauges[0]);
				l_info.setInteger(INFO_SMOKES_GAUGE, (int)l_point.Gauges[1]);
				l_info.setInteger(INFO_MFA_PLAYERS, l_point.Players.FindAll(p_player => p_player.Team).Count);
				l_info.setInteger(INFO_SMOKES_PLAYERS, l_point.Players.FindAll(p_player => !p_player.Team).Count);
				l_points.Add(l_info);
			}
			l_data.setEsObjectArray(POINTS_INFO, l_points.ToArray());
			return l_data;
		}

		private static EsObject TeamData(Room p_room, int p_team)
		{
			EsObject l_team = new EsObject();
			l_team.setInteger(TEAM_POINTS, p_room.TeamKills[p_team]);
			l_team.setInteger(TEAM_TICKETS, p_room.Tickets[p_team]);
			l_team.setInteger(TEAM_START_TICKETS, p_room.StartTickets);
			return l_team;
		}

		private void SendModeUpdate(Room p_room)
		{
			p_room.LastUpdateTime = ServerTime;
			SendToRoom(p_room, ModeMessage(p_room, MODE_UPDATE));
		}
		#endregion

		#region Rules
		/// <summary>
		/// A death counted by the mode: a kill for the killer's team, a ticket off the victim's team (team modes);
		/// the match ends when a team has no tickets left or, in free for all, when the killer reached the score
		/// limit. Every player gets the mode's update.
		/// </summary>
		private void PlayerDied(Room p_room, Session p_victim, Session p_killer)
		{
			LeavePoints(p_room, p_victim);
			if (p_killer != null)
			{
				p_room.TeamKills[TeamIndex(p_killer.Team)]++;
			}
			if (!EveryoneIsAnEnemy(p_room))
			{
				int l_victimTeam = TeamIndex(p_victim.Team);
				p_room.Tickets[l_victimTeam] = System.Math.Max(0, p_room.Tickets[l_victimTeam] - TICKET);
			}
			SendModeUpdate(p_room);

			if (EveryoneIsAnEnemy(p_room) && p_killer != null && p_killer.Kills >= ScoreLimit)
			{
				EndMatch(p_room, p_killer.Team);
			}
			else if (!EveryoneIsAnEnemy(p_room) && (p_room.Tickets[0] == 0 || p_room.Tickets[1] == 0))
			{
				EndMatch(p_room, p_room.Tickets[0] > 0);
			}
		}

		/// <summary>
		/// The winning team by the rules so far: more tickets (MFA on a draw); in free for all the team of the
		/// player with the most kills.
		/// </summary>
		private static bool Leader(Room p_room)
		{
			if (!EveryoneIsAnEnemy(p_room))
			{
				return p_room.Tickets[0] >= p_room.Tickets[1];
			}
			Session l_best = null;
			foreach (Session l_member in p_room.Members)
			{
				if (l_best == null || l_member.Kills > l_best.Kills)
				{
					l_best = l_member;
				}
			}
			return l_best == null || l_best.Team;
		}

		/// <summary>
		/// The rooms' timed rules, run after every request and on every client's dispatch, on the server's clock:
		/// captures progress, the match ends when its time is up, an update goes out every second, and empty games are
		/// noticed.
		/// </summary>
		private void UpdateRooms()
		{
			long l_now = ServerTime;
			foreach (Room l_room in new List<Room>(m_rooms))
			{
				if (l_room.Ended || !m_rooms.Contains(l_room))
				{
					continue;
				}
				float l_seconds = (l_now - l_room.LastRulesTime) / 1000f;
				l_room.LastRulesTime = l_now;
				if (IsCaptureMode(l_room))
				{
					Capture(l_room, l_seconds);
				}
				if (l_room.Ended)
				{
					continue;
				}
				if (l_now >= l_room.EndTime)
				{
					EndMatch(l_room, Leader(l_room));
					continue;
				}
				CheckEmptyGame(l_room, l_now);
				CheckVoteKick(l_room, l_now);
				if (!l_room.Ended && m_rooms.Contains(l_room) && l_now - l_room.LastUpdateTime >= 1000L)
				{
					SendModeUpdate(l_room);
				}
			}
		}

		/// <summary>
		/// Each point with the spawned players of one team only (not its owner) fills that team's gauge, at
		/// CAPTURE_COST in CaptureSeconds, and empties the other's; a full gauge captures the point: its players
		/// score, every player is told, and the other team loses a ticket for each point the capturers now own.
		/// </summary>
		private void Capture(Room p_room, float p_seconds)
		{
			float l_step = CAPTURE_COST * p_seconds / System.Math.Max(0.001f, CaptureSeconds);
			foreach (CapturePoint l_point in p_room.Points.Values)
			{
				l_point.Players.RemoveAll(p_player => p_player.Room != p_room || !p_player.Spawned);
				bool l_mfa = l_point.Players.Exists(p_player => p_player.Team);
				bool l_smokes = l_point.Players.Exists(p_player => !p_player.Team);
				if (l_mfa == l_smokes)
				{
					continue;
				}
				int l_team = TeamIndex(l_mfa);
				byte l_owner = (byte)(l_mfa ? 2 : 1);
				if (l_point.Owner == l_owner)
				{
					continue;
				}
				l_point.Gauges[1 - l_team] = System.Math.Max(0f, l_point.Gauges[1 - l_team] - l_step);
				l_point.Gauges[l_team] += l_step;
				if (l_point.Gauges[l_team] < CAPTURE_COST)
				{
					continue;
				}

				l_point.Owner = l_owner;
				l_point.Gauges[0] = 0f;
				l_point.Gauges[1] = 0f;
				List<int> l_capturers = new List<int>();
				List<int> l_scores = new List<int>();
				foreach (Session l_player in l_point.Players)
				{
					l_player.Score += CAPTURE_SCORE;
					Count(l_player, STAT_CAPTURES);
					l_capturers.Add(l_player.GameClientId);
					l_scores.Add(CAPTURE_SCORE);
				}
				EsObject l_capture = new EsObject();
				l_capture.setByte(ACTION, GAME_MODE_ACTION);
				l_capture.setByte(MODE_ACTION, COMPLETE_CAPTURE);
				l_capture.setString(POINT_NAME, l_point.Name);
				l_capture.setBoolean(POINT_OWNER, l_mfa);
				l_capture.setIntegerArray(POINT_CAPTURERS, l_capturers.ToArray());
				l_capture.setIntegerArray(POINT_CAPTURER_SCORES, l_scores.ToArray());
				SendToRoom(p_room, l_capture);

				int l_owned = 0;
				foreach (CapturePoint l_other in p_room.Points.Values)
				{
					l_owned += l_other.Owner == l_owner ? 1 : 0;
				}
				p_room.Tickets[1 - l_team] = System.Math.Max(0, p_room.Tickets[1 - l_team] - l_owned * TICKET);
				SendModeUpdate(p_room);
				if (p_room.Tickets[1 - l_team] == 0)
				{
					EndMatch(p_room, l_mfa);
					return;
				}
			}
		}

		/// <summary>
		/// The match ends: every player gets the end with the winner, its statistics and rewards (credits and
		/// experience, on its record: RewardMatch), and the time to the next match; the room takes no more players.
		/// </summary>
		private void EndMatch(Room p_room, bool p_winner)
		{
			p_room.Ended = true;
			int l_bestScore = 0;
			p_room.Members.ForEach(p_member => l_bestScore = System.Math.Max(l_bestScore, p_member.Score));
			foreach (Session l_member in p_room.Members)
			{
				if (l_member.Spawned)
				{
					l_member.LongestLife = System.Math.Max(l_member.LongestLife, ServerTime - l_member.SpawnTime);
				}
				bool l_won = EveryoneIsAnEnemy(p_room) ? l_member.Score == l_bestScore && l_bestScore > 0 : l_member.Team == p_winner;
				int l_experience = l_member.Score * EXPERIENCE_PER_POINT;
				int l_credits = l_member.Score + (l_won ? WIN_CREDITS : 0);
				int l_rating = RewardMatch(l_member, l_credits, l_experience, l_won);

				EsObject l_statistics = Statistics(l_member, l_won && EveryoneIsAnEnemy(p_room), l_member.Score == l_bestScore && l_bestScore > 0, l_experience, l_credits, l_rating);
				EsObject l_end = ModeMessage(p_room, MODE_END);
				l_end.setBoolean(WINNER, p_winner);
				l_end.setInteger(RATING, l_rating);
				l_end.setEsObject(PLAYER_STATISTICS, l_statistics);
				List<EsObject> l_heroes = new List<EsObject>();
				if (l_member.HeroItemId != null)
				{
					EsObject l_hero = Statistics(l_member, false, false, l_experience, l_credits, l_rating);
					l_hero.setString(STATISTICS_HERO, l_member.HeroItemId);
					l_hero.setString(STATISTICS_BEST_WEAPON, l_member.Loadout.getString("e"));
					l_heroes.Add(l_hero);
				}
				l_end.setEsObjectArray(HERO_STATISTICS, l_heroes.ToArray());
				l_end.setFloat(RESTART_TIME, RestartSeconds);
				Send(l_member, p_room.PluginName, l_end);
				l_member.Spawned = false;
			}
		}

		/// <summary>A player's statistics as PlayerStatistics reads them: the counters, the flags and the values.</summary>
		private static EsObject Statistics(Session p_session, bool p_deathMatchWinner, bool p_ace, int p_experience, int p_credits, int p_rating)
		{
			EsObject l_statistics = new EsObject();
			l_statistics.setByteArray(STATISTICS_COUNTERS, (byte[])p_session.Counters.Clone());
			l_statistics.setBooleanArray(STATISTICS_FLAGS, new bool[] { p_ace, p_deathMatchWinner, true, false });
			l_statistics.setIntegerArray(STATISTICS_VALUES, new int[] { p_experience, p_session.Score, p_credits, p_rating, 0, 0, 0, 0, p_credits, (int)(p_session.LongestLife / 1000L) });
			return l_statistics;
		}
		#endregion

		#region Players coming and going
		/// <summary>The players of the room changed: the empty game notice is taken back when there are enough again.</summary>
		private void PlayersChanged(Room p_room)
		{
			p_room.MostPlayers = System.Math.Max(p_room.MostPlayers, p_room.Members.Count);
			EsObject l_settings = Settings.Find(p_setting => p_setting.getByte(SETTING_TYPE) == EMPTY_GAME_SETTINGS);
			if (l_settings == null || p_room.Members.Count < l_settings.getByte(EMPTY_GAME_MIN_PLAYERS))
			{
				return;
			}
			p_room.EmptySince = 0;
			if (p_room.EmptyNoticeSent)
			{
				p_room.EmptyNoticeSent = false;
				SendNotice(p_room, EMPTY_GAME_REVOKED);
			}
		}

		/// <summary>A player left the room: out of the capture points and the vote kick; an assister no more.</summary>
		private void LeftMatch(Room p_room, Session p_session)
		{
			LeavePoints(p_room, p_session);
			p_room.Members.ForEach(p_member => p_member.Damagers.Remove(p_session));
			VoteKickLeft(p_room, p_session);
		}

		/// <summary>
		/// The empty game settings (type 12), when active: once the match ran their wait, a room with fewer players
		/// than their minimum is told so (EmptyGameDetected); still too few after their timeout, the mode's empty
		/// game message goes out and, when the settings say so, the match ends.
		/// </summary>
		private void CheckEmptyGame(Room p_room, long p_now)
		{
			EsObject l_settings = Settings.Find(p_setting => p_setting.getByte(SETTING_TYPE) == EMPTY_GAME_SETTINGS);
			if (l_settings == null || !l_settings.getBoolean(EMPTY_GAME_ACTIVE) || p_now - p_room.StartTime < l_settings.getInteger(EMPTY_GAME_WAIT) * 1000L
				|| p_room.Members.Count >= l_settings.getByte(EMPTY_GAME_MIN_PLAYERS))
			{
				return;
			}
			if (p_room.EmptySince == 0)
			{
				p_room.EmptySince = p_now;
				p_room.EmptyNoticeSent = true;
				SendNotice(p_room, EMPTY_GAME_DETECTED);
				return;
			}
			if (p_now - p_room.EmptySince < l_settings.getInteger(EMPTY_GAME_TIMEOUT) * 1000L)
			{
				return;
			}
			EsObject l_empty = new EsObject();
			l_empty.setByte(ACTION, GAME_MODE_ACTION);
			l_empty.setByte(MODE_ACTION, EMPTY_GAME);
			SendToRoom(p_room, l_empty);
			p_room.EmptySince = p_now;
			if (l_settings.getBoolean(EMPTY_GAME_CLOSE))
			{
				EndMatch(p_room, Leader(p_room));
			}
		}

		private void SendNotice(Room p_room, byte p_type)
		{
			EsObject l_notice = new EsObject();
			l_notice.setByte(ACTION, SERVER_CUSTOM_MESSAGE);
			l_notice.setByte(NOTICE_TYPE, p_type);
			SendToRoom(p_room, l_notice);
		}
		#endregion
	}
}
