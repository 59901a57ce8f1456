using UnityEngine;

/// <summary>
/// The camera that shows the killer after the local player's death: it looks at the target from
/// behind and above, and after Duration seconds hands back to CameraSystem.HideKillCam.
/// </summary>
public class KillCam : MonoBehaviour
{
	public float Duration = 5f;
	public float Distance = 3f;
	public float Height = 1.5f;

	private Transform m_target;
	private float m_timeLeft;

	public void SetTarget(Transform p_target)
	{
		m_target = p_target;
		m_timeLeft = Duration;
	}

	private void LateUpdate()
	{
		if (m_target == null)
		{
			return;
		}

		Vector3 l_focus = m_target.position + Vector3.up * Height;
		transform.position = l_focus - m_target.forward * Distance;
		transform.rotation = Quaternion.LookRotation(l_focus - transform.position);

		m_timeLeft -= Time.deltaTime;
		if (m_timeLeft <= 0f)
		{
			m_target = null;
			SingletonBehaviour<CameraSystem>.Instance.HideKillCam();
		}
	}
}
