/*
 * Disables the target object's collider whenever OnClick is invoked here.
 */
using UnityEngine;

public class Deactivate_Collider : MonoBehaviour
{
	public GameObject target;

	void OnClick() { target.collider.enabled = false; }
}
