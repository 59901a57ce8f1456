/// <summary>
/// ShootController: the fire-rate cooldown as the shooting input reads it.
/// </summary>
public partial class ShootController
{
	/// <summary>
	/// Seconds left before the weapon may fire again; 0 or less when it may.
	/// </summary>
	private float GetFireRateTimer()
	{
		return fireRateTimer;
	}
}
