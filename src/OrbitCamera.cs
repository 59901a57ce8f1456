/*
 * Orbits this transform around target: mouse axes set yaw and pitch, and the scroll wheel sets the
 * distance. LateUpdate recomputes the rotation and position so it follows a target that moved
 * during Update; with no target it does nothing.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class OrbitCamera : MonoBehaviour {
	
	public Transform target;
	public float distance = 5.0f;
	public float xSpeed = 120.0f;
	public float ySpeed = 120.0f;
	
	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;
	
	public float distanceMin = 1.5f;
	public float distanceMax = 5f;
	
	private float x = 0.0f;
	private float y = 0.0f;
	
	// Use this for initialization
	void Start () 
	{
		Vector3 angles = transform.eulerAngles;
		// The orbit angles start from the current orientation, with yaw taken from y and pitch
		// from x.
		x = angles.y;
		y = angles.x;
		//Initial Rotation
		x += OptionControls.GetAxis(AxisType.MouseX) * xSpeed * distance * 0.02f;
        y -= OptionControls.GetAxis(AxisType.MouseY) * ySpeed * 0.02f;
	}
	
	void LateUpdate () 
	{
		if (target)
		{
			// Horizontal speed scales with distance, so a wider orbit turns faster per mouse unit.
			x += OptionControls.GetAxis(AxisType.MouseX) * xSpeed * distance * 0.02f;
            y -= OptionControls.GetAxis(AxisType.MouseY) * ySpeed * 0.02f;
			
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			
			// Each scroll unit changes the distance by 5, clamped to the min/max range.
			distance = Mathf.Clamp(distance - OptionControls.GetAxis(AxisType.ScrollWheel) * 5, distanceMin, distanceMax);
			
			Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
			
			// Example: identity rotation and distance 5 place the camera 5 units behind the target
			// along -z.
			Vector3 position = rotation * negDistance + target.position;
			
			transform.rotation = rotation;
			transform.position = position;
		}
	}

	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
	
	public void Activate()
	{
		gameObject.SetActive(true);
	}
	
	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
}
