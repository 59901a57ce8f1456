using System;
using Electrotank.Electroserver5.Api;

/// <summary>
/// Vote kick progress notice from the server; the byte counts are widened to Int32.
/// </summary>
public class VoteKickMessage : ServerCustomMessage
{
    public const string PLAYER_BEING_VOTED = "p";

    public const string CURRENT_YES_VOTES = "y";
    public const string CURRENT_NO_VOTES = "n";
    public const string TOTAL_YES_VOTES = "t";
    public const string TOTAL_NO_VOTES = "o";

    public VoteKickMessage(EsObject data) : base(data)
    {
        // Only the nickname is read here, not the key or team as in VoteKickEvent.
        TargetPlayerNickname = data.getString(PLAYER_BEING_VOTED);
        // No defaults here, unlike VoteKickEvent's 255 markers.
        CurrentYesVotes = data.getByte(CURRENT_YES_VOTES);
        CurrentNoVotes = data.getByte(CURRENT_NO_VOTES);
        TotalYesVotes = data.getByte(TOTAL_YES_VOTES);
        TotalNoVotes = data.getByte(TOTAL_NO_VOTES);
    }

    /// <summary>
    /// Gets the player targeted by the vote kick.
    /// </summary>
    public string TargetPlayerNickname
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the current yes votes.
    /// </summary>
    public Int32 CurrentYesVotes
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the current no votes.
    /// </summary>
    public Int32 CurrentNoVotes
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the total yes votes remaining.
    /// </summary>
    public Int32 TotalYesVotes
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the total no votes remaining.
    /// </summary>
    public Int32 TotalNoVotes
    {
        get;
        private set;
    }
}
