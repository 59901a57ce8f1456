/*
 * Single entry point for the party feature. The private constructor builds one PartyServicesState
 * and hands it to the request, response, event and conference handlers, so they all read and write
 * the same party data. Outgoing actions go to PartyRequestHandler. Replies and server events come
 * back through HandleResponse and HandleEvent, pass through the response and event handlers, and
 * are re-raised on this class's public events; chat from PartyConferenceHandler takes the same
 * route. A bracket check runs on item sync, on BracketChanged and after an accept response; it
 * moves an owner up to a bracket where they own heroes or makes a guest leave.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;
using UnityEngine;

namespace Branevia.Ballistic.Party {
    public class PartyServices {
        /// <summary>
        /// Shared with every handler; the read-only properties below are live views over it.
        /// </summary>
        private PartyServicesState m_state;
        /// <summary>
        /// Backing field for m_settings; stays null until the first read.
        /// </summary>
        private PlayWithFriendsSettings _settings;
        private PartyRequestHandler m_requestHandler;
        private PartyConferenceHandler m_conferenceHandler;
        private PartyResponseHandler m_responseHandler;
        private PartyEventHandler m_eventHandler;

        /// <summary>
        /// Each private ...Handled method below forwards one handler event to the matching public
        /// event here, and ResetListeners clears them all.
        /// </summary>
        public event System.Action<PartyChatEvent> OnChatEvent;
        public event System.Action<PartyCreateResponse> OnCreateResponse;
        public event System.Action<PartyDisbandResponse> OnDisbandResponse;
        public event System.Action<PartyInviteResponse> OnInviteResponse;
        public event System.Action<PartyAcceptResponse> OnAcceptResponse;
        public event System.Action<PartyRejectResponse> OnRejectResponse;
        public event System.Action<PartyLeaveResponse> OnLeaveResponse;
        public event System.Action<PartyReadyResponse> OnReadyResponse;
        public event System.Action<PartyKickResponse> OnKickResponse;
        public event System.Action<PartyStartResponse> OnStartResponse;
        public event System.Action<PartyUpdateInfoResponse> OnUpdateInfoResponse;
        public event System.Action<PartyNotReadyResponse> OnNotReadyResponse;
        public event System.Action<PartyDisbandEvent> OnDisbandEvent;
        public event System.Action<PartyInviteEvent> OnInviteEvent;
        public event System.Action<PartyAcceptEvent> OnAcceptEvent;
        public event System.Action<PartyRejectEvent> OnRejectEvent;
        public event System.Action<PartyLeaveEvent> OnLeaveEvent;
        public event System.Action<PartyReadyEvent> OnReadyEvent;
        public event System.Action<PartyKickEvent> OnKickEvent;
        public event System.Action<PartyStartEvent> OnStartEvent;
        public event System.Action<PartyCreateEvent> OnCreateEvent;
        public event System.Action<PartyNotReadyEvent> OnNotReadyEvent;
        public event System.Action<PartyUpdateInfoEvent> OnUpdateInfoEvent;
        public event System.Action<PartyUserListEvent> OnUserListEvent;
        public event System.Action OnBracketNotAvailable;

        /// <summary>
        /// These read the shared state on each access, so they reflect whatever the handlers last
        /// wrote.
        /// </summary>
        public PartyInfo CurrentParty => m_state.CurrentParty;
        public GameMap Map => m_state.Map;
        public GameModeType GameMode => m_state.GameMode;
        /// <summary>
        /// Writes go straight to the shared state; call BracketChanged afterwards to re-run the
        /// hero check against the new value.
        /// </summary>
        public byte Bracket {
            get => m_state.Bracket;
            set => m_state.Bracket = value;
        }
        public bool HasParty => m_state.HasParty;
        public bool IsOwner => m_state.IsOwner;
        public List<PartyInfo> Invites => m_state.Invites;
        public PartyMemberData MemberData { get; private set; }
        /// <summary>
        /// These three read PlayWithFriendsSettings through m_settings, so the first access loads
        /// the settings.
        /// </summary>
        public int PartyLimit => m_settings.MaxPlayersPerParty;
        public bool Active => m_settings.Active;
        public bool AllowCrossRegionInvite => m_settings.AllowCrossRegionInvite;

        private PlayWithFriendsSettings m_settings {
            get {
                // Loaded lazily and cached; the [0] index assumes at least one
                // PlayWithFriendsSettings entry is registered in SettingsContainer.
                if (_settings == null) {
                    _settings = SettingsContainer.Instance
                        .GetSettingsOfType <PlayWithFriendsSettings>()[0];
                }
                return _settings;
            }
        }

        public override string ToString() {
            // MemberData is created in the constructor, so reading Members.Count here does not
            // depend on a party existing.
            string info = string.Format(
                "PartyServices HasParty={0} IsOwner={1} PartyLimit={2} Active={3} " +
                "AllowCrossRegionInvite={4} MemberData.Size={5} Bracket={6}",
                HasParty,
                IsOwner,
                PartyLimit,
                Active,
                AllowCrossRegionInvite,
                MemberData.Members.Count,
                Bracket);
            return info;
        }

        #region Singleton
        /// <summary>
        /// The one shared instance, built on first use.
        /// </summary>
        public static PartyServices Instance {
            get { return Singleton<PartyServices>.Instance; }
        }

        /// <summary>
        /// Builds one state object and passes the same reference to every handler that takes one,
        /// so a change made by any of them is seen by the others and by the properties above.
        /// </summary>
        private PartyServices() {
            m_state = new PartyServicesState();
            m_conferenceHandler = new PartyConferenceHandler();
            m_requestHandler = new PartyRequestHandler();
            m_requestHandler.SetState(m_state);
            m_eventHandler = new PartyEventHandler();
            m_eventHandler.SetState(m_state);
            // The event and response handlers are given this same conference handler instance
            // rather than each building its own.
            m_eventHandler.SetConferenceHandler(m_conferenceHandler);
            m_conferenceHandler.SetState(m_state);
            m_conferenceHandler.OnConferenceMessageReceived += OnConferenceMessageReceived;
            m_responseHandler = new PartyResponseHandler();
            m_responseHandler.SetState(m_state);
            m_responseHandler.SetConferenceHandler(m_conferenceHandler);
            m_responseHandler.OnCreateResponse += OnCreateResponseHandled;
            m_responseHandler.OnDisbandResponse += OnDisbandResponseHandled;
            m_responseHandler.OnInviteResponse += OnInviteResponseHandled;
            m_responseHandler.OnAcceptResponse += OnAcceptResponseHandled;
            m_responseHandler.OnRejectResponse += OnRejectResponseHandled;
            m_responseHandler.OnLeaveResponse += OnLeaveResponseHandled;
            m_responseHandler.OnReadyResponse += OnReadyResponseHandled;
            m_responseHandler.OnKickResponse += OnKickResponseHandled;
            m_responseHandler.OnStartResponse += OnStartResponseHandled;
            m_responseHandler.OnUpdateInfoResponse += OnUpdateInfoResponseHandled;
            m_responseHandler.OnNotReadyResponse += OnNotReadyResponseHandled;
            m_eventHandler.OnDisbandEvent += OnDisbandEventHandled;
            m_eventHandler.OnInviteEvent += OnInviteEventHandled;
            m_eventHandler.OnAcceptEvent += OnAcceptEventHandled;
            m_eventHandler.OnRejectEvent += OnRejectEventHandled;
            m_eventHandler.OnLeaveEvent += OnLeaveEventHandled;
            m_eventHandler.OnReadyEvent += OnReadyEventHandled;
            m_eventHandler.OnKickEvent += OnKickEventHandled;
            m_eventHandler.OnStartEvent += OnStartEventHandled;
            m_eventHandler.OnCreateEvent += OnCreateEventHandled;
            m_eventHandler.OnNotReadyEvent += OnNotReadyEventHandled;
            m_eventHandler.OnUpdateInfoEvent += OnUpdateInfoEventHandled;
            m_eventHandler.OnUserListEvent += OnUserListEventHandled;
            // MemberData is given the same response and event handlers that this class relays
            // from.
            MemberData = new PartyMemberData();
            MemberData.SetResponseHandler(m_responseHandler);
            MemberData.SetEventHandler(m_eventHandler);

            // Subscribes to item sync so that CheckBracket runs whenever the player's items are
            // synchronized.
            ReattachListeners();
        }

        /// <summary>
        /// Removes every handler subscription the constructor added, plus the item-sync
        /// subscription from ReattachListeners.
        /// </summary>
        ~PartyServices() {
            m_conferenceHandler.OnConferenceMessageReceived -= OnConferenceMessageReceived;
            m_responseHandler.OnCreateResponse -= OnCreateResponseHandled;
            m_responseHandler.OnDisbandResponse -= OnDisbandResponseHandled;
            m_responseHandler.OnInviteResponse -= OnInviteResponseHandled;
            m_responseHandler.OnAcceptResponse -= OnAcceptResponseHandled;
            m_responseHandler.OnRejectResponse -= OnRejectResponseHandled;
            m_responseHandler.OnLeaveResponse -= OnLeaveResponseHandled;
            m_responseHandler.OnReadyResponse -= OnReadyResponseHandled;
            m_responseHandler.OnKickResponse -= OnKickResponseHandled;
            m_responseHandler.OnStartResponse -= OnStartResponseHandled;
            m_responseHandler.OnUpdateInfoResponse -= OnUpdateInfoResponseHandled;
            m_responseHandler.OnNotReadyResponse -= OnNotReadyResponseHandled;
            m_eventHandler.OnDisbandEvent -= OnDisbandEventHandled;
            m_eventHandler.OnInviteEvent -= OnInviteEventHandled;
            m_eventHandler.OnAcceptEvent -= OnAcceptEventHandled;
            m_eventHandler.OnRejectEvent -= OnRejectEventHandled;
            m_eventHandler.OnLeaveEvent -= OnLeaveEventHandled;
            m_eventHandler.OnReadyEvent -= OnReadyEventHandled;
            m_eventHandler.OnKickEvent -= OnKickEventHandled;
            m_eventHandler.OnStartEvent -= OnStartEventHandled;
            m_eventHandler.OnCreateEvent -= OnCreateEventHandled;
            m_eventHandler.OnNotReadyEvent -= OnNotReadyEventHandled;
            m_eventHandler.OnUpdateInfoEvent -= OnUpdateInfoEventHandled;
            m_eventHandler.OnUserListEvent -= OnUserListEventHandled;

            PlatformManager.Instance.onPlayerItemSync -= OnPlayerItemSync;
        }

        /// <summary>
        /// Public trigger for the bracket check, for callers that change Bracket or party data
        /// outside the handled responses.
        /// </summary>
        public void BracketChanged()
        {
            CheckBracket();
        }

        private void OnPlayerItemSync() {
            CheckBracket();
        }

        /// <summary>
        /// Worked case for an owner: Bracket 1, four brackets, heroes only at bracket 3. Bracket 1
        /// fails the first test, the loop tries 2 then 3 and stops at 3, and an update to bracket 3
        /// is requested with the current map and mode. Only higher brackets are searched, so an
        /// owner whose heroes are all at lower brackets gets the warning and no request.
        /// </summary>
        private void CheckBracket()
        {
            // Without a party there is nothing to check.
            if (!HasParty)
            {
                return;
            }

            // The common case: the current bracket is usable and nothing changes.
            if (PlayerItemUtils.HasHeroesAtBracket(Bracket))
            {
                return;
            }

            if (IsOwner)
            {
                LevelBracketSettings levelBracketSettings = SettingsContainer.Instance
                    .GetSettingsOfType <LevelBracketSettings>()[0];
                int bracketCount = levelBracketSettings.GetBracketCount();
                byte validBracket = Bracket;
                // Starts just above the current bracket and stops at the first match, so the
                // lowest usable higher bracket wins.
                for (int i = Bracket + 1; i < bracketCount; i++)
                {
                    if (PlayerItemUtils.HasHeroesAtBracket(i))
                    {
                        validBracket = (byte)i;
                        break;
                    }
                }
                if (validBracket > Bracket)
                {
                    // Bracket is not written here; this only sends a request carrying the found
                    // value.
                    m_requestHandler.RequestUpdateInfo(Map, GameMode, validBracket);
                }
                else
                {
                    Debug.LogWarning("You should never see this message. You don't have any hero available at any bracket. WTF!?");
                }
            }
            else
            {
                Debug.Log("IS GUEST!");
                Debug.LogWarning("Leaving the party because you don't own heroes at the same bracket");
                // A guest does not ask for a bracket change; it requests to leave and then raises
                // OnBracketNotAvailable before any leave reply has arrived.
                m_requestHandler.RequestLeave();
                
                OnBracketNotAvailable?.Invoke();
            }
        }

        /// <summary>
        /// Drops every subscriber of the public events and MemberData's listeners; the
        /// constructor's internal handler subscriptions and the item-sync subscription stay in
        /// place.
        /// </summary>
        public void ResetListeners() {
            OnChatEvent = null;
            OnCreateResponse = null;
            OnDisbandResponse = null;
            OnInviteResponse = null;
            OnAcceptResponse = null;
            OnRejectResponse = null;
            OnLeaveResponse = null;
            OnReadyResponse = null;
            OnKickResponse = null;
            OnStartResponse = null;
            OnUpdateInfoResponse = null;
            OnNotReadyResponse = null;
            OnDisbandEvent = null;
            OnInviteEvent = null;
            OnAcceptEvent = null;
            OnRejectEvent = null;
            OnLeaveEvent = null;
            OnReadyEvent = null;
            OnKickEvent = null;
            OnStartEvent = null;
            OnCreateEvent = null;
            OnNotReadyEvent = null;
            OnUpdateInfoEvent = null;
            OnUserListEvent = null;
            OnBracketNotAvailable = null;
            MemberData.ResetListeners();
        }

        /// <summary>
        /// Each call adds another onPlayerItemSync subscription, and ResetListeners does not remove
        /// it, so repeated calls make CheckBracket run that many times per sync.
        /// </summary>
        public void ReattachListeners()
        {
            PlatformManager.Instance.onPlayerItemSync += OnPlayerItemSync;
        }

        /// <summary>
        /// Leaves the chat room locally, then feeds a leave event for the local player id through
        /// HandleEvent, so it takes the same path as a leave event from the server.
        /// </summary>
        public void DroppedFromRoom() {
            m_conferenceHandler.Leave();
            var userLeftEvent = new PartyLeaveEvent(UserProfile.Instance.RumPlayerId);
            HandleEvent(userLeftEvent);
        }

        public void Create() {
            m_requestHandler.RequestCreate();
        }

        public void Disband() {
            m_requestHandler.RequestDisband();
        }

        public void InviteByGukey(string p_playerGukey) {
            m_requestHandler.RequestInvite(p_playerGukey);
        }

        /// <summary>
        /// The callback is attached before the search starts, so a result raised during
        /// SearchRumPlayerGukey itself is still caught.
        /// </summary>
        public void InviteByName(string p_name)
        {
            PlatformManager.Instance.onPlayerSearchComplete += InviteSearchCallback;
            PlatformManager.Instance.SearchRumPlayerGukey(p_name);
        }

        private void InviteSearchCallback(bool p_success, string p_gukey)
        {
            // Removes one subscription before acting, pairing each InviteByName call with one
            // search result.
            PlatformManager.Instance.onPlayerSearchComplete -= InviteSearchCallback;
            if (p_success)
            {
                InviteByGukey(p_gukey);
            } else
            {
                Debug.LogWarning("Player not found!");
            }
        }

        public void AcceptInvitation(string p_partyGukey) {
            m_requestHandler.RequestAcceptInvitation(p_partyGukey);
        }

        public void RejectInvitation(string p_partyGukey) {
            m_requestHandler.RequestRejectInvitation(p_partyGukey);
        }

        public void Leave() {
            m_requestHandler.RequestLeave();
        }

        public void SetReady(bool p_ready) {
            m_requestHandler.RequestSetReady(p_ready);
        }

        public void KickByGukey(string p_playerGukey) {
            m_requestHandler.RequestKick(p_playerGukey);
        }

        /// <summary>
        /// Same attach, search and self-detach pattern as InviteByName, ending in KickByGukey on
        /// success.
        /// </summary>
        public void KickByName(string p_name)
        {
            PlatformManager.Instance.onPlayerSearchComplete += KickSearchCallback;
            PlatformManager.Instance.SearchRumPlayerGukey(p_name);
        }
        public void StartGame() {
            m_requestHandler.RequestStartGame();
        }
        private void KickSearchCallback(bool p_success, string p_gukey)
        {
            PlatformManager.Instance.onPlayerSearchComplete -= KickSearchCallback;
            if (p_success)
            {
                KickByGukey(p_gukey);
            } else
            {
                Debug.LogWarning("Player not found!");
            }
        }

        /// <summary>
        /// Only sends the request; nothing in the shared state is written here.
        /// </summary>
        public void UpdatePartyInfo(
            GameMap p_gameMap,
            GameModeType p_gameMode,
            byte p_bracket)
        {
            m_requestHandler.RequestUpdateInfo(p_gameMap, p_gameMode, p_bracket);
        }

        /// <summary>
        /// The conference handler checks for a party and for the XMPP manager, and logs a warning
        /// instead of sending when either is missing.
        /// </summary>
        public void SendChat(string p_msg) {
            m_conferenceHandler.Send(p_msg);
        }

        /// <summary>
        /// Relays chat from the conference handler to OnChatEvent; with no subscribers nothing
        /// happens.
        /// </summary>
        private void OnConferenceMessageReceived(PartyChatEvent p_event) {
            OnChatEvent?.Invoke(p_event);
        }

        /// <summary>
        /// The response handler dispatches the reply, and its typed events reach the public ones
        /// through the ...Handled methods below.
        /// </summary>
        public void HandleResponse(PartyResponse p_response) {
            m_responseHandler.HandleResponse(p_response);
        }

        private void OnAcceptResponseHandled(PartyAcceptResponse p_response) {
            // The bracket check runs before listeners hear of the accept, so a guest without
            // heroes at the party's bracket has already requested to leave when OnAcceptResponse
            // fires.
            CheckBracket();
            OnAcceptResponse?.Invoke(p_response);
        }
        private void OnCreateResponseHandled(PartyCreateResponse p_response) {
            OnCreateResponse?.Invoke(p_response);
        }

        private void OnDisbandResponseHandled(PartyDisbandResponse p_response) {
            OnDisbandResponse?.Invoke(p_response);
        }

        private void OnInviteResponseHandled(PartyInviteResponse p_response) {
            OnInviteResponse?.Invoke(p_response);
        }

        private void OnKickResponseHandled(PartyKickResponse p_response) {
            OnKickResponse?.Invoke(p_response);
        }

        private void OnLeaveResponseHandled(PartyLeaveResponse p_response) {
            OnLeaveResponse?.Invoke(p_response);
        }

        private void OnNotReadyResponseHandled(PartyNotReadyResponse p_response) {
            OnNotReadyResponse?.Invoke(p_response);
        }

        private void OnReadyResponseHandled(PartyReadyResponse p_response) {
            OnReadyResponse?.Invoke(p_response);
        }

        private void OnRejectResponseHandled(PartyRejectResponse p_response) {
            OnRejectResponse?.Invoke(p_response);
        }

        private void OnStartResponseHandled(PartyStartResponse p_response) {
            OnStartResponse?.Invoke(p_response);
        }

        private void OnUpdateInfoResponseHandled(PartyUpdateInfoResponse p_response) {
            OnUpdateInfoResponse?.Invoke(p_response);
        }

        /// <summary>
        /// Also used by DroppedFromRoom to pass in a locally built leave event.
        /// </summary>
        public void HandleEvent(PartyEvent p_event) {
            m_eventHandler.HandleEvent(p_event);
        }

        private void OnDisbandEventHandled(PartyDisbandEvent p_event) {
            OnDisbandEvent?.Invoke(p_event);
        }

        private void OnInviteEventHandled(PartyInviteEvent p_event) {
            OnInviteEvent?.Invoke(p_event);
        }

        private void OnAcceptEventHandled(PartyAcceptEvent p_event) {
            OnAcceptEvent?.Invoke(p_event);
        }

        private void OnRejectEventHandled(PartyRejectEvent p_event) {
            OnRejectEvent?.Invoke(p_event);
        }

        private void OnLeaveEventHandled(PartyLeaveEvent p_event) {
            OnLeaveEvent?.Invoke(p_event);
        }

        private void OnReadyEventHandled(PartyReadyEvent p_event) {
            OnReadyEvent?.Invoke(p_event);
        }

        private void OnKickEventHandled(PartyKickEvent p_event) {
            OnKickEvent?.Invoke(p_event);
        }

        private void OnStartEventHandled(PartyStartEvent p_event) {
            OnStartEvent?.Invoke(p_event);
        }

        private void OnCreateEventHandled(PartyCreateEvent p_event) {
            OnCreateEvent?.Invoke(p_event);
        }

        private void OnNotReadyEventHandled(PartyNotReadyEvent p_event) {
            OnNotReadyEvent?.Invoke(p_event);
        }

        private void OnUpdateInfoEventHandled(PartyUpdateInfoEvent p_event) {
            // This is the only relay that writes to the shared state. The new map and mode are
            // stored before listeners run, so listeners read the updated values from Map and
            // GameMode. The event's Bracket is not copied here.
            m_state.Map = p_event.GameMap;
            m_state.GameMode = p_event.GameMode;
            OnUpdateInfoEvent?.Invoke(p_event);
        }

        private void OnUserListEventHandled(PartyUserListEvent p_event) {
            OnUserListEvent?.Invoke(p_event);
        }
        #endregion
    }
}
