// Stand-in for the NGUI UI toolkit: UIButtonMessage, which passes a click (or a press) on as a message.
using UnityEngine;

/// <summary>
/// On its trigger (a click: the OnClick message; a press or a release: OnPress with true or false) it sends
/// functionName to target (this object when not set), with this object.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	/// <summary>What sends the message.</summary>
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease
	}

	/// <summary>Scene data: the object that gets the message.</summary>
	public GameObject target;
	/// <summary>Scene data: the message sent.</summary>
	public string functionName;
	/// <summary>Scene data: what sends it.</summary>
	public Trigger trigger = Trigger.OnClick;

	private void OnClick()
	{
		if (trigger == Trigger.OnClick)
		{
			Send();
		}
	}

	private void OnPress(bool p_isPressed)
	{
		if (trigger == (p_isPressed ? Trigger.OnPress : Trigger.OnRelease))
		{
			Send();
		}
	}

	private void Send()
	{
		if (enabled && !string.IsNullOrEmpty(functionName))
		{
			(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
