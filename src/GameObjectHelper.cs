using UnityEngine;

/// <summary>
/// Helpers for objects in the scene hierarchy.
/// </summary>
public static class GameObjectHelper
{
	/// <summary>
	/// Puts p_root and every object below it on p_layer.
	/// </summary>
	public static void SetLayerRecursively(this Transform p_root, int p_layer)
	{
		p_root.gameObject.layer = p_layer;

		for (int i = 0; i < p_root.childCount; i++)
		{
			SetLayerRecursively(p_root.GetChild(i), p_layer);
		}
	}
}
