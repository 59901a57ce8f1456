/*
 * Singleton exposing footstep intervals per movement mode, a hit sound delay and average step
 * volume as serialized fields.
 */
using UnityEngine;

public class PlayerSounds : SingletonBehaviour<PlayerSounds>
{
	public float CrouchStepInterval;
	public float NormalStepInterval;
	public float SprintStepInterval;
	public float HitSoundDelay;
	
	public float StepAverageVolume = 1.0f;
}
