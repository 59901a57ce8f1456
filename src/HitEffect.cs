/// <summary>
/// Power-of-two values, so effects can be combined bitwise; NormalHit | EMP gives 48.
/// </summary>
public enum HitEffect
{
	None = 0,
	Sturdy = 1,
	LastStand = 2,
	HeadShotSave = 4,
	Kamikaze = 8,
	NormalHit = 16,
	EMP = 32,
	FrontStab = 64,
	BackStab = 128,
	ShadowDash = 256
}
