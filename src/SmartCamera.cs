/*
 * Coordinates a stage camera and a characters camera. The characters camera renders with a
 * replacement shader found by name. While ActivateEffects is set, the stage camera stops drawing
 * the ThirdPersonMeshes layer and the characters camera copies its field of view. Update changes
 * the stage culling mask only when ActivateEffects changes, tracking the last state in
 * m_effectsAreActivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmartCamera : MonoBehaviour
{
    public Camera StageCamera;
    
    public Camera CharactersCamera;
    
    public string ReplacementCharacterShaderName;
    
    public bool ActivateEffects;
    
    private bool m_effectsAreActivated;
    
    /// <summary>
    /// Holds the ThirdPersonMeshes bit mask, not the stage camera's current culling mask.
    /// </summary>
    private int m_stageCameraMask;

    public int StageCameraMask
    {
        get { return m_stageCameraMask; }
    }

    public bool EffectsAreActivated
    {
        get { return m_effectsAreActivated; }
    }

    private Dictionary<Renderer, List<Material>> m_savedMaterials;

    public Dictionary<Renderer, List<Material>> SavedMaterials
    {
        get { return m_savedMaterials; }
    }
    
    private void Awake()
    {
        m_stageCameraMask = LayerMask.GetMask("ThirdPersonMeshes");

		m_savedMaterials = new Dictionary<Renderer, List<Material>>();

		// With an empty tag, Unity renders every object seen by this camera with the replacement
		// shader.
		CharactersCamera.SetReplacementShader(Shader.Find(ReplacementCharacterShaderName), string.Empty);
    }
	
	/// <summary>
	/// Scans every RagdollComponent in the scene, including inactive children, and keeps renderers
	/// on the ThirdPersonMeshes layer. It only logs when a NetworkCharacterList instance exists and
	/// still runs.
	/// </summary>
	private List<Renderer> GetAllThirdPersonRenderers()
	{
        if (NetworkCharacterList.Instance != null)
        {
            Debug.LogError("[SmartCamera] GetAllThirdPersonRenderers is not yet implemented for in-game use cases! Performance will be poor!");
        }

		List<Renderer> returnValue = new List<Renderer>();
		
		RagdollComponent[] ragdolls = FindObjectsOfType<RagdollComponent>();
		
		foreach (var ragdoll in ragdolls)
		{
			Renderer[] renderers = ragdoll.GetComponentsInChildren<Renderer>(true);
			
			foreach(var renderer in renderers)
			{
				if (renderer.gameObject.layer == LayerMask.NameToLayer("ThirdPersonMeshes"))
				{
					returnValue.Add(renderer);
				}
			}
		}
		
		return returnValue;
	}
	
	private void Update()
    {
        if (!m_effectsAreActivated && ActivateEffects)
        {
            // Clears the layer bit from the stage camera; the matching branch below sets it again
            // when effects turn off.
            StageCamera.cullingMask &= ~LayerMask.GetMask("ThirdPersonMeshes");
        }
        else if (m_effectsAreActivated && !ActivateEffects)
        {
            StageCamera.cullingMask |= LayerMask.GetMask("ThirdPersonMeshes");
        }

        if (ActivateEffects)
        {
            CharactersCamera.fieldOfView = StageCamera.fieldOfView;
        }
		
		m_effectsAreActivated = ActivateEffects;
	}
}
