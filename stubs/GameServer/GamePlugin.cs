// Stand-in for the game server (ElectroServer 5 with the game's plugins): the game plugin of a game room (T, F, A, C,
// P: one plugin, the mode's rules in GameModes.cs): client list, ready and game start, spawns, hits and deaths, state,
// weapon and grenade relays, resupply, team changes and the ping.
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>Game plugin actions (the client's NetworkGameAction), under "a".</summary>
		private const byte CHANGE_WEAPON = 0;
		private const byte DIE = 1;
		private const byte GAME_START = 4;
		private const byte HIT = 6;
		private const byte JOIN_TEAM = 7;
		private const byte LAUNCH_GRENADE = 8;
		private const byte SPAWN = 10;
		private const byte UPDATE_STATE = 11;
		private const byte GAME_MODE_ACTION = 21;
		private const byte USER_READY = 22;
		private const byte UPDATE_PING = 23;
		private const byte RESUPPLY = 26;
		private const byte READY_TO_SPAWN = 28;
		private const byte VOTE_KICK = 31;

		/// <summary>The sender of an event, by game client id (every event the plugin sends about a player).</summary>
		private const string SENDER = "i";
		private const string START_TIME = "st";
		private const string SPAWN_INVINCIBLE = "it";
		private const string READY = "r";
		private const string READY_TO_SPAWN_FLAG = "rts";
		private const string NEXT_WAVE_DELAY = "nwst";
		private const string LOADOUT = "l";
		private const string SPAWN_POINTS = "s";
		private const string SPAWN_POINT = "is";
		private const string WEAPON = "w";
		private const string WEAPON_SKIN = "ws";
		private const string WEAPON_LEVEL = "wl";
		private const string HEALTH = "h";
		private const string ARMOR = "s";
		private const string VICTIM = "uh";
		private const string DAMAGE = "d";
		private const string HEADSHOT = "h";
		private const string SHOOTER_POSITION = "s";
		private const string VICTIM_POSITION = "v";
		private const string WEAPON_CLASS = "w";
		private const string WEAPON_MODEL = "m";
		private const string REMAINING_LIFE = "l";
		private const string REMAINING_ARMOR = "ra";
		private const string DELTA_LIFE = "dl";
		private const string DELTA_ARMOR = "da";
		private const string TEAM = "t";
		private const string SUCCESS = "s";
		private const string BALANCE = "b";
		private const string STATION = "l";
		private const string STATION_COOLDOWN = "c";
		private const string STATION_ACTIVATE = "e";
		private const string NEW_LIFE = "f";
		private const string NEW_ARMOR = "r";
		private const string RESUPPLY_ACTIONS = "v";

		/// <summary>Resupply actions (bits): life, ammunition, armor.</summary>
		private const int RESUPPLY_ALL = 0x01 | 0x02 | 0x04;

		/// <summary>The first weapon category of the hits a player makes on itself (suicide, fall, out of bounds...).</summary>
		private const int SELF_INFLICTED = 200;
		#endregion

		/// <summary>A player's match in its room: spawn, life, weapon, score and what its end screens count.</summary>
		private partial class Session
		{
			public bool Spawned;
			/// <summary>Server time (ms) of the last spawn.</summary>
			public long SpawnTime;
			public string SpawnPoint;
			/// <summary>Life and armor, 1 being 100 life points, and what a spawn gives.</summary>
			public float Life;
			public float Armor;
			public float MaxLife = 1f;
			public float MaxArmor;
			/// <summary>The loadout of the last spawn, in the shape the client's GameLoadout reads; its hero's player item id.</summary>
			public EsObject Loadout;
			public string HeroItemId;
			public string Weapon = string.Empty;
			public string WeaponSkin = string.Empty;
			public float WeaponLevel;
			public int Kills;
			public int Deaths;
			public int Score;
			public int Streak;
			public int MultiKill;
			public long LastKillTime;
			/// <summary>Damage (life points) each player did to this one since its spawn: the assisters of its death.</summary>
			public readonly Dictionary<Session, float> Damagers = new Dictionary<Session, float>();
			/// <summary>Server time (ms) until which each resupply station is cooling down for this player.</summary>
			public readonly Dictionary<string, long> StationCooldowns = new Dictionary<string, long>();
			/// <summary>The counters of the end screen's player statistics (the byte slots PlayerStatistics reads).</summary>
			public readonly byte[] Counters = new byte[29];
			public long LongestLife;
			/// <summary>Server time (ms) of the spawn wave the player waits for (0: none).</summary>
			public long SpawnWave;
		}

		#region Host API
		/// <summary>
		/// Milliseconds after a spawn in which hits do nothing (sent in the game start as the spawn protection): the 3 s the
		/// client protects a new soldier for.
		/// </summary>
		public int SpawnInvincibleTime { get; set; } = 3000;

		/// <summary>Milliseconds a resupply station waits, for that player, after a resupply.</summary>
		public int ResupplyCooldown { get; set; } = 30000;

		/// <summary>
		/// Seconds between spawn waves, counted from the match's start (0: a ready player spawns at once). A player ready
		/// before its wave is told the seconds it waits, and spawns when it asks again from the wave on.
		/// </summary>
		public int SpawnWaveSeconds { get; set; }
		#endregion

		/// <summary>
		/// The game plugin's requests: the client's initialisation and client list requests get the room's client
		/// list; a client getting ready gets the list again (itself ready in it, which its game start needs) and the
		/// game start with the match's start time and the spawn protection; the rest goes to the match.
		/// </summary>
		private void GamePluginRequest(Session p_session, EsObject p_data)
		{
			switch (p_data.getByte(ACTION))
			{
				case INITIALIZE_GAME_CLIENT:
					p_session.Ping = p_data.getFloat(CLIENT_PING, 0f);
					SendClientList(p_session);
					break;
				case GET_GAME_USER_LIST:
					SendClientList(p_session);
					break;
				case USER_READY:
					bool l_wasReady = p_session.Ready;
					p_session.Ready = p_data.getBoolean(READY, false);
					if (p_session.Ready && !l_wasReady)
					{
						SendClientList(p_session);
						EsObject l_start = new EsObject();
						l_start.setByte(ACTION, GAME_START);
						l_start.setLong(START_TIME, p_session.Room.StartTime);
						l_start.setInteger(SPAWN_INVINCIBLE, SpawnInvincibleTime);
						Send(p_session, p_session.Room.PluginName, l_start);
					}
					break;
				case UPDATE_PING:
					p_session.Ping = p_data.getFloat(CLIENT_PING, p_session.Ping);
					break;
				case GAME_MODE_ACTION:
					GameModeRequest(p_session, p_data);
					break;
				case READY_TO_SPAWN:
					ReadyToSpawn(p_session, p_data);
					break;
				case HIT:
					Hit(p_session, p_data);
					break;
				case UPDATE_STATE:
					SendToOthers(p_session, p_data);
					break;
				case CHANGE_WEAPON:
					p_session.Weapon = p_data.getString(WEAPON, string.Empty);
					p_session.WeaponSkin = p_data.getString(WEAPON_SKIN, string.Empty);
					p_session.WeaponLevel = p_data.getFloat(WEAPON_LEVEL, 0f);
					p_data.setInteger(SENDER, p_session.GameClientId);
					SendToOthers(p_session, p_data);
					break;
				case LAUNCH_GRENADE:
					p_data.setInteger(SENDER, p_session.GameClientId);
					SendToOthers(p_session, p_data);
					break;
				case JOIN_TEAM:
					JoinTeam(p_session, p_data.getBoolean(TEAM));
					break;
				case RESUPPLY:
					Resupply(p_session, p_data.getString(STATION, string.Empty), p_data.getBoolean(STATION_ACTIVATE, false));
					break;
				case VOTE_KICK:
					Vote(p_session, p_data);
					break;
			}
		}

		/// <summary>The player starts its match in the room: nothing counted yet, not spawned, no loadout.</summary>
		private static void ResetMatchPlayer(Session p_session)
		{
			p_session.Spawned = false;
			p_session.Loadout = null;
			p_session.HeroItemId = null;
			p_session.Weapon = string.Empty;
			p_session.WeaponSkin = string.Empty;
			p_session.WeaponLevel = 0f;
			p_session.MaxLife = 1f;
			p_session.Kills = 0;
			p_session.Deaths = 0;
			p_session.Score = 0;
			p_session.Streak = 0;
			p_session.MultiKill = 0;
			p_session.LongestLife = 0;
			p_session.SpawnWave = 0;
			p_session.Damagers.Clear();
			p_session.StationCooldowns.Clear();
			System.Array.Clear(p_session.Counters, 0, p_session.Counters.Length);
		}

		#region Spawn
		/// <summary>
		/// A player ready to spawn, with its loadout (a loadout item of its inventory) and its spawn points (the
		/// safest first), spawns at the first point, at once or, with spawn waves, at its wave (till then it is told
		/// the seconds it waits): every player of the room gets the spawn with the loadout, the weapon drawn and the
		/// life and armor of the loadout's hero at its level. A player leaving the spawn screen is told it is no
		/// longer waiting. A spawn is refused (nothing sent) after the match, while spawned, or for a loadout the
		/// player does not have.
		/// </summary>
		private void ReadyToSpawn(Session p_session, EsObject p_data)
		{
			Room l_room = p_session.Room;
			if (!p_data.getBoolean(READY_TO_SPAWN_FLAG, false))
			{
				p_session.SpawnWave = 0;
				SendSpawnWait(p_session, false, 0L);
				return;
			}
			if (l_room.Ended || p_session.Spawned)
			{
				return;
			}
			LoadoutItems l_items = FindLoadout(p_session, p_data.getString(LOADOUT, string.Empty));
			if (l_items == null)
			{
				return;
			}
			if (!WaveCame(p_session, l_room))
			{
				SendSpawnWait(p_session, true, (p_session.SpawnWave - ServerTime + 999L) / 1000L);
				return;
			}

			string[] l_points = p_data.getStringArray(SPAWN_POINTS, new string[0]);
			p_session.Spawned = true;
			p_session.SpawnTime = ServerTime;
			p_session.SpawnPoint = l_points.Length > 0 ? l_points[0] : "default";
			p_session.Loadout = l_items.Loadout;
			p_session.HeroItemId = l_items.HeroItemId;
			p_session.MaxLife = l_items.Health / 100f;
			p_session.MaxArmor = l_items.Armor / 100f;
			p_session.Life = p_session.MaxLife;
			p_session.Armor = p_session.MaxArmor;
			p_session.Weapon = l_items.WeaponModel;
			p_session.WeaponSkin = l_items.WeaponSkin;
			p_session.WeaponLevel = l_items.WeaponLevel;
			p_session.Damagers.Clear();

			EsObject l_spawn = new EsObject();
			l_spawn.setByte(ACTION, SPAWN);
			l_spawn.setInteger(SENDER, p_session.GameClientId);
			l_spawn.setString(WEAPON, p_session.Weapon);
			l_spawn.setString(WEAPON_SKIN, p_session.WeaponSkin);
			l_spawn.setFloat(WEAPON_LEVEL, p_session.WeaponLevel);
			l_spawn.setEsObject(LOADOUT, p_session.Loadout);
			l_spawn.setFloat(HEALTH, p_session.MaxLife);
			l_spawn.setFloat(ARMOR, p_session.MaxArmor);
			l_spawn.setString(SPAWN_POINT, p_session.SpawnPoint);
			SendToRoom(l_room, l_spawn);
		}

		/// <summary>
		/// Whether the player's spawn wave came; with waves, its first ready request sets the next wave it waits for,
		/// and its spawn clears it.
		/// </summary>
		private bool WaveCame(Session p_session, Room p_room)
		{
			if (SpawnWaveSeconds <= 0)
			{
				return true;
			}
			long l_now = ServerTime;
			long l_period = SpawnWaveSeconds * 1000L;
			if (p_session.SpawnWave == 0)
			{
				p_session.SpawnWave = p_room.StartTime + ((l_now - p_room.StartTime) / l_period + 1) * l_period;
			}
			if (l_now < p_session.SpawnWave)
			{
				return false;
			}
			p_session.SpawnWave = 0;
			return true;
		}

		/// <summary>Tells the player it is waiting to spawn (or no longer), with the seconds to its wave.</summary>
		private void SendSpawnWait(Session p_session, bool p_ready, long p_seconds)
		{
			EsObject l_wait = new EsObject();
			l_wait.setByte(ACTION, READY_TO_SPAWN);
			l_wait.setInteger(SENDER, p_session.GameClientId);
			l_wait.setBoolean(READY_TO_SPAWN_FLAG, p_ready);
			l_wait.setLong(NEXT_WAVE_DELAY, p_seconds);
			l_wait.setString(SPAWN_POINT, string.Empty);
			Send(p_session, p_session.Room.PluginName, l_wait);
		}
		#endregion

		#region Hits and deaths
		/// <summary>
		/// A hit the shooter's client made, with the damage it computed (life points): the victim must be in the
		/// room, spawned and past its spawn protection, and (unless the mode has every player an enemy, or it is a
		/// hit on oneself) on the other team. Armor takes the damage first, then life. Every player of the room
		/// gets the hit with the victim's remaining life and armor; at no life the victim dies.
		/// </summary>
		private void Hit(Session p_shooter, EsObject p_data)
		{
			Room l_room = p_shooter.Room;
			Session l_victim = l_room.Members.Find(p_member => p_member.GameClientId == p_data.getInteger(VICTIM));
			if (l_room.Ended || l_victim == null || !l_victim.Spawned || ServerTime - l_victim.SpawnTime < SpawnInvincibleTime)
			{
				return;
			}
			if (l_victim != p_shooter && l_victim.Team == p_shooter.Team && !EveryoneIsAnEnemy(l_room))
			{
				return;
			}

			float l_damage = p_data.getFloat(DAMAGE, 0f) / 100f;
			float l_toArmor = System.Math.Min(l_victim.Armor, l_damage);
			float l_toLife = System.Math.Min(l_victim.Life, l_damage - l_toArmor);
			l_victim.Armor -= l_toArmor;
			l_victim.Life -= l_toLife;
			if (l_victim != p_shooter)
			{
				float l_done;
				l_victim.Damagers.TryGetValue(p_shooter, out l_done);
				l_victim.Damagers[p_shooter] = l_done + (l_toArmor + l_toLife) * 100f;
			}

			EsObject l_hit = p_data;
			l_hit.setInteger(SENDER, p_shooter.GameClientId);
			l_hit.setFloat(REMAINING_LIFE, l_victim.Life);
			l_hit.setFloat(REMAINING_ARMOR, l_victim.Armor);
			l_hit.setFloat(DELTA_LIFE, l_toLife);
			l_hit.setFloat(DELTA_ARMOR, l_toArmor);
			SendToRoom(l_room, l_hit);

			if (l_victim.Life <= 0f)
			{
				Die(l_victim, p_shooter, p_data);
			}
		}

		/// <summary>
		/// The victim dies: unspawned, a death counted; a kill (not a death by one's own hand) counts for the killer
		/// with its streak, multi kill (kills 4 s apart at most) and score (a kill and its bonuses: headshot, marksman
		/// headshot from MARKSMAN_DISTANCE, backstab, multi kill, streak), and the players who damaged the victim since
		/// its spawn assist (critical from CRITICAL_ASSIST_DAMAGE). Every player gets the death in the shape the client's DieEvent reads; then the
		/// mode counts it.
		/// </summary>
		private void Die(Session p_victim, Session p_shooter, EsObject p_hit)
		{
			Room l_room = p_victim.Room;
			long l_now = ServerTime;
			bool l_selfInflicted = p_victim == p_shooter || p_hit.getByte(WEAPON_CLASS, 0) >= SELF_INFLICTED;
			bool l_backstab = (p_hit.getInteger("he", 0) & BACKSTAB_EFFECT) != 0;
			Session l_killer = l_selfInflicted ? p_victim : p_shooter;
			p_victim.Spawned = false;
			p_victim.Deaths++;
			p_victim.Streak = 0;
			p_victim.LongestLife = System.Math.Max(p_victim.LongestLife, l_now - p_victim.SpawnTime);
			Count(p_victim, STAT_DEATHS);

			HeadshotKind l_headshot = HeadshotKind.None;
			List<int> l_assisters = new List<int>();
			List<int> l_assistScores = new List<int>();
			if (!l_selfInflicted)
			{
				bool l_friend = l_killer.Team == p_victim.Team && !EveryoneIsAnEnemy(l_room);
				l_killer.Kills++;
				l_killer.Streak++;
				l_killer.MultiKill = (l_now - l_killer.LastKillTime <= 4000) ? l_killer.MultiKill + 1 : 1;
				l_killer.LastKillTime = l_now;
				l_killer.Score += KILL_SCORE;
				Count(l_killer, l_friend ? STAT_FRIEND_KILLS : STAT_KILLS);
				if (p_hit.getBoolean(HEADSHOT, false))
				{
					float[] l_from = p_hit.getFloatArray(SHOOTER_POSITION, new float[3]);
					float[] l_to = p_hit.getFloatArray(VICTIM_POSITION, new float[3]);
					l_headshot = Distance(l_from, l_to) >= MARKSMAN_DISTANCE ? HeadshotKind.Marksman : HeadshotKind.Headshot;
					Count(l_killer, l_headshot == HeadshotKind.Marksman ? STAT_MARKSMAN_HEADSHOTS : STAT_HEADSHOTS);
					l_killer.Score += l_headshot == HeadshotKind.Marksman ? MARKSMAN_HEADSHOT_SCORE : HEADSHOT_SCORE;
				}
				if (l_backstab)
				{
					l_killer.Score += BACKSTAB_SCORE;
				}
				int l_multiSlot = l_killer.MultiKill == 2 ? STAT_DOUBLE_KILLS : l_killer.MultiKill == 3 ? STAT_TRIPLE_KILLS : l_killer.MultiKill > 3 ? STAT_MULTI_KILLS : -1;
				Count(l_killer, l_multiSlot);
				l_killer.Score += l_multiSlot == STAT_DOUBLE_KILLS ? DOUBLE_KILL_SCORE : l_multiSlot == STAT_TRIPLE_KILLS ? TRIPLE_KILL_SCORE : l_multiSlot == STAT_MULTI_KILLS ? MULTI_KILL_SCORE : 0;
				int l_streakSlot = l_killer.Streak == 5 ? STAT_STREAK_5 : l_killer.Streak == 10 ? STAT_STREAK_10 : l_killer.Streak == 25 ? STAT_STREAK_25 : -1;
				Count(l_killer, l_streakSlot);
				l_killer.Score += l_streakSlot == STAT_STREAK_5 ? STREAK_5_SCORE : l_streakSlot == STAT_STREAK_10 ? STREAK_10_SCORE : l_streakSlot == STAT_STREAK_25 ? STREAK_25_SCORE : 0;
				l_killer.Counters[STAT_HIGHEST_STREAK] = (byte)System.Math.Min(255, System.Math.Max(l_killer.Counters[STAT_HIGHEST_STREAK], l_killer.Streak));
				foreach (KeyValuePair<Session, float> l_damager in p_victim.Damagers)
				{
					if (l_damager.Key == l_killer || l_damager.Key.Room != l_room)
					{
						continue;
					}
					bool l_critical = l_damager.Value >= CRITICAL_ASSIST_DAMAGE;
					int l_points = l_critical ? CRITICAL_ASSIST_SCORE : ASSIST_SCORE;
					l_damager.Key.Score += l_points;
					Count(l_damager.Key, l_critical ? STAT_CRITICAL_ASSISTS : STAT_ASSISTS);
					l_assisters.Add(l_damager.Key.GameClientId);
					l_assistScores.Add(l_points);
				}
			}
			p_victim.Damagers.Clear();

			EsObject l_die = new EsObject();
			l_die.setByte(ACTION, DIE);
			l_die.setInteger(SENDER, p_victim.GameClientId);
			l_die.setInteger("k", l_killer.GameClientId);
			l_die.setByte("h", (byte)l_headshot);
			l_die.setByte("w", p_hit.getByte(WEAPON_CLASS, 0));
			l_die.setString("m", p_hit.getString(WEAPON_MODEL, string.Empty));
			l_die.setFloatArray("s", p_hit.getFloatArray(SHOOTER_POSITION, new float[3]));
			l_die.setInteger("ks", l_killer.Streak);
			l_die.setInteger("mk", l_killer.MultiKill);
			l_die.setInteger("ps", l_killer.Score);
			l_die.setBoolean("ak", false);
			l_die.setBoolean("sk", false);
			l_die.setBoolean("dk", false);
			l_die.setBoolean("b", l_backstab);
			l_die.setIntegerArray("ap", l_assisters.ToArray());
			l_die.setIntegerArray("as", l_assistScores.ToArray());
			SendToRoom(l_room, l_die);

			PlayerDied(l_room, p_victim, l_selfInflicted ? null : l_killer);
		}

		private enum HeadshotKind : byte
		{
			None,
			Headshot,
			Marksman
		}

		/// <summary>The points of a kill and its bonuses, and of assists (the client's ScoreSystem shows the same).</summary>
		private const int KILL_SCORE = 5;
		private const int HEADSHOT_SCORE = 2;
		private const int MARKSMAN_HEADSHOT_SCORE = 5;
		private const int BACKSTAB_SCORE = 2;
		private const int DOUBLE_KILL_SCORE = 15;
		private const int TRIPLE_KILL_SCORE = 30;
		private const int MULTI_KILL_SCORE = 60;
		private const int STREAK_5_SCORE = 60;
		private const int STREAK_10_SCORE = 100;
		private const int STREAK_25_SCORE = 200;
		private const int ASSIST_SCORE = 2;
		private const int CRITICAL_ASSIST_SCORE = 5;
		/// <summary>Damage (life points) from which an assist is critical.</summary>
		private const float CRITICAL_ASSIST_DAMAGE = 50f;
		/// <summary>Distance from which a headshot kill is a marksman headshot.</summary>
		private const float MARKSMAN_DISTANCE = 50f;
		/// <summary>The hit effect bit of a stab in the back.</summary>
		private const int BACKSTAB_EFFECT = 128;

		/// <summary>Slots of the end screen's counters (PlayerStatistics' byte array).</summary>
		private const int STAT_KILLS = 0;
		private const int STAT_FRIEND_KILLS = 1;
		private const int STAT_DEATHS = 2;
		private const int STAT_ASSISTS = 3;
		private const int STAT_CRITICAL_ASSISTS = 4;
		private const int STAT_STREAK_5 = 5;
		private const int STAT_STREAK_10 = 6;
		private const int STAT_STREAK_25 = 7;
		private const int STAT_HEADSHOTS = 9;
		private const int STAT_MARKSMAN_HEADSHOTS = 10;
		private const int STAT_DOUBLE_KILLS = 11;
		private const int STAT_TRIPLE_KILLS = 12;
		private const int STAT_MULTI_KILLS = 13;
		private const int STAT_CAPTURES = 26;
		private const int STAT_HIGHEST_STREAK = 28;

		private static void Count(Session p_session, int p_slot)
		{
			if (p_slot >= 0 && p_session.Counters[p_slot] < 255)
			{
				p_session.Counters[p_slot]++;
			}
		}

		private static float Distance(float[] p_from, float[] p_to)
		{
			float l_x = p_from[0] - p_to[0];
			float l_y = p_from[1] - p_to[1];
			float l_z = p_from[2] - p_to[2];
			return (float)System.Math.Sqrt(l_x * l_x + l_y * l_y + l_z * l_z);
		}
		#endregion

		#region Team, resupply
		/// <summary>
		/// A team change is made when the match runs and the new team would not have two players more than the
		/// other: the player dies out of its spawn (no death counted) and every player gets the change. Refused,
		/// only the player is told, with its team unchanged and the balance flag.
		/// </summary>
		private void JoinTeam(Session p_session, bool p_team)
		{
			Room l_room = p_session.Room;
			int l_newTeam = l_room.Members.FindAll(p_member => p_member != p_session && p_member.Team == p_team).Count + 1;
			int l_otherTeam = l_room.Members.FindAll(p_member => p_member != p_session && p_member.Team != p_team).Count;
			bool l_success = !l_room.Ended && p_team != p_session.Team && l_newTeam - l_otherTeam <= 1;

			EsObject l_change = new EsObject();
			l_change.setByte(ACTION, JOIN_TEAM);
			l_change.setInteger(SENDER, p_session.GameClientId);
			l_change.setBoolean(SUCCESS, l_success);
			l_change.setBoolean(BALANCE, !l_success);
			if (!l_success)
			{
				l_change.setBoolean(TEAM, p_session.Team);
				Send(p_session, l_room.PluginName, l_change);
				return;
			}
			p_session.Team = p_team;
			p_session.Spawned = false;
			p_session.Damagers.Clear();
			l_change.setBoolean(TEAM, p_team);
			SendToRoom(l_room, l_change);
		}

		/// <summary>
		/// A spawned player at a resupply station not cooling down for it gets its life and armor back (and its
		/// ammunition, which its client refills); the station then cools down. Every player gets the answer (the
		/// station's animation); a refused one comes to the player only.
		/// </summary>
		private void Resupply(Session p_session, string p_station, bool p_activate)
		{
			Room l_room = p_session.Room;
			long l_until;
			p_session.StationCooldowns.TryGetValue(p_station, out l_until);
			bool l_success = p_session.Spawned && !l_room.Ended && ServerTime >= l_until && p_station.Length > 0;

			EsObject l_answer = new EsObject();
			l_answer.setByte(ACTION, RESUPPLY);
			l_answer.setInteger(SENDER, p_session.GameClientId);
			l_answer.setBoolean(SUCCESS, l_success);
			l_answer.setString(STATION, p_station);
			l_answer.setBoolean(STATION_ACTIVATE, p_activate);
			if (!l_success)
			{
				l_answer.setInteger(STATION_COOLDOWN, (int)System.Math.Max(0L, l_until - ServerTime));
				Send(p_session, l_room.PluginName, l_answer);
				return;
			}
			p_session.StationCooldowns[p_station] = ServerTime + ResupplyCooldown;
			p_session.Life = p_session.MaxLife;
			p_session.Armor = p_session.MaxArmor;
			l_answer.setInteger(STATION_COOLDOWN, ResupplyCooldown);
			l_answer.setFloat(NEW_LIFE, p_session.Life);
			l_answer.setFloat(NEW_ARMOR, p_session.Armor);
			l_answer.setInteger(RESUPPLY_ACTIONS, RESUPPLY_ALL);
			SendToRoom(l_room, l_answer);
		}
		#endregion
	}
}
