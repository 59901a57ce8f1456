namespace Branevia.Ballistic.Party
{
    /// <summary>
    /// This event is sent when the party is created.
    /// </summary>
    public class PartyCreateEvent : PartyEvent
    {
        /// <summary>
        /// Carries no data; it only marks the moment the party was created.
        /// </summary>
        public PartyCreateEvent()
        {
        }

        public override string ToString()
        {
            return "(PartyCreateEvent)";
        }
    }
}
