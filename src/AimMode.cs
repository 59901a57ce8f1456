/// <summary>
/// Aiming style: texture overlay, focus, or both together.
/// </summary>
public enum AimMode
{
	TextureOverlay,
	Focus,
	Both
}
