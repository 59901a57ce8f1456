/*
 * Rotates the object each frame by rotateSpeed degrees per second around its local axes.
 */
using UnityEngine;

public class SimpleRotation : MonoBehaviour 
{
	public Vector3 rotateSpeed;
	void Update() 
	{
		transform.Rotate(rotateSpeed * Time.deltaTime);
	}
}
