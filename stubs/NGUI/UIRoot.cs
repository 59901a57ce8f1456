// Stand-in for the NGUI UI toolkit: UIRoot, the top of a UI hierarchy, scaling pixels to the camera's space.
using UnityEngine;

/// <summary>
/// The top of a UI: it keeps its transform scaled by 2 / activeHeight, so that widgets sized in pixels fill an
/// orthographic camera of size 1. Its height follows the screen (the pixel-perfect style).
/// </summary>
public class UIRoot : MonoBehaviour
{
	/// <summary>The UI's height in pixels: the screen's height (at least 2).</summary>
	public int activeHeight
	{
		get { return Mathf.Max(2, Screen.height); }
	}

	/// <summary>UI pixels per screen pixel: activeHeight / Screen.height.</summary>
	public float pixelSizeAdjustment
	{
		get { return (float)activeHeight / Mathf.Max(2, Screen.height); }
	}

	private void Start()
	{
		UpdateScale();
	}

	private void Update()
	{
		UpdateScale();
	}

	private void UpdateScale()
	{
		float l_size = 2f / activeHeight;
		if (transform.localScale != new Vector3(l_size, l_size, l_size))
		{
			transform.localScale = new Vector3(l_size, l_size, l_size);
		}
	}
}
