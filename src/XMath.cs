using UnityEngine;

/// <summary>
/// Vector maths on the horizontal (XZ) plane.
/// </summary>
public static class XMath
{
	/// <summary>
	/// The vector with its height (y) set to 0: (3, 5, 4) gives (3, 0, 4).
	/// </summary>
	public static Vector3 XZPosition(Vector3 p_vector)
	{
		return new Vector3(p_vector.x, 0f, p_vector.z);
	}

	/// <summary>
	/// Distance between two points with their heights left out: (0, 0, 0) and (3, 9, 4) give 5.
	/// </summary>
	public static float XZDistance(this Vector3 p_from, Vector3 p_to)
	{
		return Vector3.Distance(XZPosition(p_from), XZPosition(p_to));
	}
}
