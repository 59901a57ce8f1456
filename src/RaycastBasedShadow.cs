/*
 * Drives a per-object shadow material by casting a ray straight down each frame. It passes the
 * light direction, the hit point and the ground normal to the shader. Start caches the root
 * character and the shader property IDs, and it gives this renderer its own material copy. The
 * visibility callbacks keep Update from doing this work while the object is off-screen.
 */
using UnityEngine;

public class RaycastBasedShadow : MonoBehaviour
{
	public LayerMask RaycastLayer;

	private RaycastHit m_Hit;
	private FPSCharacter m_Character;
	private bool m_isVisible;

	private int m_lightDirectionID;
	private int m_groundPositionID;
	private int m_groundNormalID;

#region MONO
	private void Start ()
	{
		m_Character = transform.root.GetComponent<FPSCharacter>();
		m_lightDirectionID = Shader.PropertyToID("_LightDirection");
		m_groundPositionID = Shader.PropertyToID("_GroundPosition");
		m_groundNormalID = Shader.PropertyToID("_GroundNormal");

		// Cloning the material means the SetVector calls in Update change only this renderer and
		// not others that share the asset.
		renderer.sharedMaterial = Instantiate(renderer.sharedMaterial) as Material;
	}

	private void OnBecameVisible () {
		m_isVisible = true;
	}
	private void OnBecameInvisible () {
		m_isVisible = false;
	}
	
	private void Update()
	{
		// A disabled renderer still passes this check, so the camouflage branch below can turn it
		// back on.
		if (!m_isVisible && renderer.enabled)
		{
			return;
		}
		if (LocalCharacter.OFFLINE_MODE)
		{
			return;
		}
		if (Map.Instance.DirectionalLight == null)
		{
			return;
		}
		if (m_Character != null && m_Character.isCamouflaged)
		{
			renderer.enabled = false;
			return;
		}
		else if (!renderer.enabled)
        {
            renderer.enabled = true;
        }
		// The ray reaches only 2 units down. On a miss, the shader keeps its last values.
		if (Physics.Raycast(this.transform.position, -Vector3.up, out m_Hit, 2f, RaycastLayer))
		{
			renderer.sharedMaterial.SetVector(m_lightDirectionID, new Vector4(Map.Instance.DirectionalLight.forward.x, Map.Instance.DirectionalLight.forward.y, Map.Instance.DirectionalLight.forward.z, 0f));
			renderer.sharedMaterial.SetVector(m_groundPositionID, new Vector4(m_Hit.point.x, m_Hit.point.y + 0.05f, m_Hit.point.z, 0f));
			renderer.sharedMaterial.SetVector(m_groundNormalID, new Vector4(m_Hit.normal.x, m_Hit.normal.y, m_Hit.normal.z, 0f));
		}
	}
#endregion
}
