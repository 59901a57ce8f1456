/*
 * Behaviour of a thrown projectile. Launch pushes the body and starts the fuse. Each frame, Update
 * resolves the thrower's team until it succeeds and tints projectiles thrown by teammates. It also
 * signals once when the projectile nears the local character and detonates above the map's height
 * limit, and collisions can detonate it early. Explode signals the blast; for frag grenades, Frag
 * applies the range bonus, breaks glass, lets only the thrower's client send one hit event per
 * character, places a ground mark, spawns the effect and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;
using Ballistic.Signals.Weapons;
using Ballistic.Signalling;

[AddComponentMenu("FPS/Weapons/WeaponProjectile")]
public class WeaponProjectile : MonoBehaviour {
	public ProjectileData projectileData;
	public string weaponModel;
	public GameObject explosionEffect;
    public GameObject[] grenadeMarks;
	public float range; // range in which player gets hurt
	public bool ShowHUD;
    public string weaponId;
	
	public float DamageBonus;

    public float RangeBonus;

    public bool ExplodeOnCollide = false;
    public bool ExplodeOnAnyHit = false;

    public ShootController shootController;
    
    private bool m_eventTriggered;

    public Team Team { get; private set; }

    public int ownerId = -1;
    private bool m_teamIsSet;

	private float m_maxY;

    public bool dud = false;

    void Start()
    {
        // 9999 acts as no height limit when the map gives none, because a GrenadeMaxY of zero is
        // treated as unset.
        m_maxY = 9999;
        if (GameController.gameController && GameController.gameController.currentMap && GameController.gameController.currentMap.bounds.GrenadeMaxY != 0)
        {
            m_maxY = GameController.gameController.currentMap.bounds.GrenadeMaxY;
        }
    }

    void Update() {
        // Online, this is retried every frame until ownerId appears in activePlayers, and Team
        // keeps its default value until then.
        if(!m_teamIsSet) {
            if(LocalCharacter.OFFLINE_MODE) {
                Team = LocalCharacter.Instance.team;
                if(Input.GetKey(KeyCode.O)) {
                    Team = Team.Opposite();
                }
                if(Input.GetKey(KeyCode.I)) {
                    ownerId = -1;
                }
                m_teamIsSet = true;
            } else {
                if(GameController.gameController.activePlayers.ContainsKey(ownerId)) {
                    m_teamIsSet = true;
                    Team = GameController.gameController.activePlayers[ownerId].team;
                }
            }

            // This tinting runs on every frame while the team is still unresolved, including the
            // frame it resolves; it only tints projectiles from the local team that another player
            // threw.
            if ((LocalCharacter.Instance != null) && (Team == LocalCharacter.Instance.team) && (ownerId != LocalCharacter.Instance.ownerID))
            {
                TrailRenderer trail = this.GetComponentInChildren<TrailRenderer>();
                if (trail)
                {
                    // Alpha is read from the shared material, but the colour is written to the
                    // trail's own material, so only this projectile changes.
                    float alpha = trail.sharedMaterial.GetColor("_TintColor").a;
                    trail.material.SetColor("_TintColor", new Color(0, 231.0f/255, 116.0f/255, alpha));
                }

                Light light = this.GetComponentInChildren<Light>();
                if (light)
                {
                    light.color = new Color(76.0f/255, 225.0f/255, 133.0f/255);
                    light.intensity = 1;
                }

                Renderer[] rends = this.GetComponentsInChildren<Renderer>();
                foreach (Renderer rend in rends)
                {
                    for(int i = 0; i < rend.sharedMaterials.Length; i++)
                    {
                        // The property check uses the shared materials, while the write goes to
                        // the per-renderer material copies at the same index.
                        if(rend.sharedMaterials[i].HasProperty("_TeamColor"))
                        {
                            float alpha = rend.materials[i].GetColor("_TeamColor").a;
                            rend.materials[i].SetColor("_TeamColor", new Color(0, 225.0f/255, 151.0f/255, alpha));
                        }
                    }
                }
            }
        }

        // m_eventTriggered limits this signal to once per projectile; with range 5 it fires within
        // 6 units of the local character.
        if (LocalCharacter.Instance != null && !m_eventTriggered && Vector3.Distance(transform.position, LocalCharacter.Instance.transform.position) <= 1.2f*range)
        {
            m_eventTriggered = true;
            Signal<OnProjectileEnterPlayerRangeData>.Dispatch(new OnProjectileEnterPlayerRangeData { ProjectileTransform = transform, LauncherTeam = Team, LauncherIsLocalCharacter = ownerId == LocalCharacter.Instance.ownerID });
        }

        if(transform.position.y >= m_maxY)
        {
            Explode();
        }
	}

	void OnCollisionEnter (Collision p_collisionInfo){
       	OnGuerillaCollision(p_collisionInfo.gameObject);   
	}
	
	void OnGuerillaCollision(GameObject p_other) {
        Signal<OnProjectileHitData>.Dispatch(new OnProjectileHitData { WeaponName = weaponModel, HitPoint = transform.position, HitTag = p_other.tag});

		// The hit signal above goes out for every collision; detonation needs either
		// ExplodeOnAnyHit or ExplodeOnCollide with an object tagged enemyCharacter.
		if ((ExplodeOnCollide && p_other.tag == "enemyCharacter") || (ExplodeOnAnyHit))
        {
			Explode();
		}
	}

	// called from the launchers
	public void Launch(Vector3 p_direction){
        GuerillaRigidbody gRigidbody = GetComponent<GuerillaRigidbody>();
        if(gRigidbody) {
            // The same launch force and spin are applied through GuerillaRigidbody when present,
            // or otherwise as impulses on the Unity rigidbody.
            gRigidbody.AddSpeed(p_direction * projectileData.throwForce);
            gRigidbody.AddTorque((Vector3.forward + Vector3.up) * 10);
        }
        else {
            rigidbody.AddForce(p_direction * projectileData.throwForce, ForceMode.Impulse);
            rigidbody.AddRelativeTorque((Vector3.forward + Vector3.up) * 10, ForceMode.Impulse);
        }

        // The fuse starts at launch, and Explode runs after explosionTime seconds unless an
        // earlier detonation has already destroyed the object.
        StartCoroutine(ExplodeCountDown());
    }

    private System.Collections.IEnumerator ExplodeCountDown()
    {
        yield return new WaitForSeconds(projectileData.explosionTime);
        Explode();
    }

	void Explode () {
        Signal<OnProjectileExplodeData>.Dispatch(new OnProjectileExplodeData { WeaponName = weaponModel, ExplosionPoint = transform.position});
		// Only FRAG has an effect; other grenade types only produce the explode signal.
		switch (projectileData.grenadeType){
			case GrenadeType.FRAG:
				Frag();
            break;
		}
	}

	void Frag () {
        // The bonus stays 1 when the owner is not in activePlayers online.
        RangeBonus = 1;
        if (LocalCharacter.OFFLINE_MODE)
        {
            RangeBonus = LocalCharacter.Instance.Skills.GetExplosiveRange();
        }
        else if (GameController.gameController.activePlayers.ContainsKey(ownerId))
        {
            RangeBonus = GameController.gameController.activePlayers[ownerId].Skills.GetExplosiveRange();
        }
        // This changes range itself, so a range of 5 with a bonus of 1.2 becomes 6 for the sphere,
        // the ground ray and any later use.
        range *= RangeBonus;
        Collider[] allColliders = Physics.OverlapSphere(transform.position, range);
		Vector3 origin = transform.position;

        if (!LocalCharacter.OFFLINE_MODE)
        {
            // A character hit through several colliders, such as multiple hitboxes, is damaged
            // only once per blast.
            List<int> damagedIds = new List<int>();

            for (int i = 0; i < allColliders.Length; i++)
            {
                // Glass breaks on every client, before the check that restricts damage to the
                // thrower's client.
                GlassBehaviour potentialGlass = allColliders[i].GetComponent<GlassBehaviour>();
                if (potentialGlass != null)
                {
                    potentialGlass.TakeExplosion();
                    continue;
                }

                // We only send a message from whoever threw the grenade.
                if (ownerId != GameController.localGameClient.gameClientId)
                {
                    continue;
                }

                // The distance is capped at range; a collider exactly at the origin has distance 0
                // and skips the line-of-sight test.
                float distanceToTarget = Mathf.Min(Vector3.Distance(allColliders[i].transform.position, origin), range);
                RaycastHit rayInfo;
                if (distanceToTarget > 0)
                {
                    // The ray aims one unit above the collider's pivot, and any shootable surface
                    // hit first blocks the damage.
                    if (Physics.Raycast(origin, ((allColliders[i].transform.position + Vector3.up) - origin).normalized, out rayInfo, distanceToTarget, World.AllShootableLayers))
                    {
                        continue;
                    }
                }

                FPSCharacter currentCharacter = allColliders[i].GetComponent<FPSCharacter>();
                HitBox currentHitBox = null;
                // A collider without an FPSCharacter counts only if it is a HitBox whose root
                // carries an FPSCharacter.
                if (currentCharacter == null)
                {
                    currentHitBox = allColliders[i].GetComponent<HitBox>();
                    if (currentHitBox == null)
                    {
                        continue;
                    }
                    currentCharacter = (currentHitBox.transform.root).GetComponent<FPSCharacter>();

                    if (currentCharacter == null)
                    {
                        continue;
                    }
                }

                if (damagedIds.Contains(currentCharacter.ownerID))
                {
                    continue;
                }

                damagedIds.Add(currentCharacter.ownerID);

                // The local character may have some bonuses, so let's not use 100%
                DamageBonus = LocalCharacter.Instance.Skills.GetExplosiveDamage() * currentCharacter.Skills.GetExplosiveDamageReduction() * currentCharacter.Skills.GetDamageReduction();
                // The curve is sampled at horizontal distance divided by RangeBonus: at distance 3
                // with bonus 1.5 it reads 2, and a curve value of 0.5 gives 50 damage before
                // DamageBonus, so 40 with a multiplier of 0.8.
                float damage = projectileData.damageCurve.Evaluate(XMath.XZDistance(origin, currentCharacter.transform.position) / RangeBonus) * 100;
                damage *= DamageBonus;

                UserHitEvent myEvent = new UserHitEvent();
                myEvent.victimGameClientId = currentCharacter.ownerID;
                myEvent.bodyPartHit = -1;
                myEvent.damage = damage;
                myEvent.headshot = false;
                myEvent.weaponCategory = com.branevia.ballistic.model.item.game.weapon.WeaponCategory.Explosive;
                myEvent.weaponModel = weaponModel;
                myEvent.weaponId = weaponId;
                myEvent.shooterPosition = origin;
                myEvent.victimPosition = currentCharacter.transform.position;
                // The shot count goes to the first victim's event and is zeroed, so later victims
                // in the same blast report 0.
                myEvent.shotsFired = shootController.shotsFired;
                shootController.shotsFired = 0;

                if (currentHitBox != null)
                {
                    // Bleeding is shown only when the victim was reached through a hitbox.
                    currentHitBox.Bleed(damage, currentHitBox.transform.position, (currentHitBox.transform.position - origin).normalized);
                }

                maybeRaiseEvent(myEvent, currentCharacter);
            }
        }
        if (grenadeMarks != null && grenadeMarks.Length > 0)
        {
            // A mark prefab is picked at random, and the downward ray starts 0.2 above the blast
            // so ground at the origin is still hit.
            GameObject groundMarker = grenadeMarks[UnityEngine.Random.Range(0, grenadeMarks.Length)];
            if (groundMarker != null)
            {
                Decal decal = groundMarker.GetComponent<Decal>() as Decal;
                if(decal != null)
                {
                    // Shoot a ray downwards and, if it hits, generate grenade marks
                    RaycastHit rayInfo;
                    if (Physics.Raycast(origin + (0.2f * Vector3.up), Vector3.down, out rayInfo, range, World.AllShootableLayers))
                    {
                        FXSystem.Instance.GenerateGrenadeExplosionDecal(rayInfo, decal);
                    }
                }
            }
        }
        // The effect and destruction happen on every client, online or offline.
        Instantiate(explosionEffect,transform.position,Quaternion.identity);
        Destroy(gameObject);
	}

    public static bool noSelfNade = false;

    public void maybeRaiseEvent(UserHitEvent evt, FPSCharacter character) {
        // The static noSelfNade flag skips events against the local character, and dud suppresses
        // every event; offline blasts never reach this method.
        if (noSelfNade && character is LocalCharacter) {
            return;
        }
        if (!dud) {
            NetworkManager.networkManager.gameController.RaiseNetworkEvent(evt);
        }
    }
}
