/*
 * Party invitation event carrying a PartyInfo and a ForYou flag that is true only when that info
 * has a non-null party gukey.
 */
namespace Branevia.Ballistic.Party {
    /// <summary>
    /// This event is sent when the owner of the party invites players.
    /// </summary>
    public class PartyInviteEvent : PartyEvent {
        /// <summary>
        /// The parameterless form leaves ForYou false whatever the new PartyInfo holds.
        /// </summary>
        public PartyInviteEvent() {
            PartyInfo = new PartyInfo();
        }

        public PartyInviteEvent(PartyInfo p_partyInfo) {
            // p_partyInfo must not be null, because its PartyGukey is read on the next line.
            PartyInfo = p_partyInfo;
            ForYou = PartyInfo.PartyGukey != null;
        }

        public PartyInviteEvent(
            string p_partyGukey,
            string p_ownerGukey) {
            PartyInfo = new PartyInfo(p_partyGukey, p_ownerGukey);
            ForYou = PartyInfo.PartyGukey != null;
        }

        public PartyInfo PartyInfo { get; private set; }

        public bool ForYou { get; private set; }

        public override string ToString() {
            return string.Format("(PartyInviteEvent PartyInfo={0})", PartyInfo);
        }
    }
}
