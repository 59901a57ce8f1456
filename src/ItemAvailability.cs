/// <summary>
/// Whether both teams share one model or use different models.
/// </summary>
public enum ItemAvailability
{
	BOTH_TEAMS_SAME_MODEL,
	BOTH_TEAMS_DIFFERENT_MODEL
}
