/*
 * Swaps the shader on a set of materials to match the current quality preset, or to a menu shader
 * when the loaded scene's name contains "menu". Each update first collects the materials again:
 * every shared material of this object's renderer, or in hierarchy mode the child materials whose
 * shader name matches one of the quality shaders. In hierarchy mode, ExtraData entries also
 * collect their own matching materials for their own shader sets. The swap runs at Start and on
 * every quality-change event from the options controller. Because shared materials are edited,
 * every renderer that uses the same material sees the change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShaderQualityDependentObject : MonoBehaviour
{
	[Serializable]
	public class ExtraData
	{
		public Shader EnableForLow;
		public Shader EnableForMedium;
		public Shader EnableForHigh;
		public Shader EnableForMenu;

		public List<Material> CurrentMaterials;
	}

	public Shader EnableForVeryLow;
	public Shader EnableForMedium;
	public Shader EnableForHigh;
	public Shader EnableForMenu;

	public List<ExtraData> ExtraShaders;

	public bool SearchHierarchyMode = false;
	private List<Material> m_currentMaterials;
	private Renderer m_renderer;

	void Awake ()
	{
		m_currentMaterials = new List<Material> ();
		m_renderer = renderer;

		// Single-object mode has nothing to work on without a renderer, so the component removes
		// itself; hierarchy mode allows a missing renderer because it searches the children.
		if (m_renderer == null && !SearchHierarchyMode) {
			Debug.LogWarning ("ShaderQualityDependentObject::Awake ('There is no renderer attached to [" + gameObject.name + "]'");
			Destroy (this);
			return;
		}
	}
	
	void Start ()
	{
		QCApplication.Instance.Options.onQualityLevelChanged += OnPresetChanged;
		UpdateObject (false);
	}

	private void UpdateMaterialList ()
	{
		m_currentMaterials.Clear ();

		if (!SearchHierarchyMode) {
			if (m_renderer != null) {
				// Every material on the renderer is collected without name matching, so whatever
				// shader it uses gets replaced.
				foreach (Material material in m_renderer.sharedMaterials) {
					m_currentMaterials.Add (material);
				}
			}
		} else {
			// Passing true includes renderers on inactive children.
			Renderer[] renderers = GetComponentsInChildren<Renderer> (true);
			foreach (Renderer aRenderer in renderers) {
				foreach (Material material in aRenderer.sharedMaterials) {
					if (material == null
					    || material.shader == null) {
						Debug.LogWarning ("ShaderQualityDependentObject::UpdateMaterialList ('Invalid material attached to object [" + aRenderer.gameObject.name + "]: (material=" + ((material == null) ? "null" : material.name) + ", shader=null)'");
						continue;
					}
				    
					// Only materials already using one of this component's shaders are collected,
					// matched by shader name; an unset EnableFor field is skipped.
					if ((EnableForHigh != null && material.shader.name == EnableForHigh.name)
					    || (EnableForMedium != null && material.shader.name == EnableForMedium.name)
					    || (EnableForVeryLow != null && material.shader.name == EnableForVeryLow.name)) {
						m_currentMaterials.Add (material);
					}
				    
					// A material can land in the main list and in several extra lists if shader
					// names coincide; the extras are applied after the main set, so the last
					// matching extra's shader is the one left.
					foreach (ExtraData extra in ExtraShaders) {
						if (extra.CurrentMaterials == null) {
							extra.CurrentMaterials = new List<Material> ();
						}
				        
						// Quality shaders left unassigned in an extra entry are skipped when
						// matching.
						if ((extra.EnableForHigh != null && material.shader.name == extra.EnableForHigh.name)
						    || (extra.EnableForMedium != null && material.shader.name == extra.EnableForMedium.name)
						    || (extra.EnableForLow != null && material.shader.name == extra.EnableForLow.name)) {
							extra.CurrentMaterials.Add (material);
						}
					}
				}
			}
		}
	}

	void OnDestroy ()
	{
		if (QCApplication.IsValidInstance == false
		    || QCApplication.Instance.Options == null) {
			return;
		}
		
		QCApplication.Instance.Options.onQualityLevelChanged -= OnPresetChanged;
	}

	public void UpdateObject (bool p_forceInspection = false)
	{
		UpdateMaterialList ();
	    
		// Menu shaders take priority: with EnableForMenu set and either forced or in a menu scene,
		// the quality shaders are skipped entirely. An extra entry without a menu shader keeps its
		// current shader.
		if (EnableForMenu != null) {
			// The scene-name check is case-sensitive.
			if (p_forceInspection || Application.loadedLevelName.Contains ("menu")) {
				SetShader (EnableForMenu, m_currentMaterials);
				foreach (ExtraData extra in ExtraShaders) {
					if (extra.EnableForMenu != null) {
						SetShader (extra.EnableForMenu, extra.CurrentMaterials);
					}
				}
				return;
			}
		}

		// Low uses EnableForVeryLow for the main set but EnableForLow for the extras; any preset
		// other than Low, Medium or High changes nothing.
		switch (OptionController.CurrentQualityLevel) {
		case OptionPresetLevel.Low:
			if (EnableForVeryLow != null) {
				SetShader (EnableForVeryLow, m_currentMaterials);
			}
		    
			foreach (ExtraData extra in ExtraShaders) {
				if (extra.EnableForLow != null) {
					SetShader (extra.EnableForLow, extra.CurrentMaterials);
				}
			}
			break;
		case OptionPresetLevel.Medium:
			if (EnableForMedium != null) {
				SetShader (EnableForMedium, m_currentMaterials);
			}
		    
			foreach (ExtraData extra in ExtraShaders) {
				if (extra.EnableForMedium != null) {
					SetShader (extra.EnableForMedium, extra.CurrentMaterials);
				}
			}
			break;
		case OptionPresetLevel.High:
			if (EnableForHigh != null) {
				SetShader (EnableForHigh, m_currentMaterials);
			}
		    
			foreach (ExtraData extra in ExtraShaders) {
				if (extra.EnableForHigh != null) {
					SetShader (extra.EnableForHigh, extra.CurrentMaterials);
				}
			}
			break;
		}
	}
    
	private void SetShader (Shader p_shader, List<Material> p_materialsList)
	{
		// A null shader leaves the materials untouched, and null list entries are skipped.
		if (p_shader == null) {
			return;
		}
	    
		foreach (Material material in p_materialsList) {
			if (material == null) {
				continue;
			}

			material.shader = p_shader;
		}
	}
	
	void OnPresetChanged (OptionPresetLevel p_newPreset)
	{
		UpdateObject ();
	}
}
