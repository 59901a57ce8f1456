/// <summary>
/// Maps MFA to SMOKE, and every other team value, SMOKE included, to MFA.
/// </summary>
public static class TeamExtensions
{
    public static Team Opposite(this Team p_team)
    {
        if (p_team == Team.MFA)
        {
            return Team.SMOKE;
        }

        return Team.MFA;
    }
}
