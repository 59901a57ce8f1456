/*
 * Implements the first friendship protocol against the platform. Each request becomes a platform
 * call, and outcomes are reported through the inherited On… callbacks. A friend-list refresh is a
 * two-stage chain: the platform friendship list is fetched and sorted into the inherited friend,
 * pending-invite and sent-invite lists, and only on success is the social friends list fetched.
 * After that, the friends and invite callbacks fire together. Sending an invite or replying to one
 * triggers the same refresh once a response arrives. Operations this protocol lacks log a warning
 * and report failure before returning.
 */
using System;
using System.Collections.Generic;

using LitJson;
using UnityEngine;
using com.branevia;
using com.branevia.platform;
using com.branevia.platform.rapi;
using Branevia.Ballistic.Social.Friendship.Mapping;

namespace Branevia.Ballistic.Social.Friendship
{

    /// <summary>
    /// Handles POST and GET requests to Friendmanager endpoints.
    /// </summary>
    public class FriendsV1Provider : FriendshipServiceProvider
    {
        /// <summary>
        /// Path templates filled with string.Format. The GET variants carry in the query string the
        /// values that the POST variants send as request fields.
        /// </summary>
        private class PlatformEndpoint
        {
            // RAPI
            internal const string FRIENDS_LIST_POST = "/rapiFriend/friendship/list";
            /// <summary>
            /// {0} is the local player's gukey and {1} the access token.
            /// </summary>
            internal const string FRIENDS_LIST_GET = "/rapiFriend/friendship/list?account={0}&accessToken={1}";

            // SOCIAL
            internal const string SOCIAL_FRIENDS_LIST_POST = "/social/{0}/friends";
            /// <summary>
            /// {0} is the local player's gukey and {1} the access token.
            /// </summary>
            internal const string SOCIAL_FRIENDS_LIST_GET = "/social/{0}/friends?access_token={1}&fields=name,id,installed";

            // REPLY TO INVITE
            internal const string REPLY_TO_INVITE_POST = "/rapiFriend/friendship/{0}"; // {0} is acceptFriendship or declineFriendship
            internal const string REPLY_TO_INVITE_GET = "/rapiFriend/friendship/{0}?accessToken={1}&gukey={2}"; // {0} is acceptFriendship or declineFriendship

            // PROPOSE FRIENDSHIP
            internal const string PROPOSE_FRIENDSHIP_GET = "/rapiFriend/friendship/offerFriendship?accessToken={0}&from={1}&to={2}";
            internal const string PROPOSE_FRIENDSHIP_POST = "/rapiFriend/friendship/offerFriendship";
        }

        public FriendsV1Provider(string p_rumPlayerGukey, string p_gamePlayerGukey, string p_accessToken, string p_channel) 
            : base(p_rumPlayerGukey, p_gamePlayerGukey, p_accessToken, p_channel)
        {
        }

        public override void RequestFriendsList()
        {            
            RequestFriendListFromPlatform();
        }

        /// <summary>
        /// Pending invites arrive as part of RequestFriendsList in this protocol, so this only logs
        /// and fires no callback.
        /// </summary>
        public override void RequestInviteList()
        {
            Debug.LogWarning(string.Format("FriendsV1Provider::RequestInviteList(p_rumPlayerGukey={0}): Provider does not support checking requesting pending invites. Friend list will account for that.", m_rumPlayerGukey));
        }

        public override void InvitePlayer(string p_rumPlayerGukey)
        {
            OfferRumbleFriendship(p_rumPlayerGukey);
        }

        public override void ReplyToFriendship(string p_friendshipGukey, bool p_accept, int p_blockTimeS)
        {
            ReplyToFriendshipOnPlatform(p_friendshipGukey, p_accept, p_blockTimeS);
        }

        public override void CheckFriendshipStatus(string p_rumPlayerGukey)
        {
            Debug.LogWarning(string.Format("FriendsV1Provider::CheckFriendshipStatus(p_rumPlayerGukey={0}): Provider does not support checking for friendship status.", p_rumPlayerGukey));
            // The failure callback fires synchronously, before this method returns.
            OnFriendshipStatusReceived(false, p_rumPlayerGukey);
        }

        public override void RemoveFriend(string p_rumPlayerGukey, int p_blockTimeS)
        {
            Debug.LogWarning(string.Format("FriendsV1Provider::RemoveFriend(p_rumPlayerGukey={0}, p_blockTimeS={1}): Provider does not support removing friends.", p_rumPlayerGukey, p_blockTimeS));
            OnFriendRemoved(false, p_rumPlayerGukey, p_blockTimeS);
        }

        public override void BlockPlayer(string p_rumPlayerGukey)
        {
            Debug.LogWarning(string.Format("FriendsV1Provider::BlockPlayer(p_rumPlayerGukey={0}): Provider does not support blocking a player.", p_rumPlayerGukey));
            OnPlayerBlocked(false, false, p_rumPlayerGukey);
        }

        public override void RemovePlayerBlock(string p_rumPlayerGukey)
        {
            Debug.LogWarning(string.Format("FriendsV1Provider::RemovePlayerBlock(p_rumPlayerGukey={0}): Provider does not support removing a player block.", p_rumPlayerGukey));
            OnPlayerBlockRemoved(false, p_rumPlayerGukey);
        }

        /// <summary>
        /// Starts the refresh chain. Invalid user information ends it immediately with a failed
        /// friends callback; otherwise the response goes to RumbleFriendListReceived. Every caller
        /// in this class uses the POST default, so the GET branch runs only when false is passed.
        /// </summary>
        private void RequestFriendListFromPlatform(bool p_usePost = true)
        {
            if(!IsUserInformationValid())
            {
                OnFriendsListReceived(false, null);
                return;
            }

            string endpoint = null;

            if(p_usePost)
            {
                RapiExecutorData reqData = new RapiExecutorData();
                reqData.AddField("account", m_rumPlayerGukey);
                reqData.AddField("accessToken", m_accessToken);
                reqData.AddField("fields", "name,id,installed");
                PlatformManager.Instance.ExecutePlatformCall(PlatformEndpoint.FRIENDS_LIST_POST, reqData, RumbleFriendListReceived);
            }
            else
            {
                endpoint = string.Format(PlatformEndpoint.FRIENDS_LIST_GET, m_rumPlayerGukey, m_accessToken);
                PlatformManager.Instance.ExecutePlatformCall(endpoint, RumbleFriendListReceived);
            }
        }

        /// <summary>
        /// Second stage of the refresh, called from RumbleFriendListReceived only after the
        /// platform list was sorted. Its response goes to SocialFriendListReceived.
        /// </summary>
        private void RequestFriendListFromSocialApi(bool p_usePost = true)
        {
            string endpoint = null;
            if(p_usePost)
            {
                RapiExecutorData reqData = new RapiExecutorData();
                reqData.AddField("access_token", m_accessToken);
                endpoint = string.Format(PlatformEndpoint.SOCIAL_FRIENDS_LIST_POST, m_rumPlayerGukey);
                PlatformManager.Instance.ExecutePlatformCall(endpoint, reqData, SocialFriendListReceived);    
            }
            else
            {
                endpoint = string.Format(PlatformEndpoint.SOCIAL_FRIENDS_LIST_GET, m_rumPlayerGukey, m_accessToken);
                PlatformManager.Instance.ExecutePlatformCall(endpoint, SocialFriendListReceived);
            }
        }

        /// <summary>
        /// The platform callback only supplies the JSON and the executor, so the friendship gukey
        /// and accept flag are captured in a lambda and handed to ReplyToInviteSucceeded. The
        /// endpoint's {0} becomes acceptFriendship or declineFriendship.
        /// </summary>
        private void ReplyToFriendshipOnPlatform(string p_friendshipGukey, bool p_accept, int p_blockTimeS, bool p_usePost = true)
        {
            string endpoint = null;
            if(p_usePost)
            {
                RapiExecutorData reqData = new RapiExecutorData();
                reqData.AddField("accessToken", m_accessToken);
                reqData.AddField("gukey", p_friendshipGukey);
                endpoint = string.Format(PlatformEndpoint.REPLY_TO_INVITE_POST, (p_accept ? "acceptFriendship" : "declineFriendship"));
                PlatformManager.Instance.ExecutePlatformCall(endpoint, reqData, (p_json, p_exec) => ReplyToInviteSucceeded(p_json, p_exec, p_friendshipGukey, p_accept));
            }
            else 
            {
                endpoint = string.Format(PlatformEndpoint.REPLY_TO_INVITE_GET, (p_accept ? "acceptFriendship" : "declineFriendship"), m_accessToken, p_friendshipGukey);
                PlatformManager.Instance.ExecutePlatformCall(endpoint, (p_json, p_exec) => ReplyToInviteSucceeded(p_json, p_exec, p_friendshipGukey, p_accept));
            }
        }

        /// <summary>
        /// Sends an invitation from the local player to p_targetRumPlayerGukey; the reply is
        /// handled by FriendInvitationSucceeded.
        /// </summary>
        private void OfferRumbleFriendship(string p_targetRumPlayerGukey, bool p_usePost = true)
        {
            string endpoint = null;
            if(p_usePost)
            {
                RapiExecutorData reqData = new RapiExecutorData();
                reqData.AddField("accessToken", m_accessToken);
                reqData.AddField("from", m_rumPlayerGukey);
                reqData.AddField("to", p_targetRumPlayerGukey);

                endpoint = PlatformEndpoint.PROPOSE_FRIENDSHIP_POST;
                PlatformManager.Instance.ExecutePlatformCall(endpoint, reqData, FriendInvitationSucceeded);   
            }
            else 
            {
                endpoint = string.Format(PlatformEndpoint.PROPOSE_FRIENDSHIP_GET, m_accessToken, m_rumPlayerGukey, p_targetRumPlayerGukey);
                PlatformManager.Instance.ExecutePlatformCall(endpoint, FriendInvitationSucceeded);
            }
        }

        /// <summary>
        /// Sorts the platform friendship list, and a null response fails the refresh. The three
        /// lists are cleared first, so entries from an earlier refresh never mix with this one. Any
        /// exception while mapping or sorting ends the chain with a failed callback and can leave
        /// the lists partly filled.
        /// </summary>
        private void RumbleFriendListReceived(JsonData p_jsonData, RapiExecutor p_executor)
        {
            if(p_jsonData == null)
            {
                OnFriendsListReceived(false, null);
                return;
            }

            try
            {
                m_rumFriends.Clear();
                m_pendingInvites.Clear();
                m_sentInvites.Clear();

                List<RumFriendship> friends = FriendsV1Mapping.JsonDataToRumFriendshipList(p_jsonData);
                for(int i = 0; i < friends.Count; i++)
                {
                    RumFriendship curFriend = friends[i];
                    Debug.Log(curFriend);

                    // Entries where either side declined or has an unknown status are dropped
                    // before classification.
                    if(curFriend.FromAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Declined) || 
                        curFriend.ToAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Declined) ||
                        curFriend.FromAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Unknown) ||
                        curFriend.ToAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Unknown))
                    {
                        // do not consider invalid statuses
                        continue;
                    }

                    // Both sides accepted: a confirmed friend.
                    if(curFriend.ToAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Accepted) &&
                        curFriend.FromAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Accepted))
                    {
                        m_rumFriends.Add(curFriend);
                    }
                    else if((curFriend.ToAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Proposed) || curFriend.ToAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Pending)) &&
                            curFriend.ToPlayer.Gukey.Equals(m_rumPlayerGukey) ||
                            (curFriend.FromAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Proposed) || curFriend.FromAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Pending)) &&
                            curFriend.FromPlayer.Gukey.Equals(m_rumPlayerGukey))
                    {
                        // Because && binds tighter than ||, an entry lands here when the local
                        // player's own side is Proposed or Pending, on either end. Example:
                        // From=Accepted, To=Proposed, with ToPlayer being the local player, is a
                        // pending invite.
                        m_pendingInvites.Add(curFriend);
                    }
                    else if((curFriend.FromAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Accepted) && curFriend.FromPlayer.Gukey.Equals(m_rumPlayerGukey)) ||
                            (curFriend.ToAcceptanceStatus.Equals(FriendshipAcceptanceStatus.Accepted) && curFriend.ToPlayer.Gukey.Equals(m_rumPlayerGukey)))
                    {
                        // Reached when the local player's side is Accepted and the other side is
                        // not. Example: From=Accepted by the local player, with To=Proposed for
                        // someone else, becomes a sent invite. Entries matching no branch are
                        // ignored.
                        m_sentInvites.Add(curFriend);
                    }
                }

                // The social stage runs only after a successful sort. The lists filled here are
                // reported from SocialFriendListReceived.
                RequestFriendListFromSocialApi();
            }
            catch(Exception ex)
            {
                Debug.LogWarning("Failed to get friend list from Rapi.\n" + ex.Message + "\n" + ex.StackTrace);
                OnFriendsListReceived(false, null);
            }
        }

        /// <summary>
        /// Final stage of the refresh. Each element of the data array becomes a SocialFriend. The
        /// friends callback then receives both the platform friends and the social friends,
        /// followed by the invite callback with the pending and sent lists from the first stage.
        /// </summary>
        private void SocialFriendListReceived(JsonData p_jsonData, RapiExecutor p_executor)
        {
            if(p_jsonData == null)
            {
                OnFriendsListReceived(false, null);
                return;
            }

            try
            {
                // A missing data array fails the refresh. On this path and on the exception path,
                // only the friends callback fires, not the invite callback.
                if(p_jsonData["data"] == null)
                {
                    OnFriendsListReceived(false, null);
                    return;
                }

                // Cleared only after the response is known to contain a data array.
                m_socialFriends.Clear();
                for(int i = 0; i < p_jsonData["data"].Count; i++)
                {
                    m_socialFriends.Add(new SocialFriend(p_jsonData["data"][i]));
                }

                OnFriendsListReceived(true, m_rumFriends, m_socialFriends);
                OnPendingInvitesReceived(true, m_pendingInvites, m_sentInvites);
            }
            catch(Exception ex)
            {
                Debug.LogWarning("Failed to get friend list from Rapi.\n" + ex.Message + "\n" + ex.StackTrace);
                OnFriendsListReceived(false, null);
            }
        }

        /// <summary>
        /// Any non-null response counts as success. The callback gets no target gukey and a zero
        /// timestamp, and a full refresh follows that rebuilds the invite lists.
        /// </summary>
        private void FriendInvitationSucceeded(JsonData p_jsonData, RapiExecutor p_executor)
        {
            if(p_jsonData == null)
            {
                OnPlayerInvited(false, null, 0);
                return;
            }

            OnPlayerInvited(true, null, 0);
            RequestFriendListFromPlatform();
        }

        /// <summary>
        /// Any non-null response counts as success. The callback echoes the captured gukey and
        /// accept flag, then a full refresh rebuilds the lists.
        /// </summary>
        private void ReplyToInviteSucceeded(JsonData p_jsonData, RapiExecutor p_executor, string p_friendshipGukey, bool p_accept)
        {
            if(p_jsonData == null)
            {
                OnRepliedToInvite(false, p_friendshipGukey, p_accept);
                return;
            }

            OnRepliedToInvite(true, p_friendshipGukey, p_accept);
            RequestFriendListFromPlatform();
        }
    }
}
