using UnityEngine;
using System;
using Ballistic.Signals.Environment;
using Ballistic.Signalling;

/// <summary>
/// Scene-persistent singleton that turns bullet-hit signals and weapon calls into decals,
/// particles, smoke trails and muzzle lights.
/// </summary>
public class FXSystem : SingletonBehaviour<FXSystem> 
{
	public enum EffectType
	{
		None			= 0,
		BulletMarks		= 1,
		BulletHitParticles
						= 2,
		ExplosionDecals
						= 3,
		BloodDecals		= 4,
	}
	
	private int m_currentFrame;

	public GameObject		m_bulletsAudioSourcePrefab;
	public SmokeTrail 		BulletSmokeTrailPrefab;

	void Awake()
	{
		// A second instance destroys its own object, so only the first survives scene loads.
		if (m_instance != null && m_instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			m_instance = this;
			DontDestroyOnLoad(this);
		}
		// This runs even on a duplicate that is being destroyed, so that duplicate also registers
		// a listener.
		Signal<OnBulletHitData>.AddListener(HandleOnBulletHit);
	}

	/// <summary>
	/// A system that is gone (a duplicate, or the one of a closed game) stops listening.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		Signal<OnBulletHitData>.RemoveListener(HandleOnBulletHit);
	}

	void HandleOnBulletHit(OnBulletHitData p_data)
	{
		GenerateBulletHitFX(
			p_data.HitCollider,
			p_data.HitPoint,
			p_data.HitNormal,
			p_data.IsFirstPerson,
			p_data.WeaponDecalSize);
	}
	
	/// <summary>
	/// Walks up from the target to the root and uses the first VisualEffectCustomizer found; the
	/// nearest ancestor wins over any higher one.
	/// </summary>
	public static VisualEffectCustomizer.EffectOptions GetEffectOptions(Transform p_target, FXSystem.EffectType p_type)
	{
		VisualEffectCustomizer targetCustomizer = null;
		
		// The loop body is empty; the lookup and the step to the parent both happen in the
		// iterator clause.
		for (Transform target = p_target; targetCustomizer == null && target != null; targetCustomizer = target.GetComponent<VisualEffectCustomizer>(), target = target.parent)
		{
		}
		
		if (targetCustomizer == null)
		{
			// no object in hierarchy has VisualEffectsCustomizer, just return default options
			return VisualEffectCustomizer.DefaultOptions;
		}
		
		return targetCustomizer.GetForEffectType(p_type);
	}

	/// <summary>
	/// The tag picks the decal; a tag with no entry creates nothing. The found DecalInfo is shared
	/// and has its size overwritten on every call.
	/// </summary>
	public void CreateBulletDecalFromTag(Vector3 p_point, Vector3 p_normal, string p_tag, Transform p_hitTransform, float p_size, Transform p_parent = null)
	{
		DecalInfo tempDecal = SingletonBehaviour<BulletDecals>.Instance.FindDecalFromTag(p_tag);

		if (tempDecal != null)
		{
			tempDecal.Size = new Vector2(p_size, p_size);
			DecalSystem.Create(p_point, p_normal, tempDecal, p_hitTransform, false, p_parent);
		}
	}

	public void CreateBloodDecal(Vector3 p_point, Vector3 p_normal, Transform p_hitTransform, Transform p_parent = null)
	{
		DecalInfo bloodDecal = SingletonBehaviour<BloodDecals>.Instance.GetBloodDecal();
		
		if (bloodDecal != null)
		{
			DecalSystem.Create(p_point, p_normal, bloodDecal, p_hitTransform, false, p_parent);
		}
	}

	/// <summary>
	/// Decals are made only for first-person shots, but hit particles are made for every shot.
	/// </summary>
	void GenerateBulletHitFX(Collider p_colliderHit, Vector3 p_point, Vector3 p_normal, bool p_isFirstPerson, float p_Decalsize)
	{
		VisualEffectCustomizer.EffectOptions bulletDecalOptions
			= FXSystem.GetEffectOptions(p_colliderHit.transform, EffectType.BulletMarks);
		VisualEffectCustomizer.EffectOptions bulletHitParticleOptions
			= FXSystem.GetEffectOptions(p_colliderHit.transform, EffectType.BulletHitParticles);
		
		// create bullet decal
		if (p_isFirstPerson && !bulletDecalOptions.DoNotCreate)
		{
			Transform parentTransform = null;
			if (bulletDecalOptions.ParentToObject)
			{
				parentTransform = bulletDecalOptions.ParentTarget;
			}
			CreateBulletDecalFromTag(p_point, p_normal, p_colliderHit.tag, p_colliderHit.transform, p_Decalsize, parentTransform);
		}
		
		// create hit particle
		GameObject bulletImpactEffect = ParticlesFactory.Instance.GenerateBulletHitParticle(
			p_point,
			p_normal,
			p_colliderHit.tag);
		
		// The particle may be null when the tag has no entry, so it is parented only if one was
		// made.
		if (bulletHitParticleOptions.ParentToObject && bulletImpactEffect != null)
		{
			bulletImpactEffect.transform.parent = p_colliderHit.transform;
		}
	}

    /// <summary>
    /// Damage above BloodParticleRange.x adds a straight-down cast, and damage above .y adds a
    /// third angled cast, so one shot makes one to three decal attempts.
    /// </summary>
    public void GenerateBloodParticle(float p_damage, Vector3 p_hitPoint, Vector3 p_shootDirection)
    {
        ParticlesFactory.Instance.GenerateBloodParticle(p_damage, p_hitPoint, p_shootDirection);

        bool show0 = true;
		bool show1 = false;
		bool show2 = false;

		// If the damage for this shot is greater than the defined range,
		// add a downward-facing cast for a decal to be created if the hit object is close to the ground
		if (p_damage > World.BloodParticleRange.x)
		{
			show1 = true;
		}

		// If the damage for this shot is greater than the second-level range,
		// add another cast that will help to display the decal toward the ground at a similar angle that the shot hit the target
		if (p_damage > World.BloodParticleRange.y)
		{
			show2 = true;
		}

		///////////////////////////////////
		if (show0)
		{
			// cast if the ground is close to the player and create a blood decal
			CheckForBloodDecal(p_hitPoint, p_shootDirection, 3.5f);
		}
		if (show1)
		{
			// cast straight down from the point of impact and create a blood decal
			CheckForBloodDecal(p_hitPoint, -Vector3.up, 2.5f);
		}
		if (show2)
		{
			// determine the downward angle for the shot and lerp it toward the ground
			Vector3 dir = p_shootDirection;
			float maxAngle = 50.0f;
			// Clamps the cast to at most 50 degrees from straight down. A shot aimed straight down
			// makes the cross product zero, but at 0 degrees this branch is skipped.
			if (Vector3.Angle(-Vector3.up, dir) > maxAngle)
			{
				Vector3 perpLine = Vector3.Cross(Vector3.up, p_shootDirection).normalized;
				dir = Quaternion.AngleAxis(-maxAngle, perpLine) * (-Vector3.up);
			}

			// create a random offset to stretch the decal in a random direction along the ground
			Vector3 lerpDir = Vector3.Lerp(-Vector3.up, dir, UnityEngine.Random.Range(0.2f, 0.8f));

			// get a decal using this direction and distance
			CheckForBloodDecal(p_hitPoint, lerpDir, 3.5f);
		}
	
	}

	void CheckForBloodDecal(Vector3 p_origin, Vector3 p_direction, float p_distance)
	{
		RaycastHit hitInfo;
		
		// Only shootable layers can take a blood decal, and a miss within the distance creates
		// nothing.
		if (Physics.Raycast(p_origin, p_direction, out hitInfo, p_distance, (int)World.AllShootableLayers))
		{			
			GenerateBloodDecal(hitInfo);
		}
	}

	public void GenerateBloodDecal(RaycastHit p_hitInfo)
	{
		VisualEffectCustomizer.EffectOptions bloodDecalOptions
		= FXSystem.GetEffectOptions(p_hitInfo.collider.transform, EffectType.BloodDecals);

		// only generate decal if not specified otherwise in prefab
		if (!bloodDecalOptions.DoNotCreate)
		{
			CreateBloodDecal(
				p_hitInfo.point, 
				p_hitInfo.normal, 
				p_hitInfo.transform, 
				bloodDecalOptions.ParentTarget);
		}
	}

	/// <summary>
	/// The options are read with the BloodDecals type, so customizers set for blood also control
	/// explosion decals. The size is fixed at 2.5 x 2.5.
	/// </summary>
	public void GenerateGrenadeExplosionDecal(RaycastHit p_hitInfo, Decal p_decalInfo)
	{
		VisualEffectCustomizer.EffectOptions bloodDecalOptions
		= FXSystem.GetEffectOptions(p_hitInfo.collider.transform, EffectType.BloodDecals);

		// only generate decal if not specified otherwise in prefab
		if (!bloodDecalOptions.DoNotCreate)
		{
			DecalSystem.Create(p_hitInfo.point, p_hitInfo.normal, p_decalInfo.decalMaterial, 
				p_decalInfo.tiling, p_decalInfo.offset, new Vector2(2.5f, 2.5f), null, false, bloodDecalOptions.ParentTarget);
		}
	}

	public void GenerateSmokeTrails(
		Vector3 p_shotDirection,
		Vector3 p_origin,
		ShootData p_shootData,
		AimData p_aimData)
	{
		if(p_shootData.SmokeTrailPrefab != null)
		{
			// A new trail is made for each shot without pooling; SmokeTrail.Start destroys it
			// after its show and fade time.
			SmokeTrail smokeTrail = Instantiate(p_shootData.SmokeTrailPrefab) as SmokeTrail;
			smokeTrail.transform.parent = this.transform;
			smokeTrail.transform.position = p_origin;
			smokeTrail.transform.rotation = Quaternion.LookRotation(p_shotDirection);
			
			// lerp variables for rate limit
			smokeTrail.SetParametersForWeapon(p_shootData, p_aimData);
		}
	}

	/// <summary>
	/// Only particles and the muzzle light are driven here; the audio and sound-effect arguments
	/// are not read.
	/// </summary>
	public void GenerateShotFX(bool p_isFirstPerson,
		Vector3 p_shotDirection,
		ParticleEffect[] p_particleEffects,
		bool p_isAiming,
		AudioSource p_audio,
		SoundEffect[] p_soundEffects,
		SoundEffect[] p_aimingSoundEffects,
		MuzzleBlastLight p_muzzleBlastLight)
	{
		if (p_particleEffects != null && p_particleEffects.Length > 0)
		{
			foreach(ParticleEffect effect in p_particleEffects)
			{
				StartCoroutine(ParticlesFactory.Instance.GenerateBulletParticleFX(effect, p_shotDirection, p_isFirstPerson));
			}
		}
		if (p_muzzleBlastLight != null)
		{
			p_muzzleBlastLight.Shoot();
		}
	}
}
