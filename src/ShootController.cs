/*
 * Runs the local player's weapon firing. ShootingInput turns shoot-key input into WantsToShoot,
 * and Shoot checks character state, ammo, bolt action and cooldown before calling ExecuteShoot.
 * ExecuteShoot fires the bullets through the IShooter, spends one magazine round, restarts the
 * fire-rate and burst timers, and starts the shoot animation, recoil, effects and signals.
 * FixedUpdate counts those timers down and clears the shared IsShooting state, which is what lets
 * the next Shoot through. The ShootAnimation coroutine also clears IsShooting and ends with the
 * bolt action. ShootData holds the per-weapon values that drive all of this and can be loaded from
 * XML.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ballistic.Signalling;
using Ballistic.Signals.Weapons;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;

/* This script purpose is to be a main character shooting behaviour handler.
It will determine the shoot rate, using the BoltAction Controller to perform it and
it will use the visual and sound effects containers to set what effect is displayed
over what part of the weapon when it is shot. */
[AddComponentMenu("FPS/Weapons/ShootController")]
public partial class ShootController : MonoBehaviour
{
    /// <summary>
    /// Raised near the end of every ExecuteShoot with this controller as the argument, after recoil
    /// and before the shot effects are generated.
    /// </summary>
    public static event System.Action<ShootController> OnLocalShotFired;

	public WeaponController weaponController;
	public AimController aimController;
	public ReloadController reloadController;
    public ShootData shootData;


    /// <summary>
    /// Holds the magazine count only in the form Crypto.XORInt returns, so read and write it
    /// through MagazineRemainingAmmo; assigning the field directly would bypass that transform on
    /// the next read.
    /// </summary>
    private int m_MagazineRemainingAmmo;
    public int MagazineRemainingAmmo {
        get { return Crypto.XORInt(m_MagazineRemainingAmmo); }
        set { m_MagazineRemainingAmmo = Crypto.XORInt(value); }
    }

    /// <summary>
    /// Same storage rule as m_MagazineRemainingAmmo: touch this only through TotalRemainingAmmo.
    /// </summary>
    private int m_TotalRemainingAmmo;
    public int TotalRemainingAmmo {
        get { return Crypto.XORInt(m_TotalRemainingAmmo); }
        set { m_TotalRemainingAmmo = Crypto.XORInt(value); }
    }

	public IShooter Shooter;
	public BoltActionController BoltActionController { get; private set; }
    /// <summary>
    /// Incremented once per ExecuteShoot and reset to 0 by LateUpdate only after extraAimTimer has
    /// run out and IsShooting is false.
    /// </summary>
    public int ConsecutiveShotsCount;
    /// <summary>
    /// Same condition FixedUpdate uses before it releases the IsShooting state, so true means the
    /// cooldown from the last shot has elapsed.
    /// </summary>
    public bool IsFireRateFreeToShoot {
        get { return fireRateTimer <= 0.0f; }
    }
	
	//NETWORK PURPOSES
	public ParticleEffect[] visualEffects;
	public SoundEffect[] soundEffects;
    public SoundEffect[] aimingSoundEffects;


    /// <summary>
    /// Set while ShootAnimation or IronSightShootAnimation runs. Animate reads it to avoid starting
    /// a second multi-step animation, and FixedUpdate reads it to hold back manual weapons that
    /// have a scope animator.
    /// </summary>
    public bool isShootAnimationRunning = false;
    /// <summary>
    /// Set to aimData.extraAimDelay on every shot and counted down in FixedUpdate; while it is
    /// positive, LateUpdate keeps ConsecutiveShotsCount from resetting.
    /// </summary>
    private float extraAimTimer;

    /// <summary>
    /// Seconds left before the next shot is allowed. ExecuteShoot sets it, FixedUpdate and
    /// ApplyFireRateUpdate lower it, and OnEnable zeroes it for every weapon type except
    /// explosives.
    /// </summary>
    private float fireRateTimer;
    /// <summary>
    /// Zero or negative overshoot of fireRateTimer past zero, added to the next cooldown so that
    /// steady fire keeps its average interval; ShootingInput clears it when the shoot key is
    /// released.
    /// </summary>
    private float shootTimeCorrection;

    //VARIABLES FOR BURST, IF APPLIABLE
    private int burstCouter;
    /// <summary>
    /// Pause before a new burst may start. ExecuteShoot sets it to burstRate plus
    /// burstRateTimeCorrection on every burst shot.
    /// </summary>
    private float burstRateTimer;
    private float burstRateTimeCorrection;

    private int currentFrame;
    
    private Vector3 _shootDirection;

    //PUBLIC VARIABLES
    public AudioSource audioSource; //AudioSource will reproduce 3D sounds from position, if necessary.
    //THIS PUBLIC VARIABLE IS USED WITH NETWORK

    public int shotsFired;

    //PRIVATE
	private int m_boltActionStage;
    public int AmmoToGive;
    public bool GiveAmmoNow;
    /// <summary>
    /// Time.time before which ShootingInput will not call Shoot; it is pushed 0.065 s ahead when a
    /// shoot request cancels sprinting.
    /// </summary>
    private float m_minShootTimer = 0.0f;
    /// <summary>
    /// 0 plays the basic shoot clip; a value from 1 to shootCombos.Count plays shootCombos[value -
    /// 1].
    /// </summary>
    private int m_currentComboAnimation = 0;
    /// <summary>
    /// Time.time of the last shoot clip. ShootAnimation compares it with ShootDuration to decide
    /// whether the combo chain continues.
    /// </summary>
    private float m_lastShootAnimationTime = 0f;

    //CACHE VARIABLES
    private MuzzleBlastLight m_muzzleBlastLight;
    private List<Transform> m_muzzleBlastOrigins; //Cached origin points where to instantiate and parent child smoke trails to

    /// <summary>
    /// Latched by ShootingInput and cleared after Shoot is attempted. For automatic weapons it
    /// stays set while the key is held.
    /// </summary>
    public bool WantsToShoot { get; private set;}
    
    /// <summary>
    /// Copy of the cooldown set by the last shot. Unlike fireRateTimer it is not counted down.
    /// </summary>
    public float LastFireRateTimer { get; private set; }

    /// <summary>
    /// Looks up the sibling components first, because the network branch and everything after it
    /// depend on weaponController.
    /// </summary>
    void Initialize()
    {
		weaponController = GetComponent(typeof(WeaponController)) as WeaponController;
		aimController = GetComponent(typeof(AimController)) as AimController;
		Shooter = (IShooter)GetComponent(typeof(IShooter));
		reloadController = GetComponent(typeof(ReloadController)) as ReloadController;

        //NETWORK INFORMATION
		if(transform.root.GetComponent<NetworkCharacter>() != null) {
            NetworkWeaponController networkWeaponController = GetComponent<NetworkWeaponController>();
            networkWeaponController.visualEffects = visualEffects;
            networkWeaponController.shootData = shootData;
            networkWeaponController.MuzzleBlastLightPrefab = shootData.muzzleBlastLightPrefab;
            networkWeaponController.HasDefaultSkin = this.weaponController.HasDefaultSkin;
            networkWeaponController.HasSecondaryFunction = this.weaponController.HasSecondaryFunction;
            Destroy(this);
            return;
		}


        //BOLT ACTION CONTROLLER
        BoltActionController = gameObject.AddComponent<BoltActionController>();
        BoltActionController.weaponController = weaponController;

        //AMMO INFORMATION
        int extraGrenades = 0;
        // Explosives add GetNumberOfExtraGrenades() - 1 to both magazine and total. With
        // magazineSize 1 and a skill value of 3, the magazine starts at 3; a skill value of 1 adds
        // nothing, and 0 removes one.
        if (weaponController.generalWeaponData.weaponType == WeaponType.Explosive)
        {
            extraGrenades = weaponController.localCharacter.Skills.GetNumberOfExtraGrenades() - 1;
        }
        // GRENADE_MELEE weapons ignore the extra-ammo skill. Otherwise, totalAmmo 90 with a
        // multiplier of 1.25 gives 112.5, which the int cast truncates to 112.
        float extraAmmoMultiplier = (shootData.shootMode == ShootMode.GRENADE_MELEE) ? 1f : LocalCharacter.Instance.Skills.GetExtraAmmoQuantity();
        MagazineRemainingAmmo = shootData.magazineSize + extraGrenades;
        TotalRemainingAmmo = (int)(shootData.totalAmmo * extraAmmoMultiplier) + extraGrenades;

        //AUDIO INFORMATION
        if(audioSource == null) {
            GameObject audioSourceObject = new GameObject(gameObject.name + "_audioSource");
            audioSource = audioSourceObject.AddComponent<AudioSource>();

            GameObject cameraObject = GameObject.FindGameObjectWithTag("fpsCamera");
            if( cameraObject != null ) {
                audioSourceObject.transform.parent = cameraObject.transform;
                audioSourceObject.transform.localPosition = Vector3.zero;
                audioSourceObject.transform.localRotation = Quaternion.identity;
            }
        }

        if(audio != null)
            Destroy(audio); //We will not use this audio source, because we cannot control 3D mixing outside the nested bones hierarchy

        //CACHE WEAPON COMPONENTS FOR VISUAL EFFECTS ROUTINES LATER

        //Muzzle blast
        Transform[] childTransforms = transform.parent.GetComponentsInChildren<Transform>();
        IEnumerable<Transform> c_muzzleBlastTransforms = childTransforms.Where(t => t.name == "muzzle_blast");
        IEnumerable<Transform> c_muzzleBlastTransformsA = childTransforms.Where(t => t.name == "muzzle_blast_A");
        IEnumerable<Transform> c_muzzleBlastTransformsB = childTransforms.Where(t => t.name == "muzzle_blast_B");
        
        m_muzzleBlastOrigins = new List<Transform>();
        if(c_muzzleBlastTransforms.Count() > 0) m_muzzleBlastOrigins.Add(c_muzzleBlastTransforms.ElementAt(0));
        if(c_muzzleBlastTransformsA.Count() > 0) m_muzzleBlastOrigins.Add(c_muzzleBlastTransformsA.ElementAt(0));
        if(c_muzzleBlastTransformsB.Count() > 0) m_muzzleBlastOrigins.Add(c_muzzleBlastTransformsB.ElementAt(0));
        
        //Muzzle blast light
        if(m_muzzleBlastLight != null) Destroy(m_muzzleBlastLight.gameObject);
        if(shootData.muzzleBlastLightPrefab != null) {
            m_muzzleBlastLight = Instantiate(shootData.muzzleBlastLightPrefab) as MuzzleBlastLight;
            // Transform.Find with a plain name checks only direct children of this transform. The
            // last fallback takes the first muzzle_blast_A found anywhere under the parent.
            // Without any socket, the method logs a warning and returns, and since this is the
            // last step nothing else is skipped.
            Transform muzzleLightSocket = transform.Find("muzzle_blast_light");
            if(muzzleLightSocket == null) muzzleLightSocket = transform.Find("muzzle_blast");
            if(muzzleLightSocket == null && c_muzzleBlastTransformsA.Count() > 0) muzzleLightSocket = c_muzzleBlastTransformsA.First();
            if(muzzleLightSocket == null) {
                UnityEngine.Debug.LogWarning("[ShootController::Initialize] Weapon " + name + " has a muzzle blast light prefab set but no parent point to attach it to!");
                return;
            }
                
            m_muzzleBlastLight.transform.parent = muzzleLightSocket;
            m_muzzleBlastLight.transform.localPosition = Vector3.zero;
            m_muzzleBlastLight.transform.localRotation = Quaternion.identity;
        }
    }
    
    /// <summary>
    /// The audio object is not a child of this weapon, so it has to be destroyed explicitly or it
    /// would outlive the weapon.
    /// </summary>
    void OnDestroy() {
        if(audioSource != null)
            Destroy(audioSource.gameObject);
    }

    /// <summary>
    /// Input stops once the match has ended, except in offline mode.
    /// </summary>
    void Update()
    {
        if (!LocalCharacter.OFFLINE_MODE && BaseGameMode.GameEnd)
            return;

        ShootingInput();
    }

    /// <summary>
    /// Reads the character-wide IsShooting flag. ExecuteShoot sets it, and FixedUpdate or the end
    /// of a non-stoppable shoot step clears it.
    /// </summary>
    public bool IsShooting() {
        return weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting);
    }

    /// <summary>
    /// Zeroes the timers so a weapon switched back in can fire at once. Explosives keep their
    /// cooldown across being disabled.
    /// </summary>
    void OnEnable() {
    	if( weaponController != null && weaponController.generalWeaponData.weaponType != WeaponType.Explosive) {
            fireRateTimer = 0.0f;
            burstRateTimer = 0.0f;
        }
    }

    /// <summary>
    /// Bails out until the character and its state exist. It runs input again, then advances every
    /// timer by the fixed step.
    /// </summary>
    protected void FixedUpdate()
    {
        if (weaponController == null) return;

        if (weaponController.localCharacter == null) {
            return;
        }

        if (weaponController.localCharacter.state == null) {
            return;
        }
        
        if (BaseGameMode.GameEnd)
            return;

        ShootingInput();

        //EXTRA AIM TIMER
        if (extraAimTimer > 0.0f)
        {
            extraAimTimer -= Time.fixedDeltaTime;
        }

        //FIRE RATE BEING UPDATED
        if(fireRateTimer > 0.0f) {
            fireRateTimer -= Time.fixedDeltaTime;
        }

        // The cooldown has elapsed. With fireRate 0.1 and a timer that lands at -0.02, the
        // correction of -0.02 makes the next cooldown 0.08.
        if(fireRateTimer <= 0.0f) {
            //In order to check if we're able to shoot, we'll see if Fire Rate is necessarily major-equal to zero, that means our guarding cooldown. Cooldown complete!
            shootTimeCorrection = fireRateTimer; //This Correction variable will act as a floating point error corrector, as we may have remaining time while cooldown is completed.

            //If weapon is not on burst mode, it will shoot regularly as fire rate delay timer is complete
            if(shootData.burst == false) {
                // A manual weapon with a scope animator keeps IsShooting set until its shoot
                // animation and bolt action have both finished. All other non-burst weapons are
                // released as soon as the cooldown ends.
                bool canShoot = true;
                //Check if its an Outdated Version of bolt action, in this case we need to check if an animation is already running
                if (shootData.shootMode == ShootMode.MANUAL && aimController.ScopeAnimator != null) {
                    if (isShootAnimationRunning || !BoltActionController.BoltActionFinished)
                        canShoot = false;
                }

                // Clearing IsShooting is what lets Shoot's IsShooting guard pass, so the fire rate
                // is enforced through this flag as well as through the timer.
                if (canShoot) {
                    weaponController.localCharacter.state.SetState(PlayerState.State.IsShooting, false);
                }
            } else {
                //If weapon is on burst mode, it will shoot delay based on the burstRate parameter.			
                if(weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting) == true) {
                    burstCouter++;
                    if(burstCouter < shootData.burstShots) {
                        // An empty magazine skips the shot but still advances the counter, so the
                        // burst ends early.
                        if(MagazineRemainingAmmo > 0)
                            ExecuteShoot();
                    }
                    else {
                        if(burstRateTimer > 0.0f) { //NEEDS TO WAIT SOME PERIOD BEFORE NEXT BURST
                            burstRateTimer -= Time.fixedDeltaTime;
                        }
                        else { //Next Burst shots	
                            burstCouter = 0; //RESET BURST MODE
                            burstRateTimeCorrection = burstRateTimer; //To avoid floating point errors
                            weaponController.localCharacter.state.SetState(PlayerState.State.IsShooting, false);
                        }
                    }
                } else {
                    // The pause between bursts keeps running even when no burst is active.
                    if(burstRateTimer > 0.0f) {
                        burstRateTimer -= Time.fixedDeltaTime;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs after Update and FixedUpdate in the frame, so the reset sees the IsShooting state those
    /// passes left.
    /// </summary>
    private void LateUpdate() {
        //Update Consecutive Shots Count
        if(extraAimTimer <= 0.0f && weaponController != null && weaponController.localCharacter != null && weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting) == false)
            ConsecutiveShotsCount = 0;
    }

    /// <summary>
    /// AUTOMATIC requests fire while the key is held, and SEMI_AUTOMATIC and MANUAL only on a fresh
    /// press. GRENADE_MELEE calls Shoot directly, only for MeleeSpecial weapons, so it skips the
    /// WantsToShoot latch and the sprint delay.
    /// </summary>
    private void ShootingInput() {
        switch ( shootData.shootMode ) {
            case ShootMode.AUTOMATIC:
                if ( OptionControls.GetKey( KeyType.Shoot ) ) WantsToShoot = true;
                break;
            case ShootMode.SEMI_AUTOMATIC:
            case ShootMode.MANUAL:
                if ( OptionControls.GetKeyDown( KeyType.Shoot ) && !WantsToShoot ) WantsToShoot = true;
                break;
            case ShootMode.GRENADE_MELEE:
                if ( weaponController.generalWeaponData.weaponCategory == com.branevia.ballistic.model.item.game.weapon.WeaponCategory.MeleeSpecial && ( OptionControls.GetKeyDown( KeyType.Melee ) || OptionControls.GetKeyDown( KeyType.Shoot ) ) ) {
                    Shoot();
                }
            break;
        }

        // The request stays latched across frames until Time.time passes m_minShootTimer. A press
        // made while sprinting therefore fires about 0.065 s later instead of being lost.
        if ( WantsToShoot ) {
            //Always stop sprinting animations/behaviors if trying to shoot ( independently of the weapon being limited by firerate )
            //We use a minShootTimer as warranty that by the time we'll really shoot the stopSprint transition has finished
            if ( LocalCharacter.Instance.state.GetState( PlayerState.State.IsSprinting ) ) {
                LocalCharacter.Instance.state.SetState( PlayerState.State.IsSprinting, false );
                m_minShootTimer = Time.time + 0.065f;
            }

            if ( Time.time > m_minShootTimer ) {
                Shoot();

                if ( shootData.shootMode == ShootMode.AUTOMATIC ) {
                        if ( !OptionControls.GetKey( KeyType.Shoot ) ) WantsToShoot = false;
                } else {
                    WantsToShoot = false;   
                }
            }
        }
        
        // Clears both corrections when the shoot key is up. For MeleeSpecial weapons, the melee
        // key being up also clears them. A new press then starts from a full interval instead of
        // one shortened by leftover overshoot.
        if ( !OptionControls.GetKey( KeyType.Shoot ) || (weaponController.generalWeaponData.weaponCategory == com.branevia.ballistic.model.item.game.weapon.WeaponCategory.MeleeSpecial && !OptionControls.GetKey( KeyType.Melee )) )
            shootTimeCorrection = burstRateTimeCorrection = 0.0f;
    }

    /// <summary>
    /// Checks its guards in order, and each early return drops the shot silently.
    /// p_ignoreRemainingAmmo skips only the magazine check, and ignoreIronSightAnimation skips only
    /// the iron-sight wait. Melee weapons pass the ammo check with any magazine count.
    /// </summary>
    public void Shoot( bool p_ignoreRemainingAmmo = false, bool ignoreIronSightAnimation = false ) {
        //If Shoot Controller isn't enable, then don't shoot.
        if(enabled == false) return;

        if(LocalCharacter.OFFLINE_MODE) {
            Screen.lockCursor = true;
            Screen.showCursor = false;
        }

        //If player is already shooting, do not shoot
        if(IsShooting() && !weaponController.localCharacter.state.GetState(PlayerState.State.IsKamikazing)) {
            return;
        }

        if (BoltActionController.BoltActionFinished == false)
            return;

        // While drawing, the shot is refused unless overrideDraw is set. With overrideDraw, the
        // character's animatedComponent is stopped and the shot continues.
        if(weaponController.localCharacter.state.GetState( PlayerState.State.IsDrawing ) ) {
            if( !shootData.overrideDraw ) {
                return;
            }
            else {
            //END THE DRAWING ANIMATION
            weaponController.localCharacter.animatedComponent.Stop();
            }
        }


        //IF CHARACTER IS BEING RELOAD, I NEED TO STOP IN ORDER TO SHOOT
        if(weaponController.localCharacter.state.GetState( PlayerState.State.IsSprinting ) )
            weaponController.localCharacter.state.SetState( PlayerState.State.IsSprinting, false );

        // During a reload without a ReloadController, the reload flag is cleared and this shot is
        // dropped. A non-shootable step drops the shot. A shootable step with rounds left stops
        // the reload and fires. With an empty magazine, the shot falls through to the ammo check
        // below.
        if(weaponController.localCharacter.state.GetState( PlayerState.State.IsReloading ) ) {
            if(reloadController == null ) {
                weaponController.localCharacter.state.SetState(PlayerState.State.IsReloading, false);
                return;
            }

                if(reloadController.step != null) {
                    if(!reloadController.step.shootable) {
                        return;
                    }

                    if(MagazineRemainingAmmo > 0)
                        reloadController.StopReloading();
                }
        }

        //Ignore remaining ammo check only works once
        if(!p_ignoreRemainingAmmo && MagazineRemainingAmmo <= 0 && weaponController.generalWeaponData.weaponType != WeaponType.MeleeWeapon) {
            return;
        }

        if (GetFireRateTimer() > 0.0f)
            return;


        if(shootData.burst == true) {
            if(burstRateTimer > 0.0f)
                return;
        }

        // Waits for the iron-sight transition so the shot does not fire mid-animation.
        if (ignoreIronSightAnimation == false && !aimController.ironSightAnimationDone)
            return;

        // ----------------------------
        // **shoot**

        ExecuteShoot();
    }

    //Fire Rate is used correctly using this method, instead of duplicated function calls with delays and others...
    public void ApplyFireRateUpdate(float p_deltaTime) {
        fireRateTimer -= p_deltaTime;
    }

    /// <summary>
    /// Marks the character as shooting before Animate, because Animate starts a clip only while
    /// IsShooting is true. Ammo and the cooldown are updated after the animation is started.
    /// </summary>
    void ExecuteShoot()
    {
        ConsecutiveShotsCount++;
        extraAimTimer = aimController.aimData.extraAimDelay;

        //Shoot procedures ( per weapon type shoot logic will be done individually )
        for(int i = 0; i < shootData.bulletsPerShot; i++) {
            shotsFired++;
            _shootDirection = Shooter.Shoot();

            for(int j = 0; j < m_muzzleBlastOrigins.Count; j++) {
                if(m_muzzleBlastOrigins[j] == null) continue;
                SingletonBehaviour<FXSystem>.Instance.GenerateSmokeTrails(_shootDirection, m_muzzleBlastOrigins[j].position,
                                                                 shootData, aimController.aimData);
            }
        }

        weaponController.localCharacter.state.SetState(PlayerState.State.IsShooting, true);

        //FIRE EVENTS
        if(weaponController.generalWeaponData.weaponType == WeaponType.PrimaryWeapon || weaponController.generalWeaponData.weaponType == WeaponType.SecondaryWeapon) {
            weaponController.localCharacter.Skills.FireEvent(SkillEnums.PlayerEvent.OnShotFired);
        }
        else if(weaponController.generalWeaponData.weaponType == WeaponType.MeleeWeapon) {
            weaponController.localCharacter.Skills.FireEvent(SkillEnums.PlayerEvent.OnMeleeAttack);
        }
        else if(weaponController.generalWeaponData.weaponType == WeaponType.Explosive) {
            weaponController.localCharacter.Skills.FireEvent(SkillEnums.PlayerEvent.OnGrenadeToss);
        }
		
        Animate();
        
        // One round is spent per trigger pull whatever bulletsPerShot is.
        MagazineRemainingAmmo--;

        //When Magazine, at the moment is empty, we call THE AUTORELOAD function
        //AUTORELOAD function will only work if the Player has more ammo on TotalAmmo.
        if(MagazineRemainingAmmo <= 0 && weaponController.generalWeaponData.weaponType != WeaponType.Explosive && weaponController.generalWeaponData.weaponType != WeaponType.MeleeWeapon) {
            if(weaponController != null && weaponController.reloadController != null) {
                weaponController.reloadController.Reload();
            }
        }

        // Skills divide the base fireRate; melee and explosive categories use their own skill
        // values. fireRate 0.5 with a multiplier of 1.25 and a correction of -0.02 gives a
        // cooldown of 0.38 s.
        float fireRateMultiplier = weaponController.localCharacter.Skills.GetFireRate();
        if(weaponController.generalWeaponData.weaponCategory == WeaponCategory.Melee)
            fireRateMultiplier = weaponController.localCharacter.Skills.GetMeleeSkill();
        if(weaponController.generalWeaponData.weaponCategory == WeaponCategory.Explosive)
            fireRateMultiplier = weaponController.localCharacter.Skills.GetGrenadeFireRate();

        fireRateTimer = LastFireRateTimer = shootData.fireRate / fireRateMultiplier + shootTimeCorrection;

        // burstRate is not scaled by skills; only the fire-rate cooldown is.
        if(shootData.burst == true) {
            burstRateTimer = shootData.burstRate + burstRateTimeCorrection;
        }


        //Recoil on Shoot
        aimController.Recoil();

        // The event fires first, then the shot visuals and sound, then the OnShootData signal with
        // the weapon name and aim state.
        if ( OnLocalShotFired != null ) OnLocalShotFired( this );
        FXSystem.Instance.GenerateShotFX( true, _shootDirection, visualEffects, aimController.isAiming, audioSource, soundEffects, aimingSoundEffects, m_muzzleBlastLight );

        Signal<OnShootData>.Dispatch(new OnShootData() { WeaponName = weaponController.WeaponModelName, IsFirstPerson = true, IsAiming = aimController.isAiming, ShooterOrigin = transform });
    }

    #region SHOOT ANIMATION

    /// <summary>
    /// Multi-step weapons start a new animation only when none is running. Single-step weapons
    /// start a coroutine on every shot. The iron-sight clip is used only while aiming, when aimData
    /// allows it and the clip exists, and never in MANUAL mode.
    /// </summary>
    void Animate() {
        if(weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting) == true) {
            if(shootData.shootSteps.Length > 1) {
                if (isShootAnimationRunning == false) {
                    if(weaponController.localCharacter.currentWeapon.aimController.isAiming && aimController.aimData.useIronSightAnimation == true && weaponController.localCharacter.currentWeapon.animationData.ironSightShoot.clip != null && weaponController.shootController.shootData.shootMode != ShootMode.MANUAL)
                        StartCoroutine(IronSightShootAnimation());
                    else
                        StartCoroutine(ShootAnimation());
                }
            }
            else {
                if(weaponController.localCharacter.currentWeapon.aimController.isAiming && aimController.aimData.useIronSightAnimation == true && weaponController.localCharacter.currentWeapon.animationData.ironSightShoot.clip != null && weaponController.shootController.shootData.shootMode != ShootMode.MANUAL)
                    StartCoroutine(IronSightShootAnimation());
                else
                    StartCoroutine(ShootAnimation());
            }
        }
    }

    /// <summary>
    /// Plays the shoot steps, then runs the bolt action. Any early yield break skips the bolt
    /// action and the ammo swap at the end.
    /// </summary>
    private IEnumerator ShootAnimation() {
        isShootAnimationRunning = true;
        AnimationData currentAnimationData = weaponController.animationData;

        // A manual weapon shot while aiming skips the clips. It waits 0.3 s, holds while a
        // MeleeSpecial melee key stays down, drops the aim, waits 0.25 s more, and then reaches
        // the bolt action.
        if(shootData.shootMode == ShootMode.MANUAL && aimController.isAiming) {//PARTE DO BOLT ACTION
            yield return new WaitForSeconds(0.3f); //aguardar um pouco
            while(weaponController.generalWeaponData.weaponCategory == WeaponCategory.MeleeSpecial && OptionControls.GetKey(KeyType.Melee))
                yield return null;
            aimController.isAiming = false;
            yield return new WaitForSeconds(0.25f); //aguardar um pouco
        }
        else {
            // Steps are indexed through both animationData.shoot and shootData.shootSteps with the
            // same i, so shootSteps needs at least as many entries as shoot.
            for (int i = 0; i < currentAnimationData.shoot.Count; ++i) {
            if (weaponController.localCharacter.state.GetState(PlayerState.State.IsReloading)) {
                isShootAnimationRunning = false;
                yield break;
            }
            
            // Animation to play in the Shoot Step
            AnimationInfo animationToPlay = currentAnimationData.shoot[i];

            // Grenades thrown more than one per shot use the doubleToss clip when it is set.
            if(weaponController.generalWeaponData.weaponCategory == WeaponCategory.Explosive && weaponController.localCharacter.Skills.GetGrenadeNumberPerShot() > 1
               && currentAnimationData.doubleToss != null && currentAnimationData.doubleToss.clip != null)
                animationToPlay = currentAnimationData.doubleToss;

            // Shoot Combos
            if(Time.time > m_lastShootAnimationTime + currentAnimationData.ShootDuration || currentAnimationData.shootCombos == null || currentAnimationData.shootCombos.Count == 0) { // Reset Counter when time since last shot is larger then the duration of a shoot animation
                m_currentComboAnimation = 0;
            } else { // Shift the index of the shootCombos array
                // m_currentComboAnimation range from 0 to shootCombos.Count
                // Value 0 corrisponds to play the basic animation
                // Vlaue from 1 to shootCombos.Count corrispond to play the i-th shootCombos index
                m_currentComboAnimation = (m_currentComboAnimation+1)%(currentAnimationData.shootCombos.Count+1);
            }
            if(m_currentComboAnimation>0) {
                animationToPlay = currentAnimationData.shootCombos[m_currentComboAnimation-1];
            }
            m_lastShootAnimationTime = Time.time;


            // Rewinds the clip so that a replay restarts from its beginning instead of continuing.
            if(weaponController.localCharacter.animatedComponent[animationToPlay.name] != null){
                weaponController.localCharacter.animatedComponent[animationToPlay.name].time = 0.0f;
            }
                
            // Shoot Animation duration and play
            float fireRateMultiplier = weaponController.localCharacter.Skills.GetFireRate();
            // Duration is clip length over speed. Manual weapons also scale by the fire-rate
            // skill, so a 1.2 s clip at speed 1 with a multiplier of 1.5 plays at speed 1.5 and is
            // waited on for 0.8 s.
            float animationLength = animationToPlay.clip.length / animationToPlay.speed;

            if (shootData.shootMode == ShootMode.MANUAL) {
                weaponController.localCharacter.SetAnimationRunTimeSpeed( animationToPlay, animationToPlay.speed * fireRateMultiplier );
                animationLength /= fireRateMultiplier;
            }

            weaponController.localCharacter.PlayAnimation(animationToPlay);

            // Records the clip on the projectile or melee component, with the scaled duration for
            // melee, so those components know which swing or throw was played.
            ProjectileWeapon projWeapon = GetComponent<ProjectileWeapon>();
            if(projWeapon) {
                projWeapon.LastShootAnimationName = animationToPlay.name;
            }
            MeleeWeapon meleeWeapon = GetComponent<MeleeWeapon>();
            if(meleeWeapon) {
                meleeWeapon.LastShootAnimationName = animationToPlay.name;
                meleeWeapon.LastShootAnimationDuration = animationLength;
            }
            

            // Shoot life cycle
            if (shootData.shootSteps[i].loop || shootData.shootMode == ShootMode.AUTOMATIC) { 
                // Loop: continue until interrupted
                while (weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting)) {
                    if (OptionControls.GetKeyDown(KeyType.Aim)) {
                        isShootAnimationRunning = false;
                        yield break;
                    }

                    if (weaponController.localCharacter.state.GetState(PlayerState.State.IsReloading)) {
                        isShootAnimationRunning = false;
                        yield break;
                    }

                    yield return null;
                }
            } 
            else if (shootData.shootSteps[i].stopable) {
                // Stopable: continue until the animation end
                while (animationLength > 0.0f) {
                    if (OptionControls.GetKeyDown(KeyType.Aim)) {
                        isShootAnimationRunning = false;
                        yield break;
                    }
                    animationLength -= Time.deltaTime;

                    if (weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting)) {
                        isShootAnimationRunning = false;
                        yield break;
                    }
                    yield return null;
                }
            } 
            else {
                // Not stopable: continue until the animation end, then stop shooting        
                while (animationLength > 0.0f) {
                    if (shootData.shootMode != ShootMode.MANUAL && OptionControls.GetKeyDown(KeyType.Aim)) {
                        isShootAnimationRunning = false;
                        yield break;
                    }
                
                    animationLength -= Time.deltaTime;
                    yield return null;
                }
            
                weaponController.localCharacter.state.SetState(PlayerState.State.IsShooting, false);
                }
            }
        }

        //Check if there is still ammo in the chamber.
        if(MagazineRemainingAmmo > 0)
            BoltActionController.BoltActionFinished = false;

        BoltActionController.DoBoltAction();

        isShootAnimationRunning = false;

        //If we don't have at all ammo on the weapon, let's remove it by swapping weapons.
        if(TotalRemainingAmmo + MagazineRemainingAmmo <= 0 && weaponController.SecondaryFunction != null)
            weaponController.localCharacter.ChangeToPrimaryFunction();
    }

    /// <summary>
    /// Plays the single ironSightShoot clip and returns early on an Aim press or when IsShooting
    /// clears. Unlike ShootAnimation, it never touches the bolt action.
    /// </summary>
    private IEnumerator IronSightShootAnimation() {
        AnimationData currentAnimationData = weaponController.animationData;

        isShootAnimationRunning = true;

        if(currentAnimationData == null)
            yield break;
        if(currentAnimationData.ironSightShoot == null)
            yield break;
        if(currentAnimationData.ironSightShoot.clip == null)
            yield break;
        if(weaponController.localCharacter.state.GetState(PlayerState.State.IsReloading)) {
            isShootAnimationRunning = false;
            yield break;
        }
        
        if(weaponController.localCharacter.animatedComponent[currentAnimationData.ironSightShoot.name] != null)
            weaponController.localCharacter.animatedComponent[currentAnimationData.ironSightShoot.name].time = 0.0f;
        
        // Only the clip's own speed is used here; the fire-rate skill does not change it.
        float animationDuration = currentAnimationData.ironSightShoot.clip.length / currentAnimationData.ironSightShoot.speed;
        
        weaponController.localCharacter.PlayAnimation(weaponController.localCharacter.currentWeapon.animationData.ironSightShoot);
        
        while (animationDuration > 0.0f) {
            if (OptionControls.GetKeyDown(KeyType.Aim)) {
                isShootAnimationRunning = false;
                yield break;
            }
       
            //Player stopped shooting, stop animation
            if(!weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting)) {
                weaponController.localCharacter.animatedComponent.Stop(weaponController.localCharacter.currentWeapon.animationData.ironSightShoot.name);
                isShootAnimationRunning = false;
                yield break;
            }
            
            animationDuration -= Time.deltaTime;
           
                yield return null;
            }
            
        isShootAnimationRunning = false;
        }
    #endregion
}

/// <summary>
/// Per-weapon shooting values. The serialized values can be overwritten by ImportDataFromXml.
/// </summary>
[System.Serializable]
public class ShootData : XmlBasedData
{
    public float damagePerShot;
    public float minDamagePerShot;
    public bool headShotUseMaxDamage = true; // If false, then no special HS damage
    public int impact;

    //SHOOTSTEPS CONTROLLER: RESPONSIBLE FOR CHECK WHEATHER ONE SHOOT ACTION MUST BE DONE BY ITERATION OR ALL TOGETHER
    public ShootStep[] shootSteps;
    /// <summary>
    /// Base seconds between shots, divided by the skill multiplier in ExecuteShoot.
    /// </summary>
    public float fireRate;
    public bool burst;
    public float burstRate;
    /// <summary>
    /// Number of Shooter.Shoot calls per trigger pull; the whole pull costs one magazine round.
    /// </summary>
    public int bulletsPerShot = 1;

    public float headshotMultiplier;

    /// <summary>
    /// Shots per burst, counted by burstCouter in FixedUpdate and including the one fired by Shoot.
    /// </summary>
    public int burstShots;
    public int totalAmmo;
    public int magazineSize;

    //SHOOT MODE LIKE AUTOMATIC, SEMIAUTOMATIC, OR MANUAL (IRON SIGHT)
    public ShootMode shootMode;

    /// <summary>
    /// Lets Shoot interrupt the draw animation instead of refusing to fire.
    /// </summary>
    public bool overrideDraw;

    //DECALS SIZE
    public float DecalMinSize = 0.20f;
    public float DecalMaxSize = 0.30f;
    /// <summary>
    /// Returns a new random size on every read, with Random.Range's float overload picking between
    /// the minimum and maximum.
    /// </summary>
    public float DecalSize { get { return Random.Range(DecalMinSize, DecalMaxSize); } }

    [HideInInspector] public PlanarSampler damageCurve;
    [HideInInspector] public PlanarSampler headshotMultiplierCurve;

    //SMOKE TRAILS BEHIND BULLET TRAJECTORY
    public SmokeTrail SmokeTrailPrefab;

    //MUZZLE BLAST LIGHTING PREFAB
    public MuzzleBlastLight muzzleBlastLightPrefab;

    /// <summary>
    /// Returns false when the ShootData element yields no attributes. The first four floats are
    /// parsed straight into their fields, so a missing or unparsable value sets them to 0. The
    /// curve and ammo values change only when parsing succeeds. Floats use the invariant culture
    /// with thousands separators, so "1,200.5" reads as 1200.5.
    /// </summary>
    public override bool ImportDataFromXml()
    {
        Hashtable attributes = GenerateHashtableFromXml("ShootData");

        if (attributes == null || attributes.Count <= 0) {
            return false;
        }

        float floatData;
        int intData;

        // Attribute names differ from field names here: hsMultiplier fills headshotMultiplier and
        // firerate fills fireRate.
        float.TryParse((attributes["damagePerShot"] == null) ? string.Empty : (attributes["damagePerShot"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out damagePerShot);
        float.TryParse((attributes["minDamagePerShot"] == null) ? string.Empty : (attributes["minDamagePerShot"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out minDamagePerShot);
        float.TryParse((attributes["hsMultiplier"] == null) ? string.Empty : (attributes["hsMultiplier"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out headshotMultiplier);
        float.TryParse((attributes["firerate"] == null) ? string.Empty : (attributes["firerate"].ToString()), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fireRate);

        //DAMAGE PLANAR SAMPLER
        if (float.TryParse(((attributes["minRange"] == null) ? string.Empty : attributes["minRange"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatData)) {
            damageCurve.MinX = floatData;
        }

        if (float.TryParse(((attributes["maxRange"] == null) ? string.Empty : attributes["maxRange"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatData)) {
            damageCurve.MaxX = floatData;
        }

        if (float.TryParse(((attributes["minRangeDmg"] == null) ? string.Empty : attributes["minRangeDmg"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatData)) {
            damageCurve.MinY = floatData;
        }

        if (float.TryParse(((attributes["maxRangeDmg"] == null) ? string.Empty : attributes["maxRangeDmg"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatData)) {
            damageCurve.MaxY = floatData;
        }

        //HS MULTIPLIER CURVE SAMPLER
        if (float.TryParse(((attributes["minHSMultiplierRange"] == null) ? string.Empty : attributes["minHSMultiplierRange"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatData)) {
            headshotMultiplierCurve.MinX = floatData;
        }

        if (float.TryParse(((attributes["maxHSMultiplierRange"] == null) ? string.Empty : attributes["maxHSMultiplierRange"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatData)) {
            headshotMultiplierCurve.MaxX = floatData;
        }

        if (float.TryParse(((attributes["minHSMultiplierRangeDmg"] == null) ? string.Empty : attributes["minHSMultiplierRangeDmg"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatData)) {
            headshotMultiplierCurve.MinY = floatData;
        }

        if (float.TryParse(((attributes["maxHSMultiplierRangeDmg"] == null) ? string.Empty : attributes["maxHSMultiplierRangeDmg"]).ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatData)) {
            headshotMultiplierCurve.MaxY = floatData;
        }

        //TOTAL RELOAD AND AMMO INFO
        if (int.TryParse(((attributes["totalAmmo"] == null) ? string.Empty : attributes["totalAmmo"]).ToString(), out intData)) {
            totalAmmo = intData;
        }

        // The XML key clipSize fills magazineSize; int.TryParse here uses the current culture.
        if (int.TryParse(((attributes["clipSize"] == null) ? string.Empty : attributes["clipSize"]).ToString(), out intData)) {
            magazineSize = intData;
        }

        return true;
    }
}

/// <summary>
/// One entry per shoot animation step. loop and stopable select which waiting branch ShootAnimation
/// uses for that step.
/// </summary>
[System.Serializable]
public class ShootStep
{
    public bool loop;
    public bool stopable;
    public SoundEffect[] soundEffect;
}
