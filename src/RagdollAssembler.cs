/*
 * Turns a character into a physics ragdoll. It removes the character's BodyController components
 * and lets the rigidbodies simulate, then pushes the root body along the hit direction. The whole
 * object is destroyed eight seconds later.
 */
using UnityEngine;
using System.Collections;

public class RagdollAssembler : MonoBehaviour {

    private Transform lShin;
    private Transform rShin;

	public void Assemble(string p_partHitName, Vector3 p_direction)
	{
		//remove all body controllers
		BodyController[] obj = GetComponents<BodyController> ();
		foreach (BodyController t in obj) {
			Destroy(t);
		}

		GetComponent<Rigidbody> ().isKinematic = false;
		Rigidbody[] rb = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody r in rb)
		{
			// Child bodies named as hitboxes are removed along with their colliders instead of
			// being simulated as limbs.
			if (r.name.Contains("hitbox"))
			{
				Destroy(r.collider);
				Destroy(r);
			}
			else
			{
				r.isKinematic = false;
			}
		}

		rigidbody.AddForce(p_direction.normalized * 30, ForceMode.Impulse);

		StartCoroutine(DestroyRagdoll());
	}

	private IEnumerator DestroyRagdoll ()
	{
		yield return new WaitForSeconds(8);
		Destroy(this.gameObject);
	}
}
