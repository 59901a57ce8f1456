/*
 * Base payload for every friendship event; holds just the immutable success flag.
 */
using System;

namespace Branevia.Ballistic.Social.Friendship.Event {
	public class FriendshipServiceEventArgs : EventArgs {
		public FriendshipServiceEventArgs(bool p_success) {
			this.Success = p_success;
		}

		public bool Success { get; private set; }
	}
}
