namespace Branevia.Ballistic.Party {
    /// <summary>
    /// This event is sent when a friend rejects your invitation to the party.
    /// </summary>
    public class PartyRejectEvent : PartyEvent {
        /// <summary>
        /// Carries no data about who rejected the invitation.
        /// </summary>
        public PartyRejectEvent() {
        }

        public override string ToString() {
            return "(PartyRejectEvent)";
        }
    }
}
