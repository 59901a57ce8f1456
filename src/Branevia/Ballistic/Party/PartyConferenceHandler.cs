/*
 * Bridges party chat to the XMPP conference manager singleton. Join subscribes to the manager's
 * chat, reconnection and disconnection events, enters the party room chat and sets party status
 * on; Leave undoes those same steps. Outgoing text goes through Send, which reads the shared
 * PartyServicesState given by SetState and refuses when there is no party. Incoming party-type
 * messages become PartyChatEvent values raised through OnConferenceMessageReceived.
 */
using com.branevia.platform;
using UnityEngine;

namespace Branevia.Ballistic.Party {
    public class PartyConferenceHandler {
        private PartyServicesState m_state;

        public PartyConferenceHandler() { }

        /// <summary>
        /// Raised once for each party-type chat message received while subscribed; PartyServices
        /// relays it to its own OnChatEvent.
        /// </summary>
        public event System.Action<PartyChatEvent> OnConferenceMessageReceived;

        #region Singleton
        ~PartyConferenceHandler() {
        }

        public void SetState(PartyServicesState p_state) {
            m_state = p_state;
        }

        public void Join(string p_gukey) {
            if (XmppConferenceManager.Instance == null) {
                Debug.LogWarning("XmppConferenceManager.Instance is invalid!");
                return;
            }

            // Subscriptions are added on every call and only Leave removes them, so each Join
            // should be matched by one Leave or the handlers accumulate.
            XmppConferenceManager.Instance.onChatMessage +=
                OnXmppChatReceived;
            XmppConferenceManager.Instance.onJabberReconnection +=
                OnXmppReconnect;
            XmppConferenceManager.Instance.onJabberDisconnection +=
                OnXmppDisconnect;
            XmppConferenceManager.Instance.JoinPartyRoomChat(p_gukey);
            XmppConferenceManager.Instance.Controller.SetPartyStatus(true);
        }

        public void Leave() {
            if (XmppConferenceManager.Instance == null) {
                Debug.LogWarning("XmppConferenceManager.Instance is invalid!");
                return;
            }

            XmppConferenceManager.Instance.onChatMessage -=
                OnXmppChatReceived;
            XmppConferenceManager.Instance.onJabberReconnection -=
                OnXmppReconnect;
            XmppConferenceManager.Instance.onJabberDisconnection -=
                OnXmppDisconnect;
            XmppConferenceManager.Instance.LeavePartyRoomChat("leaving party");
            XmppConferenceManager.Instance.Controller.SetPartyStatus(false);
        }

        public void Send(string p_msg) {
            // SetState must have been called before the first Send, since m_state is read here
            // without a null check.
            if (!m_state.HasParty) {
                Debug.LogWarning("You're not in a party!");
                return;
            }
            if (XmppConferenceManager.Instance != null) {
                XmppConferenceManager.Instance.SendPartyChatMessage(p_msg);
            } else {
                Debug.LogWarning("XmppConferenceManager.Instance is invalid!");
            }
        }

        #region Party Chat Hook
        // Hooked to "XmppConferenceManager.Instance.onChatMessage".
        private void OnXmppChatReceived(EsCustomMessage p_message) {
            if (p_message.MessageType !=
                EsCustomMessage.Type.Party) {
                return;
            }

            // Party-type messages are expected to be EsPublicMessage instances; any other runtime
            // type makes this cast throw.
            var esPublicMessage = (EsPublicMessage)p_message;
            string playerName;
            // A message with no sender is shown under the local user's screen name.
            if (esPublicMessage.Sender == null) {
                playerName = UserProfile.Instance.ScreenName;
            } else {
                playerName = esPublicMessage.Sender.nickname;
            }
            OnConferenceMessageReceived?.Invoke(new PartyChatEvent(playerName,
                p_message.GetMessage()));
        }
        #endregion

        #region Xmpp Events
        private void OnXmppReconnect() {
        }

        private void OnXmppDisconnect() {
        }
        #endregion
    }
    #endregion
}
