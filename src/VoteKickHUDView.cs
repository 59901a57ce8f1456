/*
 * Drives the in-game vote-kick banner through animated hide and show transitions. SetState starts
 * a coroutine that ignores late results, hides the panels when the state or target changes, and
 * waits ShowHideDelay. It then switches groups and labels and shows the panels again. Update
 * closes a Success or Fail banner after VoteEndTimeout, and inspector Test fields can fire
 * SetState by hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VoteKickHUDView : BallisticScreen
{
	public GameObject CallIn;
	public GameObject CallOut;
	
	public GameObject VotingGroup;
	public GameObject SuccessGroup;
	public GameObject FailGroup;
	public GameObject CanVoteGroup;
	public GameObject HasVotedGroup;
	public List<GameObject> VoteCallerBlueTeam;
	public List<GameObject> VoteCallerRedTeam;
	public List<GameObject> VoteTargetBlueTeam;
	public List<GameObject> VoteTargetRedTeam;
	public List<UILabel> VoteCallerNickname;
	public List<UILabel> VoteTargetNickname;
	public UILabel VotesRequired;
	public UILabel TimeLeft;
	public UILabel YesNoCount;
	public UILabel PressForNo;
	public UILabel PressForYes;
	
	public float ShowHideDelay = 0.6f;
	public float VoteEndTimeout = 10f;

	private VoteKickView.VoteKickState m_currentState;
	private string m_currentTarget;
	private bool m_isShowing;
	private bool m_isHiding;
	private float m_timeInState;
	private AnimationState m_callOutAnimState;
	protected VoteKickController m_controller { get { return base.m_controller as VoteKickController; } }
	
	public void SetState(VoteKickView.VoteKickState p_state, string p_caller, Team p_callerTeam, string p_target, Team p_targetTeam,
		bool p_canVote, bool p_isTarget, int p_requiredVotes, int p_yesVotes, int p_noVotes, int p_remainingSeconds, KeyCode p_yesKey, KeyCode p_noKey) {
		gameObject.SetActive(true);
		
		// While a hide delay is running, new calls are dropped, not queued.
		if( !m_isHiding ) {
			StartCoroutine( SetStateRoutine(p_state, p_caller, p_callerTeam, p_target, p_targetTeam,
				p_canVote, p_isTarget, p_requiredVotes, p_yesVotes, p_noVotes, p_remainingSeconds, p_yesKey, p_noKey) );
		}
	}
	
	public void SetState(VoteKickView.VoteKickState p_state) {
		if(p_state == VoteKickView.VoteKickState.Closed || p_state == VoteKickView.VoteKickState.Open) {
			// Closed and Open return before any label or team marker is touched, so the blank
			// names, placeholder teams and zero counts are never shown.
			SetState(p_state, string.Empty, Team.MFA, string.Empty, Team.SMOKE, false, false, 0, 0, 0, 0, KeyCode.None, KeyCode.None);
		}
		else {
			Debug.LogWarning( "[VoteKickHUDView::SetState] Short version of SetState must only be called for Closed or Open states." );
		}
	}
	
	private void HidePanels() {
		// Caches the state of the component's current animation clip on first use.
		if(m_callOutAnimState == null) {
			m_callOutAnimState = animation[animation.clip.name];
		}
		// If that animation is still within its first 5%, the hide is skipped and m_isShowing
		// stays true.
		if(m_callOutAnimState != null && m_callOutAnimState.normalizedTime < 0.05f) {
			return;
		}
		
		CallOut.SendMessage("OnClick");
		m_isShowing = false;
	}
	
	private void ShowPanels() {
		CallIn.SendMessage("OnClick");
	}
	
	private IEnumerator SetStateRoutine(VoteKickView.VoteKickState p_state, string p_caller, Team p_callerTeam, string p_target, Team p_targetTeam,
		bool p_canVote, bool p_isTarget, int p_requiredVotes, int p_yesVotes, int p_noVotes, int p_remainingSeconds, KeyCode p_yesKey, KeyCode p_noKey) {
		bool changingState = false;
		
		// A result only applies while a vote is running, so Success or Fail arriving in Closed or
		// Open is discarded.
		if(m_currentState != VoteKickView.VoteKickState.Voting && (p_state == VoteKickView.VoteKickState.Success || p_state == VoteKickView.VoteKickState.Fail)) {
			yield break;
		}
		
		// A new target counts as a change even when the state is the same, so the banner
		// re-animates.
		if(p_state != m_currentState || p_target != m_currentTarget) {
			changingState = true;
			if(m_isShowing) {
				HidePanels();
				// m_isHiding makes SetState ignore calls until the wait ends.
				m_isHiding = true;
				yield return new WaitForSeconds(ShowHideDelay);
				m_isHiding = false;
			}
		}
		
		switch(p_state) {
			case VoteKickView.VoteKickState.Closed:
			case VoteKickView.VoteKickState.Open:
				// Closed and Open leave the panels hidden and keep m_timeInState and m_isShowing
				// as they were.
				m_currentState = p_state;
				m_currentTarget = p_target;
				VotingGroup.SetActive(false);
				SuccessGroup.SetActive(false);
				FailGroup.SetActive(false);
			yield break;
			case VoteKickView.VoteKickState.Voting:
				VotingGroup.SetActive(true);
				SuccessGroup.SetActive(false);
				FailGroup.SetActive(false);
				// The target sees neither the vote prompt nor the voted notice. Other players see
				// the prompt if they can vote, and the voted notice if they cannot.
				if(p_isTarget) {
					CanVoteGroup.SetActive(false);
					HasVotedGroup.SetActive(false);
				}
				else if(p_canVote) {
					CanVoteGroup.SetActive(true);
					HasVotedGroup.SetActive(false);
				}
				else {
					CanVoteGroup.SetActive(false);
					HasVotedGroup.SetActive(true);
				}
			break;
			case VoteKickView.VoteKickState.Success:
				VotingGroup.SetActive(false);
				SuccessGroup.SetActive(true);
				FailGroup.SetActive(false);
			break;
			case VoteKickView.VoteKickState.Fail:
				VotingGroup.SetActive(false);
				SuccessGroup.SetActive(false);
				FailGroup.SetActive(true);
			break;
		}
		
		for(int i = 0; i < VoteCallerNickname.Count; ++i) {
			VoteCallerNickname[i].text = p_caller;
		}
		
		for(int i = 0; i < VoteTargetNickname.Count; ++i) {
			VoteTargetNickname[i].text = p_target;
		}
		
		for(int i = 0; i < VoteCallerBlueTeam.Count; ++i) {
			// MFA lights the blue markers and SMOKE lights the red ones. Any other team hides
			// both.
			VoteCallerBlueTeam[i].SetActive(p_callerTeam == Team.MFA);
		}
		
		for(int i = 0; i < VoteCallerRedTeam.Count; ++i) {
			VoteCallerRedTeam[i].SetActive(p_callerTeam == Team.SMOKE);
		}
		
		for(int i = 0; i < VoteTargetBlueTeam.Count; ++i) {
			VoteTargetBlueTeam[i].SetActive(p_targetTeam == Team.MFA);
		}
		
		for(int i = 0; i < VoteTargetRedTeam.Count; ++i) {
			VoteTargetRedTeam[i].SetActive(p_targetTeam == Team.SMOKE);
		}

		string yesKeyName = "9";
		string noKeyName = "0";
		
		VotesRequired.text = string.Format(NGUILocalization.Localize("vote_kick_hud_required_votes"), p_requiredVotes);
		// Seconds are split into minutes and seconds, so 125 gives 2 and 5.
		TimeLeft.text = string.Format(NGUILocalization.Localize("vote_kick_hud_countdown"), p_remainingSeconds/60, p_remainingSeconds%60);
		YesNoCount.text = string.Format(NGUILocalization.Localize("vote_kick_hud_yesno"), p_yesVotes, p_noVotes);
		PressForNo.text = string.Format(NGUILocalization.Localize("vote_kick_hud_press_for_no"), noKeyName);
		PressForYes.text = string.Format(NGUILocalization.Localize("vote_kick_hud_press_for_yes"), yesKeyName);
		
		// The timer restarts only on a real state change, so repeated Success updates don't push
		// back the auto-close.
		if(m_currentState != p_state) {
			m_timeInState = 0f;
		}
		
		m_currentState = p_state;
		m_currentTarget = p_target;
		m_isShowing = true;
		
		// Plain refreshes update the labels in place without replaying the show animation.
		if(changingState) {
			ShowPanels();
		}
	}
	
	/// <summary>
	/// Setting TestSetState in the inspector makes Update call SetState once with these values and
	/// then clear the flag.
	/// </summary>
	public VoteKickView.VoteKickState TestState;
	public string TestCaller;
	public Team TestCallerTeam;
	public string TestTarget;
	public Team TestTargetTeam;
	public bool TestCanVote;
	public bool TestIsTarget;
	public int TestRequiredVotes;
	public int TestYesVotes;
	public int TestNoVotes;
	public int TestRemainingSeconds;
	public KeyCode TestYesKey;
	public KeyCode TestNoKey;
	public bool TestSetState;
	
	void Update() {
		if(TestSetState) {
			TestSetState = false;
			SetState(TestState, TestCaller, TestCallerTeam, TestTarget, TestTargetTeam,
				TestCanVote, TestIsTarget, TestRequiredVotes, TestYesVotes, TestNoVotes, TestRemainingSeconds, TestYesKey, TestNoKey);
		}
		
		m_timeInState += Time.deltaTime;
		switch(m_currentState) {
			case VoteKickView.VoteKickState.Success:
			case VoteKickView.VoteKickState.Fail:
				// With the defaults, the banner hides after more than 10 seconds in Success or
				// Fail. After more than 10.6 seconds it is marked Closed and its groups are turned
				// off.
				if( m_isShowing && m_timeInState > VoteEndTimeout) {
					HidePanels();
				}
				if( m_timeInState > VoteEndTimeout+ShowHideDelay) {
					m_currentState = VoteKickView.VoteKickState.Closed;
					VotingGroup.SetActive(false);
					SuccessGroup.SetActive(false);
					FailGroup.SetActive(false);
				}
			break;
		}
	}
}
