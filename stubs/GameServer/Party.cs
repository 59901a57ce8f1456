// Stand-in for the game server (ElectroServer 5 with the game's plugins): the party manager plugin ("PTY": create,
// invite, accept, reject, leave, kick, disband) and the party controller plugin of a party's room ("PTC": ready, not
// ready, map and mode, start). Parties are shared by the game servers of the process: a party lives on its owner's
// server, and a player accepting it from another server is sent there.
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>Party requests (the client's PartyRequestType) and their answers, under "a".</summary>
		private const byte PARTY_CREATE = 1;
		private const byte PARTY_DISBAND = 2;
		private const byte PARTY_INVITE = 3;
		private const byte PARTY_ACCEPT = 4;
		private const byte PARTY_REJECT = 5;
		private const byte PARTY_LEAVE = 6;
		private const byte PARTY_READY = 7;
		private const byte PARTY_KICK = 8;
		private const byte PARTY_START = 9;
		private const byte PARTY_UPDATE_INFO = 10;
		private const byte PARTY_NOT_READY = 11;

		/// <summary>Party events (the client's PartyEventType), under "a" of a message flagged "e".</summary>
		private const byte EVENT_DISBAND = 1;
		private const byte EVENT_INVITE = 2;
		private const byte EVENT_ACCEPT = 3;
		private const byte EVENT_REJECT = 4;
		private const byte EVENT_LEAVE = 5;
		private const byte EVENT_READY = 6;
		private const byte EVENT_KICK = 7;
		private const byte EVENT_START = 8;
		private const byte EVENT_UPDATE_INFO = 10;
		private const byte EVENT_NOT_READY = 11;
		private const byte EVENT_USER_LIST = 12;

		private const string PARTY_EVENT = "e";
		private const string PARTY_SUCCESS = "s";
		private const string PARTY_CREATED = "r";
		private const string PARTY_USER = "u";
		private const string PARTY_ID = "p";
		private const string PARTY_HOST = "h";
		private const string PARTY_PORT = "t";
		private const string PARTY_MODE = "b";
		private const string PARTY_MAP = "c";
		private const string PARTY_BRACKET = "d";
		private const string PARTY_USERS = "ul";
		private const string PARTY_STATES = "sl";

		/// <summary>The plugin handle of a party's room, and the zone of the party rooms.</summary>
		private const string PARTY_ROOM_HANDLE = "PartyController";
		private const int PARTY_ZONE = 2;

		/// <summary>The play with friends settings (type 29) and their party size.</summary>
		private const byte PLAY_WITH_FRIENDS = 29;
		private const string PARTY_SIZE = "d";
		#endregion

		private class Party
		{
			public string Id;
			public EsGameServer Home;
			public int RoomId;
			public Session Owner;
			public readonly List<Session> Members = new List<Session>();
			/// <summary>The players invited and not answered yet, by platform id.</summary>
			public readonly List<string> Invited = new List<string>();
			public readonly List<Session> ReadyMembers = new List<Session>();
			public byte Map = ANY;
			public byte Mode = ANY;
			public byte Bracket;
		}

		private partial class Session
		{
			public Party Party;
		}

		/// <summary>The game servers started in this process, which share their parties.</summary>
		private static readonly List<EsGameServer> m_cluster = new List<EsGameServer>();
		private static readonly List<Party> m_parties = new List<Party>();
		private static int m_nextPartyId = 1;

		#region Party manager
		private void PartyManagerRequest(Session p_session, EsObject p_data)
		{
			byte l_request = p_data.getByte(ACTION);
			string l_partyId = p_data.getString(PARTY_ID, null);
			Party l_party = p_session.Party;
			switch (l_request)
			{
				case PARTY_CREATE:
					CreateParty(p_session);
					break;
				case PARTY_INVITE:
					Invite(p_session, p_data.getString(PARTY_USER, string.Empty));
					break;
				case PARTY_ACCEPT:
					Accept(p_session, l_partyId);
					break;
				case PARTY_REJECT:
					Party l_inviting = m_parties.Find(p_party => p_party.Id == l_partyId);
					bool l_invited = l_inviting != null && l_inviting.Invited.Remove(p_session.UserName);
					SendPartyAnswer(p_session, PARTY_MANAGER_PLUGIN, PARTY_REJECT, l_invited, l_answer => l_answer.setString(PARTY_ID, l_partyId));
					if (l_invited)
					{
						l_inviting.Home.SendPartyEvent(l_inviting, null, EVENT_REJECT, l_event => { });
						l_inviting.Home.SendUserList(l_inviting);
					}
					break;
				case PARTY_LEAVE:
					bool l_inParty = l_party != null && l_party.Id == l_partyId;
					SendPartyAnswer(p_session, PARTY_MANAGER_PLUGIN, PARTY_LEAVE, l_inParty, l_answer => { });
					if (l_inParty)
					{
						LeaveParty(p_session);
					}
					break;
				case PARTY_KICK:
					Kick(p_session, p_data.getString(PARTY_USER, string.Empty));
					break;
				case PARTY_DISBAND:
					bool l_owner = l_party != null && l_party.Owner == p_session && l_party.Id == l_partyId;
					SendPartyAnswer(p_session, PARTY_MANAGER_PLUGIN, PARTY_DISBAND, l_owner, l_answer => { });
					if (l_owner)
					{
						Disband(l_party);
					}
					break;
			}
		}

		/// <summary>A player in no party makes one, owns it and joins its room; the answer carries the party's id.</summary>
		private void CreateParty(Session p_session)
		{
			if (p_session.Party != null)
			{
				SendPartyAnswer(p_session, PARTY_MANAGER_PLUGIN, PARTY_CREATE, false, l_answer => { });
				return;
			}
			Party l_party = new Party { Id = "party-" + m_nextPartyId++, Home = this, RoomId = m_nextRoomId++, Owner = p_session };
			m_parties.Add(l_party);
			JoinParty(p_session, l_party);
			SendPartyAnswer(p_session, PARTY_MANAGER_PLUGIN, PARTY_CREATE, true, l_answer => l_answer.setString(PARTY_CREATED, l_party.Id));
			SendUserList(l_party);
		}

		/// <summary>
		/// The owner invites a player logged in on any game server of the process, not in the party or invited yet,
		/// while the party has room (the play with friends settings' party size). The player gets the invitation
		/// with the party and its owner, the members the invited player.
		/// </summary>
		private void Invite(Session p_session, string p_player)
		{
			Party l_party = p_session.Party;
			Session l_player = FindPlayer(p_player);
			EsObject l_settings = Settings.Find(p_setting => p_setting.getByte(SETTING_TYPE) == PLAY_WITH_FRIENDS);
			int l_size = l_settings == null ? 0 : l_settings.getInteger(PARTY_SIZE, 0);
			bool l_success = l_party != null && l_party.Owner == p_session && l_player != null && l_player.Party != l_party
				&& !l_party.Invited.Contains(p_player) && l_party.Members.Count + l_party.Invited.Count < l_size;
			SendPartyAnswer(p_session, PARTY_MANAGER_PLUGIN, PARTY_INVITE, l_success, l_answer => { });
			if (!l_success)
			{
				return;
			}
			l_party.Invited.Add(p_player);
			EsObject l_invitation = PartyEvent(EVENT_INVITE);
			l_invitation.setString(PARTY_ID, l_party.Id);
			l_invitation.setString(PARTY_USER, p_session.UserName);
			Send(l_player, PARTY_MANAGER_PLUGIN, l_invitation);
			SendPartyEvent(l_party, null, EVENT_INVITE, l_event => l_event.setString(PARTY_USER, p_player));
			SendUserList(l_party);
		}

		/// <summary>
		/// An invited player accepts: a party of another game server is answered with that server's address (the
		/// client moves there and accepts again); a party of this one is joined (the player leaves its own party
		/// first), the members are told, and everyone gets the members and the party's map and mode.
		/// </summary>
		private void Accept(Session p_session, string p_partyId)
		{
			Party l_party = m_parties.Find(p_party => p_party.Id == p_partyId);
			bool l_invited = l_party != null && l_party.Invited.Contains(p_session.UserName);
			if (l_invited && l_party.Home != this)
			{
				SendPartyAnswer(p_session, PARTY_MANAGER_PLUGIN, PARTY_ACCEPT, true, l_answer =>
				{
					l_answer.setString(PARTY_ID, p_partyId);
					l_answer.setString(PARTY_HOST, l_party.Home.Host);
					l_answer.setShort(PARTY_PORT, unchecked((short)l_party.Home.Port));
				});
				return;
			}
			SendPartyAnswer(p_session, PARTY_MANAGER_PLUGIN, PARTY_ACCEPT, l_invited, l_answer => l_answer.setString(PARTY_ID, p_partyId));
			if (!l_invited)
			{
				return;
			}
			LeaveParty(p_session);
			l_party.Invited.Remove(p_session.UserName);
			JoinParty(p_session, l_party);
			SendPartyEvent(l_party, p_session, EVENT_ACCEPT, l_event => l_event.setString(PARTY_USER, p_session.UserName));
			SendUserList(l_party);
			EsObject l_info = PartyEvent(EVENT_UPDATE_INFO);
			l_info.setByte(PARTY_MAP, l_party.Map);
			l_info.setByte(PARTY_MODE, l_party.Mode);
			l_info.setByte(PARTY_BRACKET, l_party.Bracket);
			Send(p_session, PARTY_CONTROLLER_PLUGIN, l_info);
		}

		/// <summary>
		/// The owner puts a member out (the member is told and evicted from the party's room, the others told it
		/// left) or takes back an invitation.
		/// </summary>
		private void Kick(Session p_session, string p_player)
		{
			Party l_party = p_session.Party;
			Session l_member = l_party == null ? null : l_party.Members.Find(p_member => p_member.UserName == p_player);
			bool l_success = l_party != null && l_party.Owner == p_session && p_player != p_session.UserName && (l_member != null || l_party.Invited.Contains(p_player));
			SendPartyAnswer(p_session, PARTY_MANAGER_PLUGIN, PARTY_KICK, l_success, l_answer => { });
			if (!l_success)
			{
				return;
			}
			if (l_member == null)
			{
				l_party.Invited.Remove(p_player);
				SendUserList(l_party);
				return;
			}
			Send(l_member, PARTY_MANAGER_PLUGIN, PartyEvent(EVENT_KICK));
			RemoveFromParty(l_member, true);
			SendPartyEvent(l_party, null, EVENT_LEAVE, l_event => l_event.setString(PARTY_USER, p_player));
			SendUserList(l_party);
		}

		/// <summary>
		/// The player leaves its party, if any: the owner leaving ends the party (Disband); a member is told of its leave
		/// as the others are, and leaves the party's room.
		/// </summary>
		private void LeaveParty(Session p_session)
		{
			Party l_party = p_session.Party;
			if (l_party == null)
			{
				return;
			}
			if (l_party.Owner == p_session)
			{
				Disband(l_party);
				return;
			}
			SendPartyEvent(l_party, null, EVENT_LEAVE, l_event => l_event.setString(PARTY_USER, p_session.UserName));
			RemoveFromParty(p_session, false);
			SendUserList(l_party);
		}

		/// <summary>The party ends: the members but the owner are told, everyone leaves its room, the invitations lapse.</summary>
		private void Disband(Party p_party)
		{
			SendPartyEvent(p_party, p_party.Owner, EVENT_DISBAND, l_event => { });
			foreach (Session l_member in new List<Session>(p_party.Members))
			{
				RemoveFromParty(l_member, false);
			}
			p_party.Invited.Clear();
			m_parties.Remove(p_party);
		}

		private void JoinParty(Session p_session, Party p_party)
		{
			p_session.Party = p_party;
			p_party.Members.Add(p_session);
			JoinRoomEvent l_join = new JoinRoomEvent { ZoneId = PARTY_ZONE, RoomId = p_party.RoomId, RoomName = p_party.Id };
			l_join.PluginHandles.Add(PARTY_ROOM_HANDLE);
			p_session.Connection.Push(l_join);
		}

		/// <summary>Takes a member out of its party and the party's room: told it left, or evicted.</summary>
		private static void RemoveFromParty(Session p_session, bool p_evicted)
		{
			Party l_party = p_session.Party;
			l_party.Members.Remove(p_session);
			l_party.ReadyMembers.Remove(p_session);
			p_session.Party = null;
			if (p_evicted)
			{
				p_session.Connection.Push(new UserEvictedFromRoomEvent { ZoneId = PARTY_ZONE, RoomId = l_party.RoomId, Reason = "kicked" });
			}
			else
			{
				p_session.Connection.Push(new LeaveRoomEvent { ZoneId = PARTY_ZONE, RoomId = l_party.RoomId });
			}
		}

		/// <summary>A player logged in on this game server, else on another of the process; null when none.</summary>
		private Session FindPlayer(string p_player)
		{
			foreach (EsGameServer l_server in OwnFirst())
			{
				foreach (Session l_session in l_server.m_sessions.Values)
				{
					if (l_session.UserName == p_player)
					{
						return l_session;
					}
				}
			}
			return null;
		}

		private List<EsGameServer> OwnFirst()
		{
			List<EsGameServer> l_servers = new List<EsGameServer> { this };
			l_servers.AddRange(m_cluster.FindAll(p_server => p_server != this));
			return l_servers;
		}
		#endregion

		#region Party controller
		/// <summary>
		/// The party room's requests: a member gets ready or not (the others told), the owner sets the map, mode
		/// and bracket (the others told) or starts: with every other member ready, the party goes into matchmaking
		/// together (each member's client is told) for the party's game.
		/// </summary>
		private void PartyControllerRequest(Session p_session, EsObject p_data)
		{
			Party l_party = p_session.Party;
			byte l_request = p_data.getByte(ACTION);
			switch (l_request)
			{
				case PARTY_READY:
				case PARTY_NOT_READY:
					bool l_ready = l_request == PARTY_READY;
					l_party.ReadyMembers.Remove(p_session);
					if (l_ready)
					{
						l_party.ReadyMembers.Add(p_session);
					}
					SendPartyAnswer(p_session, PARTY_CONTROLLER_PLUGIN, l_request, true, l_answer => { });
					SendPartyEvent(l_party, p_session, l_ready ? EVENT_READY : EVENT_NOT_READY, l_event => l_event.setString(PARTY_USER, p_session.UserName));
					break;
				case PARTY_UPDATE_INFO:
					bool l_owner = l_party.Owner == p_session;
					SendPartyAnswer(p_session, PARTY_CONTROLLER_PLUGIN, PARTY_UPDATE_INFO, l_owner, l_answer => { });
					if (!l_owner)
					{
						return;
					}
					l_party.Map = p_data.getByte(PARTY_MAP);
					l_party.Mode = p_data.getByte(PARTY_MODE);
					l_party.Bracket = p_data.getByte(PARTY_BRACKET);
					SendPartyEvent(l_party, p_session, EVENT_UPDATE_INFO, l_event =>
					{
						l_event.setByte(PARTY_MAP, l_party.Map);
						l_event.setByte(PARTY_MODE, l_party.Mode);
						l_event.setByte(PARTY_BRACKET, l_party.Bracket);
					});
					break;
				case PARTY_START:
					bool l_start = l_party.Owner == p_session && l_party.Members.TrueForAll(p_member => p_member == p_session || l_party.ReadyMembers.Contains(p_member));
					SendPartyAnswer(p_session, PARTY_CONTROLLER_PLUGIN, PARTY_START, l_start, l_answer => { });
					if (!l_start)
					{
						return;
					}
					SendPartyEvent(l_party, p_session, EVENT_START, l_event => { });
					l_party.ReadyMembers.Clear();
					List<Session> l_players = new List<Session>(l_party.Members);
					l_players.ForEach(SendJoinMatchmaking);
					RequestGame(l_players, l_party.Map, l_party.Mode, l_party.Bracket, 0);
					break;
			}
		}
		#endregion

		#region Messages
		/// <summary>The answer to a party request: its type, success, and what p_fill adds.</summary>
		private static void SendPartyAnswer(Session p_session, string p_plugin, byte p_request, bool p_success, System.Action<EsObject> p_fill)
		{
			EsObject l_answer = new EsObject();
			l_answer.setByte(ACTION, p_request);
			l_answer.setBoolean(PARTY_SUCCESS, p_success);
			p_fill(l_answer);
			Send(p_session, p_plugin, l_answer);
		}

		private static EsObject PartyEvent(byte p_type)
		{
			EsObject l_event = new EsObject();
			l_event.setBoolean(PARTY_EVENT, true);
			l_event.setByte(ACTION, p_type);
			return l_event;
		}

		/// <summary>Sends a party event to every member but p_except (null: every member).</summary>
		private void SendPartyEvent(Party p_party, Session p_except, byte p_type, System.Action<EsObject> p_fill)
		{
			EsObject l_event = PartyEvent(p_type);
			p_fill(l_event);
			foreach (Session l_member in p_party.Members)
			{
				if (l_member != p_except)
				{
					Send(l_member, PARTY_CONTROLLER_PLUGIN, l_event);
				}
			}
		}

		/// <summary>The members (as accepted) and the invited players (as invited), to every member.</summary>
		private void SendUserList(Party p_party)
		{
			List<string> l_users = new List<string>();
			List<byte> l_states = new List<byte>();
			p_party.Members.ForEach(p_member => { l_users.Add(p_member.UserName); l_states.Add(EVENT_ACCEPT); });
			p_party.Invited.ForEach(p_player => { l_users.Add(p_player); l_states.Add(EVENT_INVITE); });
			SendPartyEvent(p_party, null, EVENT_USER_LIST, l_event =>
			{
				l_event.setStringArray(PARTY_USERS, l_users.ToArray());
				l_event.setByteArray(PARTY_STATES, l_states.ToArray());
			});
		}
		#endregion
	}
}
