/*
 * Keeps a laser ray on the weapon and moves a separate target marker to where the character's look
 * ray hits a shootable surface. For the local player the ray starts at the shared look reference,
 * and for other characters it starts 1.62 units above the character and follows its networked look
 * direction.
 */
using UnityEngine;

public class LaserPointer : MonoBehaviour {

	public GameObject LaserRayPrefab;
	public GameObject LaserTargetPrefab;
	
	public float MaxDistance = 20f;
	public float MinScale = 0.2f;
	public float MaxScale = 0.8f;
	public float LaserTargetRange = 100;
	public float MaxLaserRayDistance = 2;
	
	private GameObject m_LaserRay = null;
	private GameObject m_LaserTarget = null;
	private RaycastHit m_RaycastHit;
	
	private FPSCharacter m_Character = null;
	
	private Transform m_RayReference = null;
	
	private void Initialize()
	{
		if ( LaserRayPrefab != null && m_LaserRay == null )
		{
			m_LaserRay = Instantiate( LaserRayPrefab ) as GameObject;
			m_LaserRay.transform.parent = transform;
			m_LaserRay.transform.localPosition = Vector3.zero;
			m_LaserRay.transform.localRotation = Quaternion.identity;
		}
		
		if ( LaserTargetPrefab != null && m_LaserTarget == null )
		{
			m_LaserTarget = Instantiate( LaserTargetPrefab ) as GameObject;
		}
	}
	
	private void Update()
	{
		if ( m_LaserRay == null )
			return;
		if ( m_LaserTarget == null )
			return;
		
		// The character is looked up once and cached, and the ray's layer is set at that point
		// according to whether the character is local.
		if ( m_Character == null  )
		{
			m_Character = transform.root.GetComponent<FPSCharacter>();
			if ( m_Character == null )
				return;
			
			if ( m_Character is LocalCharacter )
			{
				NGUITools.SetLayer( m_LaserRay, LayerMask.NameToLayer("Weapons") );
			}
			else
			{
				NGUITools.SetLayer( m_LaserRay, LayerMask.NameToLayer("ThirdPersonMeshes") );
			}
		}
		
		if(m_Character.state.GetState(PlayerState.State.IsSprinting))
		{
			m_LaserTarget.SetActive(false);
			return;
		}
		
		m_RayReference = (m_Character is LocalCharacter) ? LocalCharacter.LookDirectionReference : transform;
			
		Vector3 raycastOriginPoint =( m_Character is LocalCharacter ) ? LocalCharacter.LookDirectionReference.position : m_Character.transform.position + Vector3.up * 1.62f;
		Vector3 raycastDirection = (m_Character is LocalCharacter ) ? m_RayReference.forward : m_Character.state.lookDirection;
		
		
		if ( Physics.Raycast( raycastOriginPoint , raycastDirection, out m_RaycastHit, LaserTargetRange, (int)World.AllShootableLayers ) )
		{
			m_LaserTarget.SetActive(true);
			// The marker is pulled 0.1 units back from the hit point along the reference's forward
			// direction.
			m_LaserTarget.transform.position = m_RaycastHit.point + 0.1f * -m_RayReference.forward;
			m_LaserTarget.transform.rotation = Quaternion.LookRotation( m_RaycastHit.normal );
			
			// Scales this object's depth with hit distance: with MaxLaserRayDistance 2, a hit at 1
			// unit gives 0.2, and a hit at 2 or more gives 0.4.
			if (m_RaycastHit.distance >= MaxLaserRayDistance)
			{
				transform.localScale = new Vector3(1, 1, 0.4f);
			}
			else
			{
				transform.localScale = new Vector3(1, 1, m_RaycastHit.distance / MaxLaserRayDistance * 0.4f);
			}
			
			// The marker grows with distance, so a hit 10 units away with MaxDistance 20 gives 0.5
			// and a scale of 0.5, and Lerp clamps hits past MaxDistance to MaxScale.
			float percentage = Vector3.Distance( raycastOriginPoint, m_LaserTarget.transform.position ) / MaxDistance;
			float scale = Mathf.Lerp( MinScale, MaxScale, percentage );
			
			Vector3 result = new Vector3( scale, scale, scale );
			
			m_LaserTarget.transform.localScale = result;
		}
		else
		{
			m_LaserTarget.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		// The marker is not parented to this object, so it has to be destroyed here.
		GameObject.Destroy( m_LaserTarget );
	}
	
	void OnDisable()
	{
		if ( m_LaserTarget == null )
		{ return; }
		
		m_LaserTarget.SetActive(false);
	}
}
