/*
 * Pushes up to four float and four Vector4 inspector values into named parameters of a procedural
 * (Substance) material on a renderer. Thanks to ExecuteInEditMode this runs in the editor as well
 * as in play mode. Each Update resolves the renderer and material, then compares every named slot
 * with the value it last sent. It sends only the slots that changed and rebuilds the material's
 * textures once if anything was sent. The m_last fields are the only state carried from one frame
 * to the next.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedSubstanceProperty : MonoBehaviour 
{
    /// <summary>
    /// Mesh Renderer containing a substance
    /// </summary>
    public Renderer TargetRenderer;

    /// <summary>
    /// Material index to animate
    /// </summary>
    public int MaterialIndex = 0;

    public string FloatParameterName1;
    public float FloatValue1 = 0f;
    /// <summary>
    /// Last value sent for this slot. It starts at 0, so a value of 0 is not sent until some other
    /// value has been sent first.
    /// </summary>
    private float m_lastFloatValue1;

    public string FloatParameterName2;
    public float FloatValue2 = 0f;
    private float m_lastFloatValue2;

    public string FloatParameterName3;
    public float FloatValue3 = 0f;
    private float m_lastFloatValue3;

    public string FloatParameterName4;
    public float FloatValue4 = 0f;
    private float m_lastFloatValue4;

    public string Vector4ParameterName1;
    public Vector4 Vector4Value1;
    private Vector4 m_lastVector4Value1;

    public string Vector4ParameterName2;
    public Vector4 Vector4Value2;
    private Vector4 m_lastVector4Value2;

    public string Vector4ParameterName3;
    public Vector4 Vector4Value3;
    private Vector4 m_lastVector4Value3;

    public string Vector4ParameterName4;
    public Vector4 Vector4Value4;
    private Vector4 m_lastVector4Value4;

    /// <summary>
    /// Looked up from sharedMaterials on every access rather than cached, so a change to
    /// TargetRenderer or MaterialIndex takes effect on the next frame. An index outside the array
    /// throws, and a non-procedural material yields null. Because sharedMaterials is used,
    /// parameter changes reach the shared material asset rather than a per-renderer copy.
    /// </summary>
    private ProceduralMaterial m_material
    {
        get
        {
            return TargetRenderer.sharedMaterials[MaterialIndex] as ProceduralMaterial;
        }
    }
	
	void Awake() 
    {
        // Logs the current Substance processor usage setting once, when the component wakes.
        Debug.Log(ProceduralMaterial.substanceProcessorUsage);
	}

    void Update()
    {
        if (TargetRenderer == null)
        {
            // Falls back to the Renderer on this GameObject when none is assigned.
            TargetRenderer = renderer;
        }

        if (TargetRenderer == null)
        {
            Debug.LogError("[AnimatedSubstanceProperty::Update] Object " + name + " does not have a renderer");
            return;
        }

        if (m_material == null)
        {
            Debug.LogError("[AnimatedSubstanceProperty::Update] Material index " + MaterialIndex + " in mesh " + name + " is not a substance material!");
            return;
        }

        bool hasChanges = false;

        // A slot with an empty name is skipped. Otherwise its value is sent only when it differs
        // from the last value sent, and the name is lowercased before the call.
        if (!String.IsNullOrEmpty(FloatParameterName1) && m_lastFloatValue1 != FloatValue1)
        {
            m_lastFloatValue1 = FloatValue1;
            m_material.SetProceduralFloat(FloatParameterName1.ToLower(), FloatValue1);
            hasChanges = true;
        }

        if (!String.IsNullOrEmpty(FloatParameterName2) && m_lastFloatValue2 != FloatValue2)
        {
            m_lastFloatValue2 = FloatValue2;
            m_material.SetProceduralFloat(FloatParameterName2.ToLower(), FloatValue2);
            hasChanges = true;
        }

        if (!String.IsNullOrEmpty(FloatParameterName3) && m_lastFloatValue3 != FloatValue3)
        {
            m_lastFloatValue3 = FloatValue3;
            m_material.SetProceduralFloat(FloatParameterName3.ToLower(), FloatValue3);
            hasChanges = true;
        }

        if (!String.IsNullOrEmpty(FloatParameterName4) && m_lastFloatValue4 != FloatValue4)
        {
            m_lastFloatValue4 = FloatValue4;
            m_material.SetProceduralFloat(FloatParameterName4.ToLower(), FloatValue4);
            hasChanges = true;
        }

        if (!String.IsNullOrEmpty(Vector4ParameterName1) && m_lastVector4Value1 != Vector4Value1)
        {
            m_lastVector4Value1 = Vector4Value1;
            m_material.SetProceduralVector(Vector4ParameterName1.ToLower(), Vector4Value1);
            hasChanges = true;
        }

        if (!String.IsNullOrEmpty(Vector4ParameterName2) && m_lastVector4Value2 != Vector4Value2)
        {
            m_lastVector4Value2 = Vector4Value2;
            m_material.SetProceduralVector(Vector4ParameterName2.ToLower(), Vector4Value2);
            hasChanges = true;
        }

        if (!String.IsNullOrEmpty(Vector4ParameterName3) && m_lastVector4Value3 != Vector4Value3)
        {
            m_lastVector4Value3 = Vector4Value3;
            m_material.SetProceduralVector(Vector4ParameterName3.ToLower(), Vector4Value3);
            hasChanges = true;
        }

        if (!String.IsNullOrEmpty(Vector4ParameterName4) && m_lastVector4Value4 != Vector4Value4)
        {
            m_lastVector4Value4 = Vector4Value4;
            m_material.SetProceduralVector(Vector4ParameterName4.ToLower(), Vector4Value4);
            hasChanges = true;
        }

        // Textures are rebuilt once per frame, after all changed parameters are set, rather than
        // once per parameter.
        if (hasChanges)
        {
            m_material.RebuildTextures();
        }
    }

}
