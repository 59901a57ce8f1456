/*
 * Carries the result of accepting a party invitation: the base success flag, the party's key, and
 * optionally a host and port to switch servers to. Every value is fixed at construction.
 */
using UnityEngine;

namespace Branevia.Ballistic.Party
{
    public class PartyAcceptResponse : PartyResponse
    {
        /// <summary>
        /// This leaves Host null and Port 0, which the accept handler treats as a plain accept with
        /// no server change.
        /// </summary>
        public PartyAcceptResponse()
        {
            PartyGukey = null;
            Host = null;
            Port = 0;
        }

        public PartyAcceptResponse(bool p_success, string p_partyGukey, string p_host, short p_port) : base(p_success)
        {
            PartyGukey = p_partyGukey;
            this.Host = p_host;
            this.Port = p_port;
        }

        public string PartyGukey
        {
            get;
            private set;
        }

        public string Host
        {
            get;
            private set;
        }

        public short Port
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format("(PartyAcceptResponse Base={0}, PartyGukey={1}, Host={2}, Port={3})", base.ToString(), PartyGukey, Host, Port);
        }
    }
}
