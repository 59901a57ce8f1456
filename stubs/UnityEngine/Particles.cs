// Stand-in for the game engine's scripting API (UnityEngine): ParticleSystem, ParticleEmitter and Particle (kept, nothing is emitted).
namespace UnityEngine
{
	/// <summary>
	/// A particle effect. Nothing is emitted (no particles ever live), but it keeps its settings and whether it
	/// plays: it plays from the start when playOnAwake is set, until Stop; Play starts it again.
	/// </summary>
	public class ParticleSystem : Component
	{
		[SerializeField]
		private Color m_startColor = Color.white;
		[SerializeField]
		private bool m_playOnAwake = true;
		[SerializeField]
		private bool m_playing = true;

		public Color startColor
		{
			get { return m_startColor; }
			set { m_startColor = value; }
		}

		public bool playOnAwake
		{
			get { return m_playOnAwake; }
			set { m_playOnAwake = value; }
		}

		/// <summary>The number of live particles: none, as nothing is emitted.</summary>
		public int particleCount
		{
			get { return 0; }
		}

		public void Play()
		{
			m_playing = true;
		}

		/// <summary>Stops emitting.</summary>
		public void Stop()
		{
			m_playing = false;
		}

		/// <summary>Removes the live particles (there are none).</summary>
		public void Clear()
		{
		}

		/// <summary>Whether it still emits or has live particles: while it plays.</summary>
		public bool IsAlive()
		{
			return m_playing;
		}
	}

	/// <summary>One particle of a ParticleEmitter.</summary>
	public struct Particle
	{
		private Vector3 m_position;
		private Vector3 m_velocity;

		public Vector3 position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		public Vector3 velocity
		{
			get { return m_velocity; }
			set { m_velocity = value; }
		}
	}

	/// <summary>The older particle emitter. Nothing is emitted, so it has no particles.</summary>
	public class ParticleEmitter : Component
	{
		/// <summary>A copy of the live particles (none).</summary>
		public Particle[] particles
		{
			get { return new Particle[0]; }
		}
	}
}
