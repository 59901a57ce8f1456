/// <summary>
/// Firing modes: automatic, semi-automatic, manual, or grenade/melee.
/// </summary>
public enum ShootMode
{
	AUTOMATIC,
	SEMI_AUTOMATIC,
	MANUAL,
	GRENADE_MELEE
}
