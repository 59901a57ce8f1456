using UnityEngine;

/// <summary>
/// Keeps the viewport's full size matched to the main UI camera's visible height.
/// </summary>
[RequireComponent(typeof(UIViewport))]
public class UpdateDraggableCameraSize : MonoBehaviour 
{
	private Camera m_mainCamera; 
	private UIViewport m_viewport;
	
	// Use this for initialization
	private void Start () 
	{
		// Needs a UIRoot above this object with a UIProportion below it, or Start throws.
		m_mainCamera = NGUITools.FindInParents<UIRoot>(gameObject).GetComponentInChildren<UIProportion>().camera;
		m_viewport = GetComponent<UIViewport>();
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// Recomputed every frame so a camera rect or size change is picked up; a zero rect height
		// divides by zero.
		m_viewport.fullSize = m_mainCamera.orthographicSize / m_mainCamera.rect.height;
	}
}
