/// <summary>
/// Body regions from HEAD down to FEET, with NONE as the last value.
/// </summary>
public enum BodyElement
{
	HEAD,
	ARM,
	FOREARM,
	HAND,
	CHEST,
	STOMACH,
	ADBOMEN,
	LEG,
	SHIN,
	FEET,
	NONE
}
