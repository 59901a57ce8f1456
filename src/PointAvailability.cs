/// <summary>
/// Byte value naming which side a point is available to: none, MFA, Smokes or both.
/// </summary>
public enum PointAvailability : byte
{
	NONE,
	MFA,
	SMOKES,
	BOTH
}
