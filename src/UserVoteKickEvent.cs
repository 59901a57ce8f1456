/*
 * Holds and parses the server's vote kick state. VoteKickEvent reads the wire keys into a
 * VoteKickInstance, fills missing vote counts with 255, and IsValid then rejects those.
 */
using Electrotank.Electroserver5.Api;

/// <summary>
/// Plain data holder for one vote; only the VoteKickEvent data constructor fills it.
/// </summary>
public class VoteKickInstance
{
    public string StarterNickname;
    public Team StarterTeam;
    public string StarterGukey;

    public string TargetNickname;
    public Team TargetTeam;
    public string TargetGukey;

    public byte CurrentYesVotes;
    public byte CurrentNoVotes;
    public byte TotalYesVotes;
    public byte TotalNoVotes;

    public string[] Voters;

    public long EndTime;

    public VoteKickInstance()
    {
        
    }
}

public class VoteKickEvent : GameClientNetworkEvent
{
    public const string PLAYER_STARTED_VOTE = "s";
    public const string PLAYER_STARTED_VOTE_NICKNAME = "sn";
    public const string PLAYER_STARTED_VOTE_TEAM = "st";

    public const string PLAYER_BEING_VOTED = "p";
    public const string PLAYER_BEING_VOTED_NICKNAME = "pn";
    public const string PLAYER_BEING_VOTED_TEAM = "pt";

    public const string CURRENT_YES_VOTES = "y";
    public const string CURRENT_NO_VOTES = "n";
    public const string TOTAL_YES_VOTES = "t";
    public const string TOTAL_NO_VOTES = "o";

    public const string CURRENT_VOTERS = "v";

	public const string VOTE_END_TIME = "e";

    public VoteKickEvent() : base()
    {

    }

    public VoteKickEvent(EsObject esData) : base(esData)
    {
        Data = new VoteKickInstance();
        // The string keys are read without defaults.
        Data.StarterGukey = esData.getString(PLAYER_STARTED_VOTE);
        Data.TargetGukey = esData.getString(PLAYER_BEING_VOTED);

        Data.StarterNickname = esData.getString(PLAYER_STARTED_VOTE_NICKNAME);
        Data.TargetNickname = esData.getString(PLAYER_BEING_VOTED_NICKNAME);

        // A true flag maps to MFA, and false or missing maps to SMOKE.
        Data.StarterTeam = esData.getBoolean(PLAYER_STARTED_VOTE_TEAM) ? Team.MFA : Team.SMOKE;
        Data.TargetTeam = esData.getBoolean(PLAYER_BEING_VOTED_TEAM) ? Team.MFA : Team.SMOKE;

        // A missing count defaults to byte.MaxValue, 255, which acts as the marker IsValid checks
        // for.
        Data.CurrentYesVotes = esData.getByte(CURRENT_YES_VOTES, byte.MaxValue);
        Data.CurrentNoVotes = esData.getByte(CURRENT_NO_VOTES, byte.MaxValue);

        Data.TotalYesVotes = esData.getByte(TOTAL_YES_VOTES, byte.MaxValue);
        Data.TotalNoVotes = esData.getByte(TOTAL_NO_VOTES, byte.MaxValue);

        // A missing voter list becomes the single entry "none", not an empty array.
        Data.Voters = esData.getStringArray(CURRENT_VOTERS, new string[]{"none"});

		// A missing end time reads as 0.
		Data.EndTime = esData.getLong(VOTE_END_TIME, 0);
    }

    /// <summary>
    /// Stays null when the event is built with the parameterless constructor.
    /// </summary>
    public VoteKickInstance Data
    {
        get;
        private set;
    }

    /// <summary>
    /// Fails when Data is null or any of the four counts is 255, so a count actually sent as 255 is
    /// rejected as well.
    /// </summary>
    public override bool IsValid()
    {
        if(Data == null)
        {
            return false;
        }

        if(Data.CurrentYesVotes == 255)
        {
            return false;
        }

        if(Data.CurrentNoVotes == 255)
        {
            return false;
        }

        if(Data.TotalYesVotes == 255)
        {
            return false;
        }

        if(Data.TotalNoVotes == 255)
        {
            return false;
        }

        return true;
    }
}
