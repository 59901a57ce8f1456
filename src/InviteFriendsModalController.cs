/*
 * Runs the modal where a player invites online friends into a party and starts a match for a
 * chosen level bracket. Start waits for a server connection before Initialize, which hooks party
 * events right away and subscribes to friend-state changes only once login and chat are ready.
 * Friend rows are FriendInfo snapshots; while m_isBusy marks a list rebuild, state changes are
 * deferred into m_queue. Invites made before a party exists wait in m_inviteQueue until the create
 * response, which either sends them or puts the friends back as rows. m_relationships holds the
 * Gukeys invited from here and drives the invite limits and the readiness check.
 */
using System;
using Branevia.Ballistic.Party;
using Branevia.Integration.Rumble;
using UnityEngine;
using com.branevia.ballistic.model.item;
using com.branevia.platform;
using com.branevia.platform.rapi;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;

public class InviteFriendsModalController : BallisticScreenController
{
	#region Invitation mechanism

	/// <summary>
	/// True only while RefreshFriendList rebuilds the friend list, so OnFriendStateChanged defers
	/// accounts instead of adding rows mid-rebuild.
	/// </summary>
	private bool m_isBusy;
	/// <summary>
	/// Bracket index used for friend rows, matchmaking and party info; overwritten by Show and by
	/// party update events.
	/// </summary>
	private int m_bracket;

	/// <summary>
	/// Whether the next match is an event match; changed only through SetEvent, which also tells
	/// matchmaking.
	/// </summary>
	private bool m_isEvent = false;

	#endregion

	#region Invite Friend States

	/// <summary>
	/// Snapshot of one friend row, taken when it is built; later account changes need a new
	/// instance.
	/// </summary>
	public class FriendInfo
	{
		public string Name;
		public string League;
		public string Gukey;
		public PlayerStatus.Status Status;

		public bool HasHeroesOnBracket;
		public bool HasParty;
		public bool IsPlaying;
		public bool WasInvited;
		public int BracketLowerLimit;
		public int BracketUpperLimit;

		/// <summary>
		/// HasHeroesOnBracket is true only if the account's Bracket bytes contain the bracket
		/// index, e.g. Bracket {0,2} with p_bracket 2 gives true and with p_bracket 1 gives false.
		/// A null or empty array leaves it false and logs.
		/// </summary>
		public FriendInfo(RumAccount p_account, int p_bracket, bool p_wasInvited)
		{
			this.Name = p_account.ScreenName;
			this.League = p_account.League.ToString();
			this.Gukey = p_account.Gukey;
			this.Status = p_account.CurrentStatus;

			// In party
			this.HasParty = p_account.HasParty;
			// Playing
			this.IsPlaying = p_account.IsPlaying;
			// Invited
			this.WasInvited = p_wasInvited;
			// Checking if bracket is empty
			this.HasHeroesOnBracket = false;
			if( p_account.Bracket != null && p_account.Bracket.Length > 0 )
				this.HasHeroesOnBracket = p_account.Bracket.Contains(( byte ) p_bracket );
			else
			{
				Debug.LogError(String.Format("Bracket is null={0}", p_account.Bracket == null));
				if(p_account.Bracket != null)
					Debug.LogError(String.Format("Bracket Length={0}", p_account.Bracket.Length));
			}
			// Reads the same first LevelBracketSettings entry as OnViewEnabled, so the row limits
			// match the modal header.
			LevelBracketSettings t_settings = SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>()[0];
			this.BracketLowerLimit = t_settings.GetLowerLimitForBracket( p_bracket );
			this.BracketUpperLimit = t_settings.GetUpperLimitForBracket( p_bracket );
		}
	}
	#endregion

	protected InviteFriendsModal m_view { get { return base.m_view as InviteFriendsModal; } }

	protected override string Path { get { return "_poupup_invite_friends"; } }

	/// <summary>
	/// Accounts whose state changed during a rebuild; each entry has its own EmptyStateChangeQueue
	/// coroutine that removes it.
	/// </summary>
	private Queue<RumAccount> m_queue;
	/// <summary>
	/// Gukeys invited before a party exists; HandleCreateResponse empties it on both success and
	/// failure.
	/// </summary>
	private Queue<string> m_inviteQueue;

	/// <summary>
	/// Gukeys invited from this modal; cleared when the local player leaves or the disband
	/// succeeds, and its count caps further invites.
	/// </summary>
	private HashSet<string> m_relationships;

	/// <summary>
	/// Keeps a single Create request in flight while several invites queue up.
	/// </summary>
	private bool m_waitingCreateResponse = false;

	/// <summary>
	/// Read only by IsOwner: with no party, the player counts as owner only while this is false.
	/// </summary>
	private bool m_wasInvited = false;

	private BallisticScreenController m_callBack;

	/// <summary>
	/// With a party, true only for its owner; with no party, true unless the player was invited, so
	/// a solo player counts as owner.
	/// </summary>
	public bool IsOwner
	{
		get { return ( PartyServices.Instance.HasParty && PartyServices.Instance.IsOwner ) || ( !PartyServices.Instance.HasParty && !this.m_wasInvited ); }
	}

	public bool HasParty
	{
		get { return PartyServices.Instance.HasParty; }
	}

	/// <summary>
	/// Last chosen map and mode, starting as ANY/Any; sent to the party by SendMapModeInfo and
	/// after party creation.
	/// </summary>
	private GameMap m_map;
	private GameModeType m_mode;

	/// <summary>
	/// The collections are created here, before Initialize can attach any handler that uses them.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		this.m_queue = new Queue<RumAccount>();
		this.m_inviteQueue = new Queue<string>();
		this.m_relationships = new HashSet<string>();
		this.m_map = GameMap.ANY;
		this.m_mode = GameModeType.Any;

		this.m_bracket = PartyServices.Instance.Bracket;

		if(!NetworkManager.networkManager.serverController.isConnected)
		{
			NetworkManager.networkManager.serverController.onConnectedToServer += this.HandleServerConnection;
		}
		else
		{
			Initialize();
		}

	}

	/// <summary>
	/// The bracket is written to both this controller and PartyServices before base.Show, so
	/// OnViewEnabled shows the new bracket; p_callBack is what GoBack reopens.
	/// </summary>
	public void Show( BallisticScreenController p_callBack, int p_bracket, bool p_isEvent)
	{
		this.m_callBack = p_callBack;
		this.m_bracket = p_bracket;
		PartyServices.Instance.Bracket = ( byte ) this.m_bracket;
		SetEvent(p_isEvent);
		base.Show();
	}

	/// <summary>
	/// A failed connection leaves the modal uninitialized: no friend subscription and no party
	/// listeners.
	/// </summary>
	private void HandleServerConnection( ConnectToServerEvent connectToServerEvent )
	{
		if(connectToServerEvent.Successful)
		{
			Initialize();
		}
	}

	/// <summary>
	/// Party listeners attach at once, while the friend-state subscription waits inside the
	/// coroutine.
	/// </summary>
	private void Initialize()
	{
		StartCoroutine( this.InitializeXmpp() );
		this.AddPartyServicesListeners();
		this.AddMapModeListeners();
	}

	/// <summary>
	/// Each opening resets the party size, the bracket range and the event toggle, then rebuilds
	/// the friend and party lists.
	/// </summary>
	public override void OnViewEnabled()
	{
		base.OnViewEnabled();
		this.m_view.SetPartyMaxSize(PartyServices.Instance.PartyLimit);
		LevelBracketSettings t_settings = SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>()[0];
		this.m_view.SetBracket(this.m_bracket, t_settings.GetLowerLimitForBracket( this.m_bracket ), t_settings.GetUpperLimitForBracket( this.m_bracket ));

		if(SeasonManager.Instance.EventActive())
		{
			// The event toggle is usable only when tokens strictly exceed the entry cost, e.g. 5
			// tokens against a cost of 5 leaves it disabled.
			int personalTokens = (int)UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.EventToken);
			int tokenCost = SeasonManager.Instance.EventActive() ? SeasonManager.Instance.GetMatchEventEnterCost() : 0;
			this.m_view.SetEventMatchEnabled(m_isEvent, personalTokens > tokenCost);
		}
		
		// Unity runs the coroutine body at once up to its first yield, so the friend list is
		// rebuilt before the party list below.
		StartCoroutine(RefreshFriendList());
		this.HandleUserListEvent();

		// Event objects show only when an event is active and the player still lacks some current
		// event item.
		this.m_view.SetEventGameObjectsActive(SeasonManager.Instance.EventActive() && !SeasonManager.Instance.HasAllCurrentEventItems());
	}

	/// <summary>
	/// Both lists are cleared so the next OnViewEnabled rebuilds them from scratch.
	/// </summary>
	public override void OnViewDisabled()
	{
		base.OnViewDisabled();
		this.m_view.ClearFriendList();
		this.m_view.ClearPartyList();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		XmppController.Instance.onFriendStateChanged -= this.OnFriendStateChanged;
		this.RemovePartyServicesListeners();
	}

	#region INTERACTION

	/// <summary>
	/// The matchmaking queue is replaced with the view's single map/mode choice. A solo player
	/// enters matchmaking directly with the bracket and event flag; a party first pushes map and
	/// mode, then asks the party to start.
	/// </summary>
	public void StartMatch()
	{
		bool t_hasParty = PartyServices.Instance.HasParty;

		QCApplication.Instance.Matchmaking.ClearQueue();
		QCApplication.Instance.Matchmaking.AddToQueue(this.m_view.GetMap(), this.m_view.GetMode());

		if(!t_hasParty)
			QCApplication.Instance.Matchmaking.ProcessNextQueuedGame(this.m_bracket, m_isEvent);
		else
		{
			this.SendMapModeInfo(this.m_view.GetMap(), this.m_view.GetMode());
			PartyServices.Instance.StartGame();
		}
	}

	/// <summary>
	/// An owner disbands and a member leaves; the modal closes later, when HandleDisbandResponse or
	/// HandleLeaveResponse sees success. Without a party it closes at once.
	/// </summary>
	public void OnBack()
	{
		if( PartyServices.Instance.HasParty )
		{
			if( PartyServices.Instance.IsOwner )
			{
				PartyServices.Instance.Disband();
			}
			else
			{
				PartyServices.Instance.Leave();
			}
		}
		else
			this.GoBack();
	}

	/// <summary>
	/// The callback is cleared after reopening it, so a second GoBack only hides.
	/// </summary>
	private void GoBack()
	{
		this.m_view.Hide();
		if(this.m_callBack != null)
		{
			this.m_callBack.Show();
			this.m_callBack = null;
		}
	}
	#endregion

	#region XMPP_EVENTS

	/// <summary>
	/// The do-while waits at least one frame, then polls every frame until the user is logged in
	/// and chat is enabled.
	/// </summary>
	private IEnumerator InitializeXmpp()
	{
		do
			yield return null;
		while( !QCApplication.Instance.UserLoggedIn || !PlatformCanvas.Instance.RAPI.Chat.ChatEnabled );

		XmppController.Instance.Initialize();
		XmppController.Instance.onFriendStateChanged += this.OnFriendStateChanged;
	}

	/// <summary>
	/// Offline friends and changes arriving while the view is hidden are ignored.
	/// </summary>
	private void OnFriendStateChanged( RumAccount p_rumAccount )
	{
		if( p_rumAccount.CurrentStatus == PlayerStatus.Status.Offline || !m_view.IsVisible )
			return;


		if( m_isBusy )
		{
			m_queue.Enqueue( p_rumAccount );
			// One coroutine per deferred account; each removes one entry once the rebuild ends, so
			// accounts are added in arrival order.
			StartCoroutine( this.EmptyStateChangeQueue() );
		}
		else
		{	
			this.AddFriend( p_rumAccount );
		}
		CheckInviteButtonState();
	}

	/// <summary>
	/// The local player is never listed; WasInvited comes from m_relationships.
	/// </summary>
	private void AddFriend( RumAccount p_account )
	{
		if(p_account.Gukey.Equals(UserProfile.Instance.RumPlayerId))
			return;
		
		this.m_view.AddFriend( new FriendInfo( p_account, this.m_bracket, this.m_relationships.Contains( p_account.Gukey ) ) );
	}

	private IEnumerator EmptyStateChangeQueue()
	{
		do
			yield return null;
		while( this.m_isBusy );

		this.AddFriend( this.m_queue.Dequeue() );
	}

	/// <summary>
	/// Runs wholly before its single yield. A call made while a rebuild is already running does
	/// nothing. When party services are inactive, the view shows the unavailable state instead of
	/// friends.
	/// </summary>
	private IEnumerator RefreshFriendList()
	{
		if( !this.m_isBusy )
		{
			this.m_isBusy = true;
			this.m_view.ClearFriendList();

			if(PartyServices.Instance.Active)
			{
				Dictionary<string, RumAccount> t_friends = XmppController.Instance.GetOnlineFriends();
				if( t_friends == null || t_friends.Count <= 0 )
				{
					Debug.LogWarning( "InviteFriendsModalController::RefreshFriendList friend list is null or empty." );
				}
				else
				{
					foreach( KeyValuePair<string, RumAccount> kv in t_friends )
					{
						this.AddFriend( kv.Value );
					}
				}

				// Reset once the list is rebuilt, so queued state changes can be applied.
				this.m_isBusy = false;
			}
			else
			{
				m_view.SetUnavailabeAtFriends();
				this.m_isBusy = false;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Closes this modal and opens the message modal for that Gukey, with no callback that reopens
	/// this one.
	/// </summary>
	public void Message(string p_gukey)
	{
		this.m_view.Hide();
		QCApplication.Instance.UI.Modal.InMatch.SetGukey(p_gukey);
		QCApplication.Instance.UI.Modal.InMatch.Show();
	}

	/// <summary>
	/// A second invite to the same Gukey only logs a warning and is still sent. Without a party the
	/// Gukey is queued and one Create is sent, e.g. inviting A then B before the response queues
	/// both behind a single Create. Start match is disabled after any invite.
	/// </summary>
	public void OnInvite(string p_gukey)
	{
		if(!this.m_relationships.Contains(p_gukey))
		{
			this.m_relationships.Add(p_gukey);
		}
		else
		{
			Debug.LogWarning(String.Format("InviteFriendsModalController::OnInvite Inviting twice user={0}", p_gukey));
		}

		if( !PartyServices.Instance.HasParty )
		{
			this.m_inviteQueue.Enqueue( p_gukey );
			if( !this.m_waitingCreateResponse )
			{
				this.m_waitingCreateResponse = true;
				PartyServices.Instance.Create();
			}
		}
		else
		{
			PartyServices.Instance.InviteByGukey( p_gukey );
		}

		this.m_view.EnableStartMatch(false);
		CheckInviteButtonState();
	}

	/// <summary>
	/// Invite buttons are disabled once invites reach the limit minus one (a slot is left for the
	/// player), e.g. a limit of 4 disables them after 3 invites. They are also disabled when the
	/// party is full or party services are inactive.
	/// </summary>
	public void CheckInviteButtonState()
	{
		int t_max = PartyServices.Instance.PartyLimit;
		bool t_hasParty = PartyServices.Instance.HasParty;
		bool t_option = this.m_relationships.Count >= t_max - 1;


		// Check if party limit is exceeded
		t_option = t_option || ( t_hasParty && PartyServices.Instance.MemberData.Members.Count >= t_max );
		// Check if services is active
		t_option = t_option || !PartyServices.Instance.Active;

		this.m_view.DisableInviteButtons(t_option || !PartyServices.Instance.Active);

	}

	public void SetFriendInvited( string p_gukey)
	{
		this.m_view.SetFriendInvited( p_gukey );
	}

	#endregion

	#region PARTY_LISTENERS

	/// <summary>
	/// Paired with RemovePartyServicesListeners, which OnDestroy calls.
	/// </summary>
	private void AddPartyServicesListeners()
	{
		PartyServices.Instance.OnAcceptResponse += this.HandleAcceptResponse;
		PartyServices.Instance.OnCreateResponse += this.HandleCreateResponse;
		PartyServices.Instance.OnDisbandEvent += this.HandleDisbandEvent;
		PartyServices.Instance.OnDisbandResponse += this.HandleDisbandResponse;
		PartyServices.Instance.OnReadyResponse += this.HandleReadyResponse;
		PartyServices.Instance.OnNotReadyResponse += this.HandleNotReadyResponse;
		PartyServices.Instance.MemberData.OnStateChanged += this.HandleUserListEvent;
		PartyServices.Instance.OnLeaveEvent += this.HandleLeaveEvent;
		PartyServices.Instance.OnLeaveResponse += this.HandleLeaveResponse;
		PartyServices.Instance.OnUpdateInfoEvent += this.HandleUpdateInfoEvent;
		PartyServices.Instance.OnBracketNotAvailable += HandleBracketNotAvailable;
	}

	/// <summary>
	/// The player is set back to not ready, and the error waits until this modal is visible.
	/// </summary>
	private void HandleBracketNotAvailable()
	{
		PartyServices.Instance.SetReady(false);
		StartCoroutine(ShowError());
	}

	private IEnumerator ShowError()
	{
		while(!m_view.IsVisible)
			yield return null;
		QCApplication.Instance.UI.Modal.ErrorHandling.DisplayWrongBracket();
	}

	/// <summary>
	/// If the local player left, the modal hides and all invite state resets. If an invited friend
	/// left, the invite is forgotten and the friend is offered again through the normal
	/// state-change path.
	/// </summary>
	private void HandleLeaveEvent( Branevia.Ballistic.Party.PartyLeaveEvent obj )
	{
		if(obj.PlayerGukey.Equals(UserProfile.Instance.RumPlayerId))
		{
			this.m_view.Hide();
			this.m_relationships.Clear();
			this.m_wasInvited = false;
		}
		else if( this.m_relationships.Contains( obj.PlayerGukey ) )
		{
			this.m_relationships.Remove( obj.PlayerGukey );
			this.OnFriendStateChanged( RumAccount.GetAccount( obj.PlayerGukey ) );
		}
	}

	private void RemovePartyServicesListeners()
	{
		PartyServices.Instance.OnAcceptResponse -= this.HandleAcceptResponse;
		PartyServices.Instance.OnCreateResponse -= this.HandleCreateResponse;
		PartyServices.Instance.OnDisbandEvent -= this.HandleDisbandEvent;
		PartyServices.Instance.OnDisbandResponse -= this.HandleDisbandResponse;
		PartyServices.Instance.OnReadyResponse -= this.HandleReadyResponse;
		PartyServices.Instance.OnNotReadyResponse -= this.HandleNotReadyResponse;
		PartyServices.Instance.MemberData.OnStateChanged -= this.HandleUserListEvent;
		PartyServices.Instance.OnLeaveEvent -= this.HandleLeaveEvent;
		PartyServices.Instance.OnLeaveResponse -= this.HandleLeaveResponse;
		PartyServices.Instance.OnUpdateInfoEvent -= this.HandleUpdateInfoEvent;
		PartyServices.Instance.OnBracketNotAvailable -= HandleBracketNotAvailable;
	}

	/// <summary>
	/// Hides without GoBack, so the calling screen is not reopened here.
	/// </summary>
	private void HandleDisbandEvent( PartyDisbandEvent obj )
	{
		this.m_view.Hide();
	}

	/// <summary>
	/// After joining a party, the view takes on that party's map and mode.
	/// </summary>
	private void HandleAcceptResponse( PartyAcceptResponse obj )
	{
		if(obj.Success)
		{
			this.m_view.SetMapAndMode(PartyServices.Instance.Map, PartyServices.Instance.GameMode);
		}
	}

	/// <summary>
	/// The waiting flag is cleared first so that, after a failure, a new invite can request Create
	/// again. On success the queued invites are sent, then an owner sends map, mode and bracket. On
	/// failure each queued friend is put back as a friend row.
	/// </summary>
	private void HandleCreateResponse( PartyCreateResponse obj )
	{
		this.m_waitingCreateResponse = false;
		if(obj.Success)
		{
			m_view.CheckIfMapModeValuesAreNotDefault();
			m_view.SetBackButtonLabel( this.HasParty );
			while( this.m_inviteQueue.Count > 0 )
			{
				PartyServices.Instance.InviteByGukey( m_inviteQueue.Dequeue() );
			}

			if(IsOwner)
			{
				PartyServices.Instance.UpdatePartyInfo(m_map, m_mode, (byte) m_bracket);
			}
		}
		else
		{
			while(this.m_inviteQueue.Count > 0)
			{
				this.AddFriend(RumAccount.GetAccount(m_inviteQueue.Dequeue()));
			}
		}
	}

	/// <summary>
	/// Handles the user list event.
	/// </summary>
	private void HandleUserListEvent()
	{
		// Called on member-state changes and from OnViewEnabled; skipped while hidden, since
		// OnViewEnabled rebuilds the list anyway.
		if(!m_view.IsVisible)
			return;

		this.FillPartyListInfo(PartyServices.Instance.MemberData.Members);

		this.m_view.EnableStartMatch(this.CheckPartyReadiness(PartyServices.Instance.MemberData.Members));

		this.CheckInviteButtonState();
	}

	/// <summary>
	/// Returns true with no party, with no members, or with a lone member and no pending invites.
	/// Otherwise every member must be Ready, except the local player when owner, and there must be
	/// more than one member, e.g. owner plus two Ready gives true, owner plus one Ready and one not
	/// gives false.
	/// </summary>
	private bool CheckPartyReadiness(Dictionary<string, MemberState> p_dictionary)
	{
		if(!PartyServices.Instance.HasParty)
			return true;

		if(p_dictionary == null || p_dictionary.Count <= 0)
			return true;

		if(p_dictionary.Count == 1 && this.m_relationships.Count == 0)
			return true;

		bool t_readiness = true;
		foreach(KeyValuePair<string, MemberState> kv in p_dictionary)
		{
			
			// Only the owner's own state is skipped; a non-owner's own state must be Ready.
			if(IsOwner && kv.Key.Equals(UserProfile.Instance.RumPlayerId))
				continue;

			if(kv.Value != MemberState.Ready)
			{
				t_readiness = false;
			}
		}

		// A lone owner with pending invites gets false here, which keeps Start disabled until an
		// invitee joins.
		return t_readiness && p_dictionary.Count > 1;
	}

	/// <summary>
	/// Rows are unchecked, each member with a known account is re-added, then the view clears the
	/// rows left over. The local player's name comes from the profile, not the account.
	/// </summary>
	private void FillPartyListInfo(Dictionary<string, MemberState> p_dictionary = null)
	{
		if(p_dictionary == null)
			return;
		this.m_view.UncheckPartyList();
		foreach(KeyValuePair<string, MemberState> kv in p_dictionary)
		{
			RumAccount t_account = RumAccount.GetAccount(kv.Key);
			if(t_account == null)
				continue;

			bool t_isPlayer = kv.Key.Equals( UserProfile.Instance.RumPlayerId );
			bool t_isOwner = PartyServices.Instance.HasParty && kv.Key.Equals(PartyServices.Instance.CurrentParty.OwnerGukey);
			string t_name = t_isPlayer ?  UserProfile.Instance.ScreenName : t_account.ScreenName;
			this.m_view.AddPartyFriend(kv.Key, t_name, kv.Value, t_isPlayer, t_isOwner);
		}
		this.m_view.ClearPartyExcess();
	}

	private void HandleLeaveResponse( PartyLeaveResponse obj )
	{
		if(obj.Success)
		{
			GoBack();
		}
	}

	/// <summary>
	/// Invite records are cleared only when the disband succeeds.
	/// </summary>
	private void HandleDisbandResponse( PartyDisbandResponse obj )
	{
		if(obj.Success)
		{
			this.m_relationships.Clear();
			GoBack();
		}
	}

	public void OnLeaveParty()
	{
		if(PartyServices.Instance.HasParty)
			PartyServices.Instance.Leave();
	}

	/// <summary>
	/// Only an owner inside a party can kick.
	/// </summary>
	internal void OnKickFriend( string p_gukey )
	{
		if(PartyServices.Instance.IsOwner && PartyServices.Instance.HasParty)
			PartyServices.Instance.KickByGukey(p_gukey);

	}

	#endregion

	internal void OnReadyClick()
	{
		PartyServices.Instance.SetReady(true);
	}

	private void HandleReadyResponse( PartyReadyResponse obj )
	{
		if(obj.Success)
		{
			this.m_view.SetReady(true);
		}
		else
		{
			Debug.LogError("InviteFriendsModalController::HandleReadyResponse Couldn't not set state to 'Ready'");
		}
	}

	internal void OnNotReadyClick()
	{
		PartyServices.Instance.SetReady(false);
	}

	private void HandleNotReadyResponse( PartyNotReadyResponse obj )
	{
		if(obj.Success)
		{
			this.m_view.SetReady(false);
		}
		else
		{
			Debug.LogError("InviteFriendsModalController::HandleNotReadyResponse Couldn't not set state to 'Not Ready'");
		}
	}

	/// <summary>
	/// The player is unset as ready before leaving the modal; the hero overview gets Show as its
	/// callback so it can return here.
	/// </summary>
	internal void OnSoldierSettingsClick()
	{
		PartyServices.Instance.SetReady(false);
		this.m_view.Hide();
		QCApplication.Instance.UI.HeroOverview.SetInviteFriends();
		QCApplication.Instance.UI.HeroOverview.SetCallback(this.Show);
	}

	internal void OnSoldierLevelUpClick()
	{
		PartyServices.Instance.SetReady(false);
		this.m_view.Hide();
		QCApplication.Instance.UI.Modal.UnifiedPurchase.SetCallBack(this.Show);
	}

	#region MAP AND MODE

	/// <summary>
	/// Debounce: each call restarts a 1.5 s timer, so only the last choice is sent, e.g. changes at
	/// 0 s and 1 s give one send at 2.5 s.
	/// </summary>
	public void UpdateMapModeInfo( GameMap p_currentMap, GameModeType p_currentMode )
	{
		this.m_map = p_currentMap;
		this.m_mode = p_currentMode;

		// Invoke by name calls the overload with no parameters.
		if(this.IsInvoking("SendMapModeInfo"))
			this.CancelInvoke("SendMapModeInfo");
		this.Invoke("SendMapModeInfo", 1.5f);
	}

	/// <summary>
	/// Without a party the choice is only stored; HandleCreateResponse sends it once a party
	/// exists.
	/// </summary>
	private void SendMapModeInfo()
	{
		if( PartyServices.Instance.HasParty )
			PartyServices.Instance.UpdatePartyInfo(this.m_map, this.m_mode, (byte) this.m_bracket);
	}

	private void SendMapModeInfo(GameMap p_map, GameModeType p_mode)
	{
		this.m_map = p_map;
		this.m_mode = p_mode;
		this.SendMapModeInfo();
	}

	private void AddMapModeListeners()
	{
	}

	/// <summary>
	/// Non-owners take on the party's map and mode; an owner rebuilds friend rows so
	/// HasHeroesOnBracket follows the possibly changed bracket.
	/// </summary>
	private void HandleUpdateInfoEvent( PartyUpdateInfoEvent obj )
	{
		this.m_bracket = PartyServices.Instance.Bracket;

		if( !this.IsOwner )
		{
			this.m_view.SetMapAndMode(obj.GameMap, obj.GameMode);
		}
		else
		{
			this.StartCoroutine(RefreshFriendList());
		}
	}

	#endregion

	#region Events actions

	/// <summary>
	/// The player is unset as ready and the token purchase gets Show as its callback to return
	/// here.
	/// </summary>
	internal void OnGetMoreTicketsClick()
	{
		Hide();
		PartyServices.Instance.SetReady(false);
		QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayEventToken(Show);
	}

	internal void OnEventMatchClick(bool p)
	{
		SetEvent(p);
	}

	internal void SetEvent(bool p_value)
	{
		m_isEvent = p_value;
		QCApplication.Instance.Matchmaking.SetEvent(m_isEvent);
	}
	#endregion

}
