namespace Branevia.Ballistic.Party
{
    /// <summary>
    /// This event is sent when a party member is no longer ready.
    /// </summary>
    public class PartyNotReadyEvent : PartyEvent
    {
        /// <summary>
        /// Parameterless form leaves PlayerGukey null, so consumers should allow for an unknown
        /// player.
        /// </summary>
        public PartyNotReadyEvent()
        {
            PlayerGukey = null;
        }

        public PartyNotReadyEvent(string p_playerGukey)
        {
            PlayerGukey = p_playerGukey;
        }

        public string PlayerGukey { get; private set; }

        public override string ToString()
        {
            return string.Format("(PartyNotReadyEvent PlayerGukey={0})",
                PlayerGukey);
        }
    }
}
