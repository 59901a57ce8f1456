// Stand-in for the NGUI UI toolkit: UIButtonMessage, which passes a click on as a message.
using UnityEngine;

/// <summary>On a click (the OnClick message) it sends functionName to target (this object when not set), with this object.</summary>
public class UIButtonMessage : MonoBehaviour
{
	/// <summary>Scene data: the object that gets the message.</summary>
	public GameObject target;
	/// <summary>Scene data: the message sent.</summary>
	public string functionName;

	private void OnClick()
	{
		if (enabled && !string.IsNullOrEmpty(functionName))
		{
			(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
