// Stand-in for the NGUI UI toolkit: UICamera, the UI's event camera (its selection and camera).
using UnityEngine;

/// <summary>Marks a camera that sends UI events; keeps the object with the input focus.</summary>
public class UICamera : MonoBehaviour
{
	/// <summary>The object with the input focus (an input field being typed in), or null.</summary>
	public static GameObject selectedObject;

	/// <summary>The camera of the first active, enabled UICamera (null when none).</summary>
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera l_uiCamera in Object.FindObjectsOfType<UICamera>())
			{
				if (l_uiCamera.enabled)
				{
					return l_uiCamera.camera;
				}
			}
			return null;
		}
	}
}
