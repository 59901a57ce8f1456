/*
 * Turns party actions into PartyRequest objects and sends them through the network manager's party
 * controller. Membership changes go through SendToManager; ready, start and info updates go
 * through SendToRoom. Actions that need an existing party check HasParty first; without a party
 * they only log a warning and send nothing. Create, accept and reject skip that check. Some
 * methods change state before any response arrives: create marks ownership, leave and disband set
 * UserLeft, and info updates store the bracket.
 */
using UnityEngine;
using com.branevia.platform;

namespace Branevia.Ballistic.Party
{
    public class PartyRequestHandler
    {
        private PartyServicesState m_state;

        public PartyRequestHandler()
        {
        }

        ~PartyRequestHandler()
        {
        }

        public void SetState(PartyServicesState p_state)
        {
            m_state = p_state;
        }

        public void RequestCreate()
        {
            PartyRequest request = new PartyRequest(PartyRequestType.CREATE, UserProfile.Instance.RumPlayerId, null);
            NetworkManager.networkManager.partyController.SendToManager(request);
            // Ownership is set as soon as the request is sent, before the server confirms.
            // DispatchCreateResponse sets it again on success.
            m_state.IsOwner = true;
        }

        public void RequestDisband()
        {
            if (!m_state.HasParty) { Debug.LogWarning("You're not in a party!"); return; }
            // Marks the local player as leaving before the request goes out. The disband and leave
            // response handlers set this flag again when their replies arrive.
            m_state.UserLeft = true;
            PartyRequest request = new PartyRequest(PartyRequestType.DISBAND, null, m_state.CurrentParty.PartyGukey);
            NetworkManager.networkManager.partyController.SendToManager(request);
        }

        public void RequestInvite(string p_playerGukey)
        {
            if (!m_state.HasParty) { Debug.LogWarning("You're not in a party!"); return; }
            PartyRequest request = new PartyRequest(PartyRequestType.INVITE, p_playerGukey, m_state.CurrentParty.PartyGukey);
            NetworkManager.networkManager.partyController.SendToManager(request);
        }

        public void RequestAcceptInvitation(string p_partyGukey)
        {
            PartyRequest request = new PartyRequest(PartyRequestType.ACCEPT, null, p_partyGukey);
            NetworkManager.networkManager.partyController.SendToManager(request);
        }

        public void RequestRejectInvitation(string p_partyGukey)
        {
            PartyRequest request = new PartyRequest(PartyRequestType.REJECT, null, p_partyGukey);
            NetworkManager.networkManager.partyController.SendToManager(request);
        }

        public void RequestLeave()
        {
            if (!m_state.HasParty) { Debug.LogWarning("You're not in a party!"); return; }
            m_state.UserLeft = true;
            PartyRequest request = new PartyRequest(PartyRequestType.LEAVE, null, m_state.CurrentParty.PartyGukey);
            NetworkManager.networkManager.partyController.SendToManager(request);
        }

        public void RequestSetReady(bool p_ready)
        {
            if (!m_state.HasParty) { Debug.LogWarning("You're not in a party!"); return; }
            // The ready flag picks one of two request types instead of being sent as data.
            PartyRequest request = new PartyRequest(p_ready ? PartyRequestType.READY : PartyRequestType.NOT_READY, null, m_state.CurrentParty.PartyGukey);
            NetworkManager.networkManager.partyController.SendToRoom(request);
        }

        public void RequestKick(string p_playerGukey)
        {
            if (!m_state.HasParty) { Debug.LogWarning("You're not in a party!"); return; }
            PartyRequest request = new PartyRequest(PartyRequestType.KICK, p_playerGukey, m_state.CurrentParty.PartyGukey);
            NetworkManager.networkManager.partyController.SendToManager(request);
        }

        public void RequestStartGame()
        {
            if (!m_state.HasParty) { Debug.LogWarning("You're not in a party!"); return; }
            // Start carries neither a user key nor a party key.
            PartyRequest request = new PartyRequest(PartyRequestType.START, null, null);
            NetworkManager.networkManager.partyController.SendToRoom(request);
        }

        public void RequestUpdateInfo(GameMap p_gameMap, GameModeType p_gameMode, byte p_bracket)
        {
            if (!m_state.HasParty) { Debug.LogWarning("You're not in a party!"); return; }

            // Stored locally because, while this player is owner, the event handler ignores the
            // bracket in update-info events.
            m_state.Bracket = p_bracket;

            PartyUpdateInfoRequest request = new PartyUpdateInfoRequest(p_gameMap, p_gameMode, p_bracket);
            NetworkManager.networkManager.partyController.SendToRoom(request);
        }
    }
}
