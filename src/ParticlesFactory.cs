/*
 * Pools particle system instances per prefab and places them for bullet hits, blood and shot
 * effects. Each prefab owns a deque used as a ring. GetParticleFromPool replaces destroyed entries
 * and takes the front. If that one is still playing and the pool is under its cap, it stays and a
 * new one is made. The chosen system is restarted and moved to the back. The factory is created
 * lazily under the FXSystem object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Nito.Collections;

public class ParticlesFactory : MonoBehaviour 
{
	private const int SHOOT_PARTICLE_POOL_MAX_SIZE = 10;
	private const int HIT_PARTICLE_POOL_MAX_SIZE = 5;
	private const int BLOOD_PARTICLE_POOL_MAX_SIZE = 5;

	/// <summary>
	/// Keyed by prefab reference, so each distinct prefab asset gets its own pool.
	/// </summary>
	private Dictionary<GameObject, Deque<ParticleSystem>> m_particlePools;
	
	private static ParticlesFactory m_instance;

	private ParticlesFactory() 
	{
		m_particlePools = new Dictionary<GameObject, Deque<ParticleSystem>>();
	}

	public static ParticlesFactory Instance 
	{
		get 
		{
			if (m_instance == null)
			{
				// Created on first access and parented under FXSystem, which also brings that
				// singleton into being.
				m_instance = new GameObject("ParticlesFactory").AddComponent<ParticlesFactory>();
				m_instance.transform.parent = FXSystem.Instance.transform;
			}
			return m_instance;
		}
	}

	private ParticleSystem CreateParticleForPool(GameObject p_prefab)
	{
		GameObject obj = Instantiate(p_prefab) as GameObject;
		// Pooled objects live under the factory, so they persist with it between uses.
		obj.transform.parent = Instance.transform;

		// set starting values
		ParticleSystem system = obj.GetComponent<ParticleSystem>();

		if (system == null)
		{
			Debug.LogError("[ParticlesFactory:;CreateParticleForPool] Trying to instantiate prefab that is not a ParticleSystem: " + p_prefab.name);
			Destroy(obj);
			return null;
		}

		ParticleSystem[] systems = system.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem subSystem in systems)
		{
			// Turning off playOnAwake and stopping keeps a new instance idle until
			// GetParticleFromPool plays it.
			subSystem.playOnAwake = false;
		}
		system.Stop();

		return system;
	}

	private GameObject GetParticleFromPool(GameObject p_prefab, int p_maxParticles)
	{
		if (p_prefab.GetComponent<ParticleSystem>() == null)
		{
			// Prefabs without a root ParticleSystem are not pooled, and each call makes a new
			// instance.
			return Instantiate(p_prefab) as GameObject;
		}

		Deque<ParticleSystem> particles;
		
		if (!m_particlePools.TryGetValue(p_prefab, out particles))
		{
			particles = new Deque<ParticleSystem>();
			m_particlePools.Add(p_prefab, particles);
			// A new pool is seeded with one instance, so the front removal below always has an
			// entry.
			particles.AddToBack(CreateParticleForPool(p_prefab));
		}

		// clean deque from destroyed particles
		for (int i = 0; i < particles.Count; i++)
		{
			// One full rotation: each entry is removed and re-added, so Count stays the same while
			// destroyed entries are rebuilt.
			ParticleSystem iSystem = particles.RemoveFromFront();

			if (iSystem == null)
			{
				iSystem = CreateParticleForPool(p_prefab);
			}
			particles.AddToBack(iSystem);
		}

		ParticleSystem system = particles.RemoveFromFront();

		// can't edit live particle - replace with new one
		if (system.IsAlive() && particles.Count < p_maxParticles)
		{
			// The busy system goes back to the front and a new one is used. The check counts the
			// entries left after removal, so the pool can reach cap+1. With cap 5 and 5 entries, 4
			// remain, so it grows to 6. With 6 entries, 5 remain, so the oldest is reused even
			// while playing.
			particles.AddToFront(system);
			system = CreateParticleForPool(p_prefab);
		}

		system.gameObject.SetActive(true);
		// Clear drops any leftover particles before Play restarts the effect.
		system.Clear();
		system.Play();
		// Putting it at the back makes it the last to be reused.
		particles.AddToBack(system);

		return system.gameObject;
	}
	
	///////////////////////////////////////
	/// bullet hit
	///////////////////////////////////////
	public GameObject GenerateBulletHitParticle(Vector3 p_point, Vector3 p_normal, string p_tag)
	{
		GameObject particlePrefab = SingletonBehaviour<BulletParticles>.Instance.FindParticleFromTag(p_tag);
		
		if (particlePrefab != null)
		{
			GameObject instance = GetParticleFromPool(particlePrefab, HIT_PARTICLE_POOL_MAX_SIZE);
			instance.transform.position = p_point;
			// Points the effect along the surface normal so it sprays out of the hit surface.
			instance.transform.forward = p_normal;
			return instance;
		}
		return null;
	}

	///////////////////////////////////////
	/// blood
	///////////////////////////////////////
	public void GenerateBloodParticle(float p_damage, Vector3 p_hitPoint, Vector3 p_shootDirection)
	{
		// With no blood prefabs configured, no blood effect is shown.
		if (SingletonBehaviour<BloodParticles>.Instance == null || 
		    SingletonBehaviour<BloodParticles>.Instance.BloodParticlesList == null ||
		    SingletonBehaviour<BloodParticles>.Instance.BloodParticlesList.Length <= 0)
		{
			return;
		}
		
		// Determine which blood effect to create based on the amount of damage done
		int effectIndex =
			p_damage < World.BloodParticleRange.x ? 0 :
		p_damage < World.BloodParticleRange.y ? 1 :
				2 ;
		
		// Tier is 0 below x, 1 below y, else 2. With range (20, 50), damage 30 gives 1, so the
		// list needs three entries once damage reaches y.
		GameObject prefab = SingletonBehaviour<BloodParticles>.Instance.BloodParticlesList[effectIndex];
		
		if (prefab != null)
		{
			GameObject instance = GetParticleFromPool(prefab, BLOOD_PARTICLE_POOL_MAX_SIZE);
			instance.transform.position = p_hitPoint;
			instance.transform.rotation = Quaternion.LookRotation(p_shootDirection);
		}
		else
		{
			return;
		}
	}

	public IEnumerator GenerateBulletParticleFX(ParticleEffect p_particleEffect, 
		Vector3 p_shootDirection,
		bool p_isFirstPerson)
	{
		// A probability of 0 means always spawn. Otherwise it is a percent, e.g. 30 skips any roll
		// above 30.
		if (p_particleEffect.probability != 0 && UnityEngine.Random.Range(0f, 100f) > p_particleEffect.probability)
		{
			yield break;
		}

		if (p_particleEffect.delay > 0)
		{
			yield return new WaitForSeconds(p_particleEffect.delay);
		}

		if (p_particleEffect == null)
		{
			yield break;
		}
		if (p_particleEffect.effectPrefab == null)
		{
			yield break;
		}
		if (p_particleEffect.instantiationPoint == null)
		{
			yield break;
		}

		GameObject effectObject = GetParticleFromPool(p_particleEffect.effectPrefab, SHOOT_PARTICLE_POOL_MAX_SIZE);
		effectObject.transform.position = p_particleEffect.instantiationPoint.position;
		effectObject.transform.rotation = p_particleEffect.instantiationPoint.rotation;


		// poor man's first/third person fx selection
		if (! p_isFirstPerson)
		{
			// hide the muzzle effects from non-FP camera
			bool isMuzzle = ( effectObject.tag == "muzzleEffect" );
			if (isMuzzle)
			{
				// The effect tag decides this, so only objects tagged "muzzleEffect" change layer.
				GameObjectHelper.SetLayerRecursively(effectObject.transform, LayerMask.NameToLayer("Default"));
			}
		}

		if (p_particleEffect.parent != null)
		{
			effectObject.transform.parent = p_particleEffect.parent;

			// Parenting snaps the effect to the parent's origin, replacing the instantiation
			// point's placement.
			effectObject.transform.localPosition = Vector3.zero;
			effectObject.transform.localRotation = Quaternion.identity;
		}

		if (!p_particleEffect.followParentOrientation)
		{
			// Unless it follows the parent, the effect is aimed along the shot, overriding the
			// earlier rotation.
			effectObject.transform.rotation = Quaternion.LookRotation(p_shootDirection);
		}
	}
}
