/*
 * Audio helpers. A coroutine plays a shot clip after its delay, scaled by the effects volume
 * option. PlayClipAtPoint spawns a temporary object under FXSystem that plays a clip and is
 * destroyed after the clip's length.
 */
using UnityEngine;
using System.Collections;

public class SoundFXFactory 
{
	private SoundFXFactory() {}

	/////////////////////////////////////////
	// SHOOT
	/////////////////////////////////////////
	public IEnumerator PlayShootAudio(AudioSource p_audio, SoundEffect p_soundEffect)
	{
		if (p_soundEffect.delay > 0)
		{
			yield return new WaitForSeconds(p_soundEffect.delay);
		}
		
		// Checked after the wait because the source may have been destroyed during the delay.
		if (p_audio != null)
		{
			// The effect volume is scaled by the user setting, e.g. 0.8 times 0.5 plays at 0.4.
			p_audio.PlayOneShot(p_soundEffect.clip, p_soundEffect.volume * OptionVolume.currentVolume.fxVolume);
		}
	}
	
	/////////////////////////////////////////
	// PLAY CLIP
	/////////////////////////////////////////
	
	//
	// Plays an AudioClip at a given position in world space.
	//
	public void PlayClipAtPoint(AudioClip p_clip, Vector3 p_position, float p_volume, GameObject p_audioSourcePrefab = null)
	{
		GameObject gameObject;
		AudioSource audioSource;
		
		// A prefab supplies its own AudioSource settings. Otherwise a plain source is built with a
		// 20 unit minimum distance.
		if (p_audioSourcePrefab)
		{
			gameObject = GameObject.Instantiate(p_audioSourcePrefab, p_position, Quaternion.identity) as GameObject;
			audioSource = gameObject.GetComponent<AudioSource>();
		}
		else
		{
			gameObject = new GameObject("One Shot Audio");
			gameObject.transform.position = p_position;
			audioSource = gameObject.AddComponent<AudioSource>();
			
			audioSource.minDistance = 20f;
		}

		gameObject.transform.parent = FXSystem.Instance.transform;
		
		audioSource.clip = p_clip;
		audioSource.volume = p_volume;
		audioSource.Play();
		// Removed when the clip ends, e.g. after 2 seconds for a 2 second clip.
		GameObject.Destroy(gameObject, p_clip.length);
	}
}
