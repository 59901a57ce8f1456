/*
 * Turns drags over this object's collider into tweened rotations of RotationTarget. Start makes
 * sure RotationTarget has a TweenRotation and this object has a UISlider. It centers the slider at
 * 0.5 and routes slider changes to OnNumberChange. When the slider has moved at least 0.1 from the
 * last applied value, the target turns by that change × 360 × RotationMultiplier degrees. A
 * horizontal slider turns it around local y, any other direction around local x.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
public class UIDragRotation : MonoBehaviour
{
	public float                	Duration                = 1f;
	public float                	RotationMultiplier      = 1f;
	private TweenRotation       	m_tween;
	private BoxCollider         	m_col;
	public UISlider.Direction   	SliderDirection;
	public bool                 	InvertedRotation        = false;
	private UISlider            	m_slider;
	private float               	m_lastValue;
	public Transform            	RotationTarget;
	
	private bool                	m_hasStarted		    = false;
	
	private void Start()
	{
        m_hasStarted	= false;
		
        // Each early return leaves m_hasStarted false, so OnNumberChange ignores every later
        // slider event.
        if (RotationTarget == null)
		{
			Debug.LogError("RotationTarget not found. UIDragRotation stopping.");
			return;
		}
		
		m_tween 		 	 = RotationTarget.GetComponent<TweenRotation>();
		
		if(m_tween == null)
		{
        	m_tween 		 = RotationTarget.gameObject.AddComponent<TweenRotation>();
		}
		
		m_tween.eventReceiver = gameObject;
		m_tween.callWhenFinished = "SliderFinished";
		
        m_col 		 		 = GetComponent<BoxCollider>();
		
		if (m_col == null)
		{
			Debug.LogError("UIDragRotation needs a collider to work with. UIDragRotation stopping.");
			return;
		}
		        
		m_slider 		 	 = GetComponent<UISlider>();
		
		if (m_slider == null)
		{
            m_slider 		 = gameObject.AddComponent<UISlider>();
        }
		
		m_slider.eventReceiver  = gameObject;
		m_slider.functionName	= "OnNumberChange";
		m_slider.sliderValue	= 0.5f;
		// Both values start at the center, so the first drag is measured from 0.5 and has room in
		// either direction.
		m_lastValue				= 0.5f;
		m_slider.direction   	= SliderDirection;
        m_hasStarted	        = true;
    }
	
	public void OnNumberChange()
	{
		if (!m_hasStarted)
		{
			return;
		}
		
		float        dragValue = m_slider.sliderValue - m_lastValue;
		// Changes under 0.1 do not move m_lastValue, so small drags add up until they reach the
		// threshold. For example, a move from 0.5 to 0.62 gives 0.12 × 360 = 43.2 degrees at
		// multiplier 1. This is negated to -43.2 unless InvertedRotation is set.
		if (Mathf.Abs(dragValue) < 0.1f)
			return;
		
		m_lastValue = m_slider.sliderValue;
		
		Vector3 euler;
		dragValue *= 360f * RotationMultiplier;
		if (!InvertedRotation)
		{
			dragValue = -dragValue;
		}
		
		if(SliderDirection == UISlider.Direction.Horizontal)
		{
			// The delta is added to the target's current local euler angles at the moment the
			// event arrives, and the result becomes the new tween goal.
			euler = new Vector3(RotationTarget.transform.localRotation.eulerAngles.x, RotationTarget.transform.localRotation.eulerAngles.y + dragValue, RotationTarget.transform.localRotation.eulerAngles.z);
		}
		else
		{
			euler = new Vector3(RotationTarget.transform.localRotation.eulerAngles.x + dragValue, RotationTarget.transform.localRotation.eulerAngles.y, RotationTarget.transform.localRotation.eulerAngles.z);
		}
		
		Quaternion eulerConverted = Quaternion.Euler(euler);
		
		TweenRotation.Begin(RotationTarget.gameObject, Duration, eulerConverted);
	}
}
