/*
 * Runs the full vote-kick screen: a player list plus panels for the voting states. Rows are clones
 * of PlayerTemplate kept by nickname. SetUserState adds a row for a new nickname or a changed
 * team, and otherwise updates the existing row. Update removes rows not refreshed within the last
 * two frames, so callers keep sending SetUserState for every listed player. List changes trigger
 * grid repositioning for a few frames. Vote buttons forward to VoteKickController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VoteKickView : BallisticScreen
{
	public enum VoteKickEntryState
	{
		Closed,
		Open,
		Voting,
		Voted,
		Blocked,
	}
	
	public enum VoteKickState
	{
		Closed,
		Open,
		Voting,
		Success,
		Fail,
	}
	
	public UIGrid PlayersGrid;
	public VoteKickPlayerEntry PlayerTemplate;
	
	public GameObject ClosedGroup;
	public GameObject OpenGroup;
	public GameObject VotingGroup;
	public GameObject SuccessGroup;
	public GameObject FailGroup;
	public List<UILabel> PlayerStartedVote;
	public List<UILabel> PlayerBeingVoted;
	public UILabel PlayerStartedVoteLong;
	public UILabel PlayerBeingVotedLong;
	public UILabel VotesRequired;
	public UILabel RemainingTime;
	public GameObject SidebarVoteButtons;
	public GameObject SidebarVoteInfo;
	public UILabel SidebarVotes;
	public float CombiningVerticalOffset;
	
	private Dictionary<string, VoteKickPlayerEntry> m_activePlayers;
	private int m_lastRequestRepositionFrame = 0;
	
	protected VoteKickController m_controller { get { return base.m_controller as VoteKickController; } }
	
	protected override void Awake() {
		base.Awake();
		m_activePlayers = new Dictionary<string, VoteKickPlayerEntry>();
	}
	
	public void AddUser(string p_nickname, Team p_team) {
		StartCoroutine(AddUserRoutine(p_nickname, p_team));
	}
	
	private IEnumerator AddUserRoutine(string p_nickname, Team p_team) {
		// A team change reaches here with the old row still present. That row is destroyed, and
		// one frame passes before its key is checked again.
		if(m_activePlayers.ContainsKey(p_nickname)) {
			RemoveUser(p_nickname);
			yield return null;
			
			// A later call already made the row for this nickname while waiting.
			if(m_activePlayers.ContainsKey(p_nickname)) {
				yield break;
			}
		}
		
		VoteKickPlayerEntry playerEntry = Instantiate(PlayerTemplate) as VoteKickPlayerEntry;
		// Copying the template's parent, scale and position puts the clone in the grid the way the
		// template is placed.
		playerEntry.transform.parent = PlayerTemplate.transform.parent;
		playerEntry.transform.localScale = PlayerTemplate.transform.localScale;
		playerEntry.transform.localPosition = PlayerTemplate.transform.localPosition;
		playerEntry.gameObject.SetActive(true);
		
		m_activePlayers[p_nickname] = playerEntry;
		playerEntry.Init(p_nickname, p_team);
		
		RequestReposition();
	}
	
	/// <summary>
	/// Update keeps repositioning while the latest request is within five frames, so a request at
	/// frame 100 covers frames 100 to 104.
	/// </summary>
	private void RequestReposition() {
		m_lastRequestRepositionFrame = Time.frameCount;
	}
	
	public void RemoveUser(string p_nickname) {
		if(m_activePlayers.ContainsKey(p_nickname)) {
			// The key is removed even when its row was already destroyed.
			if(m_activePlayers[p_nickname] != null) {
				Destroy(m_activePlayers[p_nickname].gameObject);
			}
			
			m_activePlayers.Remove(p_nickname);
		}
		
		RequestReposition();
	}
	
	private void UpdatePlayerList() {
		foreach(VoteKickPlayerEntry p_entry in m_activePlayers.Values) {
			// The row index comes from its height in the grid. With y of -90 and a cell height of
			// 30, the index is 3, which is odd, so the background is shown. Abs keeps the index
			// positive whatever the sign of y.
			int playerIndex = Mathf.Abs(Mathf.RoundToInt(p_entry.transform.localPosition.y/PlayersGrid.cellHeight));
			p_entry.SetBackground(playerIndex%2 == 1);
		}
	}
	
	public void SetUserState(string p_nickname, Team p_team, VoteKickEntryState p_state, int p_yesVotes = 0, int p_noVotes = 0, bool p_isSpecial = false) {
		// A new or re-teamed row is only created here. Its state is applied on a later call.
		if(!m_activePlayers.ContainsKey(p_nickname) || m_activePlayers[p_nickname].Team != p_team) {
			AddUser(p_nickname, p_team);
		}
		else {
			m_activePlayers[p_nickname].SetState(p_state, p_yesVotes, p_noVotes, p_isSpecial);
		}
	}
	
	public void SetVotingState(VoteKickState p_state, bool p_canVote) {
		SetVotingState(p_state, string.Empty, string.Empty, 0, 0, p_canVote, 0, 0);
	}
	
	public void SetVotingState(VoteKickState p_state, string p_playerStartedVote, string p_playerBeingVoted, int p_votesRequired,
		int p_remainingSeconds, bool p_canVote, int p_yesVotes, int p_noVotes, bool p_showNoMoreVotes = false) {
		
		// Each of Open, Voting, Success and Fail shows only its own group. Closed hides all four.
		OpenGroup.SetActive(p_state == VoteKickState.Open);
		VotingGroup.SetActive(p_state == VoteKickState.Voting);
		SuccessGroup.SetActive(p_state == VoteKickState.Success);
		FailGroup.SetActive(p_state == VoteKickState.Fail);
		
		for(int i = 0; i < PlayerStartedVote.Count; ++i) {
			PlayerStartedVote[i].text = p_playerStartedVote;
		}
		
		PlayerStartedVoteLong.text = string.Format(NGUILocalization.Localize("vote_kick_calls_vote"), p_playerStartedVote);
		
		for(int i = 0; i < PlayerBeingVoted.Count; ++i) {
			PlayerBeingVoted[i].text = p_playerBeingVoted;
		}
		
		PlayerBeingVotedLong.text = string.Format(NGUILocalization.Localize("vote_kick_player_name"), p_playerBeingVoted);
		VotesRequired.text = string.Format(NGUILocalization.Localize("vote_kick_votes_required"), p_votesRequired);
		// Seconds are split into minutes and seconds, so 75 gives 1 and 15.
		RemainingTime.text = string.Format(NGUILocalization.Localize("vote_kick_time_left"), p_remainingSeconds/60, p_remainingSeconds%60);
		
		if(p_canVote) {
			SidebarVoteButtons.SetActive(true);
			SidebarVoteInfo.SetActive(false);
		}
		else {
			SidebarVoteButtons.SetActive(false);
			SidebarVoteInfo.SetActive(true);
		}
		
		// When requested, a result is shown together with the closed notice. ClosedGroup moves
		// down by CombiningVerticalOffset and the result groups move up by the same amount.
		if(p_showNoMoreVotes && (p_state == VoteKickState.Success || p_state == VoteKickState.Fail)) {
			ClosedGroup.SetActive(true);
			ClosedGroup.transform.localPosition = -CombiningVerticalOffset*Vector3.up;
			SuccessGroup.transform.localPosition =  CombiningVerticalOffset*Vector3.up;
			FailGroup.transform.localPosition =  CombiningVerticalOffset*Vector3.up;
		}
		else {
			ClosedGroup.SetActive(p_state == VoteKickState.Closed);
			ClosedGroup.transform.localPosition = Vector3.zero;
			SuccessGroup.transform.localPosition = Vector3.zero;
			FailGroup.transform.localPosition = Vector3.zero;
		}
		
		SidebarVotes.text = string.Format(NGUILocalization.Localize("vote_kick_yesno_sidebar"), p_yesVotes, p_noVotes);
	}
	
	public void VoteYes() {
		// The sidebar buttons are hidden before the vote is sent.
		SidebarVoteButtons.SetActive(false);
		m_controller.KickPlayer(true);
	}
	
	public void VoteNo() {
		SidebarVoteButtons.SetActive(false);
		m_controller.KickPlayer(false);
	}
	
	/// <summary>
	/// Same effect as VoteYes.
	/// </summary>
	public void PlayerVote() {
		VoteYes();
	}
	
	public void PlayerKick(GameObject p_sender) {
		// The kick button sits inside a row, so the row found above the sender gives the nickname
		// to kick.
		VoteKickPlayerEntry entry = NGUITools.FindInParents<VoteKickPlayerEntry>(p_sender);
		if(entry == null) {
			Debug.LogWarning("[VoteKickView::PlayerKick] No VoteKickPlayerEntry found above sender: " + p_sender);
			return;
		}
		
		m_controller.KickPlayer(true, entry.Nickname);
	}
	
	public void CleanupDisconnectedUsers() {
		foreach(VoteKickPlayerEntry player in m_activePlayers.Values) {
			// A row stamped at frame 100 is removed from frame 103 onward. Only one stale row is
			// removed per call.
			if(player.LastFrameUpdated < Time.frameCount - 2) {
				RemoveUser(player.Nickname);
				break;  // This avoids exceptions caused by having the next value in the dictionary be already removed
			}
		}
	}
	
	/// <summary>
	/// Inspector test fields. Each Test flag makes Update run its call once and then clears itself.
	/// </summary>
	public string TestPlayerName;
	public Team TestPlayerTeam;
	public VoteKickEntryState TestPlayerState;
	public int TestYesVotes;
	public int TestNoVotes;
	public VoteKickState TestVotingState;
	public string TestPlayerStartedVote;
	public string TestPlayerBeingVoted;
	public int TestRequiredVotes;
	public int TestRemainingSeconds;
	public bool TestCanVote;
	public bool TestAddPlayer;
	public bool TestSetPlayerState;
	public bool TestSetVotingState;
	
	void Update() {
		if(TestAddPlayer) {
			AddUser(TestPlayerName, TestPlayerTeam);
			TestAddPlayer = false;
		}
		
		if(TestSetPlayerState) {
			SetUserState(TestPlayerName, TestPlayerTeam, TestPlayerState, TestYesVotes, TestNoVotes);
			TestSetPlayerState = false;
		}
		
		if(TestSetVotingState) {
			SetVotingState(TestVotingState, TestPlayerStartedVote, TestPlayerBeingVoted, TestRequiredVotes, TestRemainingSeconds, TestCanVote, TestYesVotes, TestNoVotes);
			TestSetVotingState = false;
		}
		
		CleanupDisconnectedUsers();
		
		// Repositions the grid and recolours row backgrounds on each frame within five frames of
		// the last list change.
		if(m_lastRequestRepositionFrame > Time.frameCount - 5) {
			UpdatePlayerList();
			PlayersGrid.Reposition();
		}
	}
}
