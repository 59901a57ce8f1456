/*
 * Result of the invite-list mapping, carrying the status plus the pending and sent invite lists,
 * either of which may be null.
 */
using System;

using com.branevia.platform.rapi;
using System.Collections.Generic;

namespace Branevia.Ballistic.Social.Friendship.V2.Response {
    public class InviteListResponse {

        public InviteListResponse() {

        }

        public InviteListResponse(string p_status) : this(p_status, null, null) {

        }

        public InviteListResponse(string p_status, List<RumFriendship> p_pendingInvites, List<RumFriendship> p_sentInvites) {
            this.Status = p_status;
            this.PendingInvites = p_pendingInvites;
            this.SentInvites = p_sentInvites;

            // Success is fixed here by a case-sensitive match on "success". The parameterless
            // constructor leaves it false.
            this.Success = "success".Equals(Status);
        }

        public bool Success { get; private set; }
        public string Status { get; private set; }
        public List<RumFriendship> PendingInvites { get; private set; }
        public List<RumFriendship> SentInvites { get; private set; }
    }
}
