/*
 * Holds a party key and an owner key as a pair fixed at construction, both null from the
 * parameterless constructor, and prints both in ToString.
 */
namespace Branevia.Ballistic.Party
{
    public class PartyInfo
    {
        public PartyInfo()
        {
            PartyGukey = null;
            OwnerGukey = null;
        }
        
        public PartyInfo(string p_partyGukey, string p_ownerGukey)
        {
            PartyGukey = p_partyGukey;
            OwnerGukey = p_ownerGukey;
        }

        public string PartyGukey { get; private set; }
        public string OwnerGukey { get; private set; }

        public override string ToString()
        {
            return $"(PartyInfo PartyGukey={PartyGukey}, OwnerGukey={OwnerGukey})";
        }
    }
}
