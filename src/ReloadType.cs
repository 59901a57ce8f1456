/// <summary>
/// Reload style: full ammo or partial ammo.
/// </summary>
public enum ReloadType
{
	FULL_AMMO,
	PARTIAL_AMMO
}
