/*
 * One row of the vote-kick player list. Init sets the team marker, names the GameObject and stores
 * the nickname and team. SetState shows the kick controls for the entry state and writes the
 * yes/no count. Both stamp LastFrameUpdated, which VoteKickView uses to drop rows that stopped
 * being refreshed.
 */
using UnityEngine;

public class VoteKickPlayerEntry : MonoBehaviour
{
	public GameObject TeamBlue;
	public GameObject TeamRed;
	public GameObject KickButtonGroup;
	public GameObject VoteButtonGroup;
	public GameObject VotingGroup;
	public GameObject Background;
	
	public UILabel PlayerName;
	public UILabel VotingProgress;
	public UIButtonMultiTarget KickButton;
	
	public string Nickname { get; private set; }
	public Team Team { get; private set; }
	public int LastFrameUpdated { get; private set; }
	
	public void Init(string p_nickname, Team p_team)
	{
		// Any team other than MFA is shown as red.
		if( p_team == Team.MFA )
		{
			TeamBlue.SetActive( true );
			TeamRed.SetActive( false );
			// The GameObject is named by team and nickname, for example blue_Ann.
			name = "blue_" + p_nickname;
		}
		else
		{
			TeamBlue.SetActive( false );
			TeamRed.SetActive( true );
			name = "red_" + p_nickname;
		}
		PlayerName.text = p_nickname;
		Nickname = p_nickname;
		Team = p_team;
		LastFrameUpdated = Time.frameCount;
	}
	
	public void SetBackground( bool p_active )
	{
		Background.SetActive( p_active );
	}
	
	public void SetState(VoteKickView.VoteKickEntryState p_state, int p_yesVotes, int p_noVotes, bool p_isSpecial)
	{
		switch(p_state)
		{
			// Closed and Voting show the kick button only for a special entry.
			case VoteKickView.VoteKickEntryState.Closed:
				KickButtonGroup.SetActive(p_isSpecial);
				VoteButtonGroup.SetActive(false);
				VotingGroup.SetActive(false);
				break;
			case VoteKickView.VoteKickEntryState.Open:
				KickButtonGroup.SetActive(true);
				KickButton.isEnabled = true;
				VoteButtonGroup.SetActive(false);
				VotingGroup.SetActive(false);
				break;
			case VoteKickView.VoteKickEntryState.Voting:
				KickButtonGroup.SetActive(p_isSpecial);
				VoteButtonGroup.SetActive(false);
				VotingGroup.SetActive(false);
				break;
			// Voted shows the kick group but leaves the button's enabled state as it was.
			case VoteKickView.VoteKickEntryState.Voted:
				KickButtonGroup.SetActive(true);
				VoteButtonGroup.SetActive(false);
				VotingGroup.SetActive(false);
				break;
			case VoteKickView.VoteKickEntryState.Blocked:
				KickButtonGroup.SetActive(true);
				// A blocked row shows the button, but only special entries can press it.
				// UpdateColor refreshes its look, and it raises no error if nothing receives it.
				KickButton.isEnabled = p_isSpecial;
				KickButton.SendMessage("UpdateColor", SendMessageOptions.DontRequireReceiver);
				VoteButtonGroup.SetActive(false);
				VotingGroup.SetActive(false);
				break;
		}
		
		VotingProgress.text = string.Format(NGUILocalization.Localize("vote_kick_yes_no"), p_yesVotes, p_noVotes);
		
		// A row not stamped for more than two frames is removed by
		// VoteKickView.CleanupDisconnectedUsers.
		LastFrameUpdated = Time.frameCount;
	}
}
