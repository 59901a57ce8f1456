/*
 * Abstract base for friendship back ends. It stores the player's identity and token, creates four
 * empty lists for subclasses to fill, and exposes one event per operation. A subclass implements
 * each abstract request method, does its work, then calls the matching protected On* helper, which
 * wraps the results in an event-args object and raises the event. Two convenience overloads
 * forward to the abstract versions with a block time of 0.
 */
using System;
using System.Collections.Generic;
using Branevia.Ballistic.Social.Friendship.Event;
using com.branevia.platform.rapi;

namespace Branevia.Ballistic.Social.Friendship {
	public abstract class FriendshipServiceProvider : IFriendshipServiceProvider {
		/// <summary>
		/// Lists start empty rather than null, so subclasses can add to them without checks; the
		/// credentials cannot change after construction because their setters are private.
		/// </summary>
		public FriendshipServiceProvider(string p_rumPlayerGukey, string p_gamePlayerGukey, string p_accessToken, string p_channel) {
			this.m_rumPlayerGukey = p_rumPlayerGukey;
			this.m_gamePlayerGukey = p_gamePlayerGukey;
			this.m_accessToken = p_accessToken;
			this.m_channel = p_channel;

			this.m_rumFriends = new List<RumFriendship>();
			this.m_socialFriends = new List<SocialFriend>();
			this.m_pendingInvites = new List<RumFriendship>();
			this.m_sentInvites = new List<RumFriendship>();
		}

		#region Events

		public event EventHandler<FriendListReceivedEventArgs> FriendsListReceived;
		public event EventHandler<InviteListReceivedEventArgs> InviteListReceived;
		public event EventHandler<PlayerInvitedEventArgs> PlayerInvited;
		public event EventHandler<RepliedToInviteEventArgs> RepliedToInvite;
		public event EventHandler<FriendshipStatusReceivedEventArgs> FriendshipStatusReceived;
		public event EventHandler<FriendRemovedEventArgs> FriendRemoved;
		public event EventHandler<PlayerBlockedEventArgs> PlayerBlocked;
		public event EventHandler<PlayerBlockRemovedEventArgs> PlayerBlockRemoved;

		#endregion //Events

		protected string m_rumPlayerGukey { get; private set; }
		protected string m_gamePlayerGukey { get; private set; }
		protected string m_accessToken { get; private set; }
		protected string m_channel { get; private set; }

		/// <summary>
		/// These are protected fields rather than properties, so a subclass may replace or refill
		/// these caches; nothing in this class reads them.
		/// </summary>
		protected List<RumFriendship> m_rumFriends;
        protected List<SocialFriend> m_socialFriends;
		protected List<RumFriendship> m_pendingInvites;
		protected List<RumFriendship> m_sentInvites;

		/// <summary>
		/// Every request method returns nothing; the protected On* helpers below are the only shown
		/// way its results reach callers.
		/// </summary>
		public abstract void RequestFriendsList();
		public abstract void RequestInviteList();
		public abstract void InvitePlayer(string p_rumPlayerGukey);
		public abstract void ReplyToFriendship(string p_friendshipGukey, bool p_accept, int p_blockTimeS);
		public abstract void CheckFriendshipStatus(string p_rumPlayerGukey);
		public abstract void RemoveFriend(string p_rumPlayerGukey, int p_blockTimeS);
		public abstract void BlockPlayer(string p_rumPlayerGukey);
		public abstract void RemovePlayerBlock(string p_rumPlayerGukey);

		/// <summary>
		/// Forwards with blockTimeS 0, so a plain accept or decline reaches the abstract overload
		/// with no block time.
		/// </summary>
		public virtual void ReplyToFriendship(string p_friendshipGukey, bool p_accept) {
			this.ReplyToFriendship(p_friendshipGukey, p_accept, 0);
		}

		/// <summary>
		/// Same defaulting as above: a removal without a block duration passes 0 seconds.
		/// </summary>
		public virtual void RemoveFriend(string p_rumPlayerGukey) {
			this.RemoveFriend(p_rumPlayerGukey, 0);
		}

		/// <summary>
		/// True only when both the platform player key and the access token are non-empty; the game
		/// key and channel are not checked. For example, a key that is set with a token of "" gives
		/// false.
		/// </summary>
		protected bool IsUserInformationValid() {
			return !string.IsNullOrEmpty(this.m_rumPlayerGukey) && !string.IsNullOrEmpty(this.m_accessToken);
		}

		#region Events Callback

		/// <summary>
		/// Each On* helper raises its event only when a handler is subscribed, building fresh args
		/// from its parameters; with no handlers the result is dropped silently. Here
		/// p_socialFriends defaults to null for back ends without a social list.
		/// </summary>
		protected void OnFriendsListReceived(bool p_success, List<RumFriendship> p_rumbleFriends, List<SocialFriend> p_socialFriends = null) {
			if (this.FriendsListReceived != null) {
				this.FriendsListReceived(this, new FriendListReceivedEventArgs(p_success, p_rumbleFriends, p_socialFriends));
			}
		}

		protected void OnPendingInvitesReceived(bool p_success, List<RumFriendship> p_pendingInvites, List<RumFriendship> p_sentInvites) {
			if (this.InviteListReceived != null) {
				this.InviteListReceived(this, new InviteListReceivedEventArgs(p_success, p_pendingInvites, p_sentInvites));
			}
		}

		protected void OnPlayerInvited(bool p_success, string p_targetRumPlayerGukey, long p_timestamp) {
			if (this.PlayerInvited != null) {
				this.PlayerInvited(this, new PlayerInvitedEventArgs(p_success, p_targetRumPlayerGukey, p_timestamp));
			}
		}

		protected void OnRepliedToInvite(bool p_success, string p_friendshipGukey, bool p_accepted) {
			if (this.RepliedToInvite != null) {
				this.RepliedToInvite(this, new RepliedToInviteEventArgs(p_success, p_friendshipGukey, p_accepted));
			}
		}

		/// <summary>
		/// The defaults let a failure be reported with just the success flag and key, giving Status
		/// false and FriendStatus null.
		/// </summary>
		protected void OnFriendshipStatusReceived(bool p_success, string p_targetRumPlayerGukey, bool p_status = false, string p_friendStatus = null) {
			if (this.FriendshipStatusReceived != null) {
				this.FriendshipStatusReceived(this, new FriendshipStatusReceivedEventArgs(p_success, p_targetRumPlayerGukey, p_status, p_friendStatus));
			}
		}

		/// <summary>
		/// Passes the block time through as given, including the 0 supplied by the short
		/// RemoveFriend overload.
		/// </summary>
		protected void OnFriendRemoved(bool p_success, string p_friendRumPlayerGukey, int p_blockTimeS) {
			if (this.FriendRemoved != null) {
				this.FriendRemoved(this, new FriendRemovedEventArgs(p_success, p_friendRumPlayerGukey, p_blockTimeS));
			}
		}

		protected void OnPlayerBlocked(bool p_success, bool p_blocked, string p_targetRumPlayerGukey) {
			if (this.PlayerBlocked != null) {
				this.PlayerBlocked(this, new PlayerBlockedEventArgs(p_success, p_blocked, p_targetRumPlayerGukey));
			}
		}

		protected void OnPlayerBlockRemoved(bool p_success, string p_rumPlayerGukey) {
			if (this.PlayerBlockRemoved != null) {
				this.PlayerBlockRemoved(this, new PlayerBlockRemovedEventArgs(p_success, p_rumPlayerGukey));
			}
		}

		#endregion //Events Callback
	}
}
