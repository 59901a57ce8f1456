/*
 * Mirrors public colour, tiling, offset and float fields onto one material of a renderer, so
 * animating the fields animates the shader. RefreshFloatParameters resolves shader property ids
 * and seeds the fields from the material. Update then writes only the values that differ from the
 * last value it saw.
 */
using UnityEngine;

public class AnimatedLockboxMaterialProperty : MonoBehaviour
{
	#region Color Parameters
	public Renderer TargetRenderer;
	
    public Color ColorValue;
	public Color ColorValue2;
	public Color FalloffColor;
	
	Color m_lastColorValue;
	Color m_lastColorValue2;
	Color m_lastFalloffColor;
	
	int m_colorId;
	int m_colorId2;
	int m_colorId3;
	
	public string ColorParameterName = "_Color";
	public string ColorParameterName2 = "_Color2";
	public string ColorParameterName3 = "_FalloffColor";
	
	public Vector2 Tiling;
	Vector2 m_lastTiling;
	
	public Vector2 Offset;
	Vector2 m_lastOffset;
	
	public int MaterialIndex = 0;
	
	bool m_animateColor;
	bool m_animateColor2;
	bool m_animateFalloffColor;
	bool m_hasMainTex;
	bool m_hasMainTex2;
	bool m_hasFalloffColor;
	#endregion
	#region Float Properties
	public string FloatParameterName1 = null;
	public float FloatValue1 = 0.0f;
	
	float m_lastFloatValue1;
	int m_floatId1;
	
	public string FloatParameterName2 = null;
	public float FloatValue2 = 0.0f;
	
	float m_lastFloatValue2;
	int m_floatId2;
	
	public string FloatParameterName3 = null;
	public float FloatValue3 = 0.0f;
	
	float m_lastFloatValue3;
	int m_floatId3;
	
	public string FloatParameterName4 = null;
	public float FloatValue4 = 0.0f;
	
	float m_lastFloatValue4;
	int m_floatId4;
	#endregion
	
	/// <summary>
	/// Picks the material by MaterialIndex on every access, so an index outside the renderer's
	/// material count fails on each use.
	/// </summary>
	Material m_material
	{
		get
		{
				return TargetRenderer.materials[MaterialIndex];
		}
	}
	
	private void Awake()
	{
		RefreshFloatParameters();
	}
	
	/// <summary>
	/// Falls back to this object's own renderer when none is assigned. It can be called again after
	/// the parameter names or renderer change to re-resolve the ids.
	/// </summary>
	public void RefreshFloatParameters()
	{
		if (TargetRenderer == null)
		{
			TargetRenderer = renderer;
		}
			
        m_colorId = Shader.PropertyToID(ColorParameterName);
		if(m_material.HasProperty(m_colorId))
		{
			// Seeds both the public field and its last-seen copy from the material, so Update
			// finds no difference and writes nothing until the field is changed.
			ColorValue = m_lastColorValue = m_material.GetColor(m_colorId);
			m_animateColor = true;
		}
		else
		{
			m_animateColor = false;
		}
		
        m_colorId2 = Shader.PropertyToID(ColorParameterName2);
		if(m_material.HasProperty(m_colorId2))
		{
			ColorValue2 = m_lastColorValue2 = m_material.GetColor(m_colorId2);
			m_animateColor2 = true;
		}
		else
		{
			m_animateColor2 = false;
		}
		
        m_colorId3 = Shader.PropertyToID(ColorParameterName3);
		if(m_material.HasProperty(m_colorId3))
		{
			FalloffColor = m_lastFalloffColor = m_material.GetColor(m_colorId3);
			m_animateFalloffColor = true;
		}
		else
		{
			m_animateFalloffColor = false;
		}
		
        m_hasMainTex = m_material.HasProperty("_MainTex");
		if(m_hasMainTex)
		{
			Tiling = m_lastTiling = m_material.mainTextureScale;
			Offset = m_lastOffset = m_material.mainTextureOffset;
		}
		
        // Both this branch and the _FalloffColor branch below seed Tiling and Offset from the main
        // texture scale and offset, not from a texture of their own.
        m_hasMainTex2 = m_material.HasProperty("_MainTex2");
		if(m_hasMainTex2)
		{
			Tiling = m_lastTiling = m_material.mainTextureScale;
			Offset = m_lastOffset = m_material.mainTextureOffset;
		}
		
        m_hasFalloffColor = m_material.HasProperty("_FalloffColor");
		if(m_hasFalloffColor)
		{
			Tiling = m_lastTiling = m_material.mainTextureScale;
			Offset = m_lastOffset = m_material.mainTextureOffset;
		}
		
		// The float ids are not checked here. Update tests HasProperty for each one before every
		// write.
		m_floatId1 = Shader.PropertyToID(FloatParameterName1);
		m_floatId2 = Shader.PropertyToID(FloatParameterName2);
		m_floatId3 = Shader.PropertyToID(FloatParameterName3);
		m_floatId4 = Shader.PropertyToID(FloatParameterName4);
	}
	
	/// <summary>
	/// Each block updates the last-seen value before checking that the property exists. On a
	/// material without that property the change is recorded and then dropped.
	/// </summary>
	private void Update()
	{
		if (m_lastColorValue != ColorValue)
		{
			m_lastColorValue = ColorValue;
			if (m_animateColor)
                m_material.SetColor(m_colorId, ColorValue);
		}
		
		if (m_lastColorValue2 != ColorValue2)
		{
			m_lastColorValue2 = ColorValue2;
			if (m_animateColor2)
                m_material.SetColor(m_colorId2, ColorValue2);
		}
		
		if (m_lastFalloffColor != FalloffColor)
		{
			m_lastFalloffColor = FalloffColor;
			if (m_animateFalloffColor)
                m_material.SetColor(m_colorId3, FalloffColor);
		}
		
		// Tiling and offset are written only when the material has _MainTex.
		if (m_hasMainTex && m_lastTiling != Tiling)
		{
			m_lastTiling = Tiling;
			m_material.mainTextureScale = Tiling;
		}
		
		if (m_hasMainTex && m_lastOffset != Offset)
		{
			m_lastOffset = Offset;
			m_material.mainTextureOffset = Offset;
		}
		
		// The last float values are never seeded and start at 0. A FloatValue1 of 0.5 is therefore
		// written on the first Update, while a value of 0 is not written until it changes.
		if (m_lastFloatValue1 != FloatValue1)
		{
			m_lastFloatValue1 = FloatValue1;
			
			if (m_material.HasProperty(m_floatId1))
				m_material.SetFloat(m_floatId1, FloatValue1);
		}
		
		if (m_lastFloatValue2 != FloatValue2)
		{
			m_lastFloatValue2 = FloatValue2;
			
			if (m_material.HasProperty(m_floatId2))
				m_material.SetFloat(m_floatId2, FloatValue2);
		}
		
		if (m_lastFloatValue3 != FloatValue3)
		{
			m_lastFloatValue3 = FloatValue3;
			
			if (m_material.HasProperty(m_floatId3))
				m_material.SetFloat(m_floatId3, FloatValue3);
		}
		
		if (m_lastFloatValue4 != FloatValue4)
		{
			m_lastFloatValue4 = FloatValue4;
			
			if (m_material.HasProperty(m_floatId4))
				m_material.SetFloat(m_floatId4, FloatValue4);
		}
	}
	
}
