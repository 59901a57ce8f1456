/// <summary>
/// Byte point owner: NEUTRAL 0, SMOKES 1, MFA 2, the reverse of CaptureZoneOwner's order.
/// </summary>
public enum PointOwner : byte
{
	NEUTRAL,
	SMOKES,
	MFA
}
