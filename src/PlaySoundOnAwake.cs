/*
 * Holds an inspector list of clips, each with its own delay, loop flag and volume.
 */
using System;
using UnityEngine;

public class PlaySoundOnAwake : MonoBehaviour
{
	public SoundEffect[] sounds;

	private void Start()
	{
	}
}
[Serializable]
public class SoundEffect
{
	public AudioClip clip;

	public float delay;

	public bool loop;

	public float volume = 0.75f;
}
