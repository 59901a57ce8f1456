/// <summary>
/// Byte-sized capture zone owner: Neutral 0, Mfa 1, Smokes 2.
/// </summary>
public enum CaptureZoneOwner : byte
{
	Neutral,
	Mfa,
	Smokes
}
