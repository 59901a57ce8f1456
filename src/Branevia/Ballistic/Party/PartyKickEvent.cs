namespace Branevia.Ballistic.Party {
    /// <summary>
    /// This event is sent when you get kicked from the party.
    /// </summary>
    public class PartyKickEvent : PartyEvent {
        /// <summary>
        /// Carries no data about who kicked or who was kicked.
        /// </summary>
        public PartyKickEvent() {
        }

        public override string ToString() {
            return "(PartyKickEvent)";
        }
    }
}
