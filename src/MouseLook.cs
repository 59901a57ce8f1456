/*
 * Rotates this object from mouse axes relative to its starting local rotation. T, G, F and H fly
 * it along the camera's forward and right axes, and = and - change that speed. Yaw and pitch are
 * kept in degrees, clamped, and turned back into a rotation each frame; the position eases toward
 * a target newPos. Start must run first to capture originalRotation, newPos and the camera.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{
	public enum RotationAxes
	{
		MouseXAndY = 0,
		MouseX = 1,
		MouseY = 2
	}

	public RotationAxes axes = RotationAxes.MouseXAndY;

	public float sensitivityX = 100F;
	public float sensitivityY = 100F;

	public float minimumX = -360F;
	public float maximumX = 360F;

	public float minimumY = -60;
	public float maximumY = 60;

	public float lerpPosition = 10F;
	public float lerpRotation = 10F;

	float rotationX = 0F;
	float rotationY = 0F;

	Vector3 newPos;
	Camera _camera;
	public float speed = 8f;

	Quaternion originalRotation;

	void Update()
	{
	
		if (axes == RotationAxes.MouseXAndY)
		{
			float rotationXPrev = rotationX;
			float rotationYPrev = rotationY;
			
            rotationX += OptionControls.GetAxis(AxisType.MouseX) * sensitivityX;
            rotationY += OptionControls.GetAxis(AxisType.MouseY) * sensitivityY;

			// In this mode each frame applies only a lerpRotation·dt share of the new input.
			// Example: previous 10, input 5, factor 0.16 gives 10.8. The single-axis modes apply
			// input in full.
			rotationX = ClampAngle (Mathf.Lerp(rotationXPrev, rotationX, lerpRotation * Time.deltaTime), minimumX, maximumX);
	    	rotationY = ClampAngle (Mathf.Lerp(rotationYPrev, rotationY, lerpRotation * Time.deltaTime), minimumY, maximumY);

			Quaternion xQuaternion = Quaternion.AngleAxis (rotationX, Vector3.up);
			Quaternion yQuaternion = Quaternion.AngleAxis (rotationY, Vector3.left);

			// Yaw is applied before pitch in local space; the pitch axis is Vector3.left, so a
			// positive angle tilts the view up.
			transform.localRotation = originalRotation * xQuaternion * yQuaternion;

		}
		else if (axes == RotationAxes.MouseX)
		{
            rotationX += OptionControls.GetAxis(AxisType.MouseX) * sensitivityX;
			rotationX = ClampAngle (rotationX, minimumX, maximumX);

			Quaternion xQuaternion = Quaternion.AngleAxis (rotationX, Vector3.up);
			transform.localRotation = originalRotation * xQuaternion;
		}
		else
		{
            rotationY += OptionControls.GetAxis(AxisType.MouseY) * sensitivityY;
			rotationY = ClampAngle (rotationY, minimumY, maximumY);

			Quaternion yQuaternion = Quaternion.AngleAxis (rotationY, Vector3.left);
			transform.localRotation = originalRotation * yQuaternion;
		}
		
		if( Input.GetKey(KeyCode.T) )
        {
            // The movement keys move the target newPos; the transform follows it through the lerp
            // at the end.
            newPos += _camera.transform.forward * Time.deltaTime * speed;
        }
		
        if( Input.GetKey(KeyCode.G) )
        {
            newPos += -_camera.transform.forward * Time.deltaTime * speed;
        }
		
        if( Input.GetKey(KeyCode.F) )
        {
            newPos += -_camera.transform.right * Time.deltaTime * speed;
        }
		
        if( Input.GetKey(KeyCode.H) )
        {
            newPos += _camera.transform.right * Time.deltaTime * speed;
        }
		
        if( Input.GetKey(KeyCode.Equals) )
        {
            // Speed has no bounds; below zero the movement keys move the object the opposite way.
            speed += Time.deltaTime * 20;
        }
		
        if( Input.GetKey(KeyCode.Minus) )
        {
            speed -= Time.deltaTime * 20;
        }
		
		// Covers a lerpPosition·dt share of the remaining gap each frame.
		transform.position = Vector3.Lerp(transform.position, newPos, lerpPosition * Time.deltaTime);
	}

	void Start ()
	{
		// Make the rigid body not change rotation
   		if (rigidbody)
			rigidbody.freezeRotation = true;
		originalRotation = transform.localRotation;
		newPos = transform.position;
		_camera = camera;
	}

	public static float ClampAngle (float angle, float min, float max)
	{
		// Wraps by 360 once only when outside ±360, then clamps. Example: 370 becomes 10.
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
}
