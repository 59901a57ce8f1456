/*
 * Describes an outgoing party command: a request type plus optional user and party keys.
 * PartyUpdateInfoRequest adds map, mode and bracket. Instances cannot be changed after
 * construction, and PartyRequestHandler passes them to the party controller's send methods.
 */
using System;

namespace Branevia.Ballistic.Party
{
    public class PartyRequest
    {

        public PartyRequest()
        {
            Type = PartyRequestType.NONE;
            UserGukey = null;
            PartyGukey = null;
        }

        public PartyRequest(PartyRequestType p_type, string p_userGukey, string p_partyGukey)
        {
            Type = p_type;
            UserGukey = p_userGukey;
            PartyGukey = p_partyGukey;
        }

        public PartyRequestType Type
        {
            get;
            private set;
        }

        public string UserGukey
        {
            get;
            private set;
        }

        public string PartyGukey
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format("(PartyRequest Type={0}, UserGukey={1}, PartyGukey={2})", Type.ToString(), UserGukey, PartyGukey);
        }
    }

    public class PartyUpdateInfoRequest : PartyRequest
    {
        /// <summary>
        /// Both base keys are null. RequestUpdateInfo sends this request through SendToRoom without
        /// a party key.
        /// </summary>
        public PartyUpdateInfoRequest() : base(PartyRequestType.UPDATE_INFO, null, null){
            GameMap = GameMap.ANY;
            GameMode = GameModeType.Any;
            Bracket = 0;
        }

        public PartyUpdateInfoRequest(GameMap m_gameMap, GameModeType m_gameMode, byte p_bracket) : base(PartyRequestType.UPDATE_INFO, null, null)
        {
            this.GameMap = m_gameMap;
            this.GameMode = m_gameMode;
            this.Bracket = p_bracket;
        }

        public GameMap GameMap
        {
            get;
            private set;
        }

        public GameModeType GameMode
        {
            get;
            private set;
        }

        public byte Bracket
        {
            get;
            private set;
        }

        public override string ToString()
        {
            // Prints only the update fields, not the type or the keys. For example, the default
            // prints (PartyUpdateInfoRequest GameMap=ANY, GameMode=Any, Bracket=0).
            return string.Format("(PartyUpdateInfoRequest GameMap={0}, GameMode={1}, Bracket={2})", GameMap.ToString(), GameMode.ToString(), Bracket.ToString());
        }
    }

}
