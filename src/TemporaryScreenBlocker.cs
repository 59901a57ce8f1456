using UnityEngine;

/// <summary>
/// Stops the mouse dead in its tracks (due to collider) for a certain amount of time. This collider
/// is placed on the camera's near plane, preventing NGUI from registering input on any collider past
/// that plane. Can be used to animate some screen transitions to make sure the player doesn't mess
/// things up while you're still dealing with a transition.
/// </summary>
public class TemporaryScreenBlocker : MonoBehaviour
{
	private const float DEFAULT_BLOCK_TIME = 0.3f;

	private static TemporaryScreenBlocker _instance;
	private static TemporaryScreenBlocker m_instance
	{
		get
		{
			if(_instance == null)
			{
				// Built lazily as a 100 x 100, very thin box collider with a kinematic rigidbody,
				// and hidden until Block is called.
				_instance = new GameObject("__TemporaryScreenBlocker").AddComponent<TemporaryScreenBlocker>();
				_instance.gameObject.AddComponent<BoxCollider>();
				((BoxCollider)_instance.collider).size = new Vector3(100, 100, 0.001f);
				_instance.gameObject.AddComponent<Rigidbody>();
				_instance.rigidbody.isKinematic = true;
				_instance.gameObject.SetActive(false);
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Blocks the input on the object's related camera (based on layer) the for a certain amount of time.
	/// </summary>
	/// <param name='p_caller'>A GameObject. Usually you want to pass in your own game object which has already
	/// been set to a layer (e.g. "UI")</param>
	/// <param name='p_time'>Amount of time, in seconds, the screen input should be blocked for</param>
	public static void Block(GameObject p_caller, float p_time = DEFAULT_BLOCK_TIME)
	{
		// Does nothing in the editor outside play mode, or when no camera renders the caller's
		// layer.
		if(Application.isEditor)
		{
			if(!Application.isPlaying)
			{
				return;
			}
		}

		Camera activeCamera = NGUITools.FindCameraForLayer(p_caller.layer);
		if(activeCamera == null)
		{
			return;
		}
		
		// The caller's layer puts the blocker in front of that layer's camera. It sits 0.001 past
		// the near clip plane, so it catches input before any collider behind it.
		m_instance.gameObject.layer = p_caller.layer;
		m_instance.transform.position = activeCamera.transform.position + new Vector3(0, 0, activeCamera.nearClipPlane) + 0.001f * activeCamera.transform.forward;
		// A new call replaces the remaining time instead of adding to it.
		m_instance.m_remainingTime = p_time;
		m_instance.gameObject.SetActive(true);
	}
	
	private float m_remainingTime = 0;
	
	private void Update()
	{
		m_remainingTime -= Time.deltaTime;
		// Hides once time runs out, and the next Block reuses the same instance.
		if(m_remainingTime < 0)
		{
			gameObject.SetActive(false);
		}
	}
}
