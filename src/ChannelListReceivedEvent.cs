/*
 * Builds a list of ChannelInfo from the server object's channel array; isEmpty reports whether any
 * channels arrived.
 */
using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using System.Linq;

public class ChannelListReceivedEvent : INetworkEvent
{
    public class ServerConstants
    {
        public const string ChannelList = "g";
    }

    public List<ChannelInfo> ChannelList;

    public ChannelListReceivedEvent() { }

    public ChannelListReceivedEvent(EsObject data) : this()
    {
        var channelList = data.getEsObjectArray(ServerConstants.ChannelList, null);
        // A missing array leaves ChannelList null rather than empty, and isEmpty treats both cases
        // the same.
        if (channelList == null)
        {
            return;
        }
        ChannelList = new List<ChannelInfo>();
        // Each array element becomes one ChannelInfo, added in array order.
        foreach (var esObject in channelList.Select(esObject => new ChannelInfo(esObject)))
        {
            ChannelList.Add(esObject);
        }
    }

    public bool isEmpty
    {
        get
        {
            return ChannelList == null || ChannelList.Count<=0;
        }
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
