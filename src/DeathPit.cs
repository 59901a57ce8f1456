/*
 * Slides the grounded local character down this surface while it stands on it. It keeps the
 * movement's DeathPitCount in step with how many such surfaces currently hold the player.
 */
using UnityEngine;

public class DeathPit : MonoBehaviour
{
    bool m_playerOnMe;

    LocalCharacterMovement m_movement;

    Vector3 m_filteredMovement;

    public float DragSpeed = 1.3f;

    public float FilterStrength = 0.8f;

    private void Update()
    {
        if (m_movement == null)
        {
            if (LocalCharacter.Instance == null)
            {
                return;
            }

            m_movement = LocalCharacter.Instance.localCharacterMovement;
        }

        
        bool tmpPlayerOnMe = false;

        if (m_movement.isGrounded)
        {
            RaycastHit tmpHitInfo;

            // Casts from just above the feet down 3.5 units, hitting only colliders on this
            // object's layer.
            Physics.Raycast(m_movement.feet + 0.1f * Vector3.up, Vector3.down, out tmpHitInfo, 3.5f, 1 << gameObject.layer);
     
            if (tmpHitInfo.collider == this.collider)
            {
                Vector3 tmpNorm = Vector3.Cross(tmpHitInfo.normal, Vector3.down).normalized;

                // Rotating the normal 90 degrees about the slope's horizontal axis gives the
                // direction pointing down the slope.
                Vector3 tmpInflMoveDir = (Quaternion.AngleAxis(90, tmpNorm)*tmpHitInfo.normal).normalized;

                Vector3 tmpMovement = (DragSpeed*tmpInflMoveDir);
                
                // Decrease noisiness of surface hits
                if (!m_playerOnMe)
                {
                    // On the first frame on the pit the drag is applied unfiltered; later frames
                    // blend toward it at FilterStrength per second.
                    m_filteredMovement = tmpMovement;
                }
                else
                {
                    m_filteredMovement = Vector3.Lerp(m_filteredMovement, tmpMovement, FilterStrength*Time.deltaTime);
                }

                m_movement.Move(m_filteredMovement, true);

                tmpPlayerOnMe = true;
            }
            else
            {
                tmpPlayerOnMe = false;
            }

        }
        else
        {
            tmpPlayerOnMe = false;
        }


        // The count changes only on entering or leaving, so each pit adds at most one.
        if (!m_playerOnMe && tmpPlayerOnMe)
        {
            m_playerOnMe = true;
            m_movement.DeathPitCount++;
        }
        else if (m_playerOnMe && !tmpPlayerOnMe)
        {
            m_playerOnMe = false;
            m_movement.DeathPitCount--;
        }
    }
}
