/*
 * Result of replying to an invite: the status, the message, the other player's gukey and whether
 * the reply was an accept.
 */
namespace Branevia.Ballistic.Social.Friendship.V2.Response {
    public class InviteReplyResponse {
        public InviteReplyResponse() {

        }

        /// <summary>
        /// Passes an empty status, so responses built this way never report Success.
        /// </summary>
        public InviteReplyResponse(string p_message, string p_targetRumPlayerGukey, bool p_accepted) : this(string.Empty, p_message, p_targetRumPlayerGukey, p_accepted) {

        }

        public InviteReplyResponse(string p_status, string p_message, string p_targetRumPlayerGukey, bool p_accepted) {
            this.Status = p_status;
            this.Message = p_message;
            this.TargetRumPlayerGukey = p_targetRumPlayerGukey;
            this.Accepted = p_accepted;

            // Case-sensitive comparison; a null status gives false.
            this.Success = "success".Equals(Status);
        }

        public bool Success { get; private set; }
        public string Status { get; private set; }
        public string Message { get; private set; }
        public string TargetRumPlayerGukey { get; private set; }
        public bool Accepted { get; private set; }
    }
}
