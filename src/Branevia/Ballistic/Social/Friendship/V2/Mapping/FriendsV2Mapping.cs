/*
 * Converts the second protocol's JSON responses into response objects. Friend and invite entries
 * become RumFriendship records that put the local account and the other account on fixed sides
 * with preset acceptance states, matching the shapes the first protocol's sorting recognises.
 * Invite and reply results also read values back from the request that produced them, through the
 * executor's RawData and Endpoint.
 */
using LitJson;

using Branevia.Ballistic.Social.Friendship.V2.Response;

using com.branevia.platform.rapi;

using System;
using System.Collections.Generic;

namespace Branevia.Ballistic.Social.Friendship.V2.Mapping {

    public class FriendsV2Mapping {

        public FriendsV2Mapping() {

        }

        /// <summary>
        /// Every friend entry is accepted on both sides, with the local account as the From side
        /// and no friendship gukey. A missing friends array yields a response whose Friends is
        /// null, which the provider reports as failure.
        /// </summary>
        internal static FriendListResponse JsonToFriendListResponse(string p_rumPlayerGukey, JsonData p_jsonData) {
            if(p_jsonData == null || p_jsonData["friends"] == null) {
                return new FriendListResponse();
            }

            JsonData friendListJsonData = p_jsonData["friends"];
            RumAccount rumAccount = RumAccount.GetAccount(p_rumPlayerGukey);
            List<RumFriendship> friends = new List<RumFriendship>();
            for(int i = 0; i < friendListJsonData.Count; i++) {
                JsonData friendJsonData = friendListJsonData[i];
                RumAccount friend = RumAccount.GetAccount((string)friendJsonData["gukey"], (string)friendJsonData["screenName"], null);

                // date_created is read as a string; a non-numeric value leaves 0, because TryParse
                // writes 0 on failure.
                long dateCreated = 0L;
                long.TryParse((string)friendJsonData["date_created"], out dateCreated);

                friends.Add(
                    new RumFriendship(
                        null,
                        rumAccount,
                        FriendshipAcceptanceStatus.Accepted,
                        friend,
                        FriendshipAcceptanceStatus.Accepted,
                        dateCreated
                    )
                );
            }

            return new FriendListResponse(friends);
        }

        /// <summary>
        /// Each array is mapped only if present, so a missing array leaves its list null rather
        /// than empty. Success depends only on the status field.
        /// </summary>
        internal static InviteListResponse JsonToInviteListResponse(string p_rumPlayerGukey, JsonData p_jsonData) {
            if(p_jsonData == null) {
                return new InviteListResponse();
            }

            List<RumFriendship> sentInvites = null;
            List<RumFriendship> pendingInvites = null;
            RumAccount rumAccount = RumAccount.GetAccount(p_rumPlayerGukey);
            
            if(p_jsonData["sentInvites"] != null) {
                JsonData sentInvitesArray = p_jsonData["sentInvites"];
                sentInvites = new List<RumFriendship>();
                for(int i = 0; i < sentInvitesArray.Count; i++) {
                    JsonData sentInviteJsonData = sentInvitesArray[i];
                    RumAccount recipient = RumAccount.GetAccount((string)sentInviteJsonData["gukey"], (string)sentInviteJsonData["screenName"], null);

                    long dateCreated = 0L;
                    long.TryParse((string)sentInviteJsonData["date_created"], out dateCreated);

                    // Sent invite: the friendship gukey is the local player's, the local side is
                    // Accepted and the recipient is Proposed.
                    sentInvites.Add(
                        new RumFriendship(
                            p_rumPlayerGukey,
                            rumAccount,
                            FriendshipAcceptanceStatus.Accepted,
                            recipient,
                            FriendshipAcceptanceStatus.Proposed,
                            dateCreated
                        )
                    );
                }
            }

            if(p_jsonData["pendingInvites"] != null) {
                JsonData pendingInvitesArray = p_jsonData["pendingInvites"];
                pendingInvites = new List<RumFriendship>();
                for(int i = 0; i < pendingInvitesArray.Count; i++) {
                    JsonData pendingInviteJsonData = pendingInvitesArray[i];
                    RumAccount origin = RumAccount.GetAccount((string)pendingInviteJsonData["gukey"], (string)pendingInviteJsonData["screenName"], null);

                    long dateCreated = 0L;
                    long.TryParse((string)pendingInviteJsonData["date_created"], out dateCreated);

                    // Received invite: the friendship gukey is the inviter's gukey, the inviter is
                    // Accepted and the local side is Pending. This gukey is what FriendsV2Provider
                    // sends as fromPlayer when replying.
                    pendingInvites.Add(
                        new RumFriendship(
                            origin.Gukey,
                            origin,
                            FriendshipAcceptanceStatus.Accepted,
                            rumAccount,
                            FriendshipAcceptanceStatus.Pending,
                            dateCreated
                        )
                    );
                }
            }

            // An absent status stays empty, which makes Success false.
            string status = string.Empty;
            if(p_jsonData["status"] != null) {
                status = (string)p_jsonData["status"];
            }

            return new InviteListResponse(status, pendingInvites, sentInvites);
        }

        /// <summary>
        /// Needs the executor and its RawData because the target gukey is recovered from the
        /// toPlayer field of the original request. Without them, an empty, unsuccessful response is
        /// returned.
        /// </summary>
        internal static InviteResponse JsonToInviteResponse(JsonData p_jsonData, RapiExecutor p_executor) {
            if(p_jsonData == null || p_executor == null || p_executor.RawData == null) {
                return new InviteResponse();
            }

            string status = string.Empty;
            long timeStamp = 0L;
            string targetRumPlayerGukey = null;

            if(p_jsonData["status"] != null) {
                status = (string)p_jsonData["status"];
            }

            // time_stamp arrives as a string; an unparsable value leaves 0.
            if(p_jsonData["time_stamp"] != null) {
                long.TryParse((string)p_jsonData["time_stamp"], out timeStamp);
            }
            
            Dictionary<string, string> reqFields = p_executor.RawData.ListFields();
            if(reqFields.ContainsKey("toPlayer")) {
                targetRumPlayerGukey = reqFields["toPlayer"];
            }

            return new InviteResponse(status, timeStamp, targetRumPlayerGukey);
        }

        /// <summary>
        /// Like JsonToInviteResponse, this needs the executor. The target comes from the request's
        /// fromPlayer field and the accept flag from the endpoint.
        /// </summary>
        internal static InviteReplyResponse JsonToInviteReplyResponse(JsonData p_jsonData, RapiExecutor p_executor) {
            if(p_jsonData == null || p_executor == null || p_executor.RawData == null) {
                return new InviteReplyResponse();
            }

            string status = string.Empty;
            string message = string.Empty;
            string targetRumPlayerGukey = null;
            bool accepted = false;

            if(p_jsonData["status"] != null) {
                status = (string)p_jsonData["status"];
            }

            if(p_jsonData["message"] != null) {
                message = (string)p_jsonData["message"];
            }
            
            Dictionary<string, string> reqFields = p_executor.RawData.ListFields();
            if(reqFields.ContainsKey("fromPlayer")) {
                targetRumPlayerGukey = reqFields["fromPlayer"];
            }

            // Example: /v2/player/abc/friends/invite/accept ends with accept and gives true, while
            // …/invite/decline gives false.
            accepted = p_executor.Endpoint.EndsWith("accept");

            return new InviteReplyResponse(status, message, targetRumPlayerGukey, accepted);
        }
    }
}
