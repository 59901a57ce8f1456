namespace Branevia.Ballistic.Party
{
    /// <summary>
    /// This event is sent when the game starts.
    /// </summary>
    public class PartyStartEvent : PartyEvent
    {
        /// <summary>
        /// Carries no data; match details are not part of the event.
        /// </summary>
        public PartyStartEvent()
        {
        }

        public override string ToString()
        {
            return "(PartyStartEvent)";
        }
    }
}
