/*
 * Pairs a tag with its footstep sounds. The class is serializable, so it can be edited as a plain
 * Inspector field.
 */
using UnityEngine;

[System.Serializable]
public class FootStepSound
{
    public string tag;
    public SoundEffect[] sounds;
}
