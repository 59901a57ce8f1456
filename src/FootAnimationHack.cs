/*
 * Keeps this object at a fixed offset in the shin's local space, recorded at Start and reapplied
 * in LateUpdate after animation has moved the shin.
 */
using UnityEngine;

public class FootAnimationHack : MonoBehaviour {
	public Transform shin;
	private Vector3 relativePosition;
	private Transform thisTransform;
	
	void Start(){
		thisTransform = transform;
		relativePosition = shin.InverseTransformPoint(thisTransform.position);
	}
	
	void LateUpdate(){
		thisTransform.position = shin.TransformPoint(relativePosition);
	}
}
