// Stand-in for Master Audio (DarkTonic): MasterAudio, the sound manager. It plays nothing; it keeps every request it gets so a caller's result can be read.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Master Audio root object. Its children are the sound groups, found by name with
/// transform.Find. Nothing is played: each call is kept in Requests, oldest first.
/// </summary>
public class MasterAudio : MonoBehaviour
{
	/// <summary>
	/// One call made to Master Audio.
	/// </summary>
	public class SoundRequest
	{
		/// <summary>
		/// The MasterAudio method called, e.g. "PlaySound3DAtVector3AndForget".
		/// </summary>
		public string Call;

		/// <summary>
		/// The sound group's name (the custom event's name for FireCustomEvent).
		/// </summary>
		public string Name;

		public float Volume;

		/// <summary>
		/// Where the sound plays: the position given, or the transform's position at the call.
		/// </summary>
		public Vector3 Position;

		/// <summary>
		/// The transform the sound plays at or follows; null for a 2D sound or a position.
		/// </summary>
		public Transform Transform;

		/// <summary>
		/// True when the sound moves with Transform.
		/// </summary>
		public bool Follow;
	}

	private static MasterAudio m_instance;

	private List<SoundRequest> m_requests = new List<SoundRequest>();

	/// <summary>
	/// The Master Audio object of the scene (null until one wakes, or once it is destroyed).
	/// </summary>
	public static MasterAudio Instance
	{
		get { return m_instance; }
	}

	/// <summary>
	/// The calls made so far, oldest first.
	/// </summary>
	public List<SoundRequest> Requests
	{
		get { return m_requests; }
	}

	private void Awake()
	{
		m_instance = this;
	}

	#region Playing

	public static void PlaySoundAndForget(string p_soundGroupName, float p_volumePercentage = 1f)
	{
		Keep("PlaySoundAndForget", p_soundGroupName, p_volumePercentage, Vector3.zero, null, false);
	}

	public static void PlaySound3DAndForget(string p_soundGroupName, Transform p_sourceTransform, bool p_attachToSource)
	{
		Keep("PlaySound3DAndForget", p_soundGroupName, 1f, PositionOf(p_sourceTransform), p_sourceTransform, p_attachToSource);
	}

	public static void PlaySound3DAtVector3AndForget(string p_soundGroupName, Vector3 p_position, float p_volumePercentage = 1f)
	{
		Keep("PlaySound3DAtVector3AndForget", p_soundGroupName, p_volumePercentage, p_position, null, false);
	}

	public static void PlaySound3DAtTransformAndForget(string p_soundGroupName, Transform p_sourceTransform)
	{
		Keep("PlaySound3DAtTransformAndForget", p_soundGroupName, 1f, PositionOf(p_sourceTransform), p_sourceTransform, false);
	}

	public static void PlaySound3DFollowTransformAndForget(string p_soundGroupName, Transform p_sourceTransform, float p_volumePercentage = 1f)
	{
		Keep("PlaySound3DFollowTransformAndForget", p_soundGroupName, p_volumePercentage, PositionOf(p_sourceTransform), p_sourceTransform, true);
	}

	public static void StopAllOfSound(string p_soundGroupName)
	{
		Keep("StopAllOfSound", p_soundGroupName, 0f, Vector3.zero, null, false);
	}

	public static void FireCustomEvent(string p_customEventName)
	{
		Keep("FireCustomEvent", p_customEventName, 0f, Vector3.zero, null, false);
	}

	/// <summary>
	/// The transform's position; a null transform (no listener in the scene) plays at the origin,
	/// as a 2D sound would.
	/// </summary>
	private static Vector3 PositionOf(Transform p_transform)
	{
		return p_transform != null ? p_transform.position : Vector3.zero;
	}

	private static void Keep(string p_call, string p_name, float p_volume, Vector3 p_position, Transform p_transform, bool p_follow)
	{
		m_instance.m_requests.Add(new SoundRequest
		{
			Call = p_call,
			Name = p_name,
			Volume = p_volume,
			Position = p_position,
			Transform = p_transform,
			Follow = p_follow
		});
	}

	#endregion

	/// <summary>
	/// Removes a sound group (a child of the Master Audio object) by destroying it.
	/// </summary>
	public static void RemoveSoundGroup(Transform p_soundGroup)
	{
		Destroy(p_soundGroup.gameObject);
	}
}
