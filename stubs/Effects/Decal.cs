// Stand-in for the decal component asset (Decal, DecalMode): keeps its settings and builds or renders nothing.
using UnityEngine;

public enum DecalMode
{
	MODE_STATIC
}

/// <summary>
/// A decal projected onto affectedObjects with decalMaterial; renders nothing.
/// </summary>
public class Decal : MonoBehaviour
{
	public GameObject[] affectedObjects;

	public Material decalMaterial;

	public Vector2 tiling = Vector2.one;

	public Vector2 offset;

	public DecalMode decalMode;

	/// <summary>
	/// Would build the decal's mesh on the affected objects; the stand-in draws nothing, so there is
	/// nothing to build.
	/// </summary>
	public void CalculateDecal()
	{
	}
}
