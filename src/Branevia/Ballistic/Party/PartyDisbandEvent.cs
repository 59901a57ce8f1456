namespace Branevia.Ballistic.Party
{
    /// <summary>
    /// This event is sent when the party is disbanded (i.e. destroyed).
    /// </summary>
    public class PartyDisbandEvent : PartyEvent
    {
        /// <summary>
        /// Carries no data; listeners must clear their own party state.
        /// </summary>
        public PartyDisbandEvent()
        {
        }

        public override string ToString()
        {
            return "(PartyDisbandEvent)";
        }
    }
}
