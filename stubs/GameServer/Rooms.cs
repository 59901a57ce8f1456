// Stand-in for the game server (ElectroServer 5 with the game's plugins): the node controller's matchmaking (game and
// tournament requests, the waiting queue, cancel, the party's way in), the game rooms (the room plugin "MMM" telling
// the game's details), their players and client lists, and the connected users notice.
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>Node controller actions, under "a".</summary>
		private const byte REQUEST_GAME = 0;
		private const byte REQUEST_TOURNAMENT_GAME = 1;
		private const byte CANCEL_MATCHMAKING = 2;
		private const byte GAME_RECEIVED = 3;
		private const byte JOIN_MATCHMAKING = 4;
		private const byte KEEP_ALIVE = 5;
		private const string REQUEST_GAME_MODE = "b";
		private const string REQUEST_GAME_MAP = "c";
		private const string REQUEST_BRACKET = "d";
		private const string REQUEST_EVENT = "e";
		private const string GAME_RECEIVED_SUCCESS = "s";
		private const string GAME_RECEIVED_HOST = "h";
		private const string GAME_RECEIVED_PORT = "t";
		private const string CONNECTED_USERS = "u";
		private const byte ANY = 254;

		/// <summary>The settings types the rooms read, and the keys of the entries they read.</summary>
		private const byte SERVER_MAP_INFO = 17;
		private const byte EVENT_INFO = 14;
		private const string SETTING_TYPE = "a";
		private const string MAP_LIST = "l";
		private const string MAP = "m";
		private const string MAP_GAME_MODES = "e";
		private const string MAP_MAX_PLAYERS = "f";
		private const string EVENT_LIST = "b";
		private const string EVENT_ID = "h";
		private const string EVENT_MODE_MAP_LIST = "d";
		private const string EVENT_MODE = "a";
		private const string EVENT_MAP = "b";

		/// <summary>The room plugin's join message and the game's details in it.</summary>
		private const byte JOINED_ROOM = 3;
		private const string GAME_DETAILS = "gd";
		private const string DETAILS_MODE = "g";
		private const string DETAILS_NAME = "d";
		private const string DETAILS_MAP = "m";
		private const string DETAILS_BRACKET = "lb";

		/// <summary>Game plugin actions (the client's NetworkGameAction), under "a".</summary>
		private const byte GET_GAME_USER_LIST = 5;
		private const byte USER_LIST_CHANGED = 12;
		private const byte INITIALIZE_GAME_CLIENT = 13;
		private const string USER_LIST = "ul";
		private const string USER_ENTERED = "ue";
		private const string LIST_CHANGE_REASON = "ur";
		private const string CLIENT_PING = "p";

		/// <summary>The room error the server reports when it cannot make a game's room.</summary>
		private const int FAILED_TO_CREATE_ROOM = 200;
		#endregion

		/// <summary>The game plugin of each game mode, by the mode's number (modes without one have no room).</summary>
		private static readonly string[] m_modePlugins = { "T", "C", "P", "A", "F" };

		/// <summary>A game room and its match (the match state: GamePlugin.cs and GameModes.cs).</summary>
		private partial class Room
		{
			public int Id;
			public int ZoneId;
			public string Name;
			public string PluginName;
			public int Map;
			public int Mode;
			public int Bracket;
			/// <summary>The tournament event the room's game belongs to; 0 for none.</summary>
			public int EventId;
			public int MaxPlayers;
			public int NextClientId;
			public readonly List<Session> Members = new List<Session>();
		}

		private partial class Session
		{
			public Room Room;
			/// <summary>The player's id in its room.</summary>
			public int GameClientId;
			/// <summary>The player's team: true for the first (MFA), false for the second (SMOKE).</summary>
			public bool Team;
			public bool Ready;
		}

		/// <summary>A request waiting for its game: the players who come in together (one, or a party), and what they asked for.</summary>
		private class Ticket
		{
			public List<Session> Players;
			public int Map;
			public int Mode;
			public int Bracket;
			public int EventId;
			public int MaxPlayers;
		}

		private readonly List<Room> m_rooms = new List<Room>();
		private readonly List<Ticket> m_waiting = new List<Ticket>();
		private int m_nextRoomId = 1;

		#region Host API
		/// <summary>
		/// How many players a new game waits for: a request for which no open room exists waits in the queue until
		/// that many players asked for the same map, mode, bracket and event (1, the default: the room is made at
		/// once). A waiting request can be cancelled.
		/// </summary>
		public int MinimumPlayers { get; set; } = 1;

		/// <summary>The ids of the game rooms open now, oldest first.</summary>
		public IList<int> GameRooms
		{
			get { return m_rooms.ConvertAll(p_room => p_room.Id); }
		}
		#endregion

		#region Node controller
		/// <summary>
		/// A game request finds the map in the server map configuration (Settings): GameMap.ANY takes the first map
		/// with the mode, GameModeType.Any the map's first mode; a tournament request takes the event's first mode
		/// and map (the EventInfo settings). No such map or event: the game is not received. A mode the map or the
		/// server does not have: the room cannot be made (FAILED_TO_CREATE_ROOM). Otherwise the player waits for
		/// its game (see MinimumPlayers). Cancel takes a waiting request out of the queue (its players are told no
		/// game was received) or the player out of the room it was given.
		/// </summary>
		private void NodeControllerRequest(Session p_session, EsObject p_data)
		{
			switch (p_data.getByte(ACTION))
			{
				case REQUEST_GAME:
					RequestGame(new List<Session> { p_session }, p_data.getByte(REQUEST_GAME_MAP), p_data.getByte(REQUEST_GAME_MODE), p_data.getInteger(REQUEST_BRACKET), 0);
					break;
				case REQUEST_TOURNAMENT_GAME:
					int l_eventId = p_data.getInteger(REQUEST_EVENT);
					EsObject l_entry = FindEventGame(l_eventId);
					if (l_entry == null)
					{
						SendGameReceived(p_session, false);
						return;
					}
					RequestGame(new List<Session> { p_session }, l_entry.getByte(EVENT_MAP), l_entry.getByte(EVENT_MODE), -1, l_eventId);
					break;
				case CANCEL_MATCHMAKING:
					Ticket l_ticket = m_waiting.Find(p_ticket => p_ticket.Players.Contains(p_session));
					if (l_ticket != null)
					{
						m_waiting.Remove(l_ticket);
						foreach (Session l_player in l_ticket.Players)
						{
							SendGameReceived(l_player, false);
						}
					}
					else
					{
						LeaveRoom(p_session);
					}
					break;
			}
		}

		/// <summary>Queues the players' request (after the checks NodeControllerRequest tells) and places what can be placed.</summary>
		private void RequestGame(List<Session> p_players, int p_map, int p_mode, int p_bracket, int p_eventId)
		{
			EsObject l_mapEntry = FindMap(p_map, p_mode);
			if (l_mapEntry == null)
			{
				p_players.ForEach(p_player => SendGameReceived(p_player, false));
				return;
			}

			List<int> l_modes = new List<int>(l_mapEntry.getIntegerArray(MAP_GAME_MODES));
			int l_mode = (p_mode == ANY && l_modes.Count > 0) ? l_modes[0] : p_mode;
			if (!l_modes.Contains(l_mode) || l_mode >= m_modePlugins.Length)
			{
				p_players.ForEach(p_player => p_player.Connection.Push(new GenericErrorResponse { ErrorType = (ErrorType)FAILED_TO_CREATE_ROOM }));
				return;
			}

			foreach (Session l_player in p_players)
			{
				m_waiting.RemoveAll(p_ticket => p_ticket.Players.Contains(l_player));
			}
			m_waiting.Add(new Ticket
			{
				Players = p_players,
				Map = l_mapEntry.getInteger(MAP),
				Mode = l_mode,
				Bracket = p_bracket,
				EventId = p_eventId,
				MaxPlayers = l_mapEntry.getInteger(MAP_MAX_PLAYERS)
			});
			PlaceWaiting();
		}

		/// <summary>
		/// Each waiting request, oldest first, joins an open room of its game with room for its players, or makes
		/// one when enough players wait for that game; the others keep waiting.
		/// </summary>
		private void PlaceWaiting()
		{
			foreach (Ticket l_ticket in new List<Ticket>(m_waiting))
			{
				if (!m_waiting.Contains(l_ticket))
				{
					continue;
				}
				Room l_room = m_rooms.Find(p_room => !p_room.Ended && SameGame(p_room, l_ticket) && p_room.Members.Count + l_ticket.Players.Count <= p_room.MaxPlayers);
				List<Ticket> l_placed = new List<Ticket> { l_ticket };
				if (l_room == null)
				{
					l_placed = m_waiting.FindAll(p_other => p_other.Map == l_ticket.Map && p_other.Mode == l_ticket.Mode && p_other.Bracket == l_ticket.Bracket && p_other.EventId == l_ticket.EventId);
					int l_count = 0;
					l_placed.ForEach(p_other => l_count += p_other.Players.Count);
					if (l_count < MinimumPlayers)
					{
						continue;
					}
					l_room = NewRoom(l_ticket);
				}
				foreach (Ticket l_placedTicket in l_placed)
				{
					m_waiting.Remove(l_placedTicket);
					foreach (Session l_player in l_placedTicket.Players)
					{
						LeaveRoom(l_player);
						SendGameReceived(l_player, true);
						JoinRoom(l_player, l_room);
					}
				}
			}
		}

		private static bool SameGame(Room p_room, Ticket p_ticket)
		{
			return p_room.Map == p_ticket.Map && p_room.Mode == p_ticket.Mode && p_room.Bracket == p_ticket.Bracket && p_room.EventId == p_ticket.EventId;
		}

		private Room NewRoom(Ticket p_ticket)
		{
			Room l_room = new Room
			{
				Id = m_nextRoomId++,
				ZoneId = 1,
				PluginName = m_modePlugins[p_ticket.Mode],
				Map = p_ticket.Map,
				Mode = p_ticket.Mode,
				Bracket = p_ticket.Bracket,
				EventId = p_ticket.EventId,
				MaxPlayers = p_ticket.MaxPlayers
			};
			l_room.Name = "game-" + l_room.Id;
			StartMatch(l_room);
			m_rooms.Add(l_room);
			return l_room;
		}

		/// <summary>The map list entry of the first ServerMapInfo setting for that map (any map with the mode for ANY).</summary>
		private EsObject FindMap(int p_map, int p_mode)
		{
			EsObject l_setting = Settings.Find(p_setting => p_setting.getByte(SETTING_TYPE) == SERVER_MAP_INFO);
			if (l_setting == null)
			{
				return null;
			}
			foreach (EsObject l_entry in l_setting.getEsObjectArray(MAP_LIST))
			{
				bool l_hasMode = p_mode == ANY || new List<int>(l_entry.getIntegerArray(MAP_GAME_MODES)).Contains(p_mode);
				if (l_entry.getInteger(MAP) == p_map || (p_map == ANY && l_hasMode))
				{
					return l_entry;
				}
			}
			return null;
		}

		/// <summary>The first mode and map entry of the tournament event with that id (EventInfo settings); null when none.</summary>
		private EsObject FindEventGame(int p_eventId)
		{
			foreach (EsObject l_setting in Settings.FindAll(p_setting => p_setting.getByte(SETTING_TYPE) == EVENT_INFO))
			{
				foreach (EsObject l_event in l_setting.getEsObjectArray(EVENT_LIST))
				{
					EsObject[] l_games = l_event.getEsObjectArray(EVENT_MODE_MAP_LIST, new EsObject[0]);
					if (l_event.getInteger(EVENT_ID, 0) == p_eventId && l_games.Length > 0)
					{
						return l_games[0];
					}
				}
			}
			return null;
		}

		private void SendGameReceived(Session p_session, bool p_success)
		{
			EsObject l_answer = new EsObject();
			l_answer.setByte(ACTION, GAME_RECEIVED);
			l_answer.setBoolean(GAME_RECEIVED_SUCCESS, p_success);
			l_answer.setString(GAME_RECEIVED_HOST, Host);
			l_answer.setInteger(GAME_RECEIVED_PORT, Port);
			Send(p_session, NODE_CONTROLLER_PLUGIN, l_answer);
		}

		/// <summary>Tells the player's client it is in matchmaking without its own request (a party's game start).</summary>
		private void SendJoinMatchmaking(Session p_session)
		{
			EsObject l_notice = new EsObject();
			l_notice.setByte(ACTION, JOIN_MATCHMAKING);
			Send(p_session, NODE_CONTROLLER_PLUGIN, l_notice);
		}

		/// <summary>Tells every logged in player how many players are logged in.</summary>
		private void SendKeepAlive()
		{
			List<Session> l_players = new List<Session>(m_sessions.Values).FindAll(p_session => p_session.UserName != null);
			EsObject l_notice = new EsObject();
			l_notice.setByte(ACTION, KEEP_ALIVE);
			l_notice.setInteger(CONNECTED_USERS, l_players.Count);
			l_players.ForEach(p_player => Send(p_player, NODE_CONTROLLER_PLUGIN, l_notice));
		}

		/// <summary>A player gone from the server (disconnected, or the server stopped): out of its room, party and queue.</summary>
		private void SessionGone(Session p_session)
		{
			m_waiting.RemoveAll(p_ticket => p_ticket.Players.Contains(p_session));
			LeaveRoom(p_session);
			LeaveParty(p_session);
			if (p_session.UserName != null)
			{
				SendKeepAlive();
			}
		}
		#endregion

		#region Rooms
		/// <summary>
		/// The player gets the next game client id of the room and the team with fewer players; it is told of the
		/// join and of the game's details, the others of the new player.
		/// </summary>
		private void JoinRoom(Session p_session, Room p_room)
		{
			int l_firstTeam = p_room.Members.FindAll(l_member => l_member.Team).Count;
			p_session.Room = p_room;
			p_session.GameClientId = p_room.NextClientId++;
			p_session.Team = l_firstTeam <= p_room.Members.Count - l_firstTeam;
			p_session.Ready = false;
			ResetMatchPlayer(p_session);

			JoinRoomEvent l_join = new JoinRoomEvent { ZoneId = p_room.ZoneId, RoomId = p_room.Id, RoomName = p_room.Name };
			l_join.PluginHandles.Add(p_room.PluginName);
			l_join.PluginHandles.Add(ROOM_PLUGIN);
			p_session.Connection.Push(l_join);

			EsObject l_details = new EsObject();
			l_details.setInteger(DETAILS_MODE, p_room.Mode);
			l_details.setString(DETAILS_NAME, p_room.Name);
			l_details.setInteger(DETAILS_MAP, p_room.Map);
			l_details.setInteger(DETAILS_BRACKET, p_room.Bracket);
			EsObject l_joined = new EsObject();
			l_joined.setByte(ACTION, JOINED_ROOM);
			l_joined.setEsObject(GAME_DETAILS, l_details);
			Send(p_session, ROOM_PLUGIN, l_joined);

			SendUserListChanged(p_room, p_session, true, 0);
			p_room.Members.Add(p_session);
			PlayersChanged(p_room);
		}

		/// <summary>The player leaves its room, if any: it is told, the others too; an empty room closes.</summary>
		private void LeaveRoom(Session p_session)
		{
			RemoveFromRoom(p_session, 0);
		}

		/// <summary>
		/// Takes the player out of its room for p_reason (0 none, 1 vote kick): a player who left is told with a
		/// LeaveRoomEvent, a kicked one is evicted; the others get the list change.
		/// </summary>
		private void RemoveFromRoom(Session p_session, byte p_reason)
		{
			Room l_room = p_session.Room;
			if (l_room == null)
			{
				return;
			}

			l_room.Members.Remove(p_session);
			p_session.Room = null;
			LeftMatch(l_room, p_session);
			if (p_reason == 0)
			{
				p_session.Connection.Push(new LeaveRoomEvent { ZoneId = l_room.ZoneId, RoomId = l_room.Id });
			}
			else
			{
				p_session.Connection.Push(new UserEvictedFromRoomEvent { ZoneId = l_room.ZoneId, RoomId = l_room.Id, Reason = "vote_kick" });
			}
			SendUserListChanged(l_room, p_session, false, p_reason);
			if (l_room.Members.Count == 0)
			{
				m_rooms.Remove(l_room);
			}
			else
			{
				PlayersChanged(l_room);
			}
		}

		private void SendUserListChanged(Room p_room, Session p_player, bool p_entered, byte p_reason)
		{
			EsObject l_change = ClientOf(p_player);
			l_change.setByte(ACTION, USER_LIST_CHANGED);
			l_change.setBoolean(USER_ENTERED, p_entered);
			l_change.setByte(LIST_CHANGE_REASON, p_reason);
			SendToRoom(p_room, l_change);
		}

		/// <summary>Sends a game plugin message to every player of the room.</summary>
		private void SendToRoom(Room p_room, EsObject p_data)
		{
			foreach (Session l_member in p_room.Members)
			{
				Send(l_member, p_room.PluginName, p_data);
			}
		}

		/// <summary>Sends a game plugin message to every player of the sender's room but the sender.</summary>
		private void SendToOthers(Session p_sender, EsObject p_data)
		{
			foreach (Session l_member in p_sender.Room.Members)
			{
				if (l_member != p_sender)
				{
					Send(l_member, p_sender.Room.PluginName, p_data);
				}
			}
		}

		private void SendClientList(Session p_session)
		{
			List<EsObject> l_clients = new List<EsObject>();
			foreach (Session l_member in p_session.Room.Members)
			{
				l_clients.Add(ClientOf(l_member));
			}
			EsObject l_list = new EsObject();
			l_list.setByte(ACTION, GET_GAME_USER_LIST);
			l_list.setEsObjectArray(USER_LIST, l_clients.ToArray());
			Send(p_session, p_session.Room.PluginName, l_list);
		}

		/// <summary>
		/// A player as a game client, in the shape the client's GameClient reads: room id, game player id and
		/// platform id, nickname, team (true for the first), spawn and ready flags, level (its hero's, once
		/// spawned), weapon, kills, deaths and score, the life a spawn gives, and a spawned player's loadout.
		/// </summary>
		private EsObject ClientOf(Session p_session)
		{
			EsObject l_profile = m_players[p_session.UserName];
			EsObject l_client = new EsObject();
			l_client.setInteger("gi", p_session.GameClientId);
			l_client.setString("g", l_profile.getString("e"));
			l_client.setString("rg", p_session.UserName);
			l_client.setString("n", l_profile.getString("f"));
			l_client.setBoolean("t", p_session.Team);
			l_client.setBoolean("s", p_session.Spawned);
			l_client.setBoolean("r", p_session.Ready);
			l_client.setInteger("v", p_session.Loadout == null ? 1 : p_session.Loadout.getInteger("m", 1));
			l_client.setString("w", p_session.Weapon);
			l_client.setString("ws", p_session.WeaponSkin);
			l_client.setFloat("wl", p_session.WeaponLevel);
			l_client.setInteger("k", p_session.Kills);
			l_client.setInteger("d", p_session.Deaths);
			l_client.setInteger("po", p_session.Score);
			l_client.setFloat("h", p_session.MaxLife);
			if (p_session.Spawned)
			{
				l_client.setEsObject("l", p_session.Loadout);
			}
			return l_client;
		}
		#endregion
	}
}
