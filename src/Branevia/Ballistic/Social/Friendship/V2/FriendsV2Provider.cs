/*
 * Implements the second friendship protocol with one platform request per operation: friends list,
 * invite list, sending an invite and replying to one. Each request first checks the stored user
 * information and reports failure at once if it is invalid. FriendsV2Mapping parses each response
 * into a response object, whose Success and fields are forwarded to the inherited callbacks.
 * Friends and invites are fetched separately, and no refresh follows an invite or a reply.
 * Operations not yet supported log a warning and report failure synchronously.
 */
using System.Collections.Generic;

using UnityEngine;
using LitJson;
using com.branevia;
using com.branevia.platform;
using com.branevia.platform.rapi;
using Branevia.Ballistic.Social.Friendship.V2.Mapping;
using Branevia.Ballistic.Social.Friendship.V2.Response;

namespace Branevia.Ballistic.Social.Friendship.V2 {
    public class FriendsV2Provider : FriendshipServiceProvider
    {
        /// <summary>
        /// Path templates filled with string.Format. List requests put the access token in the
        /// query string, while invite and reply requests send it as a request field.
        /// </summary>
        private class PlatformEndpoint
        {
            // GET ACCOUNT RELATIONSHIPS
            internal const string FRIEND_LIST_ENDPOINT = "/v2/player/{0}/friends/list?accessToken={1}&channel={2}&fields=screenName,gukey,date";
            internal const string INVITE_LIST_ENDPOINT = "/v2/player/{0}/friends/invite?accessToken={1}";

            // INVITE FRIEND
            internal const string INVITE_PLAYER_ENDPOINT = "/v2/player/{0}/friends/invite";

            // REPLY TO INVITE
            // {0} is the replying player's gukey
            // {1} is accept or decline
            internal const string REPLY_TO_INVITE_ENDPOINT     = "/v2/player/{0}/friends/invite/{1}"; 
        }

        public FriendsV2Provider(string p_rumPlayerGukey, string p_gamePlayerGukey, string p_accessToken, string p_channel) 
            : base(p_rumPlayerGukey, p_gamePlayerGukey, p_accessToken, p_channel)
        {
        }

        public override void RequestFriendsList()
        {
            RequestFriendListFromPlatform();
        }

        public override void RequestInviteList()
        {
            RequestInviteListFromPlatform();
        }

        public override void InvitePlayer(string p_rumPlayerGukey)
        {
            InvitePlayerFromPlatform(p_rumPlayerGukey);
        }

        public override void ReplyToFriendship(string p_friendshipGukey, bool p_accept, int p_blockTimeS)
        {
            ReplyToFriendshipOnPlatform(p_friendshipGukey, p_accept, p_blockTimeS);
        }

        /// <summary>
        /// The failure callback fires before this method returns.
        /// </summary>
        public override void CheckFriendshipStatus(string p_rumPlayerGukey)
        {
            Debug.LogWarning(
                string.Format(
                    "FriendsV2Provider::CheckFriendshipStatus(p_rumPlayerGukey={0}): Provider does not support checking for friendship status yet.", 
                    p_rumPlayerGukey)
            );
            OnFriendshipStatusReceived(false, p_rumPlayerGukey);
        }

        public override void RemoveFriend(string p_rumPlayerGukey, int p_blockTimeS) {
            Debug.LogWarning(
                string.Format(
                    "FriendsV2Provider::RemoveFriend(p_rumPlayerGukey={0}): Provider does not support removing a friend yet.", 
                    p_rumPlayerGukey)
            );
            OnFriendRemoved(false, p_rumPlayerGukey, p_blockTimeS);
        }

        public override void BlockPlayer(string p_rumPlayerGukey)
        {
            Debug.LogWarning(
                string.Format(
                    "FriendsV2Provider::BlockPlayer(p_rumPlayerGukey={0}): Provider does not support blocking a player yet.", 
                    p_rumPlayerGukey)
            );
            OnPlayerBlocked(false, false, p_rumPlayerGukey);
        }

        public override void RemovePlayerBlock(string p_rumPlayerGukey)
        {
            Debug.LogWarning(
                string.Format(
                    "FriendsV2Provider::RemovePlayerBlock(p_rumPlayerGukey={0}): Provider does not support removing a player block yet.", 
                    p_rumPlayerGukey)
            );
            OnPlayerBlockRemoved(false, p_rumPlayerGukey);
        }

        /// <summary>
        /// Results go to PendingInviteListReceived. Invalid user information fails the invite
        /// callback with null lists.
        /// </summary>
        private void RequestInviteListFromPlatform() {
            if(!IsUserInformationValid()) {
                OnPendingInvitesReceived(false, null, null);
                return;
            }

            string endpoint = string.Format(PlatformEndpoint.INVITE_LIST_ENDPOINT, m_rumPlayerGukey, m_accessToken);
            PlatformManager.Instance.ExecutePlatformCall(endpoint, PendingInviteListReceived);
        }

        /// <summary>
        /// Results go to RumbleFriendListReceived; the channel is part of the query string.
        /// </summary>
        private void RequestFriendListFromPlatform() {
            if(!IsUserInformationValid()) {
                OnFriendsListReceived(false, null);
                return;
            }

            string endpoint = string.Format(PlatformEndpoint.FRIEND_LIST_ENDPOINT, m_rumPlayerGukey, m_accessToken, m_channel);
            PlatformManager.Instance.ExecutePlatformCall(endpoint, RumbleFriendListReceived);
        }

        /// <summary>
        /// Posts to the local player's invite path. The mapping later reads the target back from
        /// the toPlayer request field, so that field name must stay in step with
        /// JsonToInviteResponse.
        /// </summary>
        private void InvitePlayerFromPlatform(string p_rumPlayerGukey) {
            if(!IsUserInformationValid()) {
                OnPlayerInvited(false, p_rumPlayerGukey, 0);
                return;
            }

            RapiExecutorData reqData = new RapiExecutorData();
            reqData.AddField("accessToken", m_accessToken);
            reqData.AddField("toPlayer", p_rumPlayerGukey);

            string endpoint = string.Format(PlatformEndpoint.INVITE_PLAYER_ENDPOINT, m_rumPlayerGukey);
            PlatformManager.Instance.ExecutePlatformCall(endpoint, reqData, FriendInvitationSucceeded);
        }

        /// <summary>
        /// p_friendshipGukey is sent as fromPlayer, the player whose invite is being answered. The
        /// mapping reads the target back from that field and derives the accept flag from the
        /// endpoint suffix. blockTime is sent only when p_blockTimeS is zero or more. Example:
        /// accepting with -1 posts to /v2/player/{local gukey}/friends/invite/accept with just
        /// accessToken and fromPlayer.
        /// </summary>
        private void ReplyToFriendshipOnPlatform(string p_friendshipGukey, bool p_accept, int p_blockTimeS) {
            if(!IsUserInformationValid()) {
                OnRepliedToInvite(false, null, p_accept);
                return;
            }

            RapiExecutorData reqData = new RapiExecutorData();
            reqData.AddField("accessToken", m_accessToken);
            reqData.AddField("fromPlayer", p_friendshipGukey);
            if(p_blockTimeS >= 0) {
                reqData.AddField("blockTime", p_blockTimeS);
            }

            string endpoint = string.Format(PlatformEndpoint.REPLY_TO_INVITE_ENDPOINT, m_rumPlayerGukey, (p_accept ? "accept" : "decline"));
            PlatformManager.Instance.ExecutePlatformCall(endpoint, reqData, ReplyToInviteSucceeded);
        }

        /// <summary>
        /// Success means the mapping produced a Friends list. An empty array still counts as
        /// success and yields an empty list.
        /// </summary>
        private void RumbleFriendListReceived(JsonData p_jsonData, RapiExecutor p_executor)
        {
            if(p_jsonData == null)
            {
                OnFriendsListReceived(false, null);
                return;
            }

            FriendListResponse friendListResponse = FriendsV2Mapping.JsonToFriendListResponse(m_rumPlayerGukey, p_jsonData);
            OnFriendsListReceived(friendListResponse.Friends != null, friendListResponse.Friends);
        }

        /// <summary>
        /// Both inherited lists are cleared before the success check. A failed status therefore
        /// hands the callback the emptied lists rather than null. On success, a missing array
        /// leaves its list empty.
        /// </summary>
        private void PendingInviteListReceived(JsonData p_jsonData, RapiExecutor p_executor) {
            if(p_jsonData == null) {
                OnPendingInvitesReceived(false, null, null);
                return;
            }

            InviteListResponse inviteListResponse = FriendsV2Mapping.JsonToInviteListResponse(m_rumPlayerGukey, p_jsonData);
            
            m_sentInvites.Clear();
            m_pendingInvites.Clear();
            
            if(inviteListResponse.Success) {
                if(inviteListResponse.SentInvites != null) {
                    m_sentInvites.AddRange(inviteListResponse.SentInvites);
                }
                if(inviteListResponse.PendingInvites != null) {
                    m_pendingInvites.AddRange(inviteListResponse.PendingInvites);
                }
            }
            
            OnPendingInvitesReceived(inviteListResponse.Success, m_pendingInvites, m_sentInvites);
            return;
        }

        /// <summary>
        /// Success and the timestamp come from the response JSON, while the target gukey comes from
        /// the request fields.
        /// </summary>
        private void FriendInvitationSucceeded(JsonData p_jsonData, RapiExecutor p_executor)
        {
            if(p_jsonData == null)
            {
                OnPlayerInvited(false, null, 0);
                return;
            }

            InviteResponse inviteResponse = FriendsV2Mapping.JsonToInviteResponse(p_jsonData, p_executor);
            OnPlayerInvited(inviteResponse.Success, inviteResponse.TargetRumPlayerGukey, inviteResponse.TimeStamp);
        }

        /// <summary>
        /// A null response reports failure with no gukey and accepted=false, whatever was
        /// requested.
        /// </summary>
        private void ReplyToInviteSucceeded(JsonData p_jsonData, RapiExecutor p_executor)
        {
            if(p_jsonData == null)
            {
                OnRepliedToInvite(false, null, false);
                return;
            }

            InviteReplyResponse inviteReplyResponse = FriendsV2Mapping.JsonToInviteReplyResponse(p_jsonData, p_executor);
            OnRepliedToInvite(inviteReplyResponse.Success, inviteReplyResponse.TargetRumPlayerGukey, inviteReplyResponse.Accepted);
        }
    }
}
