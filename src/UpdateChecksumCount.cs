using Electrotank.Electroserver5.Api;

/// <summary>
/// Outgoing update of another client's checksum trust counter.
/// </summary>
public class UpdateChecksumCount : GameClientNetworkEvent
{
    /// <summary>
    /// The user being update is "u"
    /// </summary>
    public const string USER_BEING_UPDATED = "u";
    
    /// <summary>
    /// The checksum count "c"
    /// </summary>
    public const string CHECKSUM_COUNT = "c";

    /// <summary>
    /// The identifier of the client
    /// </summary>
    private int userBeingUpdatedGameClientId;
    
    /// <summary>
    /// The increase or decrease count
    /// </summary>
    private byte checksumCount;

    /// <summary>
    /// The count arrives as a byte cast from a signed counter, so negative values arrive wrapped,
    /// for example -10 as 246.
    /// </summary>
    public UpdateChecksumCount(int p_userBeingUpdatedGameClientId, byte p_checksumCount)
    {
        userBeingUpdatedGameClientId = p_userBeingUpdatedGameClientId;
        checksumCount = p_checksumCount;
    }

    public override EsObject ToEsObject()
    {
        EsObject obj = base.ToEsObject();
        // Action code 29.
        obj.setByte("a", 29);
        obj.setInteger(UpdateChecksumCount.USER_BEING_UPDATED, userBeingUpdatedGameClientId);
        obj.setByte(UpdateChecksumCount.CHECKSUM_COUNT, checksumCount);
        return obj;
    }
}
