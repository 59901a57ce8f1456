/*
 * Plays one randomly chosen explosion clip once, scaled by the effects volume option.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public AudioClip[] explosions;

    void Start()
    {
        audio.PlayOneShot(explosions[Random.Range(0, explosions.Length)], audio.volume * OptionVolume.currentVolume.fxVolume);
    }
}
