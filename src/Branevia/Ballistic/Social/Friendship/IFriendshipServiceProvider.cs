using System;
using Branevia.Ballistic.Social.Friendship.Event;

namespace Branevia.Ballistic.Social.Friendship
{
    /// <summary>
    /// Defines the methods for interacting with a friendship relationship between players.
    /// </summary>
    public interface IFriendshipServiceProvider
    {
        #region Service events

        /// <summary>
        /// Fired when the list of friends is received from the service.
        /// </summary>
        event EventHandler<FriendListReceivedEventArgs> FriendsListReceived;

        /// <summary>
        /// Fired when the list of invites is received from the service.
        /// </summary>
        event EventHandler<InviteListReceivedEventArgs> InviteListReceived;

        /// <summary>
        /// Fired when an invitation has been sent to another player.
        /// </summary>
        event EventHandler<PlayerInvitedEventArgs> PlayerInvited;

        /// <summary>
        /// Fired when a reply to an invitation has been sent.
        /// </summary>
        event EventHandler<RepliedToInviteEventArgs> RepliedToInvite;

        /// <summary>
        /// Fired when the friendship status with a player has been received.
        /// </summary>
        event EventHandler<FriendshipStatusReceivedEventArgs> FriendshipStatusReceived;

        /// <summary>
        /// Fired when a player has been removed from the friend list.
        /// </summary>
        event EventHandler<FriendRemovedEventArgs> FriendRemoved;

        /// <summary>
        /// Fired when a player has been blocked.
        /// </summary>
        event EventHandler<PlayerBlockedEventArgs> PlayerBlocked;

        /// <summary>
        /// Fired when a player has been removed from the block list.
        /// </summary>
        event EventHandler<PlayerBlockRemovedEventArgs> PlayerBlockRemoved;

        #endregion

        /// <summary>
        /// Requests the list of friends.
        /// </summary>
        void RequestFriendsList();

        /// <summary>
        /// Requests the list of new invites received.
        /// </summary>
        void RequestInviteList();

        /// <summary>
        /// Method that sends an invitation to another player.
        /// </summary>
        /// <param name="p_rumPlayerGukey">The player to invite.</param>
        void InvitePlayer(string p_rumPlayerGukey);

        /// <summary>
        /// Method that sends a reply to an invitation.
        /// </summary>
        /// <param name="p_friendshipGukey">The invitation to reply to.</param>
        /// <param name="p_accept">True to accept/ False to decline</param>
        void ReplyToFriendship(string p_friendshipGukey, bool p_accept);

        /// <summary>
        /// Method that sends a reply to an invitation.
        /// </summary>
        /// <param name="p_friendshipGukey">The invitation to reply to.</param>
        /// <param name="p_accept">True to accept/ False to decline</param>
        /// <param name="p_blockTimeS">The time, in seconds that the user will be blocked in case they are declined.</param>
        void ReplyToFriendship(string p_friendshipGukey, bool p_accept, int p_blockTimeS);

        /// <summary>
        /// Method that requests the friendship status of the current player with another.
        /// </summary>
        /// <param name="p_rumPlayerGukey">The player with which the friendship should be checked.</param>
        void CheckFriendshipStatus(string p_rumPlayerGukey);

        /// <summary>
        /// Method that remotes a player from the friend list.
        /// </summary>
        /// <param name="p_rumPlayerGukey">The player to remove.</param>
        void RemoveFriend(string p_rumPlayerGukey);

        /// <summary>
        /// Method that remotes a player from the friend list, with a block for a predetermined period of time.
        /// </summary>
        /// <param name="p_rumPlayerGukey">The player to remove.</param>
        /// <param name="p_blockTimeS">The time, in seconds, for the block.</param>
        void RemoveFriend(string p_rumPlayerGukey, int p_blockTimeS);

        /// <summary>
        /// Method that blocks a player.
        /// </summary>
        /// <param name="p_rumPlayerGukey">The player to block.</param>
        void BlockPlayer(string p_rumPlayerGukey);

        /// <summary>
        /// Method that removes a player from the block list.
        /// </summary>
        /// <param name="p_rumPlayerGukey">The player to unblock.</param>
        void RemovePlayerBlock(string p_rumPlayerGukey);
    }
}
