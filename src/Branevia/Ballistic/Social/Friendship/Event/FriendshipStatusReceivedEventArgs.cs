/*
 * Event payload for a friendship status check: success flag, target player key, a boolean status
 * and a status string. When OnFriendshipStatusReceived is called without the last two, Status is
 * false and FriendStatus is null.
 */
namespace Branevia.Ballistic.Social.Friendship.Event {
	public class FriendshipStatusReceivedEventArgs : FriendshipServiceEventArgs {
		public FriendshipStatusReceivedEventArgs(bool p_success, string p_targetRumPlayerGukey, bool p_status, string p_friendStatus) : base(p_success) {
			this.TargetRumPlayerGukey = p_targetRumPlayerGukey;
			this.Status = p_status;
			this.FriendStatus = p_friendStatus;
		}

		public bool Status { get; private set; }
		public string TargetRumPlayerGukey { get; private set; }
		public string FriendStatus { get; private set; }
	}
}
