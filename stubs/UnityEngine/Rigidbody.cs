// Stand-in for the game engine's scripting API (UnityEngine): Rigidbody and ForceMode.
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
	/// A body under physics. Nothing is simulated: forces and torques change the recorded velocity and
	/// angularVelocity (mass 1), which a kinematic body ignores.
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

		private static Vector3 Change(Vector3 p_vector, ForceMode p_mode)
		{
			return p_mode == ForceMode.Impulse ? p_vector : p_vector * Time.fixedDeltaTime;
		}
	}
}
