/*
 * Plain mutable party data shared by reference among PartyServices and its handlers; a new
 * instance means no party, any map and mode, bracket 0, no invites and not owner.
 */
using System.Collections.Generic;

namespace Branevia.Ballistic.Party
{
    public class PartyServicesState
    {
        public PartyInfo CurrentParty;
        public List<PartyInfo> Invites;
        public GameMap Map;
        public GameModeType GameMode;
        public byte Bracket;
        public bool IsOwner;
        public bool UserLeft;

        public PartyServicesState()
        {
            CurrentParty = null;
            Map = GameMap.ANY;
            GameMode = GameModeType.Any;
            Bracket = 0;
            Invites = new List<PartyInfo>();
            IsOwner = false;
            UserLeft = false;
        }

        /// <summary>
        /// Party membership is derived from CurrentParty, never stored.
        /// </summary>
        public bool HasParty => CurrentParty != null;
    }

}
