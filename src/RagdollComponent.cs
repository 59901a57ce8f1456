/*
 * Switches a character between animation and physics. TurnIntoRagdoll moves every hitbox to the
 * "Ragdoll" or "BodyPart" layer, stops the Animation cached at Start, and makes the rigidbodies
 * found by GetRigidbodies dynamic or kinematic. ApplyForce then pushes the body with an impulse
 * and a spin.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.weapon;

public class RagdollComponent : MonoBehaviour
{
    public float		Force = 10.0f;
	public float		DefaultTorque = 40.0f;
    public Rigidbody    Torax;
    public Rigidbody    MassCenter;
    public bool         IsRagdoll = false;
    
	private Animation m_AnimatedComponent;
    
    private void Start()
    {
        m_AnimatedComponent = GetComponentInChildren<Animation>();
    }

    /// <summary>
    /// Walks depth-first from p_root and adds rigidbodies to one shared list. An object carrying an
    /// Appendage is skipped along with its whole subtree, so those bodies keep their kinematic
    /// setting.
    /// </summary>
    private List<Rigidbody> GetRigidbodies(GameObject p_root, List<Rigidbody> p_list = null)
    {
        if (p_list == null)
            p_list = new List<Rigidbody>();

        if (p_root.GetComponent<Ballistic.Appendages.Appendage>() != null)
            return p_list;

        Rigidbody rbody = p_root.GetComponent<Rigidbody>();
        if (rbody != null)
        {
            p_list.Add(rbody);
        }

        foreach (Transform child in p_root.transform)
        {
            GetRigidbodies(child.gameObject, p_list);
        }

        return p_list;
    }

    public void TurnIntoRagdoll(bool p_true)
    {
        // A second request to ragdoll is ignored, while switching back always runs.
        if(p_true && IsRagdoll)
            return;

		// Includes inactive children, so hitboxes on disabled objects change layer too.
		HitBox[] hitBoxes = GetComponentsInChildren<HitBox>(true);

        foreach (var item in hitBoxes)
        {
            if (p_true)
            {
                item.gameObject.layer = LayerMask.NameToLayer("Ragdoll");
            }
            else
            {
                item.gameObject.layer = LayerMask.NameToLayer("BodyPart");
            }
        }

        List<Rigidbody> rbodies = GetRigidbodies(gameObject);

        if (p_true)
        {
            // Relies on Start having cached the Animation component.
            m_AnimatedComponent.Stop();
            IsRagdoll = true;
        }
        else
        {
            IsRagdoll = false;
        }
        
        foreach (var item in rbodies)
        {
            if (p_true)
            {
                item.isKinematic = false;
            }
            else
            {
                item.isKinematic = true;
            }
        }
    }

    public void ApplyForce(Vector3 p_direction, float p_force, Rigidbody p_center, WeaponCategory p_category)
    {
        if (MassCenter == null)
            return;

        // A given p_center replaces MassCenter for this call and for every later call.
        if (p_center != null)
            MassCenter = p_center;

        // Explosive and grenade launcher hits push the torso instead of the centre; when no Torax
        // is assigned, such a hit applies no push.
        if (p_category != WeaponCategory.Explosive && p_category != WeaponCategory.GrenadeLauncher)
		{
            MassCenter.AddForce(p_direction * p_force, ForceMode.Impulse);
		}
		else if (Torax != null)
		{
			Torax.AddForce(p_direction * p_force, ForceMode.Impulse);
		}

		if(Torax != null)
		{
			// Every call adds a spin of DefaultTorque about world up when Torax is set, whatever
			// the weapon.
			Torax.AddTorque(Vector3.up*DefaultTorque, ForceMode.Impulse);
		}
    }
}
