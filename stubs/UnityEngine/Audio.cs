// Stand-in for the game engine's scripting API (UnityEngine): AudioClip, AudioSource, AudioListener and AudioLowPassFilter (kept, nothing is heard).
namespace UnityEngine
{
	/// <summary>A sound asset: its name and length in seconds (nothing is decoded).</summary>
	public class AudioClip : Object
	{
		private float m_length;

		/// <summary>A clip of p_length seconds (Resources/AssetBundle make clips this way).</summary>
		internal AudioClip(string p_name, float p_length)
		{
			name = p_name;
			m_length = p_length;
		}

		/// <summary>Length in seconds.</summary>
		public float length
		{
			get { return m_length; }
		}
	}

	/// <summary>
	/// A sound player. Nothing is heard, but it keeps its settings and plays in game time: after Play it is
	/// playing until Stop or, unless it loops, until its clip's length has passed (scaled by pitch).
	/// </summary>
	public class AudioSource : Behaviour
	{
		[SerializeField]
		private AudioClip m_clip;
		[SerializeField]
		private float m_volume = 1f;
		[SerializeField]
		private float m_pitch = 1f;
		[SerializeField]
		private bool m_loop;
		[SerializeField]
		private float m_minDistance = 1f;
		[SerializeField]
		private bool m_playing;
		/// <summary>Game time when Play was called.</summary>
		[SerializeField]
		private float m_playStart;

		public AudioClip clip
		{
			get { return m_clip; }
			set { m_clip = value; }
		}

		public float volume
		{
			get { return m_volume; }
			set { m_volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_pitch; }
			set { m_pitch = value; }
		}

		public bool loop
		{
			get { return m_loop; }
			set { m_loop = value; }
		}

		/// <summary>Within this distance the sound is heard at full volume.</summary>
		public float minDistance
		{
			get { return m_minDistance; }
			set { m_minDistance = value; }
		}

		/// <summary>Whether the clip is playing (a clip that does not loop ends after its length, scaled by pitch).</summary>
		public bool isPlaying
		{
			get
			{
				if (m_playing && !m_loop && m_clip != null && m_pitch != 0f
					&& (Time.time - m_playStart) * Mathf.Abs(m_pitch) >= m_clip.length && Time.time > m_playStart)
				{
					m_playing = false;
				}
				return m_playing;
			}
		}

		/// <summary>Plays the clip from the start (nothing happens without a clip).</summary>
		public void Play()
		{
			if (m_clip == null)
			{
				return;
			}
			m_playing = true;
			m_playStart = Time.time;
		}

		public void Stop()
		{
			m_playing = false;
		}

		/// <summary>Plays a clip once over whatever plays (nothing is heard; isPlaying is left as it is).</summary>
		public void PlayOneShot(AudioClip p_clip)
		{
		}

		/// <summary>Plays a clip once at a volume scale over whatever plays (nothing is heard; isPlaying is left as it is).</summary>
		public void PlayOneShot(AudioClip p_clip, float p_volumeScale)
		{
		}
	}

	/// <summary>The ear of the scene; its static volume scales everything heard.</summary>
	public class AudioListener : Behaviour
	{
		private static float s_volume = 1f;

		/// <summary>The master volume (0..1).</summary>
		public static float volume
		{
			get { return s_volume; }
			set { s_volume = value; }
		}

		internal static void Reset()
		{
			s_volume = 1f;
		}
	}

	/// <summary>Filters out the high frequencies of the object's sound (kept, nothing is heard).</summary>
	public class AudioLowPassFilter : Behaviour
	{
		[SerializeField]
		private float m_cutoffFrequency = 5000f;

		/// <summary>Frequencies above this (Hz) are cut.</summary>
		public float cutoffFrequency
		{
			get { return m_cutoffFrequency; }
			set { m_cutoffFrequency = value; }
		}
	}
}
