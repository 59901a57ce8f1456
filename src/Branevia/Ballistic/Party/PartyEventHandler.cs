/*
 * Routes incoming party events by runtime type to a per-type dispatch method. Where needed, that
 * method first updates the shared PartyServicesState and the conference handler, then raises the
 * matching C# event, so subscribers see the already-updated state. A disband, or the local
 * player's own leave, resets party, map, mode, bracket and ownership and leaves the conference.
 * Invites addressed to this player are queued in state, and info updates copy the bracket for
 * non-owners. SetState and SetConferenceHandler must run before any event that touches them
 * arrives, or those dispatches throw on a null field.
 */
using System;
using UnityEngine;
using com.branevia.platform;

namespace Branevia.Ballistic.Party
{
    public class PartyEventHandler
    {
        private PartyServicesState    m_state;
        private PartyConferenceHandler      m_conferenceHandler;

        /// <summary>
        /// Each event is raised only after its dispatch method finishes changing state. Each is
        /// null-checked, so having no subscribers is fine.
        /// </summary>
        public event Action<PartyDisbandEvent>      OnDisbandEvent;
        public event Action<PartyInviteEvent>       OnInviteEvent;
        public event Action<PartyAcceptEvent>       OnAcceptEvent;
        public event Action<PartyRejectEvent>       OnRejectEvent;
        public event Action<PartyLeaveEvent>        OnLeaveEvent;
        public event Action<PartyReadyEvent>        OnReadyEvent;
        public event Action<PartyKickEvent>         OnKickEvent;
        public event Action<PartyStartEvent>        OnStartEvent;
        public event Action<PartyCreateEvent>       OnCreateEvent;
        public event Action<PartyNotReadyEvent>     OnNotReadyEvent;
        public event Action<PartyUpdateInfoEvent>   OnUpdateInfoEvent;
        public event Action<PartyUserListEvent>     OnUserListEvent;

        public PartyEventHandler()
        {

        }

        ~PartyEventHandler()
        {

        }

        public void SetState(PartyServicesState p_state)
        {
            m_state = p_state;
        }

        public void SetConferenceHandler(PartyConferenceHandler p_conferenceHandler)
        {
            m_conferenceHandler = p_conferenceHandler;
        }

        /// <summary>
        /// Exactly one branch runs per event. A null event fails every is test and is logged as
        /// unhandled rather than throwing.
        /// </summary>
        public void HandleEvent(PartyEvent p_event)
        {
            if (p_event is PartyDisbandEvent)           DispatchDisbandEvent((PartyDisbandEvent)p_event);
            else if (p_event is PartyInviteEvent)       DispatchInviteEvent((PartyInviteEvent)p_event);
            else if (p_event is PartyAcceptEvent)       DispatchAcceptEvent((PartyAcceptEvent)p_event);
            else if (p_event is PartyRejectEvent)       DispatchRejectEvent((PartyRejectEvent)p_event);
            else if (p_event is PartyLeaveEvent)        DispatchLeaveEvent((PartyLeaveEvent)p_event);
            else if (p_event is PartyReadyEvent)        DispatchReadyEvent((PartyReadyEvent)p_event);
            else if (p_event is PartyKickEvent)         DispatchKickEvent((PartyKickEvent)p_event);
            else if (p_event is PartyStartEvent)        DispatchStartEvent((PartyStartEvent)p_event);
            else if (p_event is PartyCreateEvent)       DispatchCreateEvent((PartyCreateEvent)p_event);
            else if (p_event is PartyNotReadyEvent)     DispatchNotReadyEvent((PartyNotReadyEvent)p_event);
            else if (p_event is PartyUpdateInfoEvent)   DispatchUpdateInfoEvent((PartyUpdateInfoEvent)p_event);
            else if (p_event is PartyUserListEvent)     DispatchUserListEvent((PartyUserListEvent)p_event);
            else                                        Debug.LogWarning(string.Format("Unhandled PartyEvent type: {0}", p_event));
        }

        #region DispatchFunctions
        /// <summary>
        /// State is reset before subscribers run. This path leaves UserLeft as it is, while the
        /// self-leave path clears it.
        /// </summary>
        private void DispatchDisbandEvent(PartyDisbandEvent p_event)
        {
            m_state.CurrentParty = null;
            // ANY, Any and 0 are the same idle values that PartyUpdateInfoRequest uses by default.
            m_state.Map = GameMap.ANY;
            m_state.GameMode = GameModeType.Any;
            m_state.Bracket = 0;
            m_state.IsOwner = false;
            m_conferenceHandler.Leave();
            if(OnDisbandEvent != null) OnDisbandEvent(p_event);
        }

        private void DispatchInviteEvent(PartyInviteEvent p_event)
        {
            // Only invites addressed to this player are stored, since DispatchAcceptResponse later
            // searches this list for the accepted party. Other invites are still forwarded to
            // listeners.
            if (p_event.ForYou)
                m_state.Invites.Add(p_event.PartyInfo);
            if (OnInviteEvent != null) OnInviteEvent(p_event);
        }

        private void DispatchAcceptEvent(PartyAcceptEvent p_event)
        {
            if (OnAcceptEvent != null) OnAcceptEvent(p_event);
        }

        private void DispatchRejectEvent(PartyRejectEvent p_event)
        {
            if (OnRejectEvent != null) OnRejectEvent(p_event);
        }

        private void DispatchLeaveEvent(PartyLeaveEvent p_event)
        {
            // When another member leaves, no local state changes; only the local player's own
            // departure resets state and clears UserLeft.
            if (p_event.PlayerGukey == UserProfile.Instance.RumPlayerId)
            {
                m_state.CurrentParty = null;
                m_state.Map = GameMap.ANY;
                m_state.GameMode = GameModeType.Any;
                m_state.Bracket = 0;
                m_state.IsOwner = false;
                m_state.UserLeft = false;
                m_conferenceHandler.Leave();
            }
            if (OnLeaveEvent != null) OnLeaveEvent(p_event);
        }

        private void DispatchReadyEvent(PartyReadyEvent p_event)
        {
            if (OnReadyEvent != null) OnReadyEvent(p_event);
        }

        private void DispatchKickEvent(PartyKickEvent p_event)
        {
            if (OnKickEvent != null) OnKickEvent(p_event);
        }

        private void DispatchStartEvent(PartyStartEvent p_event)
        {
            if (OnStartEvent != null) OnStartEvent(p_event);
        }

        private void DispatchCreateEvent(PartyCreateEvent p_event)
        {
            if (OnCreateEvent != null) OnCreateEvent(p_event);
        }

        private void DispatchNotReadyEvent(PartyNotReadyEvent p_event)
        {
            if (OnNotReadyEvent != null) OnNotReadyEvent(p_event);
        }

        private void DispatchUpdateInfoEvent(PartyUpdateInfoEvent p_event)
        {
            // An owner already stores the bracket in RequestUpdateInfo when sending. Only
            // non-owners take the broadcast value and tell PartyServices it changed.
            if (!m_state.IsOwner)
            {
                m_state.Bracket = p_event.Bracket;
                Singleton<PartyServices>.Instance.BracketChanged();
            }
            if (OnUpdateInfoEvent != null) OnUpdateInfoEvent(p_event);
        }

        private void DispatchUserListEvent(PartyUserListEvent p_event)
        {
            if (OnUserListEvent != null) OnUserListEvent(p_event);
        }
        #endregion
    }
}
