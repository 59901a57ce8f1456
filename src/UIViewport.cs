using UnityEngine;

/// <summary>
/// Sets the viewport rect of the camera to be the coordinates of the specified points.
/// Useful for sub-panels, split screen views, thumbnail cams, minimap cams, etc.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Source camera to inherit properties from. Determines the aspect ratio of the camera if pixel perfect is achieved.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Transform defining the top-left corner of the camera's viewport.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Transform defining the bottom-right corner of the camera's viewport.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// How much size the orthographic viewport camera covers if it spans the entire height of the screen.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	/// <summary>
	/// Cache the camera.
	/// </summary>

	void Start ()
	{
		mCam = camera;
		// sourceCamera must be non-null once both markers are set, as LateUpdate calls it
		// unchecked.
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Update the viewport rect.
	/// </summary>

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Gives a normalized viewport with a bottom-left origin: tl (100,500), br (300,200) on
			// 800x600 gives (0.125, 0.333, 0.25, 0.5).
			Rect scrRect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// The orthographic size follows the covered height fraction, e.g. fullSize 1 at half
			// height gives 0.5.
			float orthoSize = fullSize * scrRect.height;

			if (scrRect != mCam.rect) mCam.rect = scrRect;
			if (mCam.orthographicSize != orthoSize) mCam.orthographicSize = orthoSize;
		}
	}
}
