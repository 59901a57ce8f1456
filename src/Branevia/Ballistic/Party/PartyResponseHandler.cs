/*
 * Routes server replies to party requests by runtime type, updates the shared PartyServicesState
 * and conference membership on success, then raises the matching event. Accepting an invitation is
 * the involved path. The reply must match a stored invite. If the reply names a host and port, the
 * client connects to that server and re-issues the accept there, holding back OnAcceptResponse
 * until a reply without a server change arrives. Create joins the conference for the new party;
 * disband and leave reset party state and leave it. SetState and SetConferenceHandler must be
 * called before replies that use them arrive.
 */
using System;
using UnityEngine;

namespace Branevia.Ballistic.Party
{
    public class PartyResponseHandler
    {
        private PartyServicesState     m_state;
        private PartyConferenceHandler m_conferenceHandler;

        /// <summary>
        /// Holds the accept reply that triggered a server switch, so OnChangeServerCompleted knows
        /// which party to accept again once connected.
        /// </summary>
        private PartyAcceptResponse m_cachedAcceptResponse;

        public event Action<PartyCreateResponse>     OnCreateResponse;
        public event Action<PartyDisbandResponse>    OnDisbandResponse;
        public event Action<PartyInviteResponse>     OnInviteResponse;
        public event Action<PartyAcceptResponse>     OnAcceptResponse;
        public event Action<PartyRejectResponse>     OnRejectResponse;
        public event Action<PartyLeaveResponse>      OnLeaveResponse;
        public event Action<PartyReadyResponse>      OnReadyResponse;
        public event Action<PartyKickResponse>       OnKickResponse;
        public event Action<PartyStartResponse>      OnStartResponse;
        public event Action<PartyUpdateInfoResponse> OnUpdateInfoResponse;
        public event Action<PartyNotReadyResponse>   OnNotReadyResponse;

        public PartyResponseHandler()
        {

        }

        ~PartyResponseHandler()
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

        public void HandleResponse(PartyResponse p_response)
        {
            if (p_response is PartyAcceptResponse)              DispatchAcceptResponse((PartyAcceptResponse)p_response);
            else if (p_response is PartyCreateResponse)         DispatchCreateResponse((PartyCreateResponse)p_response);
            else if (p_response is PartyDisbandResponse)        DispatchDisbandResponse((PartyDisbandResponse)p_response);
            else if (p_response is PartyInviteResponse)         DispatchInviteResponse((PartyInviteResponse)p_response);
            else if (p_response is PartyKickResponse)           DispatchKickResponse((PartyKickResponse)p_response);
            else if (p_response is PartyLeaveResponse)          DispatchLeaveResponse((PartyLeaveResponse)p_response);
            else if (p_response is PartyNotReadyResponse)       DispatchNotReadyResponse((PartyNotReadyResponse)p_response);
            else if (p_response is PartyReadyResponse)          DispatchReadyResponse((PartyReadyResponse)p_response);
            else if (p_response is PartyRejectResponse)         DispatchRejectResponse((PartyRejectResponse)p_response);
            else if (p_response is PartyStartResponse)          DispatchStartResponse((PartyStartResponse)p_response);
            else if (p_response is PartyUpdateInfoResponse)     DispatchUpdateInfoResponse((PartyUpdateInfoResponse)p_response);
            else                                                Debug.LogWarning(string.Format("Unhandled PartyResponse type: {0}", p_response));
        }

        #region DispatchFunctions
        private void DispatchAcceptResponse(PartyAcceptResponse p_response)
        {
            bool dispatch = true;
            PartyInfo partyInfo = null;
            // Finds the invite by party key and stops at the first match. On failure only that one
            // entry is removed.
            foreach (PartyInfo info in m_state.Invites)
            {
                if (info.PartyGukey == p_response.PartyGukey)
                {
                    partyInfo = info;
                    break;
                }
            }
            // A reply for a party not in Invites changes nothing and raises no event.
            if (partyInfo == null) { Debug.LogError("Receiving accept response for an unknown party! (Isn't stored at Invites list). This event won't the dispatched outside PartyServices"); return; }
            if (p_response.Success)
            {
                // CurrentParty is set before any server switch, so state already names the party
                // while connecting.
                m_state.CurrentParty = partyInfo;
                // A redirect needs a host and a positive port, and because Port is a short, only 1
                // to 32767 qualify. For example, a reply with a Host but Port 0 is treated as a
                // plain accept and dispatched immediately.
                if (p_response.Host != null && p_response.Port > 0)
                {
                    dispatch = false;
                    m_cachedAcceptResponse = p_response;
                    // Subscribed before Connect and removed again if Connect returns false. In
                    // that case OnAcceptResponse is never raised for this reply.
                    NetworkManager.networkManager.serverController.onChangeServerCompleted += OnChangeServerCompleted;
                    if (!NetworkManager.networkManager.serverController.Connect(p_response.Host, p_response.Port))
                    {
                        NetworkManager.networkManager.serverController.onChangeServerCompleted -= OnChangeServerCompleted;
                        Debug.LogWarning("Some weird stuff had happened when changing the server. Sorry, you'll never receive the OnAcceptResponse!");
                    }
                }
            }
            else
            {
                m_state.Invites.Remove(partyInfo);
            }
            if (dispatch)
            {
                if (p_response.Success)
                {
                    m_state.IsOwner = false;
                    // Invites are cleared only here, after a dispatched success. During a server
                    // switch the invite therefore stays stored, so the reply to the re-issued
                    // accept can still match it.
                    m_state.Invites.Clear();
                    m_conferenceHandler.Join(m_state.CurrentParty.PartyGukey);
                }
                if (OnAcceptResponse != null) OnAcceptResponse(p_response);
            }
        }

        private void OnChangeServerCompleted(bool p_flag)
        {
            // Unsubscribes first so later server changes don't run this again. The flag is not
            // examined, so the accept is re-sent through PartyServices either way.
            NetworkManager.networkManager.serverController.onChangeServerCompleted -= OnChangeServerCompleted;
            Singleton<PartyServices>.Instance.AcceptInvitation(m_cachedAcceptResponse.PartyGukey);
        }

        private void DispatchCreateResponse(PartyCreateResponse p_response)
        {
            Debug.Log(p_response);
            // On success, the reply's PartyInfo becomes the current party and the conference is
            // joined with its key. On failure, state is untouched but listeners still get the
            // reply.
            if (p_response.Success)
            {
                m_state.CurrentParty = p_response.PartyInfo;
                m_state.IsOwner = true;
                m_conferenceHandler.Join(m_state.CurrentParty.PartyGukey);
            }
            if (OnCreateResponse != null) OnCreateResponse((Branevia.Ballistic.Party.PartyCreateResponse)p_response);
        }

        private void DispatchDisbandResponse(PartyDisbandResponse p_response)
        {
            // This reset leaves Bracket as it is and sets UserLeft to true.
            if (p_response.Success)
            {
                m_state.CurrentParty = null;
                m_state.Map = GameMap.ANY;
                m_state.GameMode = GameModeType.Any;
                m_state.IsOwner = false;
                m_state.UserLeft = true;
                m_conferenceHandler.Leave();
            }
            if (OnDisbandResponse != null) OnDisbandResponse(p_response);
        }

        private void DispatchInviteResponse(PartyInviteResponse p_response)
        {
            if (OnInviteResponse != null) OnInviteResponse(p_response);
        }

        private void DispatchKickResponse(PartyKickResponse p_response)
        {
            if (OnKickResponse != null) OnKickResponse(p_response);
        }

        private void DispatchLeaveResponse(PartyLeaveResponse p_response)
        {
            // The same reset as disband, except that UserLeft goes back to false.
            if (p_response.Success)
            {
                m_state.CurrentParty = null;
                m_state.Map = GameMap.ANY;
                m_state.GameMode = GameModeType.Any;
                m_state.IsOwner = false;
                m_state.UserLeft = false;
                m_conferenceHandler.Leave();
            }
            if (OnLeaveResponse != null) OnLeaveResponse(p_response);
        }

        private void DispatchNotReadyResponse(PartyNotReadyResponse p_response)
        {
            if (OnNotReadyResponse != null) OnNotReadyResponse(p_response);
        }

        private void DispatchReadyResponse(PartyReadyResponse p_response)
        {
            if (OnReadyResponse != null) OnReadyResponse(p_response);
        }

        private void DispatchRejectResponse(PartyRejectResponse p_response)
        {
            PartyInfo partyInfo = null;
            foreach (PartyInfo info in m_state.Invites)
            {
                if (info.PartyGukey == p_response.PartyGukey)
                {
                    partyInfo = info;
                    break;
                }
            }
            // A reject for a party not in Invites is still forwarded to listeners.
            if (partyInfo != null)
            {
                m_state.Invites.Remove(partyInfo);
            }
            if (OnRejectResponse != null) OnRejectResponse(p_response);
        }

        private void DispatchStartResponse(PartyStartResponse p_response)
        {
            if (OnStartResponse != null) OnStartResponse(p_response);
        }

        private void DispatchUpdateInfoResponse(PartyUpdateInfoResponse p_response)
        {
            if (OnUpdateInfoResponse != null) OnUpdateInfoResponse(p_response);
        }
        #endregion
    }
}
