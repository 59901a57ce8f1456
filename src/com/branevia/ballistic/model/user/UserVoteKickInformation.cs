/*
 * Tracks vote-kick activity: timestamps of votes started and kicks suffered, the remaining vote
 * starts and a special-voter flag.
 */
using System.Collections.Generic;
namespace com.branevia.ballistic.model.user
{
	public class UserVoteKickInformation 
	{
		public List<System.DateTime> 			LastVotesStarted;
		public List<System.DateTime> 			LastKicksSuffered;
		public int 								RemainingVoteStarts;
		public bool								IsSpecialVoter;

		/// <summary>
		/// Creates both lists so callers can add to them without null checks; the remaining count
		/// starts at 0.
		/// </summary>
		public UserVoteKickInformation()
		{
			LastVotesStarted 	= new List<System.DateTime>();
			LastKicksSuffered 	= new List<System.DateTime>();
		}
	}
}
