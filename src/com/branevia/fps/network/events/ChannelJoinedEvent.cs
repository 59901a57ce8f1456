/*
 * Result of joining a channel: success flag, error text and channel info, all supplied through the
 * constructor. IsValid always returns true.
 */
using System;
using Electrotank.Electroserver5.Api;

namespace com.branevia.fps.network.events
{
    public class ChannelJoinedEvent : INetworkEvent
    {
        public bool Successful;
        public string Error;
        public ChannelInfo ChannelInfo;

        public ChannelJoinedEvent(bool success, string error, ChannelInfo channel)
        {
            Successful = success;
            Error = error;
            this.ChannelInfo = channel;
        }

        public EsObject ToEsObject()
        {
            throw new NotImplementedException();
        }

        public bool IsValid()
        {
            return true;
        }
    }
}
