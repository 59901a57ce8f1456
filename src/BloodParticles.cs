/*
 * Singleton holding the blood effect prefabs that the particle factory picks by damage tier.
 */
using UnityEngine;

public class BloodParticles : SingletonBehaviour<BloodParticles> 
{
	public GameObject[] BloodParticlesList;
}
