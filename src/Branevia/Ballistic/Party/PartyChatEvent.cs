namespace Branevia.Ballistic.Party {
    /// <summary>
    /// This event is sent when a chat message is received in the party.
    /// </summary>
    public class PartyChatEvent : PartyEvent {
        /// <summary>
        /// Parameterless form leaves both name and message null.
        /// </summary>
        public PartyChatEvent() {
            PlayerName = null;
            Message = null;
        }

        public PartyChatEvent(
            string p_playerName,
            string p_message) {
            PlayerName = p_playerName;
            Message = p_message;
        }

        public string PlayerName { get; private set; }

        public string Message { get; private set; }

        public override string ToString() {
            return string.Format("(PartyChatEvent PlayerName={0}, Message={1})",
                PlayerName,
                Message);
        }
    }
}
