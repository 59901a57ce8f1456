// Stand-in for the camera image-effect scripts (AntialiasingAsPostEffect, DepthBlurEffect, GlowEffect, RadialBlur): components that keep their settings and render nothing.
using UnityEngine;

/// <summary>
/// Antialiasing image effect; renders nothing.
/// </summary>
public class AntialiasingAsPostEffect : MonoBehaviour
{
}

/// <summary>
/// Depth-of-field blur image effect; renders nothing.
/// </summary>
public class DepthBlurEffect : MonoBehaviour
{
}

/// <summary>
/// Glow image effect; renders nothing.
/// </summary>
public class GlowEffect : MonoBehaviour
{
}

/// <summary>
/// Radial blur image effect centred at (X_Screen, Y_Screen) in 0..1 screen coordinates; renders
/// nothing.
/// </summary>
public class RadialBlur : MonoBehaviour
{
	public float X_Screen;

	public float Y_Screen;

	public float blurStrength;

	public float blurWidth;
}
