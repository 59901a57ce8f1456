namespace Branevia.Ballistic.Party
{
    /// <summary>
    /// This is the generic abstract event class which all party events
    /// are based on.
    /// </summary>
    public abstract class PartyEvent
    {
        /// <summary>
        /// Protected constructor, so only subclasses can create instances.
        /// </summary>
        protected PartyEvent()
        {
        }

        public override string ToString()
        {
            return "(PartyEvent)";
        }
    }
}
