/*
 * Flashes a muzzle's child lights along a curve. Awake records each light's authored intensity and
 * switches it off. Shoot starts a coroutine that raises a shared peak value from the curve each
 * frame. Update applies that peak times each light's base intensity and then resets it to zero, so
 * overlapping shots take the brightest value instead of adding up.
 */
using UnityEngine;
using System.Collections;

public class MuzzleBlastLight : MonoBehaviour 
{
	[Tooltip("Horizontal is time, Vertical is % of light intensity (0-1)")]
	public AnimationCurve IntensityAdjustmentCurve;

	private float m_currentIntensity;
	private float m_duration;
	private Light[] m_lights;
	private float[] m_lightsIntensity;

	void Awake()
	{
		// With no keys there is nothing to play, so the component removes itself.
		if (IntensityAdjustmentCurve.keys.Length == 0)
		{
			Destroy(this);
			return;
		}

		// The flash lasts until the last key, e.g. keys at 0 and 0.1 give a 0.1 second flash.
		m_duration = IntensityAdjustmentCurve.keys[IntensityAdjustmentCurve.keys.Length-1].time;

		m_lights = GetComponentsInChildren<Light>();
		m_lightsIntensity = new float[m_lights.Length];
		for(int i = 0; i < m_lights.Length; i++)
		{
			m_lightsIntensity[i] = m_lights[i].intensity;
			m_lights[i].intensity = 0;
			m_lights[i].enabled = false;
		}
	}

	IEnumerator ShootRoutine()
	{
		float t = 0;
		while (t < m_duration)
		{
			float val = IntensityAdjustmentCurve.Evaluate(t);
			// Max lets several running shots share one value without summing.
			m_currentIntensity = Mathf.Max(m_currentIntensity, val);
			t += Time.deltaTime;
			yield return null;
		}
	}

	void OnEnable()
	{
		m_currentIntensity = 0;
		for(int i = 0; i < m_lights.Length; i++)
		{
			m_lights[i].enabled = false;
		}
	}

	void OnDisable()
	{
		m_currentIntensity = 0;
	}

	public void Shoot()
	{
		StartCoroutine(ShootRoutine());
	}
	
	// Update is called once per frame
	void Update () 
	{
		for (int i = 0; i < m_lights.Length; i++)
		{
			m_lights[i].intensity = m_currentIntensity * m_lightsIntensity[i];
			if (m_lights[i].intensity > 0.0001f)
			{
				m_lights[i].enabled = true;
			}
			else
			{
				m_lights[i].enabled = false;
			}
		}
		// Cleared each frame so the lights go dark once no routine writes a value.
		m_currentIntensity = 0;
	}
}
