// Stand-in for the platform web service ("rapi"): the services the client calls (account read, friendships of the
// first and second friends API, social network friends and pictures, event and log notes), answered from the
// in-memory records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace Platform
{
	/// <summary>
	/// An HTTP status and a JSON body.
	/// </summary>
	internal class PlatformReply
	{
		public int Status;
		public JsonObject Body;
		/// <summary>An image sent instead of the JSON body (as image/png), or null.</summary>
		public byte[] Image;

		public PlatformReply(int p_status, JsonObject p_body)
		{
			Status = p_status;
			Body = p_body;
		}
	}

	/// <summary>
	/// Answers one call at a time (the server locks around Answer). A call naming an unknown player, friendship or
	/// invitation is answered 404, a wrong access token 401, a friendship that exists already 409, a missing field
	/// 400, each with {"success": false, "status": "error", "message": ...}; the client takes any of them as a
	/// failed call.
	/// </summary>
	internal class PlatformServices
	{
		private PlatformData m_data;
		private int m_friendshipCount;

		public List<Dictionary<string, string>> NotedEvents = new List<Dictionary<string, string>>();
		public List<Dictionary<string, string>> NotedLogs = new List<Dictionary<string, string>>();

		public PlatformServices(PlatformData p_data)
		{
			m_data = p_data;
			m_friendshipCount = p_data.Friendships.Count;
		}

		/// <summary>
		/// Routes a call by its path (and, for /v2/player/{id}/friends/invite, its method: GET lists, POST invites).
		/// </summary>
		public PlatformReply Answer(string p_method, string p_path, Dictionary<string, string> p_fields)
		{
			string[] parts = p_path.Trim('/').Split('/');
			switch (p_path.TrimEnd('/'))
			{
			case "/rapiGame/account/read":
				return ReadAccount(Field(p_fields, "accessToken"), Field(p_fields, "gukey"));
			case "/rapiFriend/friendship/list":
				return ListFriendships(Field(p_fields, "accessToken"), Field(p_fields, "account"));
			case "/rapiFriend/friendship/offerFriendship":
				return OfferFriendship(Field(p_fields, "accessToken"), Field(p_fields, "from"), Field(p_fields, "to"));
			case "/rapiFriend/friendship/acceptFriendship":
				return AnswerFriendship(Field(p_fields, "accessToken"), Field(p_fields, "gukey"), true);
			case "/rapiFriend/friendship/declineFriendship":
				return AnswerFriendship(Field(p_fields, "accessToken"), Field(p_fields, "gukey"), false);
			case "/rapiEvent/noteEvent":
				return Note(NotedEvents, p_fields, "event");
			case "/rapiLog/noteLog":
				return Note(NotedLogs, p_fields, "name");
			}

			if (parts.Length == 3 && parts[0] == "social" && parts[2] == "friends")
			{
				return ListSocialFriends(Field(p_fields, "access_token"), parts[1]);
			}
			if (parts.Length == 3 && parts[0] == "social" && parts[2] == "picture")
			{
				return Picture(Field(p_fields, "access_token"), parts[1]);
			}

			if (parts.Length >= 5 && parts[0] == "v2" && parts[1] == "player" && parts[3] == "friends")
			{
				string player = parts[2];
				string accessToken = Field(p_fields, "accessToken");
				if (parts.Length == 5 && parts[4] == "list")
				{
					return ListFriendsV2(accessToken, player);
				}
				if (parts.Length == 5 && parts[4] == "invite")
				{
					return p_method == "POST" ? InviteV2(accessToken, player, Field(p_fields, "toPlayer")) : ListInvitesV2(accessToken, player);
				}
				if (parts.Length == 6 && parts[4] == "invite" && (parts[5] == "accept" || parts[5] == "decline"))
				{
					return AnswerInviteV2(accessToken, player, Field(p_fields, "fromPlayer"), parts[5] == "accept");
				}
			}

			return Error(404, "unknown service " + p_path);
		}

		#region Account

		/// <summary>
		/// The account of p_gukey, for any signed-in caller.
		/// </summary>
		private PlatformReply ReadAccount(string p_accessToken, string p_gukey)
		{
			if (FindByToken(p_accessToken) == null)
			{
				return Error(401, "invalid access token");
			}
			PlatformPlayer player = Find(p_gukey);
			if (player == null)
			{
				return Error(404, "unknown player " + p_gukey);
			}

			JsonObject body = Success();
			body["object"] = PlayerInfo(player.Gukey);
			return new PlatformReply(200, body);
		}

		#endregion

		#region Friendships (first friends API)

		/// <summary>
		/// Every friendship of p_account: an accepted one from p_account's side (p_account as "from"), an offer as
		/// made (the player who offered as "from").
		/// </summary>
		private PlatformReply ListFriendships(string p_accessToken, string p_account)
		{
			PlatformReply refusal = CheckPlayer(p_account, p_accessToken);
			if (refusal != null)
			{
				return refusal;
			}

			JsonArray objects = new JsonArray();
			foreach (PlatformFriendship friendship in m_data.Friendships)
			{
				if (friendship.Involves(p_account))
				{
					objects.Add(FriendshipInfo(friendship, p_account));
				}
			}
			JsonObject body = Success();
			body["objects"] = objects;
			return new PlatformReply(200, body);
		}

		private PlatformReply OfferFriendship(string p_accessToken, string p_from, string p_to)
		{
			PlatformFriendship friendship;
			PlatformReply refusal = Offer(p_accessToken, p_from, p_to, out friendship);
			if (refusal != null)
			{
				return refusal;
			}

			JsonObject body = Success();
			body["object"] = FriendshipInfo(friendship, p_from);
			return new PlatformReply(200, body);
		}

		/// <summary>
		/// The receiver's answer to an open offer, named by the friendship's gukey.
		/// </summary>
		private PlatformReply AnswerFriendship(string p_accessToken, string p_friendshipGukey, bool p_accept)
		{
			PlatformFriendship friendship = m_data.Friendships.Find(f => f.Gukey == p_friendshipGukey);
			if (friendship == null || !friendship.IsOpen)
			{
				return Error(404, "no open friendship offer " + p_friendshipGukey);
			}
			PlatformReply refusal = CheckPlayer(friendship.To, p_accessToken);
			if (refusal != null)
			{
				return refusal;
			}

			friendship.ToStatus = p_accept ? PlatformFriendship.Accepted : PlatformFriendship.Declined;
			JsonObject body = Success();
			body["object"] = FriendshipInfo(friendship, friendship.To);
			return new PlatformReply(200, body);
		}

		/// <summary>
		/// The social network friends of p_player, with the platform player each is linked to (or null).
		/// </summary>
		private PlatformReply ListSocialFriends(string p_accessToken, string p_player)
		{
			PlatformReply refusal = CheckPlayer(p_player, p_accessToken);
			if (refusal != null)
			{
				return refusal;
			}

			JsonArray friends = new JsonArray();
			foreach (PlatformSocialFriend friend in m_data.SocialFriends)
			{
				if (friend.Player != p_player)
				{
					continue;
				}
				friends.Add(new JsonObject
				{
					["id"] = friend.Id,
					["fullId"] = friend.Network + ":" + friend.Id,
					["name"] = friend.Name,
					["network"] = friend.Network,
					["installed"] = friend.Installed,
					["rumPlayer"] = friend.Linked == null ? null : PlayerInfo(friend.Linked)
				});
			}
			return new PlatformReply(200, new JsonObject { ["data"] = friends });
		}

		/// <summary>
		/// The social network picture of player p_gukey, for any signed-in caller: the art is missing, so it is a
		/// blank placeholder (an empty image/png).
		/// </summary>
		private PlatformReply Picture(string p_accessToken, string p_gukey)
		{
			if (FindByToken(p_accessToken) == null)
			{
				return Error(401, "invalid access token");
			}
			if (Find(p_gukey) == null)
			{
				return Error(404, "unknown player " + p_gukey);
			}
			return new PlatformReply(200, null) { Image = new byte[0] };
		}

		#endregion

		#region Friends (second friends API)

		/// <summary>
		/// The players p_player is friends with (both sides accepted).
		/// </summary>
		private PlatformReply ListFriendsV2(string p_accessToken, string p_player)
		{
			PlatformReply refusal = CheckPlayer(p_player, p_accessToken);
			if (refusal != null)
			{
				return refusal;
			}

			JsonArray friends = new JsonArray();
			foreach (PlatformFriendship friendship in m_data.Friendships)
			{
				if (friendship.IsAccepted && friendship.Involves(p_player))
				{
					friends.Add(InviteInfo(friendship.From == p_player ? friendship.To : friendship.From, friendship));
				}
			}
			return new PlatformReply(200, new JsonObject { ["status"] = "success", ["friends"] = friends });
		}

		/// <summary>
		/// The open offers p_player made (sentInvites, by receiver) and received (pendingInvites, by sender).
		/// </summary>
		private PlatformReply ListInvitesV2(string p_accessToken, string p_player)
		{
			PlatformReply refusal = CheckPlayer(p_player, p_accessToken);
			if (refusal != null)
			{
				return refusal;
			}

			JsonArray sent = new JsonArray();
			JsonArray pending = new JsonArray();
			foreach (PlatformFriendship friendship in m_data.Friendships)
			{
				if (!friendship.IsOpen)
				{
					continue;
				}
				if (friendship.From == p_player)
				{
					sent.Add(InviteInfo(friendship.To, friendship));
				}
				else if (friendship.To == p_player)
				{
					pending.Add(InviteInfo(friendship.From, friendship));
				}
			}
			return new PlatformReply(200, new JsonObject { ["status"] = "success", ["sentInvites"] = sent, ["pendingInvites"] = pending });
		}

		private PlatformReply InviteV2(string p_accessToken, string p_player, string p_toPlayer)
		{
			PlatformFriendship friendship;
			PlatformReply refusal = Offer(p_accessToken, p_player, p_toPlayer, out friendship);
			if (refusal != null)
			{
				return refusal;
			}
			return new PlatformReply(200, new JsonObject { ["status"] = "success", ["time_stamp"] = Text(friendship.Created) });
		}

		/// <summary>
		/// p_player's answer to the open offer p_fromPlayer made.
		/// </summary>
		private PlatformReply AnswerInviteV2(string p_accessToken, string p_player, string p_fromPlayer, bool p_accept)
		{
			PlatformReply refusal = CheckPlayer(p_player, p_accessToken);
			if (refusal != null)
			{
				return refusal;
			}
			PlatformFriendship friendship = m_data.Friendships.Find(f => f.IsOpen && f.From == p_fromPlayer && f.To == p_player);
			if (friendship == null)
			{
				return Error(404, "no open invitation from " + p_fromPlayer);
			}

			friendship.ToStatus = p_accept ? PlatformFriendship.Accepted : PlatformFriendship.Declined;
			return new PlatformReply(200, new JsonObject { ["status"] = "success", ["message"] = p_accept ? "invitation accepted" : "invitation declined" });
		}

		#endregion

		#region Notes

		/// <summary>
		/// Keeps the call's fields; p_requiredField must be among them.
		/// </summary>
		private PlatformReply Note(List<Dictionary<string, string>> p_notes, Dictionary<string, string> p_fields, string p_requiredField)
		{
			if (string.IsNullOrEmpty(Field(p_fields, p_requiredField)))
			{
				return Error(400, "missing field " + p_requiredField);
			}
			p_notes.Add(new Dictionary<string, string>(p_fields));
			return new PlatformReply(200, Success());
		}

		#endregion

		#region Helpers

		/// <summary>
		/// A new offer from p_from (who must hold p_accessToken) to p_to, unless the two have one open or accepted.
		/// </summary>
		private PlatformReply Offer(string p_accessToken, string p_from, string p_to, out PlatformFriendship p_friendship)
		{
			p_friendship = null;
			PlatformReply refusal = CheckPlayer(p_from, p_accessToken);
			if (refusal != null)
			{
				return refusal;
			}
			if (Find(p_to) == null)
			{
				return Error(404, "unknown player " + p_to);
			}
			if (p_to == p_from || m_data.Friendships.Exists(f => f.Involves(p_from) && f.Involves(p_to) && (f.IsOpen || f.IsAccepted)))
			{
				return Error(409, "a friendship between " + p_from + " and " + p_to + " exists already");
			}

			m_friendshipCount++;
			p_friendship = new PlatformFriendship
			{
				Gukey = "fs-new-" + m_friendshipCount,
				From = p_from,
				FromStatus = PlatformFriendship.Accepted,
				To = p_to,
				ToStatus = PlatformFriendship.Proposed,
				Created = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
			};
			m_data.Friendships.Add(p_friendship);
			return null;
		}

		/// <summary>
		/// Null when p_gukey is a player holding p_accessToken, else the refusal.
		/// </summary>
		private PlatformReply CheckPlayer(string p_gukey, string p_accessToken)
		{
			PlatformPlayer player = Find(p_gukey);
			if (player == null)
			{
				return Error(404, "unknown player " + p_gukey);
			}
			if (player.AccessToken != p_accessToken)
			{
				return Error(401, "invalid access token");
			}
			return null;
		}

		private PlatformPlayer Find(string p_gukey)
		{
			return m_data.Players.Find(p => p.Gukey == p_gukey);
		}

		private PlatformPlayer FindByToken(string p_accessToken)
		{
			return m_data.Players.Find(p => p.AccessToken == p_accessToken);
		}

		private JsonObject PlayerInfo(string p_gukey)
		{
			return new JsonObject { ["gukey"] = p_gukey, ["screenName"] = Find(p_gukey).ScreenName };
		}

		/// <summary>
		/// A friendship as p_viewer is shown it: an accepted one with p_viewer's side as "from", an offer as made.
		/// </summary>
		private JsonObject FriendshipInfo(PlatformFriendship p_friendship, string p_viewer)
		{
			bool turned = p_friendship.IsAccepted && p_friendship.To == p_viewer;
			return new JsonObject
			{
				["gukey"] = p_friendship.Gukey,
				["fromPlayerInfo"] = PlayerInfo(turned ? p_friendship.To : p_friendship.From),
				["fromAcceptanceStatus"] = turned ? p_friendship.ToStatus : p_friendship.FromStatus,
				["toPlayerInfo"] = PlayerInfo(turned ? p_friendship.From : p_friendship.To),
				["toAcceptanceStatus"] = turned ? p_friendship.FromStatus : p_friendship.ToStatus
			};
		}

		/// <summary>
		/// The other player of a friendship, with the friendship's date (milliseconds, as text).
		/// </summary>
		private JsonObject InviteInfo(string p_gukey, PlatformFriendship p_friendship)
		{
			return new JsonObject { ["gukey"] = p_gukey, ["screenName"] = Find(p_gukey).ScreenName, ["date_created"] = Text(p_friendship.Created) };
		}

		private static JsonObject Success()
		{
			return new JsonObject { ["success"] = true };
		}

		public static PlatformReply Error(int p_status, string p_message)
		{
			return new PlatformReply(p_status, new JsonObject { ["success"] = false, ["status"] = "error", ["message"] = p_message });
		}

		private static string Field(Dictionary<string, string> p_fields, string p_name)
		{
			string value;
			return p_fields.TryGetValue(p_name, out value) ? value : null;
		}

		private static string Text(long p_value)
		{
			return p_value.ToString(CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
