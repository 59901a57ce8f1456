/*
 * Replays a networked character's weapon fire from its state. While the state flags IsShooting,
 * Update calls Shoot, which paces shots with fire-rate and burst timers and runs ExecuteRaycast
 * for each shot. ExecuteRaycast casts along the state's shootOrigin and shootDirection, lets glass
 * take hits, and reports the first solid hit by signal and through IShootable. It also warns
 * players whose audio sphere the ray crosses, and spawns trails and shot effects. Initialize must
 * run first, because it sets the character reference, muzzle points, dual-wield spacing and model
 * name that the shot code reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Branevia.Ballistic.Gameplay.Damage;
using Ballistic.Signals.Environment;
using Ballistic.Signals.Weapons;
using Ballistic.Signalling;
using com.branevia.ballistic.model.item;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;

public class NetworkWeaponController : MonoBehaviour
{
    public ShootData shootData;
    public RaycastData raycastData;
    public AimData aimData;
    public NewWeaponData generalData;
    public AnimationData animationData;
    public string SkinName;
    public ParticleEffect[] visualEffects;
    public SoundEffect[] soundEffects;
    public SoundEffect[] aimingSoundEffects;

    public MuzzleBlastLight MuzzleBlastLightPrefab;

    private NetworkCharacter networkCharacter;

    private float fireRateTimer;
    private float burstRateTimer;

    /// <summary>
    /// Negative overshoot of fireRateTimer past zero, added to the next interval so frame timing
    /// does not slow the rate; e.g. fireRate 0.1 and a timer at -0.006 give a next interval of
    /// 0.094.
    /// </summary>
    private float shootTimeCorrection;
    private float burstRateTimeCorrection;
    /// <summary>
    /// Shots counted in the current burst cycle; reset to zero when the pause after a burst runs
    /// out.
    /// </summary>
    private int burstCouter;

    private Vector3 _shootDirection;

    private MuzzleBlastLight m_muzzleBlastLight;

    /// <summary>
    /// Set when both muzzle_blast_A and muzzle_blast_B exist under the root; the A-to-B distance
    /// below then places two trail origins for an unseen character.
    /// </summary>
    private bool m_isDualWield;

    private float m_dualWieldDistance;

    /// <summary>
    /// Muzzle transforms in the order plain, A, B, at most one per name; a visible shot draws a
    /// trail from each.
    /// </summary>
    private List<Transform> m_muzzleBlastOrigins;

    public void Initialize()
    {
        networkCharacter = this.transform.root.GetComponent<NetworkCharacter>();
        
        Transform laserPointer = transform.Find("laser_pointer");
        
        if (laserPointer != null)
        {
            laserPointer.SetLayerRecursively(LayerMask.NameToLayer("Default"));
        }

        RemoveFlareColliders();

        if (m_muzzleBlastLight != null)
            Destroy(m_muzzleBlastLight.gameObject);

        if (MuzzleBlastLightPrefab != null)
        {
            m_muzzleBlastLight = Instantiate(MuzzleBlastLightPrefab) as MuzzleBlastLight;

            // Without a muzzle_blast child, Find returns null and the light is left unparented at
            // the world origin.
            m_muzzleBlastLight.transform.parent = transform.Find("muzzle_blast");
            m_muzzleBlastLight.transform.localPosition = Vector3.zero;
            m_muzzleBlastLight.transform.localRotation = Quaternion.identity;
        }

        // Searches from the character root, so matching names anywhere under the character count;
        // this overload skips inactive objects.
        var transforms = transform.root.GetComponentsInChildren<Transform>();

        var muzzleBlast = from t in transforms
                          where t.name == "muzzle_blast_A"
                          select t;

        var muzzleBlastB = from t in transforms
                          where t.name == "muzzle_blast_B"
                          select t;

        if (muzzleBlast.LongCount() > 0 && muzzleBlastB.LongCount() > 0)
        {
            m_isDualWield = true;
            m_dualWieldDistance = Vector3.Distance(muzzleBlast.ElementAt(0).position, muzzleBlastB.ElementAt(0).position);
        }
        else
        {
            m_isDualWield = false;
        }
        
        var muzzlebla = from t in transforms
                          where t.name == "muzzle_blast"
                          select t;

        var muzzleBlasA = from t in transforms
                          where t.name == "muzzle_blast_A"
                          select t;

        var muzzleBlasB = from t in transforms
                          where t.name == "muzzle_blast_B"
                          select t;

        m_muzzleBlastOrigins = new List<Transform>();

        if (muzzlebla.Count() > 0)
            m_muzzleBlastOrigins.Add(muzzlebla.ElementAt(0));

        if (muzzleBlasA.Count() > 0)
            m_muzzleBlastOrigins.Add(muzzleBlasA.ElementAt(0));

        if (muzzleBlasB.Count() > 0)
            m_muzzleBlastOrigins.Add(muzzleBlasB.ElementAt(0));

        // Cut everything from the last "_root" on, then rename "_secondfunction" to "_launcher";
        // e.g. "rifle_secondfunction_root" becomes "rifle_launcher".
        int rootIndex = name.LastIndexOf("_root");
        WeaponModelName = name;

        if (rootIndex >= 0)
            WeaponModelName = WeaponModelName.Remove(rootIndex);

        WeaponModelName = WeaponModelName.Replace("_secondfunction", "_launcher");

        Signal<OnWeaponInitializedData>.Dispatch(new OnWeaponInitializedData
        { 
            WeaponName = WeaponModelName,
            WeaponRoot = transform
        });
    }

    private void RemoveFlareColliders()
    {
        Transform flareCollidersTr = transform.Find("flare_colliders");

        if (flareCollidersTr == null)
            return;

        Destroy(flareCollidersTr.gameObject);
    }

    public bool HasAppliedSkin;
    public bool HasDefaultSkin;
    public bool HasSecondaryFunction;

    /// <summary>
    /// Shoot runs only on frames flagged IsShooting, so the fire timer does not count down while
    /// the trigger is up, and a fresh press may wait out the rest of it.
    /// </summary>
    void Update()
    {
        if (networkCharacter.state.GetState(PlayerState.State.IsShooting))
        {
            Shoot();
        }
    }

    public GameObject ProjectilePrefab;

    [HideInInspector]
    public string WeaponModelName;

    private void Shoot()
    {
        if (this.fireRateTimer > 0)
        {
            this.fireRateTimer -= Time.deltaTime;
        }

        if (this.fireRateTimer <= 0)
        {
            // fireRateTimer is zero or negative here; keeping it shortens the next interval by the
            // overshoot.
            this.shootTimeCorrection = fireRateTimer;

            if (shootData.burst)
            {
                if (networkCharacter.state.GetState(PlayerState.State.IsShooting))
                {
                    // The counter rises before the test, so with burstShots 3 a cycle fires at
                    // counts 1 and 2 and pauses from count 3 on.
                    this.burstCouter++;

                    if (this.burstCouter < shootData.burstShots)
                    {
                        this.ExecuteRaycast();
                        this.burstRateTimer = this.shootData.burstRate + this.burstRateTimeCorrection;
                        this.fireRateTimer = this.shootData.fireRate + this.shootTimeCorrection;
                    }
                    else if (this.burstRateTimer > 0)
                    {
                        // Burst spent: the pause counts down only on frames where the fire timer
                        // is also due.
                        this.burstRateTimer -= Time.deltaTime;
                    }
                    else
                    {
                        this.burstCouter = 0;
                        // The pause ended at zero or below; its overshoot trims the next pause.
                        this.burstRateTimeCorrection = this.burstRateTimer;
                    }
                }
            }
            else
            {
                // Single-shot mode fires whenever the fire timer runs out and, unlike the burst
                // path, sends OnShootData.
                this.ExecuteRaycast();
                this.fireRateTimer = this.shootData.fireRate + this.shootTimeCorrection;

                var state = networkCharacter.state.GetState(PlayerState.State.IsAiming);

                Signal<OnShootData>.Dispatch(new OnShootData
                {
                    WeaponName = WeaponModelName,
                    IsAiming = state,
                    ShooterOrigin = transform
                });
            }
        }
    }

    private void ExecuteRaycast()
    {
        // A missing character, state or range setting ends the call before any hits or effects.
        if (networkCharacter == null)
            return;

        if (networkCharacter.state == null)
            return;

        if (raycastData == null)
            return;

        this._shootDirection = networkCharacter.state.shootDirection.normalized;

        // Starting one unit along the direction with a range one unit short makes the ray span 1
        // to maxRange from shootOrigin; e.g. maxRange 100 covers 1 to 100.
        var hits = Physics.RaycastAll(networkCharacter.state.shootOrigin + this._shootDirection,
                                      this._shootDirection,
                                      this.raycastData.maxRange - 1,
                                      (int)World.AllShootableLayers | (int)World.bodyPartLayer | (int)World.shootableBy3rd);

        if (hits != null && hits.Length > 0)
        {
            // RaycastAll returns hits in no set order, so sort them nearest first.
            var orderedHits = hits.OrderBy(h => h.distance).ToArray();

            int i = 0;
            // Glass in front takes each hit and the ray continues; the loop stops at the first
            // non-glass collider, and if all hits are glass, i ends at the length and nothing
            // solid is reported.
            while (i < orderedHits.Length)
            {
                var collider = orderedHits[i].collider;
                var glass = collider.GetComponent<GlassBehaviour>();

                if (glass != null)
                {
                    glass.TakeHit(orderedHits[i], false);
                }
                else
                {
                    break;
                }

                i += 1;
            }

            if (i < orderedHits.Length)
            {
                var firstHitCollider = orderedHits[i].collider;
                var firtHitPoint = orderedHits[i].point;
                var firstHitNormal = orderedHits[i].normal;

                Signal<OnBulletHitData>.Dispatch(new OnBulletHitData
                {
                    HitCollider = firstHitCollider,
                    HitPoint = firtHitPoint,
                    HitNormal = firstHitNormal,
                    WeaponDecalSize = shootData.DecalSize
                });

                // Only the first MonoBehaviour on the hit object is tested for IShootable.
                var monobehaviour = firstHitCollider.GetComponent<MonoBehaviour>();
                var shootable = monobehaviour as IShootable;

                if (shootable != null)
                {
                    shootable.GotHit(networkCharacter, orderedHits[i], _shootDirection);
                }
            }

            // All hits count here, even those past the first solid surface.
            foreach (var hit in orderedHits)
            {
                if (hit.collider.tag == "playerAudioSphere")
                {
                    Signal<OnPlayerTakingFireData>.Dispatch(new OnPlayerTakingFireData
                    {
                        BulletPoint = hit.point,
                        ShooterTeam = this.networkCharacter.team
                    });
                }
            }
        }

        // Smoke Trails
        var aiming = networkCharacter.state.GetState(PlayerState.State.IsAiming);

        // Two axes across the shot: a horizontal one from up × direction, and one perpendicular to
        // both; they carry the spread and the dual-wield offset.
        Vector3 greaterHorizontalVector = Vector3.Cross(Vector3.up, _shootDirection).normalized;
        Vector3 lessHorizontalVector = Vector3.Cross(_shootDirection, greaterHorizontalVector).normalized;

        for (int j = 0; j < shootData.bulletsPerShot; j++)
        {
            Vector3 shootDirection = _shootDirection;
            
            // The first bullet keeps the exact direction; each further one turns up to 1.5 degrees
            // about each axis. Only the trails spread; the hit test used one unspread ray.
            if (j > 0)
            {
                shootDirection = Quaternion.AngleAxis(UnityEngine.Random.Range(-1.5f, 1.5f), greaterHorizontalVector) * shootDirection;
                shootDirection = Quaternion.AngleAxis(UnityEngine.Random.Range(-1.5f, 1.5f), lessHorizontalVector) * shootDirection;
            }

            if (networkCharacter.IsVisible)
            {
                for (int i = 0; i < m_muzzleBlastOrigins.Count; i++)
                {
                    // Destroyed muzzle transforms compare equal to null and are skipped.
                    if (m_muzzleBlastOrigins[i] == null)
                        continue;

                    FXSystem.Instance.GenerateSmokeTrails(shootDirection, m_muzzleBlastOrigins[i].position, shootData, aimData);
                }
            }
            else
            {
                if (!m_isDualWield)
                {
                    FXSystem.Instance.GenerateSmokeTrails(shootDirection, networkCharacter.state.shootOrigin, shootData, aimData);
                }
                else
                {
                    // Unseen dual wield: two points 0.2 below shootOrigin, split along the
                    // horizontal axis by the stored spacing; e.g. spacing 0.6 puts them 0.3 to
                    // each side.
                    Vector3 minorPoint = networkCharacter.state.shootOrigin + 0.2f * Vector3.down;
                    Vector3 firstPoint = minorPoint - 0.5f * greaterHorizontalVector * m_dualWieldDistance;
                    Vector3 secondPoint = minorPoint + 0.5f * greaterHorizontalVector * m_dualWieldDistance;

                    FXSystem.Instance.GenerateSmokeTrails(shootDirection, firstPoint, shootData, aimData);
                    FXSystem.Instance.GenerateSmokeTrails(shootDirection, secondPoint, shootData, aimData);
                }
            }
        }

        // SHOT SOUNDS AND PARTICLE EMISSION
        FXSystem.Instance.GenerateShotFX(false, _shootDirection, visualEffects, aiming, this.audio, soundEffects, aimingSoundEffects, m_muzzleBlastLight);
    }
}
