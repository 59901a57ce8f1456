namespace Branevia.Ballistic.Party {
    /// <summary>
    /// This event is sent when a party member is ready.
    /// </summary>
    public class PartyReadyEvent : PartyEvent {
        /// <summary>
        /// Parameterless form leaves PlayerGukey null, so consumers should allow for an unknown
        /// player.
        /// </summary>
        public PartyReadyEvent() {
            PlayerGukey = null;
        }

        public PartyReadyEvent(string p_playerGukey) {
            PlayerGukey = p_playerGukey;
        }

        public string PlayerGukey { get; private set; }

        public override string ToString() {
            return string.Format("(PartyReadyEvent PlayerGukey={0})",
                PlayerGukey);
        }
    }
}
