using UnityEngine;

/// <summary>
/// Pushes ColorValue (set by code or an animation) into a color property of its renderer's material, when it
/// changes. ColorValue starts as the material's color.
/// </summary>
public class AnimatedMaterialProperty : MonoBehaviour
{
	/// <summary>Scene data: the renderer whose material is colored (this object's renderer when unset).</summary>
	public Renderer TargetRenderer;
	/// <summary>Scene data: the material's color property.</summary>
	public string ColorParameterName = "_Color";

	public Color ColorValue;

	private Color m_lastColorValue;

	private void Awake()
	{
		if (TargetRenderer == null)
		{
			TargetRenderer = renderer;
		}
		ColorValue = m_lastColorValue = TargetRenderer.material.GetColor(ColorParameterName);
	}

	private void Update()
	{
		if (m_lastColorValue != ColorValue)
		{
			m_lastColorValue = ColorValue;
			TargetRenderer.material.SetColor(ColorParameterName, ColorValue);
		}
	}
}
