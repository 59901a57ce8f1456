/// <summary>
/// The two teams: MFA is 0 and SMOKE is 1.
/// </summary>
public enum Team
{
	MFA,
	SMOKE
}
