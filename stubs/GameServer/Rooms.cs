// Stand-in for the game server (ElectroServer 5 with the game's plugins): the node controller's game requests, the
// game rooms (the room plugin "MMM" telling the game's details) and the game plugin's client list.
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>Node controller actions, under "a".</summary>
		private const byte REQUEST_GAME = 0;
		private const byte GAME_RECEIVED = 3;
		private const string REQUEST_GAME_MODE = "b";
		private const string REQUEST_GAME_MAP = "c";
		private const string REQUEST_BRACKET = "d";
		private const string GAME_RECEIVED_SUCCESS = "s";
		private const string GAME_RECEIVED_HOST = "h";
		private const string GAME_RECEIVED_PORT = "t";
		private const byte ANY = 254;

		/// <summary>The settings type of the server map configuration, and the keys of its map list entries.</summary>
		private const byte SERVER_MAP_INFO = 17;
		private const string SETTING_TYPE = "a";
		private const string MAP_LIST = "l";
		private const string MAP = "m";
		private const string MAP_GAME_MODES = "e";
		private const string MAP_MAX_PLAYERS = "f";

		/// <summary>The room plugin's join message and the game's details in it.</summary>
		private const byte JOINED_ROOM = 3;
		private const string GAME_DETAILS = "gd";
		private const string DETAILS_MODE = "g";
		private const string DETAILS_NAME = "d";
		private const string DETAILS_MAP = "m";
		private const string DETAILS_BRACKET = "lb";

		/// <summary>Game plugin actions, under "a".</summary>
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

		/// <summary>The game plugin of each game mode, by the mode's number.</summary>
		private static readonly string[] m_modePlugins = { "T", "C", "P", "A", "F" };

		private class Room
		{
			public int Id;
			public int ZoneId;
			public string Name;
			public string PluginName;
			public int Map;
			public int Mode;
			public int Bracket;
			public int MaxPlayers;
			public int NextClientId;
			public readonly List<Session> Members = new List<Session>();
		}

		private readonly List<Room> m_rooms = new List<Room>();
		private int m_nextRoomId = 1;

		#region Node controller
		/// <summary>
		/// A game request finds the map in the server map configuration (Settings): GameMap.ANY takes the first map
		/// with the mode, GameModeType.Any the map's first mode. The player joins an open room of that map, mode and
		/// bracket, or a new one. No such map: the game is not received. A mode the map or the server does not
		/// have: the room cannot be made (FAILED_TO_CREATE_ROOM).
		/// </summary>
		private void NodeControllerRequest(Session p_session, EsObject p_data)
		{
			if (p_data.getByte(ACTION) != REQUEST_GAME)
			{
				return;
			}

			int l_mode = p_data.getByte(REQUEST_GAME_MODE);
			int l_bracket = p_data.getInteger(REQUEST_BRACKET);
			EsObject l_mapEntry = FindMap(p_data.getByte(REQUEST_GAME_MAP), l_mode);
			if (l_mapEntry == null)
			{
				SendGameReceived(p_session, false);
				return;
			}

			List<int> l_modes = new List<int>(l_mapEntry.getIntegerArray(MAP_GAME_MODES));
			if (l_mode == ANY && l_modes.Count > 0)
			{
				l_mode = l_modes[0];
			}
			if (!l_modes.Contains(l_mode) || l_mode >= m_modePlugins.Length)
			{
				p_session.Connection.Push(new GenericErrorResponse { ErrorType = (ErrorType)FAILED_TO_CREATE_ROOM });
				return;
			}

			Room l_room = FindRoom(l_mapEntry.getInteger(MAP), l_mode, l_bracket);
			if (l_room == null)
			{
				l_room = new Room
				{
					Id = m_nextRoomId++,
					ZoneId = 1,
					PluginName = m_modePlugins[l_mode],
					Map = l_mapEntry.getInteger(MAP),
					Mode = l_mode,
					Bracket = l_bracket,
					MaxPlayers = l_mapEntry.getInteger(MAP_MAX_PLAYERS)
				};
				l_room.Name = "game-" + l_room.Id;
				m_rooms.Add(l_room);
			}

			LeaveRoom(p_session);
			SendGameReceived(p_session, true);
			JoinRoom(p_session, l_room);
		}

		/// <summary>The map list entry of the first ServerMapInfo setting for that map (any map with the mode for ANY).</summary>
		private EsObject FindMap(int p_map, int p_mode)
		{
			foreach (EsObject l_setting in Settings)
			{
				if (l_setting.getByte(SETTING_TYPE) != SERVER_MAP_INFO)
				{
					continue;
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
			return null;
		}

		private Room FindRoom(int p_map, int p_mode, int p_bracket)
		{
			foreach (Room l_room in m_rooms)
			{
				if (l_room.Map == p_map && l_room.Mode == p_mode && l_room.Bracket == p_bracket && l_room.Members.Count < l_room.MaxPlayers)
				{
					return l_room;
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

			SendUserListChanged(p_room, p_session, true);
			p_room.Members.Add(p_session);
		}

		/// <summary>The player leaves its room, if any: it is told, the others too; an empty room closes.</summary>
		private void LeaveRoom(Session p_session)
		{
			Room l_room = p_session.Room;
			if (l_room == null)
			{
				return;
			}

			l_room.Members.Remove(p_session);
			p_session.Room = null;
			p_session.Connection.Push(new LeaveRoomEvent { ZoneId = l_room.ZoneId, RoomId = l_room.Id });
			SendUserListChanged(l_room, p_session, false);
			if (l_room.Members.Count == 0)
			{
				m_rooms.Remove(l_room);
			}
		}

		private void SendUserListChanged(Room p_room, Session p_player, bool p_entered)
		{
			EsObject l_change = ClientOf(p_player);
			l_change.setByte(ACTION, USER_LIST_CHANGED);
			l_change.setBoolean(USER_ENTERED, p_entered);
			l_change.setByte(LIST_CHANGE_REASON, 0);
			foreach (Session l_member in p_room.Members)
			{
				Send(l_member, p_room.PluginName, l_change);
			}
		}
		#endregion

		#region Game plugin
		/// <summary>
		/// A client initialising itself in the game (with its ping) and a client list request are answered with
		/// the room's client list.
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
		/// platform id, nickname, team (true for the first), spawn and ready flags, level, weapon.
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
			l_client.setBoolean("s", false);
			l_client.setBoolean("r", p_session.Ready);
			l_client.setInteger("v", 1);
			l_client.setString("w", string.Empty);
			return l_client;
		}
		#endregion
	}
}
