/*
 * Holds surface-tagged bullet impact sounds and a separate list of whiz sounds. Each lookup
 * returns a random entry, or null when nothing fits.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BulletSoundsData
{
	public GameSystem.TagType 	TagName;
	public SoundEffect[] 		BulletHitAudios;
}
	
public class BulletSounds : SingletonBehaviour<BulletSounds>
{
	public BulletSoundsData[] BulletSoundsList;
	
	public SoundEffect[] BulletWhizSoundList;
	
	public SoundEffect FindBulletSoundFromTag(string p_tag)
	{
		if (BulletSoundsList == null)
		{
			return null;
		}
		
		// Matches the enum name against the tag string, and the first matching entry wins when
		// tags repeat.
		BulletSoundsData data = Array.Find(BulletSoundsList, (BulletSoundsData p_data) => p_data.TagName.ToString() == p_tag);

		if (data == null || data.BulletHitAudios.Length == 0)
		{
			return null;
		}

		// Picks uniformly, e.g. with three clips the index is 0, 1 or 2.
		return data.BulletHitAudios[UnityEngine.Random.Range(0, data.BulletHitAudios.Length)];
	}
	
	public SoundEffect GetWhizSound()
	{
		// An empty list yields null, so callers must handle getting no sound.
		if (BulletWhizSoundList.Length > 0)
		{
			return BulletWhizSoundList[UnityEngine.Random.Range(0, BulletWhizSoundList.Length)];
		}
		return null;
	}
}
