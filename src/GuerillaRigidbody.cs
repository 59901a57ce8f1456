using UnityEngine;

/// <summary>
/// A light replacement for the physics engine's rigidbody, for thrown projectiles: it flies under
/// gravity, spins, bounces off what it meets and tells its object of each hit with the
/// OnGuerillaCollision message.
/// </summary>
public class GuerillaRigidbody : MonoBehaviour
{
	/// <summary>
	/// Share of the speed kept after a bounce.
	/// </summary>
	public float Bounciness = 0.4f;

	/// <summary>
	/// Vertical acceleration, in units per second squared.
	/// </summary>
	public float Gravity = -9.81f;

	/// <summary>
	/// Radius of the projectile, kept between it and what it bounces off.
	/// </summary>
	public float Radius = 0.05f;

	private Vector3 m_velocity;
	private Vector3 m_angularVelocity;

	public void AddSpeed(Vector3 p_speed)
	{
		m_velocity += p_speed;
	}

	/// <summary>
	/// Adds spin, in degrees per second about each local axis.
	/// </summary>
	public void AddTorque(Vector3 p_torque)
	{
		m_angularVelocity += p_torque;
	}

	private void FixedUpdate()
	{
		float l_dt = Time.fixedDeltaTime;
		m_velocity.y += Gravity * l_dt;

		Vector3 l_step = m_velocity * l_dt;
		RaycastHit l_hit;
		if (l_step.sqrMagnitude > 0f && Physics.Raycast(transform.position, l_step.normalized, out l_hit, l_step.magnitude + Radius, World.AllPlayerCollisionLayers))
		{
			transform.position = l_hit.point + l_hit.normal * Radius;
			m_velocity = (m_velocity - 2f * Vector3.Dot(m_velocity, l_hit.normal) * l_hit.normal) * Bounciness;
			m_angularVelocity *= Bounciness;
			gameObject.SendMessage("OnGuerillaCollision", l_hit.collider.gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			transform.position += l_step;
		}

		transform.Rotate(m_angularVelocity * l_dt);
	}
}
