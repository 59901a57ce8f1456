/// <summary>
/// Result of leaving a channel: success flag and the channel concerned.
/// </summary>
public class LeaveChannelEvent
{
    public bool success;
    public ChannelInfo channel;

    public LeaveChannelEvent(bool p_succes, ChannelInfo p_channelInfo)
    {
        success = p_succes;
        channel= p_channelInfo;
    }
}
