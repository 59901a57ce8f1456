/*
 * Runs the vote-kick screens: a full view that lists the other players, and a HUD panel. Each
 * frame, Update works out a state (Closed, Open, Voting, Success, Fail) from the game controller's
 * latest vote kick and the user's remaining vote starts. It also sends yes or no votes from held
 * keys and pushes the overall and per-player states to both views. KickPlayer turns a nickname
 * into a player key and raises the vote request, while OnVoteKick counts down the remaining vote
 * starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.network.request;
using com.branevia.platform;

/// <summary>
/// Vote kick screen controller.
/// </summary>
public class VoteKickController : BallisticScreenController {
	private VoteKickHUDView m_voteKickHUDview;

	protected override string Path { get { return "vote_kick"; } }
	protected VoteKickView m_view { get { return base.m_view as VoteKickView; } }
	private string VoteKickHUDPath { get { return "_hud_vote_kick"; } }
	/// <summary>
	/// Nicknames of players this client has started votes against; their entries show Blocked
	/// instead of Open.
	/// </summary>
	private List<string> m_votesStarted = new List<string>();

	protected override void InitializeView() {
		base.InitializeView();

		m_voteKickHUDview = GetView(VoteKickHUDPath) as VoteKickHUDView;
		m_voteKickHUDview.SetController(this);
	}

	protected override void Start() {
		base.Start();

		NetworkManager.networkManager.gameController.onVoteKick += OnVoteKick;
	}

	private void OnVoteKick(VoteKickEvent p_event) {
		// A tally of exactly one yes vote and no no votes, with the local player as starter, marks
		// a vote this client just opened, so one start is used up.
		if (p_event.Data.StarterGukey == UserProfile.LocalGameClient.RumPlayerGukey && p_event.Data.CurrentYesVotes == 1 && p_event.Data.CurrentNoVotes == 0) {
			UserProfile.Instance.UserData.VoteKick.RemainingVoteStarts--;
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		NetworkManager.networkManager.gameController.onVoteKick -= OnVoteKick;
	}

	public void KickPlayer(bool p_isYesVote, string p_nickname = null) {
		// Without a nickname, the target of the latest vote kick is used; this is how the key
		// bindings in Update cast their votes.
		if (string.IsNullOrEmpty(p_nickname)) {
			if (NetworkManager.networkManager.gameController.LastVoteKick == null) {
				Debug.LogWarning("[VoteKickController::KickPlayer] No player specified to kick but there are no ongoing votekicks");
				return;
			} else if (string.IsNullOrEmpty(NetworkManager.networkManager.gameController.LastVoteKick.TargetNickname)) {
				Debug.LogWarning("[VoteKickController::KickPlayer] TargetNickname for NetworkGameController.LastVoteKick is invalid");
				return;
			}
			p_nickname = NetworkManager.networkManager.gameController.LastVoteKick.TargetNickname;
		}

		string gukey = null;
		// The first client with that nickname supplies the key; if none matches, gukey stays null
		// and the request is dropped.
		foreach(GameClient client in NetworkManager.networkManager.gameController.clientsList) {
			if (client.nickname == p_nickname) {
				gukey = client.RumPlayerGukey;
				break;
			}
		}

		if (string.IsNullOrEmpty(gukey)) {
			Debug.LogWarning("[VoteKickController::KickPlayer] No valid player found with nickname: " + p_nickname);
			return;
		}

		NetworkManager.networkManager.gameController.RaiseNetworkEvent(new com.branevia.ballistic.network.request.VoteKickRequest(gukey, p_isYesVote, false));
	}

	private void Update() {
		if (NetworkManager.networkManager != null && NetworkManager.networkManager.gameController != null && UserProfile.LocalGameClient != null) {
			VoteKickView.VoteKickState state;
			bool initiateVote = false;
			bool targetingLocalPlayer = false;
			bool remainingClosed = false;

			VoteKickInstance voteKick = NetworkManager.networkManager.gameController.LastVoteKick;

			if (voteKick == null) { // If there are no current or last voteKicks
				if (UserProfile.Instance.UserData.VoteKick.RemainingVoteStarts <= 0) {
					state = VoteKickView.VoteKickState.Closed;
				} else {
					state = VoteKickView.VoteKickState.Open;
				}
			} else {
				// Voting continues only while time remains and neither the yes nor the no count
				// has reached its total. Reaching either total, or the end time, ends the vote.
				if (NetworkManager.networkManager.clock.ServerTime < voteKick.EndTime && voteKick.CurrentYesVotes < voteKick.TotalYesVotes && voteKick.CurrentNoVotes < voteKick.TotalNoVotes) { // Voting in progress
					state = VoteKickView.VoteKickState.Voting;

					// The local player may vote only if not already listed as a voter and not the
					// target.
					if (!voteKick.Voters.Contains(UserProfile.LocalGameClient.RumPlayerGukey) && voteKick.TargetGukey != UserProfile.LocalGameClient.RumPlayerGukey) {
						initiateVote = true;
					}

					if (voteKick.TargetNickname == UserProfile.LocalGameClient.nickname) {
						targetingLocalPlayer = true;
					}
				} else { // No vote kicks currently in progress
					// Any end without enough yes votes, including running out of time, counts as
					// Fail.
					if (voteKick.CurrentYesVotes >= voteKick.TotalYesVotes) {
						state = VoteKickView.VoteKickState.Success;
					} else {
						state = VoteKickView.VoteKickState.Fail;
					}

					if (UserProfile.Instance.UserData.VoteKick.RemainingVoteStarts <= 0) {
						remainingClosed = true;
					}
				}
				// Recorded even while voting is still going on, so the list later blocks this
				// client from starting another vote against the same target.
				if (voteKick.StarterGukey == GameController.localGameClient.RumPlayerGukey && !m_votesStarted.Contains(voteKick.TargetNickname)) {
					m_votesStarted.Add(voteKick.TargetNickname);
				}
			}

			if (initiateVote) {
				// GetKey is true on every frame the key is held, so KickPlayer runs on each of
				// those frames while initiateVote stays true.
				if (OptionControls.GetKey(KeyType.VoteKickYes)) {
					KickPlayer(true);
				} else if (OptionControls.GetKey(KeyType.VoteKickNo)) {
					KickPlayer(false);
				}
			}

			// The notifications HUD switches to its compact view only during an active vote.
			QCApplication.Instance.UI.NotificationsHUD.SetCompactView(state == VoteKickView.VoteKickState.Voting);

			if (voteKick != null) { // Current or last votekick
				// The time difference is scaled by 0.001 and rounded up: 12,300 left gives 13, and
				// anything past the end is clamped to 0.
				int remainingTime = Mathf.Max(0, Mathf.CeilToInt((voteKick.EndTime - NetworkManager.networkManager.clock.ServerTime) * 0.001f));
				m_view.SetVotingState(state, voteKick.StarterNickname, voteKick.TargetNickname, (int)voteKick.TotalYesVotes, remainingTime, initiateVote, (int)voteKick.CurrentYesVotes, (int)voteKick.CurrentNoVotes, remainingClosed);
				m_voteKickHUDview.SetState(state, voteKick.StarterNickname, voteKick.StarterTeam, voteKick.TargetNickname, voteKick.TargetTeam, initiateVote, targetingLocalPlayer,  (int)voteKick.TotalYesVotes, (int)voteKick.CurrentYesVotes, (int)voteKick.CurrentNoVotes, remainingTime, OptionControls.GetKeyCode(KeyType.VoteKickYes), OptionControls.GetKeyCode(KeyType.VoteKickNo));
			} else {
				m_view.SetVotingState(state, initiateVote);
				m_voteKickHUDview.SetState(state);
			}

			if (m_view.IsVisible) {
				List<GameClient> players = NetworkManager.networkManager.gameController.clientsList;

				for (int i = 0; i < players.Count; i++) {
					GameClient player = players[i];
					// The local player never gets an entry.
					if (player.RumPlayerGukey == UserProfile.LocalGameClient.RumPlayerGukey) {
						continue;
					}
					VoteKickView.VoteKickEntryState entryState = VoteKickView.VoteKickEntryState.Closed;

					switch (state) {
						case VoteKickView.VoteKickState.Closed:
						case VoteKickView.VoteKickState.Open:
						case VoteKickView.VoteKickState.Success:
						case VoteKickView.VoteKickState.Fail:
							if (UserProfile.Instance.UserData.VoteKick.RemainingVoteStarts <= 0) {
								entryState = VoteKickView.VoteKickEntryState.Closed;
							} else {
								entryState = VoteKickView.VoteKickEntryState.Open;
							}
							break;
						case VoteKickView.VoteKickState.Voting:
							// voteKick cannot be null here, since Voting is only chosen when a
							// vote kick exists; only the target's entry can be voted on.
							if (voteKick.TargetGukey == player.RumPlayerGukey) {
								if (!voteKick.Voters.Contains(UserProfile.LocalGameClient.RumPlayerGukey)) {
									entryState = VoteKickView.VoteKickEntryState.Voting;
								} else {
									entryState = VoteKickView.VoteKickEntryState.Voted;
								}
							} else {
								entryState = VoteKickView.VoteKickEntryState.Closed;
							}
							break;
					}

					// These overrides run after the switch. With three or fewer clients (the local
					// one included) every entry is Closed, and an Open state opens every entry.
					if (state == VoteKickView.VoteKickState.Closed || players.Count <= 3) {
						entryState = VoteKickView.VoteKickEntryState.Closed;
					} else if (state == VoteKickView.VoteKickState.Open) {
						entryState = VoteKickView.VoteKickEntryState.Open;
					}
					// A player this client has already started a vote against cannot be voted on
					// again from this list.
					if (entryState == VoteKickView.VoteKickEntryState.Open && m_votesStarted.Contains(player.nickname)) {
						entryState = VoteKickView.VoteKickEntryState.Blocked;
					}

					bool specialVoter = UserProfile.Instance.UserData.VoteKick.IsSpecialVoter;

					// Before any vote kick exists, the tallies are shown as zero.
					if (voteKick != null) {
						m_view.SetUserState(player.nickname, player.team, entryState, voteKick.CurrentYesVotes, voteKick.CurrentNoVotes, specialVoter);
					} else {
						m_view.SetUserState(player.nickname, player.team, entryState, 0, 0, specialVoter);
					}
				}
			}
		}
	}
}
