/*
 * Each frame, scales the attached audio's starting volume by the shared effects or music level;
 * objects without audio are destroyed.
 */
using UnityEngine;

public class VolumeController : MonoBehaviour
{
	public AudioSourceType type;

	private float _originalVolume;

	private void Awake()
	{
		if(audio == null)
		{
			Destroy(gameObject);
			return;
		}

		_originalVolume = audio.volume;
	}

	private void Update()
	{
		// Any type other than SoundFX uses the music level.
		audio.volume = _originalVolume * ((type == AudioSourceType.SoundFX)
											? OptionVolume.currentVolume.fxVolume
											: OptionVolume.currentVolume.musicVolume);
	}
}
