using UnityEngine;

/// <summary>
/// Held by a camouflage-capable asset: the skill map texture its camouflage shader reads, set on
/// the asset's materials when the asset is loaded (AssetLoader).
/// </summary>
public class CamouflageInfoComponent : MonoBehaviour
{
	private const string SKILL_MAP_PROPERTY = "_SkillMap";

	public Texture SkillMap;

	/// <summary>
	/// Sets SkillMap on every material below this object that has the skill map property.
	/// </summary>
	public void PopulateSkillmap()
	{
		if (SkillMap == null)
		{
			return;
		}

		foreach (Renderer l_renderer in GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material l_material in l_renderer.sharedMaterials)
			{
				if (l_material != null && l_material.HasProperty(SKILL_MAP_PROPERTY))
				{
					l_material.SetTexture(SKILL_MAP_PROPERTY, SkillMap);
				}
			}
		}
	}
}
