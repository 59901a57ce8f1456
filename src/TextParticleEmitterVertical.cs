/*
 * Moves this object by its distance from a target, which is the local character unless one is
 * assigned. The target is looked up again each frame until it exists. The distance is mapped to a
 * clamped 0–1 ratio, which picks a value between MinHeight and MaxHeight; that value is written to
 * all three axes of the local position.
 */
using UnityEngine;

public class TextParticleEmitterVertical : MonoBehaviour 
{
	/// <summary>
	/// Write-only: setting it clamps the ratio and moves the transform at once. With the defaults,
	/// a distance of 14 gives (14-3)/22 = 0.5, and Lerp(0, -1, 0.5) = -0.5.
	/// </summary>
	private float m_distanceRatio
	{
		set
		{
			float ratio = Mathf.Clamp(value , 0 , 1);
			m_position = Mathf.Lerp(MinHeight, MaxHeight, ratio);
		}
	}
	
	public Transform DistanceTarget;
	
	public float MinDistance = 3f;
	public float MaxDistance = 25f;	
	
	public float MinHeight;
	public float MaxHeight = -1f;
	
	private Transform m_transform;
	private float m_position
	{
		set
		{
			// The same value goes on x, y and z.
			m_transform.localPosition = new Vector3(value , value , value);
		}
	}
	// Use this for initialization
	void Start () 
	{
		if(DistanceTarget == null && LocalCharacter.Instance != null)
		{
			DistanceTarget = LocalCharacter.Instance.transform;
		}
		
	}
	
	void Awake()
	{
		// The transform is cached here because Awake runs before Start and Update, which reach it
		// through the m_position setter.
		m_transform = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(DistanceTarget == null)
		{
			if(LocalCharacter.Instance != null)
			{
				DistanceTarget = LocalCharacter.Instance.transform;
			}
			// Returns even after finding a target, so positioning starts on the next frame.
			return;
		}
		
		ComputeDistanceRatio();
	}
	
	
	private void ComputeDistanceRatio()
	{
		// MaxDistance must be greater than MinDistance; equal values make this span zero and the
		// division non-finite.
		float distanceSpan = MaxDistance - MinDistance;
		float distance = Vector3.Distance(DistanceTarget.position, m_transform.position);

		m_distanceRatio = (distance - MinDistance) / distanceSpan;
	}
}
