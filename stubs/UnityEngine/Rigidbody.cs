// Stand-in for the game engine's scripting API (UnityEngine): Rigidbody (moved by the physics step) and ForceMode.
namespace UnityEngine
{
	/// <summary>How AddForce/AddTorque apply their vector.</summary>
	public enum ForceMode
	{
		/// <summary>A continuous force: changes velocity by force * fixedDeltaTime / mass.</summary>
		Force = 0,
		/// <summary>An instant push: changes velocity by force / mass.</summary>
		Impulse = 1
	}

	/// <summary>
	/// A body under physics (mass 1): forces and torques change its velocity and angularVelocity, which a kinematic
	/// body ignores. Each physics step (PhysicsStep) moves a non-kinematic body by its velocity under gravity and stops
	/// it on the first solid collider in its way; it does not turn.
	/// </summary>
	public class Rigidbody : Component
	{
		[SerializeField]
		private bool m_isKinematic;
		[SerializeField]
		private bool m_freezeRotation;
		[SerializeField]
		private Vector3 m_centerOfMass = Vector3.zero;
		[SerializeField]
		private Vector3 m_velocity = Vector3.zero;
		[SerializeField]
		private Vector3 m_angularVelocity = Vector3.zero;

		public bool isKinematic
		{
			get { return m_isKinematic; }
			set { m_isKinematic = value; }
		}

		public bool freezeRotation
		{
			get { return m_freezeRotation; }
			set { m_freezeRotation = value; }
		}

		/// <summary>The centre of mass in local space.</summary>
		public Vector3 centerOfMass
		{
			get { return m_centerOfMass; }
			set { m_centerOfMass = value; }
		}

		/// <summary>The velocity the forces applied so far give (world space).</summary>
		public Vector3 velocity
		{
			get { return m_velocity; }
		}

		/// <summary>The angular velocity the torques applied so far give (world space, radians per second).</summary>
		public Vector3 angularVelocity
		{
			get { return m_angularVelocity; }
		}

		public void AddForce(Vector3 p_force, ForceMode p_mode)
		{
			if (!m_isKinematic)
			{
				m_velocity += Change(p_force, p_mode);
			}
		}

		public void AddTorque(Vector3 p_torque, ForceMode p_mode)
		{
			if (!m_isKinematic && !m_freezeRotation)
			{
				m_angularVelocity += Change(p_torque, p_mode);
			}
		}

		/// <summary>A torque about the body's own axes.</summary>
		public void AddRelativeTorque(Vector3 p_torque, ForceMode p_mode)
		{
			AddTorque(transform.TransformDirection(p_torque), p_mode);
		}

		/// <summary>
		/// One physics step of p_deltaTime: gravity added to the velocity, then the body moved along it, or stopped
		/// (velocities zeroed) just short of the first solid collider of another object in its way.
		/// </summary>
		internal void Simulate(float p_deltaTime)
		{
			if (m_isKinematic)
			{
				return;
			}
			m_velocity += new Vector3(0f, PhysicsStep.Gravity, 0f) * p_deltaTime;
			Vector3 l_motion = m_velocity * p_deltaTime;
			float l_length = l_motion.magnitude;
			if (l_length < 1e-9f)
			{
				return;
			}
			Transform l_own = transform;
			Vector3 l_position = l_own.position;
			RaycastHit l_hit;
			if (Physics.Cast(l_position, l_motion, l_length, Physics.AllLayers, p_collider => p_collider.isTrigger || PhysicsMath.IsInHierarchy(p_collider.transform, l_own), out l_hit))
			{
				l_own.position = l_position + l_motion * (Mathf.Max(0f, l_hit.distance - PhysicsStep.Skin) / l_length);
				m_velocity = Vector3.zero;
				m_angularVelocity = Vector3.zero;
				return;
			}
			l_own.position = l_position + l_motion;
		}

		private static Vector3 Change(Vector3 p_vector, ForceMode p_mode)
		{
			return p_mode == ForceMode.Impulse ? p_vector : p_vector * Time.fixedDeltaTime;
		}
	}
}
