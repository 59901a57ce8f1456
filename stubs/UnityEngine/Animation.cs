// Stand-in for the game engine's scripting API (UnityEngine): Animation, AnimationState, AnimationClip, AnimationBlendMode, PlayMode and WrapMode.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>What happens when a state's time passes its clip's end.</summary>
	public enum WrapMode
	{
		/// <summary>The clip's own setting: here, play once.</summary>
		Default = 0,
		Loop = 2,
		PingPong = 4
	}

	/// <summary>Which other states Play stops.</summary>
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	/// <summary>How a state combines with the others.</summary>
	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	/// <summary>An animation asset: its name and length in seconds (no curves are kept).</summary>
	public class AnimationClip : Object
	{
		[SerializeField]
		private float m_length;

		/// <summary>An empty clip (no curves, length 0), as the engine makes one; scene data built by code holds these.</summary>
		public AnimationClip()
			: this(string.Empty, 0f)
		{
		}

		/// <summary>A clip of p_length seconds (Resources/AssetBundle make clips this way).</summary>
		internal AnimationClip(string p_name, float p_length)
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
	/// The playback of one clip in an Animation. Its time runs with game time while it is enabled (times speed);
	/// a state that does not loop stops at its clip's end (back to time 0), as the engine does.
	/// </summary>
	public class AnimationState
	{
		private string m_name = "";
		private AnimationClip m_clip;
		private bool m_enabled;
		private float m_time;
		/// <summary>Game time at which m_time was last brought up to date.</summary>
		private float m_stamp;
		private float m_speed = 1f;
		private float m_weight;
		private int m_layer;
		private WrapMode m_wrapMode = WrapMode.Default;
		private AnimationBlendMode m_blendMode = AnimationBlendMode.Blend;

		internal AnimationState(string p_name, AnimationClip p_clip)
		{
			m_name = p_name;
			m_clip = p_clip;
		}

		/// <summary>A copy with the same clip, settings and playback.</summary>
		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}

		#region Identity

		public string name
		{
			get { return m_name; }
		}

		public AnimationClip clip
		{
			get { return m_clip; }
			internal set { m_clip = value; }
		}

		/// <summary>The clip's length in seconds.</summary>
		public float length
		{
			get { return m_clip == null ? 0f : m_clip.length; }
		}

		#endregion

		#region Playback

		/// <summary>Whether the state plays (its time runs).</summary>
		public bool enabled
		{
			get
			{
				Settle();
				return m_enabled;
			}
			set
			{
				Settle();
				m_enabled = value;
			}
		}

		/// <summary>Seconds into the clip.</summary>
		public float time
		{
			get
			{
				Settle();
				return m_time;
			}
			set
			{
				Settle();
				m_time = value;
			}
		}

		/// <summary>The time as a fraction of the clip's length.</summary>
		public float normalizedTime
		{
			get
			{
				float l_length = length;
				return l_length == 0f ? 0f : time / l_length;
			}
			set { time = value * length; }
		}

		public float speed
		{
			get { return m_speed; }
			set
			{
				Settle();
				m_speed = value;
			}
		}

		public float weight
		{
			get { return m_weight; }
			set { m_weight = value; }
		}

		public int layer
		{
			get { return m_layer; }
			set { m_layer = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set
			{
				Settle();
				m_wrapMode = value;
			}
		}

		public AnimationBlendMode blendMode
		{
			get { return m_blendMode; }
			set { m_blendMode = value; }
		}

		/// <summary>Brings the time up to the current game time; a state that does not loop stops at its end.</summary>
		internal void Settle()
		{
			float l_now = Time.time;
			if (m_enabled && l_now > m_stamp)
			{
				m_time += (l_now - m_stamp) * m_speed;
				bool l_once = m_wrapMode != WrapMode.Loop && m_wrapMode != WrapMode.PingPong;
				if (l_once && ((m_speed > 0f && m_time >= length) || (m_speed < 0f && m_time <= 0f)))
				{
					m_enabled = false;
					m_time = 0f;
				}
			}
			m_stamp = l_now;
		}

		/// <summary>Starts the state (from the start unless it is already playing).</summary>
		internal void Start()
		{
			Settle();
			if (!m_enabled)
			{
				m_time = m_speed < 0f ? length : 0f;
			}
			m_enabled = true;
			m_weight = 1f;
		}

		/// <summary>Stops the state and rewinds it.</summary>
		internal void Stop()
		{
			Settle();
			m_enabled = false;
			m_time = 0f;
		}

		#endregion
	}

	/// <summary>
	/// Plays animation clips by name. Nothing moves: it keeps its clips (one AnimationState each) and records
	/// which states play, their times running with game time. Enumerating it yields its states.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField]
		private AnimationClip m_clip;
		[SerializeField]
		private bool m_playAutomatically = true;
		private List<AnimationState> m_states = new List<AnimationState>();
		/// <summary>The instance id of the Animation m_states belongs to: a clone made by Instantiate still points at its original's list until it copies it.</summary>
		private int m_statesOwner;

		/// <summary>This Animation's own states (copied from the original's on first use after Instantiate).</summary>
		private List<AnimationState> States
		{
			get
			{
				if (m_statesOwner != m_instanceId)
				{
					List<AnimationState> l_states = new List<AnimationState>();
					foreach (AnimationState l_state in m_states)
					{
						l_states.Add(l_state.Copy());
					}
					m_states = l_states;
					m_statesOwner = m_instanceId;
				}
				return m_states;
			}
		}

		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; }
		}

		/// <summary>Whether the default clip plays when the object becomes active (as the scene's data sets it).</summary>
		public bool playAutomatically
		{
			get { return m_playAutomatically; }
			set { m_playAutomatically = value; }
		}

		/// <summary>The state of the clip added under that name, or null.</summary>
		public AnimationState this[string p_name]
		{
			get
			{
				foreach (AnimationState l_state in States)
				{
					if (l_state.name == p_name)
					{
						return l_state;
					}
				}
				return null;
			}
		}

		/// <summary>Whether any state plays.</summary>
		public bool isPlaying
		{
			get
			{
				foreach (AnimationState l_state in States)
				{
					if (l_state.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		#region Clips

		/// <summary>Adds the clip under the name (replacing the clip of a state of that name).</summary>
		public void AddClip(AnimationClip p_clip, string p_newName)
		{
			AnimationState l_state = this[p_newName];
			if (l_state == null)
			{
				States.Add(new AnimationState(p_newName, p_clip));
			}
			else
			{
				l_state.clip = p_clip;
			}
		}

		/// <summary>The clip added under the name, or null.</summary>
		public AnimationClip GetClip(string p_name)
		{
			AnimationState l_state = this[p_name];
			return l_state == null ? null : l_state.clip;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States).GetEnumerator();
		}

		#endregion

		#region Playing

		/// <summary>The object became active: the default clip plays when it plays automatically.</summary>
		internal void BecameActive()
		{
			if (m_playAutomatically && m_enabled)
			{
				Play();
			}
		}

		/// <summary>Plays the default clip (false when there is none).</summary>
		public bool Play()
		{
			return m_clip != null && Play(m_clip.name, PlayMode.StopSameLayer);
		}

		public bool Play(string p_animation)
		{
			return Play(p_animation, PlayMode.StopSameLayer);
		}

		/// <summary>Plays the named state, stopping the others of its layer (or all); false when there is no such state.</summary>
		public bool Play(string p_animation, PlayMode p_mode)
		{
			AnimationState l_state = this[p_animation];
			if (l_state == null)
			{
				return false;
			}
			foreach (AnimationState l_other in States)
			{
				if (l_other != l_state && (p_mode == PlayMode.StopAll || l_other.layer == l_state.layer))
				{
					l_other.Stop();
				}
			}
			l_state.Start();
			return true;
		}

		/// <summary>Fades to the named state over p_fadeLength seconds: here it takes over at once, as Play does.</summary>
		public void CrossFade(string p_animation, float p_fadeLength)
		{
			Play(p_animation, PlayMode.StopSameLayer);
		}

		public void Stop()
		{
			foreach (AnimationState l_state in States)
			{
				l_state.Stop();
			}
		}

		public void Stop(string p_name)
		{
			AnimationState l_state = this[p_name];
			if (l_state != null)
			{
				l_state.Stop();
			}
		}

		/// <summary>Puts the named state back to time 0.</summary>
		public void Rewind(string p_name)
		{
			AnimationState l_state = this[p_name];
			if (l_state != null)
			{
				l_state.time = 0f;
			}
		}

		/// <summary>Applies the states' current poses: nothing to apply, as no curves are kept.</summary>
		public void Sample()
		{
		}

		#endregion
	}
}
