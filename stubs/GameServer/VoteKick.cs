// Stand-in for the game server (ElectroServer 5 with the game's plugins): the game plugin's vote kick (start, votes,
// result, the kick) and the room chat (public messages, flood and reject).
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	public partial class EsGameServer
	{
		#region Keys
		/// <summary>A vote kick request: the target's platform id, the vote.</summary>
		private const string VOTE_TARGET = "p";
		private const string VOTE_YES = "v";
		/// <summary>The vote kick's server notice type (ServerCustomMessage.VoteKick).</summary>
		private const byte VOTE_KICK_NOTICE = 5;
		/// <summary>The player's vote kick record in its profile ("r"): starts left, the times it started votes and was kicked.</summary>
		private const string PROFILE_VOTE_KICK = "r";
		private const string VOTE_STARTS_LEFT = "v";
		private const string VOTES_STARTED = "s";
		private const string KICKS_SUFFERED = "k";
		/// <summary>The reason of a list change of a kicked player.</summary>
		private const byte KICKED_BY_VOTE = 1;
		/// <summary>Milliseconds a vote lasts.</summary>
		private const long VOTE_TIME = 60000L;
		/// <summary>The fewest players (the target among them) a vote needs.</summary>
		private const int VOTE_MIN_PLAYERS = 3;
		#endregion

		private class VoteKickState
		{
			public Session Starter;
			public Session Target;
			public readonly List<Session> Yes = new List<Session>();
			public readonly List<Session> No = new List<Session>();
			public int TotalYes;
			public int TotalNo;
			public long EndTime;
		}

		private partial class Room
		{
			/// <summary>The vote running in the room; null when none.</summary>
			public VoteKickState VoteKick;
		}

		private partial class Session
		{
			/// <summary>Server times (ms) of the player's last chat messages, the latest last.</summary>
			public readonly Queue<long> ChatTimes = new Queue<long>();
		}

		#region Host API
		/// <summary>Chat messages a player may send in ChatFloodSeconds; one more is refused as a flood.</summary>
		public int ChatFloodMessages { get; set; } = 5;

		public float ChatFloodSeconds { get; set; } = 5f;
		#endregion

		#region Vote kick
		/// <summary>
		/// A yes vote on a player of the room while no vote runs starts a vote (the starter must have vote starts
		/// left, which it spends, and the room VOTE_MIN_PLAYERS players): a majority of the other players is needed.
		/// While a vote runs, each player but the target votes once on its target. Every player gets the vote after
		/// each change; a vote won kicks the target out of the room, and every player is told the result.
		/// </summary>
		private void Vote(Session p_session, EsObject p_data)
		{
			Room l_room = p_session.Room;
			string l_target = p_data.getString(VOTE_TARGET, string.Empty);
			bool l_yes = p_data.getBoolean(VOTE_YES, false);
			VoteKickState l_vote = l_room.VoteKick;
			if (l_vote == null)
			{
				Session l_targetPlayer = l_room.Members.Find(p_member => p_member.UserName == l_target);
				EsObject l_record = m_players[p_session.UserName].getEsObject(PROFILE_VOTE_KICK);
				if (!l_yes || l_targetPlayer == null || l_targetPlayer == p_session || l_room.Members.Count < VOTE_MIN_PLAYERS || l_record.getInteger(VOTE_STARTS_LEFT) <= 0)
				{
					return;
				}
				l_record.setInteger(VOTE_STARTS_LEFT, l_record.getInteger(VOTE_STARTS_LEFT) - 1);
				l_record.setLongArray(VOTES_STARTED, Append(l_record.getLongArray(VOTES_STARTED), ServerTime));
				int l_voters = l_room.Members.Count - 1;
				l_vote = new VoteKickState
				{
					Starter = p_session,
					Target = l_targetPlayer,
					TotalYes = l_voters / 2 + 1,
					EndTime = ServerTime + VOTE_TIME
				};
				l_vote.TotalNo = l_voters - l_vote.TotalYes + 1;
				l_vote.Yes.Add(p_session);
				l_room.VoteKick = l_vote;
			}
			else
			{
				if (l_target != l_vote.Target.UserName || p_session == l_vote.Target || l_vote.Yes.Contains(p_session) || l_vote.No.Contains(p_session))
				{
					return;
				}
				(l_yes ? l_vote.Yes : l_vote.No).Add(p_session);
			}

			SendVoteKick(l_room, l_vote);
			if (l_vote.Yes.Count >= l_vote.TotalYes)
			{
				l_room.VoteKick = null;
				SendVoteKickNotice(l_room, l_vote);
				EsObject l_record = m_players[l_vote.Target.UserName].getEsObject(PROFILE_VOTE_KICK);
				l_record.setLongArray(KICKS_SUFFERED, Append(l_record.getLongArray(KICKS_SUFFERED), ServerTime));
				RemoveFromRoom(l_vote.Target, KICKED_BY_VOTE);
			}
			else if (l_vote.No.Count >= l_vote.TotalNo)
			{
				l_room.VoteKick = null;
				SendVoteKickNotice(l_room, l_vote);
			}
		}

		/// <summary>A vote whose time is up fails: every player is told.</summary>
		private void CheckVoteKick(Room p_room, long p_now)
		{
			if (p_room.VoteKick != null && p_now >= p_room.VoteKick.EndTime)
			{
				VoteKickState l_vote = p_room.VoteKick;
				p_room.VoteKick = null;
				SendVoteKickNotice(p_room, l_vote);
			}
		}

		/// <summary>A player leaving: a vote on it ends, its vote is taken back.</summary>
		private static void VoteKickLeft(Room p_room, Session p_session)
		{
			VoteKickState l_vote = p_room.VoteKick;
			if (l_vote == null)
			{
				return;
			}
			if (l_vote.Target == p_session)
			{
				p_room.VoteKick = null;
				return;
			}
			l_vote.Yes.Remove(p_session);
			l_vote.No.Remove(p_session);
		}

		/// <summary>The vote as VoteKickEvent reads it: starter, target, the votes so far and needed, the voters, the end.</summary>
		private void SendVoteKick(Room p_room, VoteKickState p_vote)
		{
			List<string> l_voters = new List<string>();
			p_vote.Yes.ForEach(p_voter => l_voters.Add(p_voter.UserName));
			p_vote.No.ForEach(p_voter => l_voters.Add(p_voter.UserName));
			EsObject l_event = new EsObject();
			l_event.setByte(ACTION, VOTE_KICK);
			l_event.setInteger(SENDER, p_vote.Starter.GameClientId);
			l_event.setString("s", p_vote.Starter.UserName);
			l_event.setString("sn", Nickname(p_vote.Starter));
			l_event.setBoolean("st", p_vote.Starter.Team);
			l_event.setString("p", p_vote.Target.UserName);
			l_event.setString("pn", Nickname(p_vote.Target));
			l_event.setBoolean("pt", p_vote.Target.Team);
			l_event.setByte("y", (byte)p_vote.Yes.Count);
			l_event.setByte("n", (byte)p_vote.No.Count);
			l_event.setByte("t", (byte)p_vote.TotalYes);
			l_event.setByte("o", (byte)p_vote.TotalNo);
			l_event.setStringArray("v", l_voters.ToArray());
			l_event.setLong("e", p_vote.EndTime);
			SendToRoom(p_room, l_event);
		}

		/// <summary>The vote's result as a server notice (VoteKickMessage): the target's nickname and the votes.</summary>
		private void SendVoteKickNotice(Room p_room, VoteKickState p_vote)
		{
			EsObject l_notice = new EsObject();
			l_notice.setByte(ACTION, SERVER_CUSTOM_MESSAGE);
			l_notice.setByte(NOTICE_TYPE, VOTE_KICK_NOTICE);
			l_notice.setString("p", Nickname(p_vote.Target));
			l_notice.setByte("y", (byte)p_vote.Yes.Count);
			l_notice.setByte("n", (byte)p_vote.No.Count);
			l_notice.setByte("t", (byte)p_vote.TotalYes);
			l_notice.setByte("o", (byte)p_vote.TotalNo);
			SendToRoom(p_room, l_notice);
		}

		private string Nickname(Session p_session)
		{
			return m_players[p_session.UserName].getString("f");
		}

		private static long[] Append(long[] p_values, long p_value)
		{
			List<long> l_values = new List<long>(p_values);
			l_values.Add(p_value);
			return l_values.ToArray();
		}
		#endregion

		#region Room chat
		/// <summary>
		/// A chat message to the player's game room goes to every player of the room (the sender too), with the
		/// sender's name. Refused (ChatMessageRejected) when the player is not in that room or the message is empty;
		/// refused as a flood (ChatFloodDetected) when the player sent ChatFloodMessages messages in the last
		/// ChatFloodSeconds.
		/// </summary>
		private void PublicMessage(Session p_session, PublicMessageRequest p_request)
		{
			if (p_session.Room == null || p_request.RoomId != p_session.Room.Id || string.IsNullOrEmpty(p_request.Message))
			{
				p_session.Connection.Push(new GenericErrorResponse { ErrorType = ErrorType.ChatMessageRejected });
				return;
			}
			long l_now = ServerTime;
			while (p_session.ChatTimes.Count > 0 && l_now - p_session.ChatTimes.Peek() > ChatFloodSeconds * 1000f)
			{
				p_session.ChatTimes.Dequeue();
			}
			if (p_session.ChatTimes.Count >= ChatFloodMessages)
			{
				p_session.Connection.Push(new GenericErrorResponse { ErrorType = ErrorType.ChatFloodDetected });
				return;
			}
			p_session.ChatTimes.Enqueue(l_now);
			foreach (Session l_member in p_session.Room.Members)
			{
				l_member.Connection.Push(new PublicMessageEvent { Message = p_request.Message, UserName = p_session.UserName });
			}
		}
		#endregion
	}
}
