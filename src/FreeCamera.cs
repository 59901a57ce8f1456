/*
 * Wraps the object's transform, game object and camera in cached accessors and adds property
 * shortcuts to transform values and the far clip plane. LateUpdate can ease the rotation toward a
 * target, and Shake runs a short alternating roll-and-jitter sequence that refuses to overlap
 * itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class FreeCamera : MonoBehaviour
{
	public Transform targetToLook;

	public bool lookAt;

	public float lookSmooth;

	private Transform _transform;

	private GameObject _gameObject;

	private Camera _camera;

	private bool shaking;

	public float farClip
	{
		get
		{
			return camera.farClipPlane;
		}
		set
		{
			camera.farClipPlane = value;
		}
	}

	/// <summary>
	/// Reads and writes the world z Euler angle, leaving x and y unchanged.
	/// </summary>
	public float dolly
	{
		get
		{
			return transform.eulerAngles.z;
		}
		set
		{
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, value);
		}
	}

	public Vector3 position
	{
		get
		{
			return transform.position;
		}
		set
		{
			transform.position = value;
		}
	}

	public Quaternion rotation
	{
		get
		{
			return transform.rotation;
		}
		set
		{
			transform.rotation = value;
		}
	}

	public Vector3 localEulerAngles
	{
		get
		{
			return transform.localEulerAngles;
		}
		set
		{
			transform.localEulerAngles = value;
		}
	}

	public Vector3 eulerAngles
	{
		get
		{
			return transform.eulerAngles;
		}
		set
		{
			transform.eulerAngles = value;
		}
	}

	public Vector3 forward
	{
		get
		{
			return transform.forward;
		}
		set
		{
			transform.forward = value;
		}
	}

	/// <summary>
	/// Fetches the base component on first use and reuses it; the camera getter works the same way.
	/// </summary>
	public new Transform transform
	{
		get
		{
			if (_transform == null)
			{
				_transform = base.transform;
			}
			return _transform;
		}
	}

	public new GameObject gameObject
	{
		get
		{
			return _gameObject ?? (_gameObject = base.gameObject);
		}
	}

	public new Camera camera
	{
		get
		{
			if (_camera == null)
			{
				_camera = base.camera;
			}
			return _camera;
		}
	}

	public virtual void LateUpdate()
	{
		if (lookAt)
		{
			// Needs targetToLook whenever lookAt is set. The slerp fraction is lookSmooth ×
			// deltaTime, so 5 at 60 fps moves about 8% of the remaining angle each frame.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetToLook.position - transform.position), lookSmooth * Time.deltaTime);
		}
	}

	public virtual void Shake(float p_amount, int p_times, float p_position)
	{
		// Calls made while a shake is running are ignored.
		if (!shaking)
		{
			StartCoroutine(DoShake(p_amount, p_times, p_position));
		}
	}

	public IEnumerator DoShake(float p_amount, int p_times, float p_position)
	{
		int side = 1;
		shaking = true;
		while (p_times > 0)
		{
			// Each step sets the roll to amount × side × a random 0.3..1, flipping the sign every
			// step, and nudges the position by up to p_position along up and right, once every
			// 0.02 s for p_times steps.
			dolly = p_amount * (float)side * UnityEngine.Random.Range(0.3f, 1f);
			p_times--;
			side *= -1;
			transform.position += transform.up * UnityEngine.Random.Range(-1f, 1f) * p_position;
			transform.position += transform.right * UnityEngine.Random.Range(-1f, 1f) * p_position;
			yield return new WaitForSeconds(0.02f);
		}
		shaking = false;
	}
}
