/*
 * Eases the object's local rotation toward a target each frame. RotateToX, RotateToY and
 * RotateCompound add offsets to tracked pitch and yaw. They clamp the result to a window around
 * the rotation captured in Awake and pass it to NewTarget. NewTarget records it in a ring buffer
 * of NumSamples entries and makes it the target.
 */
using UnityEngine;

public class SmoothRotation : MonoBehaviour 
{
	public int NumSamples = 5;
	public float MaxYAngleDelta = 20f;
	public float MaxXAngleDelta = 20f;
	public float LerpDamp = 10f;

	private Quaternion m_rotateTo;
	private int m_prevNumSamples = 5;
	private Vector3[] m_rotateSamples;
	private Quaternion m_oldRotation;
	private Vector3 m_cachedRotation;
	private float m_currentXRot = 0f;
	private float m_currentYRot = 0f;
	private int m_index = 0;

	/// <summary>
	/// The window is inset by 0.1 degree on each side. Example: a cached yaw of 90 with
	/// MaxYAngleDelta 20 allows 70.1 to 109.9.
	/// </summary>
	private float m_minX
	{
		get { return m_cachedRotation.x - MaxXAngleDelta + 0.1f; }
	}

	private float m_maxX
	{
		get { return m_cachedRotation.x + MaxXAngleDelta - 0.1f; }
	}

	private float m_minY
	{
		get { return m_cachedRotation.y - MaxYAngleDelta + 0.1f; }
	}

	private float m_maxY
	{
		get { return m_cachedRotation.y + MaxYAngleDelta - 0.1f; }
	}

	/// <summary>
	/// Awake runs before OnEnable, so the clamp window stays centred on the rotation from before
	/// this reset to yaw 90.
	/// </summary>
	void OnEnable() 
	{
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
		m_rotateTo = transform.localRotation;
		
		m_currentXRot = 0;
		m_currentYRot = 90f;
	}

	void Awake() 
	{
		m_rotateSamples = new Vector3[NumSamples];
		m_cachedRotation = transform.localRotation.eulerAngles;
	}

	void Update() 
	{	
		if (NumSamples != m_prevNumSamples) 
		{
			m_rotateSamples = new Vector3[NumSamples];
			m_prevNumSamples = NumSamples;
		}
				
		// Each frame covers a fraction deltaTime × LerpDamp of the remaining angle. At 60 frames
		// per second with LerpDamp 10, that is about a sixth.
		transform.localRotation = Quaternion.Slerp(transform.localRotation, m_rotateTo, Time.deltaTime * LerpDamp);
	}

	public void NewTarget(Vector3 p_euler) 
	{
		// Returns early if Awake has not yet allocated the buffer.
		if (m_rotateSamples == null) {
			return;
		}

		m_rotateSamples[m_index] = p_euler;
		
		IterateIndex();
		
		Vector3 total = Vector3.zero;
		
		for (int i = 0; i < NumSamples; i++)
			total += m_rotateSamples[i];
		
		total /= NumSamples;
		
		m_rotateTo = Quaternion.Euler(p_euler);
	}
	
	/// <summary>
	/// Wraps the ring index to 0 after the last slot.
	/// </summary>
	private void IterateIndex() 
	{
		if(m_index + 1 >= NumSamples)
		{
			m_index = 0;
		}
		else 
		{
			m_index++;
		}
	}

	public void RotateToY(float p_y) 
	{
		Vector3 euler = transform.localRotation.eulerAngles;
		m_currentYRot += p_y;
		euler.y = m_currentYRot;

		if (euler.y < m_minY)
			euler.y = m_minY;
		
		if (euler.y > m_maxY)
			euler.y = m_maxY;

		m_currentYRot = euler.y;

		NewTarget(euler);
	}

	public void RotateToX(float p_x) 
	{
		Vector3 euler = transform.localRotation.eulerAngles;
		m_currentXRot += p_x;
		euler.x = m_currentXRot;

		if (euler.x < m_minX)
		{
			euler.x = m_minX;
		}
		
		if (euler.x > m_maxX)
		{
			euler.x = m_maxX;
		}

		m_currentXRot = euler.x;

		NewTarget(euler);
	}
	
	public void RotateCompound(float p_x, float p_y) 
	{
		Vector3 euler = transform.localRotation.eulerAngles;
		// Pitch input is subtracted here, while RotateToX adds it. Roll is forced to 0.
		m_currentXRot -= p_x;
		euler.x = m_currentXRot;

		if (euler.x < m_minX)
		{
			euler.x = m_minX;
		}
		
		if (euler.x > m_maxX)
		{
			euler.x = m_maxX;
		}

		m_currentXRot = euler.x;


		m_currentYRot += p_y;
		euler.y = m_currentYRot;

		if (euler.y < m_minY)
			euler.y = m_minY;
		
		if (euler.y > m_maxY)
			euler.y = m_maxY;

		m_currentYRot = euler.y;
		euler.z = 0;
		NewTarget(euler);
	}
}
