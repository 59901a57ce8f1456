/*
 * Serializable pairing of a surface tag kind with its list of sound effects.
 */
using UnityEngine;

[System.Serializable]
public class SoundData
{
	public GameSystem.TagType 	TagName;
	public SoundEffect[]		SoundList;
}
