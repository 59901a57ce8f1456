/// <summary>
/// Classifies an audio source as sound effects or music.
/// </summary>
public enum AudioSourceType
{
	SoundFX,
	Music
}
