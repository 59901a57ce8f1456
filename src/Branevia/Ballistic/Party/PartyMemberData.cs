/*
 * Tracks the party's member list and the local player's own state by listening to party server
 * events and responses. SetResponseHandler and SetEventHandler must be called before any updates
 * arrive, since they attach the methods that write into Members. Events name other players and
 * replace or patch entries keyed by their id. Successful responses write the local player's state
 * under UserProfile's RumPlayerId. Most changes then raise OnStateChanged, but only while
 * PartyServices reports a current party; with no current party, Members still changes silently.
 */
using System;
using System.Collections.Generic;
using com.branevia.platform;

namespace Branevia.Ballistic.Party
{
    public class PartyMemberData
    {
        private PartyResponseHandler m_responseHandler;
        private PartyEventHandler m_eventHandler;
        
        /// <summary>
        /// The local player's state. It is set by invite events addressed to them and by successful
        /// accept, ready and not-ready responses; the responses also copy it into Members.
        /// </summary>
        private MemberState m_myState;
        
        public PartyMemberData()
        {
            Members = new Dictionary<string, MemberState>();
            m_myState = MemberState.None;
        }
        
        /// <summary>
        /// Detaches every method attached by the two setters, checking each handler for null in
        /// case its setter was never called.
        /// </summary>
        ~PartyMemberData()
        {
            if (m_responseHandler != null)
            {
                m_responseHandler.OnCreateResponse -= OnCreateResponse;
                m_responseHandler.OnAcceptResponse -= OnAcceptResponse;
                m_responseHandler.OnNotReadyResponse -= OnNotReadyResponse;
                m_responseHandler.OnReadyResponse -= OnReadyResponse;
            }
                
            if (m_eventHandler != null)
            {
                m_eventHandler.OnUserListEvent -= OnUserListEvent;
                m_eventHandler.OnInviteEvent -= OnInviteEvent;
                m_eventHandler.OnAcceptEvent -= OnAcceptEvent;
                m_eventHandler.OnLeaveEvent -= OnLeaveEvent;
                m_eventHandler.OnDisbandEvent -= OnDisbandEvent;
                m_eventHandler.OnNotReadyEvent -= OnNotReadyEvent;
                m_eventHandler.OnReadyEvent -= OnReadyEvent;
            }
        }

        public event Action OnStateChanged;
        
        public Dictionary<string, MemberState> Members { get; private set; }

        /// <summary>
        /// Each call adds these subscriptions again without detaching from any earlier handler, so
        /// call it once per handler.
        /// </summary>
        public void SetResponseHandler(PartyResponseHandler p_responseHandler)
        {
            m_responseHandler = p_responseHandler;
            m_responseHandler.OnCreateResponse += OnCreateResponse;
            m_responseHandler.OnAcceptResponse += OnAcceptResponse;
            m_responseHandler.OnNotReadyResponse += OnNotReadyResponse;
            m_responseHandler.OnReadyResponse += OnReadyResponse;
        }

        public void SetEventHandler(PartyEventHandler p_eventHandler)
        {
            m_eventHandler = p_eventHandler;
            m_eventHandler.OnUserListEvent += OnUserListEvent;
            m_eventHandler.OnInviteEvent += OnInviteEvent;
            m_eventHandler.OnAcceptEvent += OnAcceptEvent; 
            m_eventHandler.OnLeaveEvent += OnLeaveEvent; 
            m_eventHandler.OnDisbandEvent += OnDisbandEvent;
            m_eventHandler.OnNotReadyEvent += OnNotReadyEvent;
            m_eventHandler.OnReadyEvent += OnReadyEvent;
        }
        
        /// <summary>
        /// Drops all OnStateChanged subscribers at once; member data and the handler subscriptions
        /// stay in place.
        /// </summary>
        public void ResetListeners()
        {
            OnStateChanged = null;
        }
        
        
        /// <summary>
        /// Maps a user-list entry's event type to a member state: ACCEPT becomes NotReady, INVITE
        /// becomes Invited, and any other value logs a warning and becomes None.
        /// </summary>
        private MemberState TranslateState(PartyEventType p_type)
        {
            switch (p_type)
            {
                case PartyEventType.ACCEPT:
                    return MemberState.NotReady;
                
                case PartyEventType.INVITE:
                    return MemberState.Invited;
                
                default:
                    UnityEngine.Debug.LogWarning($"Unexpected PartyEventType in PartyUserListEvent member: {p_type}");
                    return MemberState.None;
            }
        }
        
        private void DispatchStateChangedEvent()
        {
            // With no current party the notification is dropped, even though the caller has
            // already changed Members.
            if (Singleton<PartyServices>.Instance.CurrentParty == null)
            {
                return;
            }

            if (OnStateChanged != null)
            {
                OnStateChanged.Invoke();
            }
        }
        
        private void OnUserListEvent(PartyUserListEvent p_event)
        {
            // A user list replaces Members wholesale, so any entry absent from the list is
            // dropped, including the local player's own.
            Members.Clear();

            foreach (KeyValuePair<string,PartyEventType> pair in p_event.UserMap)
            {
                string playerGukey = pair.Key;
                MemberState memberState = TranslateState(pair.Value);
                
                Members.Add(playerGukey, memberState);                
            }
            
            DispatchStateChangedEvent();
        }
        
        public void OnInviteEvent(PartyInviteEvent p_event)
        {
            // An invite addressed to the local player only changes m_myState and raises nothing.
            // Otherwise the party info's owner key is inserted or overwritten as Invited, and
            // listeners are notified.
            if (p_event.ForYou)
            {
                m_myState = MemberState.Invited;
            }
            else
            {
                if (Members.ContainsKey(p_event.PartyInfo.OwnerGukey))
                {
                    Members[p_event.PartyInfo.OwnerGukey] = MemberState.Invited;
                }
                else
                {
                    Members.Add(p_event.PartyInfo.OwnerGukey, MemberState.Invited);
                }
                
                DispatchStateChangedEvent();
            }
        }
        
        private void OnAcceptEvent(PartyAcceptEvent p_event)
        {
            // Accept, not-ready and ready events share one pattern. A null player id is ignored;
            // otherwise the player is inserted or overwritten with the new state, so a player
            // missing from Members is added instead of causing an error.
            if (p_event.PlayerGukey == null)
            {
                return;
            }

            if (Members.ContainsKey(p_event.PlayerGukey))
            {
                Members[p_event.PlayerGukey] = MemberState.NotReady;
            }
            else
            {
                Members.Add(p_event.PlayerGukey, MemberState.NotReady);
            }
            
            DispatchStateChangedEvent();
        }
        
        private void OnLeaveEvent(PartyLeaveEvent p_event)
        {
            if (p_event.PlayerGukey == null)
            {
                return;
            }

            // If the local player left, the whole list is cleared; otherwise only that player is
            // removed. An unknown player only logs a warning, yet listeners are still notified in
            // all three cases.
            if (p_event.PlayerGukey == UserProfile.Instance.RumPlayerId)
            {
                Members.Clear();
            }
            else if (Members.ContainsKey(p_event.PlayerGukey))
            {
                Members.Remove(p_event.PlayerGukey);
            }
            else
            {
                UnityEngine.Debug.LogWarning("The player isn't in Members list!");
            }

            DispatchStateChangedEvent();
        }

        private void OnDisbandEvent(PartyDisbandEvent p_event)
        {
            Members.Clear();
            
            DispatchStateChangedEvent();
        }

        private void OnNotReadyEvent(PartyNotReadyEvent p_event)
        {
            if (p_event.PlayerGukey == null)
            {
                return;
            }

            if (Members.ContainsKey(p_event.PlayerGukey))
            {
                Members[p_event.PlayerGukey] = MemberState.NotReady;
            }
            else
            {
                Members.Add(p_event.PlayerGukey, MemberState.NotReady);
            }
            
            DispatchStateChangedEvent();
        }

        private void OnReadyEvent(PartyReadyEvent p_event)
        {
            if (p_event.PlayerGukey == null)
            {
                return;
            }

            if (Members.ContainsKey(p_event.PlayerGukey))
            {
                Members[p_event.PlayerGukey] = MemberState.Ready;
            }
            else
            {
                Members.Add(p_event.PlayerGukey, MemberState.Ready);
            }
            
            DispatchStateChangedEvent();
        }
        
        private void OnCreateResponse(PartyCreateResponse p_response)
        {
            // A successful create changes no member data here; it only notifies listeners.
            if (p_response.Success)
            {
               DispatchStateChangedEvent();
            }
        }
        
        private void OnAcceptResponse(PartyAcceptResponse p_response)
        {
            // Successful accept, not-ready and ready responses set the local state and store it
            // under the local player's id, so that entry exists even before a user list arrives.
            // Failed responses change nothing.
            if (p_response.Success)
            {
                m_myState = MemberState.NotReady;
                
                if (Members.ContainsKey(UserProfile.Instance.RumPlayerId))
                {
                    Members[UserProfile.Instance.RumPlayerId] = m_myState;
                }
                else
                {
                    Members.Add(UserProfile.Instance.RumPlayerId, m_myState);
                }

                DispatchStateChangedEvent();
            }
        }
        
        private void OnNotReadyResponse(PartyNotReadyResponse p_response)
        {
            if (p_response.Success)
            {
                m_myState = MemberState.NotReady;
                
                if (Members.ContainsKey(UserProfile.Instance.RumPlayerId))
                {
                    Members[UserProfile.Instance.RumPlayerId] = m_myState;
                }
                else
                {
                    Members.Add(UserProfile.Instance.RumPlayerId, m_myState);
                }
                
                DispatchStateChangedEvent();
            }
        }

        private void OnReadyResponse(PartyReadyResponse p_response)
        {
            if (p_response.Success)
            {
                m_myState = MemberState.Ready;
                
                if (Members.ContainsKey(UserProfile.Instance.RumPlayerId))
                {
                    Members[UserProfile.Instance.RumPlayerId] = m_myState;
                }
                else
                {
                    Members.Add(UserProfile.Instance.RumPlayerId, m_myState);
                }

                DispatchStateChangedEvent();
            }
        }
    }
}
