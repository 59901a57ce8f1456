/*
 * Each frame, moves this object to the bottom of the controller's capsule, and destroys the object
 * once the controller is gone.
 */
using UnityEngine;

public class GroundMovementReference : MonoBehaviour {
	public CharacterController controller;
	
	void LateUpdate(){
		if(controller == null) {
			Destroy(gameObject);
			return;
		}
		// World-space center minus half the height. For example, a center at world y 1 with height
		// 2 gives y 0.
		transform.position = controller.transform.TransformPoint(controller.center) - Vector3.up * controller.height / 2f;
	}
}
