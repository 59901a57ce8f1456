/*
 * Result of sending an invite. Success is set in the constructor only when the status is exactly
 * "success"; the default constructor leaves it false and the gukey null.
 */
namespace Branevia.Ballistic.Social.Friendship.V2.Response {
    public class InviteResponse {
        public InviteResponse() {

        }

        public InviteResponse(string p_status, long p_timeStamp, string p_targetRumPlayerGukey) {
            this.Status = p_status;
            this.TimeStamp = p_timeStamp;
            this.Success = "success".Equals(Status);
            this.TargetRumPlayerGukey = p_targetRumPlayerGukey;
        }

        public bool Success { get; private set; }
        public string Status { get; private set; }
        public long TimeStamp { get; private set; }
        public string TargetRumPlayerGukey { get; private set; }
    }
}
