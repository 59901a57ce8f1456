/// <summary>
/// Objective zone phases: closed, open, planting, defusing, countdown, and bombed.
/// </summary>
public enum ObjectiveZoneState
{
	Closed,
	Open,
	AttackingPlanting,
	DefendingDefusing,
	CountDown,
	Bombed
}
