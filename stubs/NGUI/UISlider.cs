// Stand-in for the NGUI UI toolkit: UISlider, a slider's value, telling a receiver when it changes.
using UnityEngine;

/// <summary>
/// A slider's value, 0 to 1. When the value changes (and once at Start) it sends functionName to
/// eventReceiver with the value (when both are set). Nothing is drawn or dragged.
/// </summary>
public class UISlider : MonoBehaviour
{
	/// <summary>The way the slider runs.</summary>
	public enum Direction
	{
		Horizontal,
		Vertical
	}

	public Direction direction = Direction.Horizontal;
	/// <summary>Gets functionName (with the value) when the value changes.</summary>
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	[SerializeField]
	private float m_sliderValue = 1f;

	/// <summary>The value, 0 to 1; setting a different value notifies the receiver.</summary>
	public float sliderValue
	{
		get { return m_sliderValue; }
		set
		{
			float l_value = Mathf.Clamp01(value);
			if (l_value != m_sliderValue)
			{
				m_sliderValue = l_value;
				Notify();
			}
		}
	}

	private void Start()
	{
		Notify();
	}

	private void Notify()
	{
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, m_sliderValue, SendMessageOptions.DontRequireReceiver);
		}
	}
}
