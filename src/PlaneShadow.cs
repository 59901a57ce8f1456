/*
 * Pins a shadow quad to the ground below the object each frame. A downward ray cast from one unit
 * above finds the surface, and the quad is placed 0.02 above the hit and faces along its normal.
 * When nothing is hit within 100 units, the quad keeps its last pose.
 */
using UnityEngine;

public class PlaneShadow : MonoBehaviour
{
    public Transform ShadowPlane;

    private Vector3 m_HitPosition;
    private Vector3 m_HitNormal;
    private RaycastHit m_Hit;

    private void Update()
    {
        if(!HitGround())
            return;

        ShadowPlane.position = m_HitPosition;
        ShadowPlane.rotation = Quaternion.LookRotation(m_HitNormal);
    }

    private bool HitGround()
    {
        if (Physics.Raycast(transform.position+Vector3.up, -Vector3.up, out m_Hit, 100, (int)World.playerCollisionLayer))
        {
            m_HitPosition = m_Hit.point + Vector3.up * 0.02f;
            m_HitNormal = m_Hit.normal;
            return true;
        }
        return false;
    }
}
