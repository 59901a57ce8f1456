/*
 * On start, projects a static decal onto every collider on the "Shootable" layer within 0.5 units
 * of the mark.
 */
using UnityEngine;

public class GrenadeMark : BulletMark
{
	void Start ()
	{
	    Decal decal = this.GetComponent<Decal>();
        // Shifting 1 by the layer index turns that layer into the mask OverlapSphere expects.
        Collider[] objects = Physics.OverlapSphere(this.transform.position, 0.5f, 1 << LayerMask.NameToLayer("Shootable"));
        decal.affectedObjects = new GameObject[objects.Length];
        for (int i = 0; i < objects.Length; i++)
        {
            decal.affectedObjects[i] = objects[i].gameObject;
        }
        decal.decalMode = DecalMode.MODE_STATIC;
        decal.CalculateDecal();
	}
}
