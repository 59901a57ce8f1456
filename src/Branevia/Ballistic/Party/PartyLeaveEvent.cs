namespace Branevia.Ballistic.Party {
    /// <summary>
    /// This event is sent when a player leaves the party.
    /// </summary>
    public class PartyLeaveEvent : PartyEvent {
        /// <summary>
        /// A null gukey means the player is unknown to the event.
        /// </summary>
        public PartyLeaveEvent() {
            PlayerGukey = null;
        }

        public PartyLeaveEvent(string p_playerGukey) {
            PlayerGukey = p_playerGukey;
        }

        public string PlayerGukey { get; private set; }

        public override string ToString() {
            return string.Format("(PartyLeaveEvent PlayerGukey={0})",
                PlayerGukey);
        }
    }
}
