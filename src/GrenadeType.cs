/// <summary>
/// Grenade kinds: frag, HE, smoke, stun and flash.
/// </summary>
public enum GrenadeType
{
	FRAG,
	HE,
	SMOKE,
	STUN,
	FLASH
}
