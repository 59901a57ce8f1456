namespace Branevia.Ballistic.Party {
    /// <summary>
    /// This event is sent when a friend accepts your invitation to the party.
    /// </summary>
    public class PartyAcceptEvent : PartyEvent {
        /// <summary>
        /// Parameterless form leaves PlayerGukey null, so consumers should allow for a missing
        /// player.
        /// </summary>
        public PartyAcceptEvent() {
            PlayerGukey = null;
        }

        public PartyAcceptEvent(string p_playerGukey) {
            PlayerGukey = p_playerGukey;
        }

        public string PlayerGukey { get; private set; }

        public override string ToString() {
            return string.Format("(PartyAcceptEvent PlayerGukey={0})",
                PlayerGukey);
        }
    }
}
