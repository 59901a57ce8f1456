/*
 * Maps surface tag kinds to arrays of hit particle prefabs. For a collider tag it returns one
 * prefab at random, or null when there is no list, no matching entry or no prefabs.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ParticleData
{
	public GameSystem.TagType TagName;
	public GameObject[] Particles;
}

public class BulletParticles : SingletonBehaviour<BulletParticles>
{
	public ParticleData[] BulletParticlesList;

	public GameObject FindParticleFromTag(string p_tag)
	{
		if (BulletParticlesList == null)
		{
			return null;
		}

		// The enum member's name is compared to the tag string, so a collider tag must equal a
		// name such as "wood" exactly. The first matching entry wins.
		ParticleData particleData = Array.Find(BulletParticlesList,
		                                       (ParticleData p_data) => p_data.TagName.ToString() == p_tag);

		if (particleData == null || particleData.Particles.Length == 0)
		{
			return null;
		}

		// The integer Range excludes its upper bound, so the index runs from 0 to Length-1.
		return particleData.Particles[UnityEngine.Random.Range(0, particleData.Particles.Length)];
	}
}
