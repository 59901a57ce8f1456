/*
 * Drives the locally controlled first-person player: it loads the arms model, builds weapon
 * instances from the loadout, reads input every frame to fire, switch, throw grenades and melee,
 * and applies the hit, death, resupply and game-end events raised by the network game controller.
 * Spawn subscribes the network handlers, loads the arms and defers weapon creation to the end of
 * the frame through InitializeWeaponsRoutine, which then draws the first main weapon. OnDisable
 * removes the handlers again. Weapon swaps go through ChangeWeapon, and grenade and melee attacks
 * swap to their weapon inside coroutines and swap back afterwards. A check of the loaded
 * assemblies runs at start, at each spawn and at the local player's death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;

using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.match.result;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.network;
using com.branevia.ballistic.network.response;
using com.branevia.ballistic.game.resupply;
using com.branevia.platform;
using Branevia.Ballistic.AntiCheat;

using Ballistic.Asset.Utils;




public class LocalCharacter : FPSCharacter
{
    /// <summary>
    /// Height in world units that the arms keep above the floor point while they sink during the
    /// death animation in PlayDeathCamera.
    /// </summary>
    public const float cameraFloorDistance = 0.2f;
    /// <summary>
    /// Static, so every instance and every method reads one shared flag. Awake copies it from
    /// OFFLINE_TESTING, and Start, Update, Spawn and the weapon setup methods branch on it.
    /// </summary>
    public static bool OFFLINE_MODE = false;
    public bool OFFLINE_TESTING = false;
    /// <summary>
    /// Index into mainWeapons that QuickChangeWeapon moves forward or backward while
    /// OFFLINE_TESTING is set. It wraps at both ends of the list.
    /// </summary>
    private int m_selectedOfflineWeapon = 0;
    /// <summary>
    /// Index into OfflineSkins that the E key moves forward in Update. It ends on the last skin
    /// tried.
    /// </summary>
    private int m_selectedOfflineSkin = 0;

    /// <summary>
    /// SetupWeapon matches these prefabs by name after removing the last "_" and the six characters
    /// after it, so "rifle_prefab" is matched as "rifle". Null entries are skipped.
    /// </summary>
    public GameObject[] OfflineWeapons;
    public WeaponSkinDefinition[] OfflineSkins;
    public GameObject OfflineGrenade;
    public GameObject OfflineMelee;
    public GameObject OfflineModeArmsModel;
    public List<PerkDataFile> OfflinePerks;
    public List<GameObject> OfflineLevelStuffToInstantiate;
    /// <summary>
    /// PlayDeathCamera picks one entry at random with Random.Range(0, Length). The array therefore
    /// needs at least one element whenever a death with a known killer plays.
    /// </summary>
    public AnimationInfo[] DeathAnimations;
    /// <summary>
    /// Assigned in both Initialize and Awake. LookDirectionReference and
    /// VisibilityRayToNetworkCharacter read it, and both return their empty result while it is
    /// null.
    /// </summary>
    public static LocalCharacter Instance;
    public static bool showArms;

    public WeaponController currentWeapon;
    public GameObject armsObject;


    public Camera StageCamera;
    public Camera FpsCamera;
    public Camera FXCamera;
    public SoundEffect ScavengeAmmoSound;

    /// <summary>
    /// True only while Spawn runs. Spawn sets it before calling base.Spawn and clears it near its
    /// end.
    /// </summary>
    public bool isSpawning = false;
    public float distanceTraveled = 0;
    /// <summary>
    /// Raised in OnUserDie when the local player is the killer of someone else. It returns to zero
    /// when the local player dies.
    /// </summary>
    public int KillsInARow = 0;

    /// <summary>
    /// Update zeroes AfetrSpawnDamageBonus once m_AfterSpawnDamageMultiplierTimer is no longer
    /// positive. It zeroes both after-hit bonuses once m_AfterHitBonusDamageAndReloadSpeedTimer is
    /// no longer positive.
    /// </summary>
    public float KillsInARowBonusDamageBonus = 0;
    public float AfetrSpawnDamageBonus = 0;
    public float AfterHitDamageBonus = 0;
    public float AfterHitReloadSpeedBonus = 0;

    /// <summary>
    /// Written only through InsideCaptureZone, which stores the flag and the zone together.
    /// </summary>
    public bool IsInsideCaptureZone = false;
    public CaptureZone CurrentCaptureZone = null;
    private bool m_isInsideSpawnZone = false;
    private SpawnZone m_currentSpawnZone = null;

    /// <summary>
    /// Copied from the IsSecondaryWeapon flag of each weapon drawn by ChangeWeapon.
    /// </summary>
    private bool m_isUsingSecondaryWeapon = false;

    public bool Spectator = false;
    /// <summary>
    /// Path of the last loadout icon requested in ChangeWeapon. OnWeaponTextureLoaded compares
    /// incoming paths with it so that a callback from an earlier request is dropped.
    /// </summary>
    private string m_weaponTextureLoading;
    private AnimationInfo m_DeathAnimation;

    /// <summary>
    /// Returns the first grenade. It returns null when the grenade list has not been built yet or
    /// is empty.
    /// </summary>
    public WeaponController GrenadeWeapon
    {
        get { return grenades != null && grenades.Count > 0 ? grenades[0] : null; }
    }
    public bool IsInsideSpawn
    {
        get
        {
            return m_isInsideSpawnZone;
        }
    }
    public SpawnZone CurrentSpawnZone
    {
        get
        {
            return m_currentSpawnZone;
        }
    }
    public bool IsUsingSecondaryWeapon
    {
        get
        {
            return m_isUsingSecondaryWeapon;
        }
    }
    // INTERNAL
    #region INTERNAL
    private bool m_isPressingShoot;
    /// <summary>
    /// Grows by the frame time every frame. A melee strike is accepted only when it exceeds
    /// Skills.GetMeleeInterval(), and the strike resets it to zero.
    /// </summary>
    private float m_meleeTimer = 0f;

    #endregion

    private CharacterController _characterController;
    /// <summary>
    /// Looks up the component once on first access and caches it. Later reads reuse the cached
    /// reference.
    /// </summary>
    public CharacterController characterController
    {
        get
        {
            if (_characterController == null)
            {
                _characterController = GetComponent<CharacterController>();
            }
            return _characterController;
        }
    }

    private LocalCharacterMovement _localCharacterMovement;
    /// <summary>
    /// Cached lazily in the same way as characterController.
    /// </summary>
    public LocalCharacterMovement localCharacterMovement
    {
        get
        {
            if (_localCharacterMovement == null)
            {
                _localCharacterMovement = GetComponent<LocalCharacterMovement>();
            }
            return _localCharacterMovement;
        }
    }

    /// <summary>
    /// Used as the launch reference for thrown grenades, so grenades leave along the arms' facing.
    /// Returns null before any instance exists.
    /// </summary>
    public static Transform LookDirectionReference
    {
        get
        {
            if (Instance == null) return null;
            return Instance.armsObject.transform;
        }
    }



    /// <summary>
    /// Rebuilt by InitializeWeapons. Index 0 is the primary weapon and index 1, when present, is
    /// flagged as the secondary weapon. Input handling, last stand and the first draw all read
    /// index 0 directly.
    /// </summary>
    private List<WeaponController> mainWeapons;
    /// <summary>
    /// Rebuilt by InitializeWeapons. Input and martyrdom only ever launch index 0.
    /// </summary>
    public List<WeaponController> grenades;
    private List<PerkDataFile> m_Perks;

    #region Melee Weapon shortcut
    /// <summary>
    /// Either a main weapon of category MeleeSpecial or, when none exists, the last weapon built
    /// from the loadout's melee list.
    /// </summary>
    private WeaponController melee = null;
    #endregion

    #region Shadow projection camera
    /// <summary>
    /// Found by tag in Update when the quality level is Medium or higher. Spawn disables it, and
    /// the next Update turns it back on.
    /// </summary>
    private Camera m_ShadowProjectionCamera = null;
    #endregion

    /// <summary>
    /// Set while CheckPickupWeapon's short forward ray rests on a dropped weapon that carries
    /// weapon data.
    /// </summary>
    private bool _overWeapon;
    /// <summary>
    /// While either flag is set, InputControl skips shooting, switching, grenade and melee input.
    /// This keeps a running grenade or melee coroutine from being interrupted by a second action.
    /// Death clears both flags.
    /// </summary>
    private bool _usingMelee;
    private bool _usingGrenade;
    /// <summary>
    /// True while a martyrdom grenade routine runs. LaunchGrenadeRoutine sets it and clears it at
    /// its end.
    /// </summary>
    private bool m_isOnMartyrdom;

    /// <summary>
    /// Found by name in Spawn before the arms load, because ArmsWereLoaded parents the arms under
    /// it. During death its local rotation is eased back to identity.
    /// </summary>
    private Transform _mouseMovementReference;

    private bool loadArms;

    /// <summary>
    /// Spawn sets it to World.INVINCIBLE_TIME and Update counts it down. OnUserHit ignores every
    /// hit while it is still positive.
    /// </summary>
    public float invincibleTimer = 0f;
    public float hitConfirmationSoundDelay = 0.5f;
    private float hitConfirmationSoundTimer = 0f;

    private float m_AfterSpawnDamageMultiplierTimer = 0f;

    private float m_AfterHitBonusDamageAndReloadSpeedTimer = 0f;

    private WeaponController m_PrimaryWeaponFunction = null;

    public AnimationInfo KamikazeFPAnimation;
    public GameObject KamikazeGrenadePrefab;
    /// <summary>
    /// Created on the first KamikazeFrag and reused by later ones.
    /// </summary>
    private GameObject m_kamikazeGrenade;
    private bool m_isKamikazing = false;

    public AnimationCurve ScopeFovAdjustmentCurve;

    /// <summary>
    /// A quick-change request stays pending until the scope closes or 0.8 seconds pass. At 60
    /// frames per second that gives about 48 frames to retry.
    /// </summary>
    private bool m_wantsToSwap = false;
    private float m_swapBufferTime = 0.0f;
    /// <summary>
    /// Created once, the first time an online spawn finds it missing.
    /// </summary>
    private HitEventValidatingComponent m_hitValidator;

    /// <summary>
    /// Holster-then-draw switching: ChangeWeaponWithHolster starts the holster animation and stores
    /// its duration here along with the target weapon. Update counts the timer down and performs
    /// the real ChangeWeapon at zero. InputControl accepts no input while the timer is positive.
    /// </summary>
    private float m_weaponHolsterTimer = 0.0f;
    private WeaponController m_weaponToChange = null;

    #region ANTICHEAT BOLACHA
    /// <summary>
    /// playerStatus becomes true when the data resource is missing or a record in it is malformed.
    /// currentData holds the names and accepted hash values read by LoadPlayerData.
    /// </summary>
    private bool playerStatus = false;
    private LocalPlayerData[] currentData = null;
    private string[] hexTable;
    /// <summary>
    /// Pairs one assembly name with every hash value accepted for that name.
    /// </summary>
    private class LocalPlayerData
    {
        public readonly string name;
        public readonly int[] hashes;
        public LocalPlayerData(string name, int[] hashes)
        {
            this.name = name;
            this.hashes = hashes;
        }
    }
    #endregion

    public bool IsOnMartyrdom()
    {
        return m_isOnMartyrdom;
    }

    /// <summary>
    /// Runs the base initialization first, then registers this object as the shared Instance.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        Instance = this;
    }

    /// <summary>
    /// In offline testing, the level objects are created and the "_levelSetup" object is turned off
    /// before base.Awake runs. OFFLINE_MODE is copied last, so every later check reads the
    /// inspector setting.
    /// </summary>
    protected override void Awake()
    {
        if (OFFLINE_TESTING)
        {
            foreach (GameObject bundleContent in OfflineLevelStuffToInstantiate)
            {
                Instantiate(bundleContent);
            }
            GameObject levelSetup = GameObject.Find("_levelSetup");
            if (levelSetup)
            {
                levelSetup.SetActive(false);
            }
        }
        base.Awake();
        Instance = this;
        OFFLINE_MODE = OFFLINE_TESTING;
    }

    // Use this for initialization
    void Start()
    {
        // Offline play builds a SandboxDude skill set and spawns at once with no spawn event.
        // Online play only registers with NetworkCharacterList.
        if (OFFLINE_MODE)
        {
            if (HeroDataFactory.Instance != null)
            {
                this.Skills = HeroDataFactory.Instance.BuildPropertyController(this, HeroClass.SandboxDude, 0, 30);
                this.CreateSkillController();
            }
            Spawn(null);
        }
        else
        {
            NetworkCharacterList.Instance.Initiate(this);
        }

        // Runs after the spawn path, so offline play has already spawned when the assembly check
        // runs.
        CheckPlayerState();
    }

    // Update is called once per frame
    void Update()
    {
        if (OFFLINE_MODE)
        {
            OptionControls.UpdateInputState();
            // The E key walks forward through OfflineSkins, at most one full cycle, and applies
            // the first skin that targets the held weapon. For example, with 3 skins, selected
            // index 0 and a match only in skin 2, skin 1 is tried and rejected, then skin 2 is
            // applied. If nothing matches, the index returns to where it started.
            if (Input.GetKeyDown(KeyCode.E))
            {
                bool success = true;
                for (int i = 0; success && i < OfflineSkins.Length; i++)
                {
                    m_selectedOfflineSkin = (m_selectedOfflineSkin + 1) % OfflineSkins.Length;
                    WeaponSkinDefinition objectSkin = OfflineSkins[m_selectedOfflineSkin];
                    string weaponPrefabName = currentWeapon.WeaponModelName;
                    foreach (Transform t in objectSkin.TargetWeapons)
                    {
                        // A target name must contain "_prefab". The part before it, such as "smg"
                        // from "smg_prefab", is compared with the held weapon's model name, and
                        // targets without the marker are skipped.
                        int cutoffOffset = t.name.IndexOf("_prefab");
                        if (cutoffOffset < 0) continue;
                        string objectPrefabName = t.name.Substring(0, cutoffOffset);
                        if (weaponPrefabName == objectPrefabName)
                        {
                            // A temporary copy is processed and applied to the weapon, both hand
                            // parents and any secondary function. The copy is then destroyed, and
                            // success is set false so the outer loop stops.
                            WeaponSkinDefinition applyResult = Instantiate(objectSkin) as WeaponSkinDefinition;
                            applyResult.ProcessForFirst();
                            applyResult.Apply(currentWeapon.transform, true);
                            applyResult.Apply(rightHandParent, true);
                            applyResult.Apply(leftHandParent, true);
                            if (currentWeapon.SecondaryFunction != null)
                                applyResult.Apply(currentWeapon.SecondaryFunction.transform, true);
                            Destroy(applyResult.gameObject);
                            success = false;
                            break;
                        }
                    }
                }
            }
        }

        // Each bonus stays in force while its timer is positive. Once the timer reaches zero or
        // below, the bonus is zeroed every frame.
        if (invincibleTimer > 0f)
        {
            invincibleTimer -= Time.deltaTime;
        }

        if (m_AfterSpawnDamageMultiplierTimer > 0)
        {
            m_AfterSpawnDamageMultiplierTimer -= Time.deltaTime;
        }
        else
        {
            AfetrSpawnDamageBonus = 0;
        }

        if (m_AfterHitBonusDamageAndReloadSpeedTimer > 0)
        {
            m_AfterHitBonusDamageAndReloadSpeedTimer -= Time.deltaTime;
        }
        else
        {
            AfterHitDamageBonus = 0;
            AfterHitReloadSpeedBonus = 0;
        }

        // The shadow camera is re-enabled here after Spawn turned it off. Below Medium quality, no
        // camera is looked up.
        if (m_ShadowProjectionCamera != null)
        {
            if (!m_ShadowProjectionCamera.enabled)
            {
                m_ShadowProjectionCamera.enabled = true;
            }
        }
        else if(OptionController.CurrentQualityLevel >= OptionPresetLevel.Medium)
        {
            GameObject tmpCandidate = GameObject.FindGameObjectWithTag("shadowProjectionCamera");
            if (tmpCandidate != null)
            {
                // Log that it has been found!
                UnityEngine.Debug.LogWarning("Setting shadow projection camera [" + tmpCandidate.name + "].");

                // For fast access
                m_ShadowProjectionCamera = tmpCandidate.camera;
            }
        }

        // The melee cooldown advances before InputControl reads the melee key, so a press in this
        // frame already counts this frame's time.
        m_meleeTimer += Time.deltaTime;
        InputControl();

        UpdateState();

        UpdateSecondWind();
        // Rechecked every frame. It acts on a suicide key press, or on its own when the player is
        // outside the map bounds.
        ComitSuicide(OptionControls.GetKeyDown(KeyType.Suicide));

        // In offline play the grenade list may not exist until the deferred weapon setup finishes.
        // Returning here also skips the holster countdown for that frame.
        if (OFFLINE_MODE && grenades == null)
            return;
        // A grenade is only active while it is being thrown. The other grenades keep advancing
        // their fire-rate cooldown here so it recovers while another weapon is held.
        for (int i = 0; i < grenades.Count; i++)
        {
            if (!grenades[i].gameObject.activeSelf)
            {
                grenades[i].shootController.ApplyFireRateUpdate(Time.deltaTime);
            }
        }

        // The timer is clamped at zero. The pending weapon is drawn in the first frame after the
        // holster animation ends.
        m_weaponHolsterTimer = Mathf.Max(0.0f, m_weaponHolsterTimer - Time.deltaTime);
        if (m_weaponHolsterTimer <= 0.0f && m_weaponToChange != null)
        {
            // Change to the weapon entering the arms after holstering the old one
            ChangeWeapon(m_weaponToChange);
            m_weaponToChange = null;
        }
    }
    /// <summary>
    /// Requires the CanLastStand ability. The player is forced onto main weapon 1 and stopped, and
    /// the IsLastStanding state then shuts off the action branch of InputControl.
    /// </summary>
    public void StartLastStand()
    {
        if (!Skills.HasAbility(SkillEnums.PlayerAbility.CanLastStand))
            return;

        ChangeWeapon(mainWeapons[1]);
        localCharacterMovement.Move(Vector3.zero);
        state.SetState(PlayerState.State.IsLastStanding, true);
    }

    /// <summary>
    /// Clears the state before sending the lethal event.
    /// </summary>
    public void FinishLastStand()
    {
        state.SetState(PlayerState.State.IsLastStanding, false);
        DieLastStand();
    }
    /// <summary>
    /// Raises a self-targeted 1000-damage hit of category LastStand. The outgoing weapon's shot
    /// counter is copied into the event and reset, so those shots are reported only once.
    /// </summary>
    private void DieLastStand()
    {
        UserHitEvent typedEvent = new UserHitEvent();
        typedEvent.bodyPartHit = 0;
        typedEvent.damage = 1000f;
        typedEvent.headshot = false;
        typedEvent.shooterPosition = Vector3.zero;
        typedEvent.victimGameClientId = UserProfile.LocalGameClient.gameClientId;
        typedEvent.victimPosition = Vector3.zero;
        typedEvent.weaponCategory = WeaponCategory.LastStand;
        typedEvent.weaponId = string.Empty;
        typedEvent.weaponModel = "last_stand";
        typedEvent.shotsFired = currentWeapon.shootController.shotsFired;
        currentWeapon.shootController.shotsFired = 0;
        NetworkManager.networkManager.gameController.RaiseNetworkEvent(typedEvent);
    }

    /// <summary>
    /// Returns false whenever the game controller, current map or bounds are missing. Otherwise any
    /// axis strictly past its limit counts as outside; for example, y = -51 with MinY = -50 returns
    /// true.
    /// </summary>
    private bool OutOfBounds()
    {
        if (GameController.gameController == null)
            return false;
        if (GameController.gameController.currentMap == null)
            return false;

        MapBounds bounds = GameController.gameController.currentMap.bounds;
        if (bounds == null)
            return false;

        if (transform.position.x > bounds.MaxX || transform.position.x < bounds.MinX)
            return true;
        if (transform.position.y > bounds.MaxY || transform.position.y < bounds.MinY)
            return true;
        if (transform.position.z > bounds.MaxZ || transform.position.z < bounds.MinZ)
            return true;
        return false;
    }

    public void BecomeMarked(bool isMarked)
    {
        state.SetState(PlayerState.State.IsMarked, isMarked);
    }

    // replaces trigger places
    public void ComitSuicide(bool p_forcedSuicide)
    {
        // Only a key-forced suicide or an out-of-bounds position gets past this check, and only
        // while the player is alive. The category and model name of the event tell the two cases
        // apart.
        if (isDead || (!p_forcedSuicide && !OutOfBounds()))
            return;

        UserHitEvent typedEvent = new UserHitEvent();
        typedEvent.bodyPartHit = 0;
        typedEvent.damage = 1000f;
        typedEvent.headshot = false;
        typedEvent.shooterPosition = Vector3.zero;
        typedEvent.victimGameClientId = UserProfile.LocalGameClient.gameClientId;
        typedEvent.victimPosition = Vector3.zero;
        typedEvent.weaponCategory = p_forcedSuicide ? WeaponCategory.Suicide : WeaponCategory.OutOfBounds; 
        typedEvent.weaponId = string.Empty;
        typedEvent.weaponModel = p_forcedSuicide ? "suicide_action" : "out_of_bounds";
        // The current weapon's shot count travels with the event and is then reset, in the same
        // way as in the other self-damage events.
        typedEvent.shotsFired = currentWeapon.shootController.shotsFired;
        currentWeapon.shootController.shotsFired = 0;
        NetworkManager.networkManager.gameController.RaiseNetworkEvent(typedEvent);
    }

    private void CheckPickupWeapon()
    {
        // Until a stage camera exists, the cameras are looked up by tag each call. No ray is cast
        // in such a frame, and the hover flag is cleared.
        if (StageCamera == null)
        {
            GameObject stageCamera = GameObject.FindGameObjectWithTag("stageCamera");
            if (stageCamera != null)
                StageCamera = stageCamera.camera;

            GameObject fpsCamera = GameObject.FindGameObjectWithTag("fpsCamera");
            if (fpsCamera != null)
                FpsCamera = fpsCamera.camera;

            if (_overWeapon)
            {
                _overWeapon = false;
            }
            return;
        }

        RaycastHit hit;
        // Casts a 2-unit ray from the stage camera along its forward direction, against the
        // Default layer only, and only while the player is alive.
        if (!isDead && Physics.Raycast(StageCamera.transform.position, StageCamera.transform.forward, out hit, 2f, 1 << LayerMask.NameToLayer("Default")))
        {
            DroppedWeapon drop = hit.collider.GetComponent<DroppedWeapon>();
            if (drop == null)
            {
                if (_overWeapon)
                {
                    _overWeapon = false;
                }
                return;
            }

            // A dropped weapon without weapon data is treated like no hit.
            if (drop.weaponData == null)
            {
                if (_overWeapon)
                {
                    _overWeapon = false;
                }
                return;
            }

            if (!_overWeapon)
            {
                _overWeapon = true;
            }

            if (OptionControls.GetKeyUp(KeyType.Action))
            {
            }
        }
        else
        {
            if (_overWeapon)
            {
                _overWeapon = false;
            }
        }
    }

    /// <summary>
    /// Fire is reported as held only for an automatic weapon that is not reloading while the shoot
    /// key is down. Semi-automatic weapons always report false here.
    /// </summary>
    public void SetShotAttemptState()
    {
        if (state == null || currentWeapon == null || currentWeapon.shootController == null)
            return;

        if (state.GetState(PlayerState.State.IsReloading) ||
            currentWeapon.shootController.shootData.shootMode != ShootMode.AUTOMATIC ||
            !m_isPressingShoot)
        {
            state.SetState(PlayerState.State.IsPressingFire, false);
        }
        else
        {
            state.SetState(PlayerState.State.IsPressingFire, true);
        }
    }

    /// <summary>
    /// A new holster starts only for a weapon other than the current and pending ones, and only
    /// when no holster is running. The latest request always becomes the pending target, so
    /// pressing secondary and then primary during one holster ends with the primary drawn.
    /// </summary>
    private void ChangeWeaponWithHolster(WeaponController p_newWeapon)
    {
        if (p_newWeapon != currentWeapon && p_newWeapon != m_weaponToChange && m_weaponHolsterTimer <= 0.0f)
        {
            m_weaponHolsterTimer = CameraAimSway.Instance.HolsterWeapon();
        }
        m_weaponToChange = p_newWeapon;
    }
    /// <summary>
    /// Leaves the secondary function of main weapon 0 and returns directly to the weapon itself,
    /// with no holster delay.
    /// </summary>
    public void ChangeToPrimaryFunction()
    {
        if (mainWeapons[0].SecondaryFunction == currentWeapon)
        {
            ChangeWeapon(mainWeapons[0], true);
        }
    }
    /// <summary>
    /// Death, a running kamikaze and an active holster all block input, checked in that order.
    /// </summary>
    private void InputControl()
    {
        if (isDead)
            return;

        if (m_isKamikazing)
            return;

        if (m_weaponHolsterTimer > 0.0f)
            return; // Cannot do anything but wait to change

        // Actions are read only while no melee or grenade coroutine is running and the player is
        // not in last stand. The quick-change buffer below still runs in every case.
        if (!_usingMelee && !_usingGrenade && !state.GetState(PlayerState.State.IsLastStanding))
        {
            m_isPressingShoot = OptionControls.GetKey(KeyType.Shoot);
            SetShotAttemptState();

            if (OptionControls.GetKeyDown(KeyType.GetPrimaryWeapon))
            {
                if (state.GetState(PlayerState.State.IsLastStanding))
                    return;
                // Inside the primary weapon's secondary function, the primary key flips back at
                // once. In every other case it holsters first.
                if (mainWeapons[0].SecondaryFunction == currentWeapon) // Subfunce the main weapon
                {
                    ChangeWeapon(mainWeapons[0], true);
                }
                else
                {
                    ChangeWeaponWithHolster(mainWeapons[0]);
                }
            }
            else if (OptionControls.GetKeyDown(KeyType.GetSecondaryWeapon))
            {
                if (mainWeapons.Count > 1 && mainWeapons[1] != null)
                {
                    ChangeWeaponWithHolster(mainWeapons[1]);
                }
            }
            else if (OptionControls.GetKeyDown(KeyType.WeaponSecondFunction))
            {
                if (currentWeapon.SecondaryFunction != null)
                {
                    ChangeWeapon(currentWeapon.SecondaryFunction, true);
                }
            }
            else if (OptionControls.GetKeyDown(KeyType.Grenade))
            {
                TryToLaunchGrenade(0);
            }
            else if (OptionControls.GetKeyDown(KeyType.Melee))
            {
                // Melee is refused while the held weapon is itself a special melee weapon, and
                // also until the cooldown exceeds the skill's melee interval.
                if ( currentWeapon.generalWeaponData.weaponCategory != WeaponCategory.MeleeSpecial && m_meleeTimer > Skills.GetMeleeInterval())
                {
                    m_meleeTimer = 0f;
                    StartCoroutine(StrikeWithMelee(0));
                }
            }
            else if (OptionControls.GetKeyDown(KeyType.QuickChangeWeapon))
            {
                m_wantsToSwap = true;
            }
        } // end if (!_usingMelee && !_usingGrenade)

        // Buffer for quick change
        if (m_wantsToSwap)
        {
            // The pending swap is dropped after 0.8 seconds of retrying. When no swap is pending,
            // the buffer time stays at zero.
            m_swapBufferTime += Time.deltaTime;
            if (m_swapBufferTime > 0.8f)
                m_wantsToSwap = false;
        }
        else m_swapBufferTime = 0f;

        if (m_wantsToSwap)
        {
            QuickChangeWeapon(true);
        }
        // An offline-only key that cycles the weapons in the opposite direction.
        if (OFFLINE_MODE && Input.GetKeyDown(KeyCode.C))
        {
            QuickChangeWeapon(false);
        }

    }

    #region Grenade

    /// <summary>
    /// Needs ammo left in the magazine and a free fire-rate cooldown. The throw is animated and
    /// aimed along LookDirectionReference.
    /// </summary>
    private void TryToLaunchGrenade(int p_index)
    {
        if (HasGrenadesRemaining(p_index) && grenades[p_index].shootController.IsFireRateFreeToShoot)
        {
            StartCoroutine(LaunchGrenadeRoutine(p_index, true, LookDirectionReference, false));
        }
    }
    #endregion

    private void QuickChangeWeapon(bool p_forward = true)
    {
        // Aiming is cancelled first. If the scope overlay is still visible, the method returns
        // with the request still pending, and InputControl retries it on the next frames.
        if (currentWeapon.aimController.isAiming)
            currentWeapon.aimController.isAiming = false;
        if (currentWeapon.aimController.ScopeAnimator && currentWeapon.aimController.ScopeAnimator.IsVisible)
            return; // Cannot switch wepaons while aiming 

        m_wantsToSwap = false;
        if (OFFLINE_TESTING)
        {
            if (p_forward)
            {
                // Wraps both ways; with 3 weapons, moving back from index 0 gives (0 - 1 + 3) % 3
                // = 2.
                m_selectedOfflineWeapon = (m_selectedOfflineWeapon + 1) % mainWeapons.Count;
            }
            else
            {
                m_selectedOfflineWeapon = (m_selectedOfflineWeapon - 1 + mainWeapons.Count) % mainWeapons.Count;
            }
            ChangeWeaponWithHolster(mainWeapons[m_selectedOfflineWeapon]);
        }
        else if (mainWeapons.Count > 1 && mainWeapons[1] != null)
        {
            // Online play toggles between the two main weapons, counting each one's secondary
            // function as that weapon. Holding anything else, such as the melee weapon mid-strike,
            // leaves the request without effect.
            if (currentWeapon == mainWeapons[0] || currentWeapon == mainWeapons[0].SecondaryFunction)
            {
                ChangeWeaponWithHolster(mainWeapons[1]);
            }
            else if (currentWeapon == mainWeapons[1] || currentWeapon == mainWeapons[1].SecondaryFunction)
            {
                ChangeWeaponWithHolster(mainWeapons[0]);
            }
        }
    }

    public void ReturnToMenu()
    {
        // Only the death handler is removed here. The other handlers are removed in OnDisable.
        NetworkManager.networkManager.gameController.onDie -= OnUserDie;
    }

    public override void Spawn(SpawnEvent p_evt)
    {
        // The assembly check runs before anything else in the spawn.
        CheckPlayerState();
        isSpawning = true;
        base.Spawn(p_evt);
        showArms = true;

        _overWeapon = false;

        // Settings of Events need to be here, because they need to be removed way before the object is destroyed
        if (NetworkManager.networkManager != null && NetworkManager.networkManager.gameController != null)
        {
            NetworkManager.networkManager.gameController.onUserHit += this.OnUserHit;
            NetworkManager.networkManager.gameController.onDie += OnUserDie;
            NetworkManager.networkManager.gameController.onResupplyResponse += ResupplyResponseHandler;
            GameController.gameController.gameMode.onGameEnd += this.EndGame;
        }

        // Must be found before InitializeArms, because ArmsWereLoaded parents the new arms under
        // it.
        _mouseMovementReference = transform.Find("mouseMovementReference");

        InitializeArms();

        // Reactivates the object that PlayDeathCamera deactivated at the previous death.
        gameObject.SetActive(true);

        //	Since we need to send matrices of the armsObject animation, we reference his animation and not the root auto generated animation
        animatedComponent = armsObject.GetComponentInChildren<Animation>();

        // The weapon and hand anchors are found by their exact object names only on the first
        // spawn. ElementAt(0) throws if a name is missing from the hierarchy.
        if (weaponParent == null)
        {
            Transform[] allTrans = GetComponentsInChildren<Transform>(true);

            IEnumerable<Transform> wSearch = allTrans.Where(t => t.name == "gun");
            weaponParent = wSearch.ElementAt(0);

            IEnumerable<Transform> rSearch = allTrans.Where(t => t.name == "CtrlHandR");
            rightHandParent = rSearch.ElementAt(0);

            IEnumerable<Transform> lSearch = allTrans.Where(t => t.name == "CtrlHandL");
            leftHandParent = lSearch.ElementAt(0);
        }

        InitializePerks();

        // Lets every component on the character re-run its Initialize method, if it has one, for
        // the new life.
        BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);

        // Workaround of updating components on Awake():
        StartCoroutine(InitializeWeaponsRoutine());

        // Resets the movement component's cameras.
        if (localCharacterMovement != null)
        {
            localCharacterMovement.ResetCameras();
        }

        // Reset to follow cam in case it was in cut scene cam
        SingletonBehaviour<CameraSystem>.Instance.ShowCutSceneCam(false);

        isSpawning = false;
        Spectator = false;

        // Clears last stand in case the previous life ended in it.
        state.SetState(PlayerState.State.IsLastStanding, false);

        invincibleTimer = World.INVINCIBLE_TIME;

        // Disable Shadow Projection until the arms are fully loaded and positioned
        if (m_ShadowProjectionCamera != null)
            m_ShadowProjectionCamera.enabled = false;

        // Online play only: the hit validator is created once, the spawn screen closes, and the
        // first-spawn flag of the match is cleared.
        if (!OFFLINE_MODE)
        {
            if (m_hitValidator == null)
            {
                CreateHitValidator();
            }

            // Hide spawn screen
            QCApplication.Instance.GameScreens.PlayerSpawnComplete();

            if (GameController.gameController.IsFirstMatchSpawn)
            {
                GameController.gameController.IsFirstMatchSpawn = false;
            }
        }
    }
    private void CreateHitValidator()
    {
        // The validator lives on its own child object named "HitEventValidator" under this
        // character.
        GameObject validatorGameObject = new GameObject();
        validatorGameObject.name = "HitEventValidator";
        validatorGameObject.transform.parent = transform;
        m_hitValidator = validatorGameObject.AddComponent<HitEventValidatingComponent>();
    }

    private void InitializePerks()
    {
        // Offline play uses empty perk data when no offline perks are set, and otherwise combines
        // them. Online play leaves SuperPerkData untouched here.
        if (OFFLINE_MODE)
        {
            if (OfflinePerks.Count <= 0)
                SuperPerkData = ScriptableObject.CreateInstance<PerkData>();
            else
                SuperPerkData = SingletonBehaviour<PerkSystem>.Instance.CombinePerks(OfflinePerks);
        }
    }

    private void InitializeArms()
    {
        // Team MFA uses the loadout's MFA arms asset, and any other team uses the smoke arms
        // asset.
        string armsAssetName = (team == Team.MFA) ? currentLoadout.mfaArms : currentLoadout.smokeArms;

        string name = armsAssetName;

        loadArms = false;
        if (!OFFLINE_MODE)
        {
            // Online, the arms load only when there are none yet or when the current arms object's
            // name differs from the requested asset name. Otherwise the existing arms are reused.
            if (armsObject == null)
            {
                loadArms = true;
            }
            else if (name != armsObject.name)
            {
                loadArms = true;
                // This line makes sure the right movement_utils are detached.
                // Without this they'd point to the old dissapearing model (until the new is loaded)
                _localCharacterMovement.cameras.parent = null;
                // The old arms are destroyed at once, so nothing can reach them before the new
                // ones arrive through the loader callback.
                DestroyImmediate(armsObject);
            }
        }
        else
        {
            // Offline arms come from an inspector reference and are built synchronously. loadArms
            // then stays false, so the reset below also runs.
            ArmsWereLoaded(OfflineModeArmsModel);
        }

        if (loadArms)
        {
            // Loaded asynchronously; ArmsWereLoaded finishes the setup when the asset arrives.
            AssetLoader.Instance.LoadAsset(armsAssetName, AssetType.SOLDIER, ArmsWereLoaded);
        }
        else
        {

            // Reused arms are snapped back to the origin of their parent.
            armsObject.transform.localPosition = Vector3.zero;
            armsObject.transform.localRotation = Quaternion.identity;
        }
    }

    private void ArmsWereLoaded(UnityEngine.Object p_Object)
    {
        GameObject armsModel = p_Object as GameObject;
       
        // Load arms!
        GameObject armsPrefab = (armsModel.transform.GetChild(0) as Transform).gameObject;
        // The prefab is the first child of the loaded model, not the model root.
        armsObject = Instantiate(armsPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        // Cuts the seven characters of "(Clone)" from the instance name, so "arms_mfa(Clone)"
        // becomes "arms_mfa". The name comparison in InitializeArms on later spawns reads this
        // name.
        armsObject.name = armsObject.name.Remove(armsObject.name.IndexOf('('), 7);
        armsObject.transform.parent = _mouseMovementReference;
        armsObject.SetActive(true);

        // The first skinned mesh, inactive ones included, becomes the body renderer.
        m_BodyRenderer = armsObject.GetComponentsInChildren<SkinnedMeshRenderer>(true)[0];

        if (!OFFLINE_MODE)
        {
            // Set camouflage shader
            if (currentLoadout.HasSkill(HeroSkill.Camouflage) || currentLoadout.HasSkill(HeroSkill.CamouflageSprint))
            {
                if (m_BodyRenderer.transform.Find("invisible") != null)
                {
                    (m_BodyRenderer.transform.Find("invisible").gameObject.GetComponent<SkinnedMeshRenderer>() as Renderer).material.SetFloat("_Team", ((team == Team.MFA) ? 0 : 1));
                }
            }
        }

        if (m_BodyOriginalShader == null)
            m_BodyOriginalShader = new Dictionary<SkinnedMeshRenderer, Shader>();

        // The original-shader map is cleared, so it only ever holds the current body renderer.
        m_BodyOriginalShader.Clear();
        m_BodyOriginalShader.Add(m_BodyRenderer, m_BodyRenderer.material.shader);

        QualityDependentObject[] qualityObjects = armsObject.GetComponentsInChildren<QualityDependentObject>(true);
        for (int i = 0; i < qualityObjects.Length; i++)
        {
            qualityObjects[i].Initialize();
        }

        armsObject.transform.localPosition = Vector3.zero;
        armsObject.transform.localRotation = Quaternion.identity;

        // After the arms are placed, extra pieces are attached and each set-effect root checks its
        // effects against the current loadout.
        AppendAppendages(armsObject);

        ItemSetEffectRoot[] setEffectRoots = armsObject.GetComponentsInChildren<ItemSetEffectRoot>(true);
        foreach (ItemSetEffectRoot itemSetEffectRoot in setEffectRoots)
        {
            itemSetEffectRoot.CheckEffects(currentLoadout);
        }
    }

    public void InsideCaptureZone(bool p_inside, CaptureZone p_zone)
    {
        IsInsideCaptureZone = p_inside;
        CurrentCaptureZone = p_zone;
    }

    public void InsideSpawnPoint(bool p_inside, SpawnZone p_zone)
    {
        // Stores whether the player is inside a spawn zone, and which zone, for the read-only
        // properties above.
        m_isInsideSpawnZone = p_inside;
        m_currentSpawnZone = p_zone;
    }

    private void InitializeWeapons()
    {
        //Destroy weapons that exist as child
        WeaponController[] existingWeapons = GetComponentsInChildren<WeaponController>(true);
        foreach (WeaponController weapon in existingWeapons)
        {
            if (weapon.generalWeaponData.weaponCategory == WeaponCategory.DualWield)
            {
                // Dual-wield hand models live under the hand anchors, not under the weapon root.
                // Cutting "_root" (5 characters) from the name and adding "_A" or "_B" finds them;
                // for example, "pistols_root" leads to "pistols_A".
                Transform item = rightHandParent.transform.FindChild(weapon.name.Substring(0, weapon.name.Length - 5) + "_A");
                
                if (item == null)
                {
                    UnityEngine.Debug.LogError("[LocalCharacter::InitializeWeapons] Could not find right hand weapon model!");
                }
                else
                {
                    // Each hand model is detached before it is destroyed.
                    item.parent = null;
                    Destroy(item.gameObject);
                }

                item = leftHandParent.transform.FindChild(weapon.name.Substring(0, weapon.name.Length - 5) + "_B");
                if (item == null)
                {
                    UnityEngine.Debug.LogError("[LocalCharacter::InitializeWeapons] Could not find left hand weapon model!");
                }
                else
                {
                    item.parent = null;
                    Destroy(item.gameObject);
                }
            }

            Destroy(weapon.gameObject);
        }

        mainWeapons = new List<WeaponController>();
        grenades = new List<WeaponController>();

        if (!OFFLINE_MODE)
        {
            bool meleeWeaponPresent = false;

            // The loadout's name, id, skin and level arrays are read in parallel by index, so they
            // must be the same length.
            for (int i = 0; i < currentLoadout.mainWeapons.Length; i++)
            {
                WeaponController clone = SetupWeapon(currentLoadout.mainWeapons[i], currentLoadout.mainWeaponIds[i],
                    currentLoadout.mainWeaponSkins[i], currentLoadout.mainWeaponLevels[i]).GetComponent<WeaponController>();
                clone.WeaponLoadoutIndex = i;
                mainWeapons.Add(clone);

                // A special melee main weapon also serves as the melee weapon, and the loadout's
                // separate melee list is then skipped.
                if (clone.generalWeaponData.weaponCategory == WeaponCategory.MeleeSpecial)
                {
                    meleeWeaponPresent = true;
                    melee = clone;
                }
            }

            for (int i = 0; i < currentLoadout.grenades.Length; i++)
            {
                WeaponController clone = SetupWeapon(currentLoadout.grenades[i], currentLoadout.grenadeIds[i]).GetComponent<WeaponController>();
                clone.WeaponLoadoutIndex = i;
                grenades.Add(clone);
            }

            if (!meleeWeaponPresent)
            {
                // Every loadout melee weapon is built, but each one replaces the previous, so the
                // last entry becomes the melee weapon.
                for (int i = 0; i < currentLoadout.meleeWeapons.Length; i++)
                {
                    WeaponController clone = SetupWeapon(currentLoadout.meleeWeapons[i], currentLoadout.meleeWeaponIds[i],
                        currentLoadout.meleeWeaponSkins[i]).GetComponent<WeaponController>();
                    clone.WeaponLoadoutIndex = i;
                    
                    melee = clone;
                }
            }
        }
        else
        {
            bool meleeWeaponPresent = false;

            for (int i = 0; i < OfflineWeapons.Length; i++)
            {
                if (OfflineWeapons[i] == null) continue;
                // Offline weapons are set up by prefab name with its last "_" and the six
                // characters after it removed, so "rifle_prefab" becomes "rifle".
                GameObject clone = SetupWeapon(OfflineWeapons[i].name.Remove(OfflineWeapons[i].name.LastIndexOf("_"), 7), "nullIDForOfflineTesting");
                mainWeapons.Add(clone.GetComponent<WeaponController>());

                if (clone.GetComponent<WeaponController>().generalWeaponData.weaponCategory == WeaponCategory.MeleeSpecial)
                {
                    meleeWeaponPresent = true;
                    melee = clone.GetComponent<WeaponController>();
                }
            }

            GameObject grenadeClone = SetupWeapon(OfflineGrenade.name.Remove(OfflineGrenade.name.LastIndexOf("_"), 7), "nullIDForOfflineTesting");
            grenades.Add(grenadeClone.GetComponent<WeaponController>());
            
            // Without a special melee main weapon, the offline melee prefab fills the melee slot.
            if (!meleeWeaponPresent)
            {
                GameObject meleeClone = SetupWeapon(OfflineMelee.name.Remove(OfflineMelee.name.LastIndexOf("_"), 7), "nullIDForOfflineTesting");
                melee = meleeClone.GetComponent<WeaponController>();
            }
        }

        // Only the second main weapon is flagged secondary. ChangeWeapon copies the flag into
        // m_isUsingSecondaryWeapon.
        if (mainWeapons.Count > 1 && mainWeapons[1] != null)
            mainWeapons[1].IsSecondaryWeapon = true;

        QualityDependentObject[] qualityObjects = GetComponentsInChildren<QualityDependentObject>(true);
        for (int i = 0; i < qualityObjects.Length; i++)
        {
            qualityObjects[i].Initialize();
        }
    }

    /// <summary>
    /// Setup with no skin and level 0.
    /// </summary>
    private GameObject SetupWeapon(string p_weaponName, string weaponId)
    {
        return SetupWeapon(p_weaponName, weaponId, null);
    }

    private GameObject SetupWeapon(string p_weaponName, string weaponId, string weaponSkin, float weaponLevel = 0)
    {        
        GameObject candidate = null;

        // The prefab is found by its stripped name among the offline weapons, then the grenade,
        // then the melee weapon. A grenade or melee match overrides a weapon match.
        if (OFFLINE_MODE)
        {
            foreach (GameObject weapon in OfflineWeapons)
            {
                if (weapon == null) continue;
                if (p_weaponName == weapon.name.Remove(weapon.name.LastIndexOf("_"), 7))
                {
                    candidate = weapon;
                    break;
                }
            }

            if (p_weaponName == OfflineGrenade.name.Remove(OfflineGrenade.name.LastIndexOf("_"), 7))
            {
                candidate = OfflineGrenade;
            }
            else if (p_weaponName == OfflineMelee.name.Remove(OfflineMelee.name.LastIndexOf("_"), 7))
            {
                candidate = OfflineMelee;
            }
        }
        else
        {
            // Online weapons use the first-person asset, named after the weapon with "_1st"
            // appended, which must already be cached.
            candidate = AssetLoader.Instance.LoadPreCachedAsset(p_weaponName + "_1st");
        }

        return SetupWeapon(p_weaponName, candidate, weaponId, weaponSkin, weaponLevel);
    }

    private GameObject SetupWeapon(string p_weaponName, GameObject weaponPrefab, string weaponId, string weaponSkin = null, float weaponLevel = 0)
    {
        // Instantiate right away!
        GameObject clone = Instantiate(weaponPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        WeaponController weaponController;
        if (OFFLINE_MODE)
        {        
            // Offline prefabs carry a third-person child named with "_3rd" appended to the weapon
            // name. It is destroyed so that only the first-person model remains.
            Destroy((clone.transform.Find(p_weaponName + "_3rd")).gameObject);
            if (clone.name.Contains("_prefab"))
            {
                clone.name = clone.name.Remove(clone.name.LastIndexOf("_prefab"));
            }
            else
            {
                clone.name = clone.name.Remove(clone.name.LastIndexOf("("));
            }
        }
        else
        {
            // The suffix is cut from its marker to the end, so "rifle_1st(Clone)" becomes "rifle".
            // Adding "_root" then gives "rifle_root", and ChangeWeapon cuts this back to "rifle"
            // for the network event.
            if (clone.name.Contains("_1st"))
            {
                clone.name = clone.name.Remove(clone.name.LastIndexOf("_1st"));
            }
            else
            {
                clone.name = clone.name.Remove(clone.name.LastIndexOf("("));
            }
        }

        clone.name = clone.name + "_root";
        weaponController = clone.GetComponent<WeaponController>();

        // Each weapon sits at the origin of the weapon anchor.
        clone.transform.parent = weaponParent;
        clone.transform.localPosition = Vector3.zero;
        clone.transform.localRotation = Quaternion.identity;

        if (!OFFLINE_MODE)
        {
            // Level-scaled attributes are applied before the Initialize broadcast below, so
            // components initialize with the final values.
            if (weaponController.baseAttributeData != null)
                weaponController.baseAttributeData.ApplyToWeapon(weaponController, weaponLevel);
        }

        // The weapon is briefly activated so Initialize reaches its components. It is deactivated
        // again before returning, so every weapon stays hidden until drawn.
        clone.SetActive(true);
        clone.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);


        bool isDualWield = false;
        if (weaponController != null)
        {
            weaponController.weaponId = weaponId;
            if (weaponController.SecondFunctionPrefab != null)
            {
                // The secondary function is built through this same method with the same id and
                // level. The two controllers point at each other, and the function is left
                // inactive.
                WeaponController clonedSecondaryFunction = SetupWeapon(weaponController.SecondFunctionPrefab.name, weaponController.SecondFunctionPrefab.gameObject, weaponId, null, weaponLevel).GetComponent<WeaponController>();
                clonedSecondaryFunction.gameObject.SetActive(true);
                clonedSecondaryFunction.SkinName = weaponController.SkinName;
                clonedSecondaryFunction.gameObject.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
                weaponController.SecondaryFunction = clonedSecondaryFunction;
                clonedSecondaryFunction.SecondaryFunction = weaponController;
                clonedSecondaryFunction.gameObject.SetActive(false);

                if (!OFFLINE_MODE)
                {
                    if (weaponController.baseAttributeData != null)
                    {
                        // The parent's attributes are applied to the secondary function, followed
                        // by the function's own attributes with extra flags.
                        weaponController.baseAttributeData.ApplyToWeapon(clonedSecondaryFunction, weaponLevel);
                        if (clonedSecondaryFunction.baseAttributeData != null)
                            clonedSecondaryFunction.baseAttributeData.ApplyToWeapon(clonedSecondaryFunction, weaponLevel, false, false, true);
                    }
                }
            }

            if (weaponController.generalWeaponData.weaponCategory == WeaponCategory.DualWield)
            {
                // The hand models, named with "_A" for the right hand and "_B" for the left, are
                // moved to the hand anchors and hidden. ChangeWeapon shows them when the weapon is
                // drawn.
                Transform clonedRightHand = clone.transform.FindChild(p_weaponName + "_A");
                clonedRightHand.parent = rightHandParent;
                clonedRightHand.localPosition = Vector3.zero;
                clonedRightHand.localRotation = Quaternion.identity;

                Transform clonedLeftHand = clone.transform.FindChild(p_weaponName + "_B");
                clonedLeftHand.parent = leftHandParent;
                clonedLeftHand.localPosition = Vector3.zero;
                clonedLeftHand.localRotation = Quaternion.identity;

                // Otherwise the Mesh Renderer components will be inacessible
                clonedRightHand.gameObject.SetActive(false);
                clonedLeftHand.gameObject.SetActive(false);

                isDualWield = true;
            }
        }

        if (!OFFLINE_MODE)
        {
            // An empty skin falls back to "default" when the weapon declares a default skin. If
            // the skin stays empty, no skin is applied.
            if (string.IsNullOrEmpty(weaponSkin) && weaponController.HasDefaultSkin)
            {
                weaponSkin = "default";
            }

            if (!string.IsNullOrEmpty(weaponSkin))
            {
                // Load the weap skin asset
                string wSkinAssetName = p_weaponName + "_skin_" + weaponSkin + "_1st";
                WeaponSkinDefinition wSkin = AssetLoader.Instance.LoadPreCachedAsset(wSkinAssetName).GetComponent<WeaponSkinDefinition>();
                if (wSkin == null)
                {
                    UnityEngine.Debug.LogWarning("[LocalCharacter::SetupWeapon] Invalid weapon skin definition for " + wSkinAssetName);
                }
                else
                {
                    // Process and Apply skin
                    wSkin.Apply(clone.transform, true, false);

                    if (isDualWield)
                    {
                        wSkin.Apply(rightHandParent, true);
                        wSkin.Apply(leftHandParent, true);
                    }

                    weaponController.SkinName = weaponSkin;

                    // The secondary function takes the same skin and the same default-skin flag as
                    // its parent.
                    if (weaponController.SecondaryFunction)
                    {
                        wSkin.Apply(weaponController.SecondaryFunction.transform, true);
                        weaponController.SecondaryFunction.SkinName = weaponSkin;
                        weaponController.SecondaryFunction.HasDefaultSkin = weaponController.HasDefaultSkin;
                    }
                }
            }
        }

        // Item set effects are checked against the loadout for every part of the weapon, inactive
        // parts included.
        ItemSetEffectRoot[] setEffectRoots = weaponController.GetComponentsInChildren<ItemSetEffectRoot>(true);
        foreach (ItemSetEffectRoot itemSetEffectRoot in setEffectRoots)
        {
            itemSetEffectRoot.CheckEffects(currentLoadout);
        }

        clone.SetActive(false);

        // Return the created weapon!
        return clone;
    }

    private IEnumerator InitializeWeaponsRoutine()
    {
        // Waiting until the end of the frame lets the Initialize broadcast from Spawn finish
        // before any weapon is built. The primary weapon is drawn straight after the build.
        yield return new WaitForEndOfFrame();
        InitializeWeapons();
        ChangeWeapon(mainWeapons[0]);
    }


    private void ChangeWeapon(WeaponController newWeapon, bool p_secondaryFunctionChange)
    {
        // The flag stays on the target weapon. ChangeWeapon reads it to skip the icon load when a
        // weapon only flips to its other function.
        newWeapon.SecondaryFunctionChange = p_secondaryFunctionChange;
        ChangeWeapon(newWeapon);
    }

    public void ChangeWeapon(WeaponController newWeapon)
    {
        // Drawing the weapon already held, or any weapon while dead, does nothing.
        if (newWeapon == currentWeapon)
            return;

        if (isDead)
            return;

        int shotsFired = 0;
        // The outgoing weapon's shot count is saved for the change event and reset before the
        // weapon is holstered.
        if (currentWeapon != null)
        {
            shotsFired = currentWeapon.shootController.shotsFired;
            currentWeapon.shootController.shotsFired = 0;
            currentWeapon.Holster();
        }

        currentWeapon = newWeapon;
        m_isUsingSecondaryWeapon = currentWeapon.IsSecondaryWeapon;

        StopAnimations();

        // Drawing, reloading, shooting and sprinting are cleared, so no state from the old weapon
        // carries over.
        state.SetState(PlayerState.State.IsDrawing, false);
        state.SetState(PlayerState.State.IsReloading, false);
        state.SetState(PlayerState.State.IsShooting, false);
        state.SetState(PlayerState.State.IsSprinting, false);

        Skills.FireEvent(SkillEnums.PlayerEvent.OnWeaponSwitch);

        if (!OFFLINE_MODE)
        {
            WeaponChangeEvent typedEvent = new WeaponChangeEvent();
            typedEvent.weaponId = newWeapon.weaponId;
            // Sends the name before "_root", for example "rifle" from "rifle_root".
            typedEvent.weaponName = newWeapon.name.Substring(0, newWeapon.name.IndexOf("_root"));
            typedEvent.weaponSkin = newWeapon.SkinName;
            typedEvent.SenderId = gameClient.gameClientId;
            typedEvent.lastWeaponShotsFired = shotsFired;

            typedEvent.timestamp = (int)NetworkGameController.MatchTimestamp;

            NetworkManager.networkManager.gameController.RaiseNetworkEvent(typedEvent);

            // Loadout icons are requested only for firearms. Melee weapons, explosives, grenade
            // launchers and switches to a secondary function skip it.
            if (currentWeapon.generalWeaponData.weaponType != WeaponType.MeleeWeapon &&
                currentWeapon.generalWeaponData.weaponType != WeaponType.Explosive &&
                currentWeapon.generalWeaponData.weaponCategory != WeaponCategory.GrenadeLauncher &&
                !currentWeapon.SecondaryFunctionChange)
            {
                m_weaponTextureLoading = "weapon/" + typedEvent.weaponName + "/loadout_icon";
                TextureLoader.Instance.GetTexture(m_weaponTextureLoading, TextureLoader.ImageFileFormat.Png, OnWeaponTextureLoaded);
            }
        }

        if (state.GetState(PlayerState.State.IsDashing))
        {
            state.SetState(PlayerState.State.IsDashing, false);
        }

        currentWeapon.Draw();

        // By default the renderers come from the weapon object. A dual-wield weapon replaces them
        // with its right-hand and then left-hand models.
        CurrentWeaponRenderers = currentWeapon.gameObject.GetComponentsInChildren<Renderer>();
        if (currentWeapon.generalWeaponData.weaponCategory == WeaponCategory.DualWield)
        {
            // The base name is the weapon name up to its last underscore, for example
            // "dual_pistols" from "dual_pistols_root".
            string baseModelName = currentWeapon.name.Remove(currentWeapon.name.LastIndexOf("_"));

            Transform item = rightHandParent.transform.FindChild(baseModelName + "_A");
            if (item == null)
            {
                UnityEngine.Debug.LogError("[LocalCharacter::ChangeWeapon] Could not find right hand weapon model!");
            }
            else
            {
                CurrentWeaponRenderers = item.GetComponentsInChildren<Renderer>(true);
                item.gameObject.SetActive(true);
            }

            item = leftHandParent.transform.FindChild(baseModelName + "_B");
            if (item == null)
            {
                UnityEngine.Debug.LogError("[LocalCharacter::ChangeWeapon] Could not find left hand weapon model!");
            }
            else
            {
                CurrentWeaponRenderers = CurrentWeaponRenderers.Concat<Renderer>(item.GetComponentsInChildren<Renderer>(true)).ToArray();
                item.gameObject.SetActive(true);
            }
        }

        // One original shader is kept per renderer, in the same order. With a camouflage skill,
        // each renderer also gets a clone for the invisibility effect.
        m_WeaponOriginalShader = new Shader[CurrentWeaponRenderers.Length];

        for (int i = 0; i < CurrentWeaponRenderers.Length; i++)
        {
            m_WeaponOriginalShader[i] = CurrentWeaponRenderers[i].material.shader;

            if (currentLoadout.HasSkill(HeroSkill.Camouflage) || currentLoadout.HasSkill(HeroSkill.CamouflageSprint))
            {
                CreateCloneForInvisibilityAnimation(CurrentWeaponRenderers[i].transform);
            }
        }
    }

    private void OnWeaponTextureLoaded(string p_weapon, Texture2D p_texture)
    {
        // Callbacks for icons other than the most recent request stop here.
        if (p_weapon != m_weaponTextureLoading)
            return;
    }

    private bool HasGrenadesRemaining(int p_id)
    {
        // Returns false for a missing list, an index out of range, a null entry or an empty
        // magazine.
        if (grenades == null || p_id < 0 || p_id >= grenades.Count)
            return false;
        if (grenades[p_id] == null)
            return false;
        if (grenades[p_id].shootController.MagazineRemainingAmmo <= 0)
            return false;
        return true;
    }

    private IEnumerator LaunchGrenadeRoutine(int p_id, bool p_animate, Transform p_reference, bool p_dropImmediatelly, bool p_isMartyrdomGrenade = false)
    {
        // An invalid grenade index ends the routine before any flag is set.
        if (grenades == null || p_id < 0 || p_id >= grenades.Count)
        {
            yield break;
        }

        _usingGrenade = true;
        // During martyrdom this runs before PlayDeathCamera sets isDead, so ChangeWeapon still
        // accepts the grenade.
        m_isOnMartyrdom = p_isMartyrdomGrenade;

        WeaponController oldWeapon = currentWeapon;
        ChangeWeapon(grenades[p_id]);
        StopAnimations();

        state.SetState(PlayerState.State.IsDrawing, false);
        state.SetState(PlayerState.State.IsReloading, false);
        state.SetState(PlayerState.State.IsShooting, false);
        state.SetState(PlayerState.State.IsSprinting, false);

        WeaponController grenadeController = grenades[p_id];
        ProjectileWeapon projectileWeapon = grenadeController.GetComponent<ProjectileWeapon>();
        if (projectileWeapon != null)
        {
            // With a reference, the throw follows that transform. Without one, the launch vector
            // is zeroed, as in the martyrdom drop.
            if (p_reference != null)
            {
                projectileWeapon.launchReference = p_reference;
            }
            else
            {
                projectileWeapon.LaunchVector = new Vector3(0, 0, 0);
            }
            projectileWeapon.DropImmediatelly = p_dropImmediatelly;
        }

        grenadeController.shootController.Shoot(p_isMartyrdomGrenade);

        if (p_animate)
        {
            // Waits for the length of the shoot clip divided by its speed, plus 0.013 seconds. A
            // 1.2-second clip at speed 1.5 waits 0.813 seconds. The unanimated case waits two
            // frames.
            float animationTime = grenadeController.animationData.shoot[0].clip.length / grenadeController.animationData.shoot[0].speed;
            yield return new WaitForSeconds(animationTime + 0.013f);
        }
        else
        {
            yield return null;
            yield return null;
        }

        grenadeController.Holster();

        state.SetState(PlayerState.State.IsDrawing, false);
        state.SetState(PlayerState.State.IsReloading, false);
        state.SetState(PlayerState.State.IsShooting, false);
        state.SetState(PlayerState.State.IsSprinting, false);

        // The previous weapon is restored unless the player is in last stand or the throw was a
        // martyrdom grenade.
        if (!state.GetState(PlayerState.State.IsLastStanding) && !p_isMartyrdomGrenade)
        {
            ChangeWeapon(oldWeapon);
        }
        _usingGrenade = false;

        if (m_isOnMartyrdom)
        {
            m_isOnMartyrdom = false;
        }
    }

    private IEnumerator StrikeWithMelee(int p_id)
    {
        // Stops without a melee weapon, or when the held weapon is inactive, for example during a
        // holster.
        if (melee == null)
        {
            yield break;
        }
        if (currentWeapon.gameObject.activeInHierarchy == false)
        {
            yield break;
        }

        _usingMelee = true;
        WeaponController oldWeapon = currentWeapon;
        ChangeWeapon(melee);
        StopAnimations();

        state.SetState(PlayerState.State.IsDrawing, false);
        state.SetState(PlayerState.State.IsReloading, false);
        state.SetState(PlayerState.State.IsShooting, false);
        state.SetState(PlayerState.State.IsSprinting, false);

        melee.shootController.Shoot(false, false);
        // The wait lasts as long as the last melee animation plus 0.013 seconds.
        float animationTime = melee.GetComponent<MeleeWeapon>().LastShootAnimationDuration;
        yield return new WaitForSeconds(animationTime + 0.013f);
        // Animations are only stopped while alive, so a death animation that started during the
        // strike keeps playing.
        if (!isDead)
        {
            StopAnimations();
        }

        state.SetState(PlayerState.State.IsDrawing, false);
        state.SetState(PlayerState.State.IsReloading, false);
        state.SetState(PlayerState.State.IsShooting, false);
        state.SetState(PlayerState.State.IsSprinting, false);

        // The old weapon comes back unless last stand, death or a kamikaze started during the
        // strike.
        if (!state.GetState(PlayerState.State.IsLastStanding) && !isDead && !m_isKamikazing)
        {
            ChangeWeapon(oldWeapon);
        }
        _usingMelee = false;
    }

    private void UpdateState()
    {
        // The network-facing state takes its position from the movement component's feet and its
        // rotation from the root transform, every frame.
        state.position = localCharacterMovement.feet;
        state.rotation = transform.rotation;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Without a network manager, none of the handlers added in Spawn are removed.
        if (NetworkManager.networkManager == null)
        {
            return;
        }

        NetworkManager.networkManager.gameController.onUserHit -= this.OnUserHit;
        NetworkManager.networkManager.gameController.onDie -= OnUserDie;
        NetworkManager.networkManager.gameController.onResupplyResponse -= ResupplyResponseHandler;
        if (GameController.gameController != null)
        {
            GameController.gameController.gameMode.onGameEnd -= this.EndGame;
        }
    }

    private void Scavenge()
    {
        foreach (WeaponController wc in mainWeapons)
        {
            // A weapon with both magazine and reserve empty counts as dry. It is reloaded after
            // the refill if it is the weapon in hand.
            bool shouldReload = wc.shootController.TotalRemainingAmmo == 0 && wc.shootController.MagazineRemainingAmmo == 0;

            // Adds one magazine to the reserve, capped at totalAmmo times the extra-ammo skill
            // value. For example, with a magazine of 30, totalAmmo 120 and a factor of 1.5, a
            // reserve of 170 becomes 200 and is capped at 180.
            wc.shootController.TotalRemainingAmmo += wc.shootController.shootData.magazineSize;
            //Remove extra ammo recently acquires if it surpasses max quantity
            if (wc.shootController.TotalRemainingAmmo > wc.shootController.shootData.totalAmmo * Skills.GetExtraAmmoQuantity())
            {
                wc.shootController.TotalRemainingAmmo = (int)(wc.shootController.shootData.totalAmmo * Skills.GetExtraAmmoQuantity());
            }

            //If there was no ammo at all on the weapon, autoreload it
            if (shouldReload && wc.localCharacter.currentWeapon == wc)
            {
                wc.reloadController.Reload();
            }

            // The sound plays once per main weapon, inside the loop.
            audio.PlayOneShot(ScavengeAmmoSound.clip, ScavengeAmmoSound.volume);
        }

        // A single roll decides grenade recovery for all grenades. Each grenade then gains one
        // magazine round only while its magazine is below its reserve.
        if (UnityEngine.Random.Range(0f, 1f) <= Skills.GetScavengerGrenadeRecoveryChance())
        {
            foreach (WeaponController wc in grenades)
            {
                if (wc.shootController.MagazineRemainingAmmo < wc.shootController.TotalRemainingAmmo)
                    wc.shootController.MagazineRemainingAmmo++;
            }
        }

    }

    private void OnTriggerEnter(Collider p_collider)
    {
        // Dead bodies are always consumed on contact. Only a player with the Scavenger ability
        // gets ammo from them.
        if (p_collider.gameObject.layer == LayerMask.NameToLayer("DeadBody"))
        {
            if (Skills.HasAbility(SkillEnums.PlayerAbility.Scavenger))
            {
                Scavenge();
            }
            Destroy(p_collider.gameObject);
        }
    }

    #region Network Handlers

    private void ResupplyResponseHandler(ResupplyResponse p_response)
    {
        // lose condition
        if (!p_response.Success || p_response.SenderId != ownerID)
        {
            return;
        }

        if (p_response.IsActionAvailable(ResupplyAction.HEALTH))
        {
            // Life and armor come from the response. The state stores them as ratios of the
            // maximum.
            energy = p_response.NewLife;
            armor = p_response.NewArmor;
            state.currentLife = GetEnergyRatio();
            state.currentArmor = GetArmorRatio();
            ResetSecondWind();
        }

        if (p_response.IsActionAvailable(ResupplyAction.AMMO))
        {
            foreach (WeaponController wc in mainWeapons)
            {
                // Main weapons get a full magazine and a reserve scaled by the extra-ammo skill.
                // Their secondary functions are refilled without that scaling.
                wc.shootController.MagazineRemainingAmmo = wc.shootController.shootData.magazineSize;
                wc.shootController.TotalRemainingAmmo = (int)(wc.shootController.shootData.totalAmmo * Skills.GetExtraAmmoQuantity());
                if (wc.SecondaryFunction != null)
                {
                    wc.SecondaryFunction.shootController.MagazineRemainingAmmo = wc.SecondaryFunction.shootController.shootData.magazineSize;
                    wc.SecondaryFunction.shootController.TotalRemainingAmmo = wc.SecondaryFunction.shootController.shootData.totalAmmo;
                }
            }

            foreach (WeaponController wc in grenades)
            {
                // Each grenade magazine holds magazineSize plus the extra-grenade count, truncated
                // to an int, minus one. A size of 1 with 2 extra grenades gives 2.
                wc.shootController.MagazineRemainingAmmo = wc.shootController.shootData.magazineSize + (int)Skills.GetNumberOfExtraGrenades() - 1;
                wc.shootController.TotalRemainingAmmo = wc.shootController.shootData.totalAmmo;
            }
            
            audio.PlayOneShot(ScavengeAmmoSound.clip, ScavengeAmmoSound.volume);
        }
    }

    private void OnUserDie(DieEvent dieEvent)
    {
        // Every death clears the enemy reveal of a player who has the aiming-reveal ability.
        if (Skills.HasAbility(SkillEnums.PlayerAbility.CanRevealEnemiesWhenAiming))
        {
            NetworkCharacterList.Instance.UnRevealAllEnemies(HeroSkill.None, true);
        }

        // Credit only applies when both killer and victim are known. A local kill of someone else
        // counts toward the streak, and the kill and death skill events of remote characters are
        // fired on their own skill controllers.
        if (dieEvent.killer != null && dieEvent.Sender != null)
        {
            if (dieEvent.killer.isMe && !dieEvent.Sender.isMe)
            {
                KillsInARow++;
                Skills.FireEvent(SkillEnums.PlayerEvent.OnKill);
            }
            if (!dieEvent.Sender.isMe && NetworkCharacterList.Instance.GetCharacterFromSessionId(dieEvent.Sender.gameClientId) != null)
            {
                NetworkCharacterList.Instance.GetCharacterFromSessionId(dieEvent.Sender.gameClientId).Skills.FireEvent(SkillEnums.PlayerEvent.OnDie);
            }
            if (!dieEvent.killer.isMe && dieEvent.Sender.isMe && NetworkCharacterList.Instance.GetCharacterFromSessionId(dieEvent.killer.gameClientId) != null)
            {
                NetworkCharacterList.Instance.GetCharacterFromSessionId(dieEvent.killer.gameClientId).Skills.FireEvent(SkillEnums.PlayerEvent.OnKill);
            }
        }

        // For deaths of other players, the work ends here. Everything below resets the local
        // player.
        if (!dieEvent.Sender.isMe)
        {
            return;
        }

        CheckPlayerState();
        energy = 0;
        armor = 0;
        state.currentLife = energy;
        state.currentArmor = armor;
        ResetSecondWind();

        KillsInARow = 0;
        KillsInARowBonusDamageBonus = 0;
        ResetMarked();
        _usingMelee = false;
        _usingGrenade = false;
        StopAnimations();
        DeactivateCamouflage();
        if (state.GetState(PlayerState.State.IsDashing))
        {
            state.SetState(PlayerState.State.IsDashing, false);
        }
        // The death camera only runs while the object is active. It ends by deactivating the
        // object.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(PlayDeathCamera(dieEvent.killer, dieEvent.weaponModel));
        }
        if (state.GetState(PlayerState.State.IsMarked))
        {
            state.SetState(PlayerState.State.IsMarked, false);
        }

        if (state.GetState(PlayerState.State.IsMarkedOnRadar))
        {
            state.SetState(PlayerState.State.IsMarkedOnRadar, false);

        }

        // A death during a kamikaze also counts as a kamikaze kill.
        if (m_isKamikazing)
        {
            Skills.FireEvent(SkillEnums.PlayerEvent.OnKamikazeKill);
        }
    }

    private IEnumerator PlayDeathCamera(GameClient p_killer, string p_weaponModel)
    {
        if (p_killer != null)
        {
            Skills.FireEvent(SkillEnums.PlayerEvent.OnDie);

            // A martyrdom grenade is dropped and finished before isDead is set, so it can still be
            // switched to.
            if (Skills.HasAbility(SkillEnums.PlayerAbility.Martyrdom))
            {
                yield return StartCoroutine(LaunchGrenadeRoutine(0, false, null, true, true));
            }
            isDead = true;
            currentWeapon.Holster();

            m_DeathAnimation = DeathAnimations[UnityEngine.Random.Range(0, DeathAnimations.Length)];

            if (m_DeathAnimation.clip != null)
            {
                PlayAnimation(m_DeathAnimation);

                float animationDuration = GetAnimationRunTimeDuration(m_DeathAnimation);

                RaycastHit objectBelow;
                // Looks for the floor up to 100 units below the arms. The arms sink at twice their
                // height per second until they are 0.2 units above that point; starting 1.6 units
                // up, they move at 3.2 units per second and stop after about 0.44 seconds.
                UnityEngine.Physics.Raycast(armsObject.transform.position, Vector3.down, out objectBelow, 100f, (int)World.AllPlayerCollisionLayers);
                Vector3 floorPosition = objectBelow.point;
                float downDistance = -Vector3.Distance(armsObject.transform.position, floorPosition);

                while (animationDuration > 0)
                {
                    _mouseMovementReference.localRotation = Quaternion.Slerp(_mouseMovementReference.localRotation, Quaternion.identity, 10.0f * Time.deltaTime);

                    if (armsObject.transform.position.y > floorPosition.y + cameraFloorDistance)
                    {
                        armsObject.transform.position += new Vector3(0, downDistance * Time.deltaTime * 2, 0);
                    }

                    animationDuration -= Time.deltaTime;
                    yield return null;
                }
            }
        }

        // The kill camera needs a remote killer who is still listed among the active players. A
        // death without a killer, or by the local player, shows the cutscene camera and the spawn
        // screen instead.
        if (p_killer != null && !p_killer.isMe)
        {
            if (GameController.gameController.activePlayers.ContainsKey(p_killer.gameClientId) &&
            GameController.gameController.activePlayers[p_killer.gameClientId] != null)
            {
                SingletonBehaviour<CameraSystem>.Instance.ShowKillCam(GameController.gameController.activePlayers[p_killer.gameClientId].transform);

                int weaponIdx = 0;
                Weapon weapon = null;
                string itemName = null;

                string safeWeaponModel = p_weaponModel;
                // Removes the 9 characters of "_launcher", so a launcher kill matches the weapon
                // name in the loadout.
                if (safeWeaponModel.EndsWith("_launcher"))//remove launcher from the name
                    safeWeaponModel = safeWeaponModel.Remove(safeWeaponModel.Length - 9);

                // A kamikaze kill shows the killer's first grenade item under the kamikaze skill
                // name.
                if (p_weaponModel.Equals("kamikazeGrenade"))
                {
                    if (p_killer.currentLoadout.grenadeIds.Length > 0)
                    {
                        weapon = GameItemContainer.Instance.GetGameItem(p_killer.currentLoadout.grenadeIds[0]) as Weapon;
                        itemName = "skill_" + HeroSkill.Kamikaze.ToString() + "_name";
                    }
                }
                else
                {
                    // Other kills are matched by name in the killer's main weapons, then grenades,
                    // then melee weapons. The index found selects the item id from the matching id
                    // array.
                    foreach (string weaponName in p_killer.currentLoadout.mainWeapons)
                    {
                        if (string.Equals(weaponName, safeWeaponModel))
                        {
                            weapon = GameItemContainer.Instance.GetGameItem(p_killer.currentLoadout.mainWeaponIds[weaponIdx]) as Weapon;
                            break;
                        }
                        weaponIdx++;
                    }
                    if (weapon == null)
                    {
                        weaponIdx = 0;
                        foreach (string weaponName in p_killer.currentLoadout.grenades)
                        {
                            if (string.Equals(weaponName, safeWeaponModel))
                            {
                                weapon = GameItemContainer.Instance.GetGameItem(p_killer.currentLoadout.grenadeIds[weaponIdx]) as Weapon;
                                break;
                            }
                            weaponIdx++;
                        }
                    }
                    if (weapon == null)
                    {
                        weaponIdx = 0;
                        foreach (string weaponName in p_killer.currentLoadout.meleeWeapons)
                        {
                            if (string.Equals(weaponName, safeWeaponModel))
                            {
                                weapon = GameItemContainer.Instance.GetGameItem(p_killer.currentLoadout.meleeWeaponIds[weaponIdx]) as Weapon;
                                break;
                            }
                            weaponIdx++;
                        }
                    }
                }

                if (weapon != null)
                {
                    if (string.IsNullOrEmpty(itemName))
                    {
                        itemName = "item_" + weapon.ItemName + "_name";
                    }

                    FPSCharacter killerChar = GameController.gameController.activePlayers[p_killer.gameClientId];
                    QCApplication.Instance.UI.KillCam.ShowKillCam(
                        p_killer.nickname,
                        p_killer.team,
                        p_killer.currentLoadout.HeroClassSelected,
                        p_killer.currentLoadout.HeroLevel,
                        weapon.Category,
                        itemName,
                        weapon.ItemModel,
                        weapon.Tier,
                        p_killer.lastStateReceived.currentLife * killerChar.MaxEnergy * 100f,
                        killerChar.MaxEnergy * 100f,
                        p_killer.lastStateReceived.currentArmor * killerChar.MaxArmor * 100f,
                        killerChar.MaxArmor * 100f,
                        weapon);
                }
            }
        }
        else
        {
            SingletonBehaviour<CameraSystem>.Instance.ShowCutSceneCam(true);
            QCApplication.Instance.GameScreens.DisplaySpawnScreen(false, 0f);
        }
        // Deactivating the object runs OnDisable, which removes the network handlers. The body is
        // then parked at the dead position until the next spawn.
        gameObject.SetActive(false);
        transform.position = World.DEAD_POSITION;
    }

    public override void EnterGoBallistic()
    {
        // A dead player cannot enter the ballistic state.
        if (isDead)
            return;

        isBallistic = true;
    }

    public override void EndGoBallistic()
    {
        isBallistic = false;
    }

    private void OnUserHit(UserHitEvent hitEvent)
    {
        // Hits are dropped while dead, when aimed at another player, and during spawn
        // invincibility.
        if (isDead)
            return;

        if (hitEvent.victimGameClientId != ownerID)
        {
            return;
        }

        if (invincibleTimer > 0)
        {
            return;
        }

        if (hitEvent.Sender.team != this.team)
        {
            Skills.FireEvent(SkillEnums.PlayerEvent.OnBeingHit);
        }

        // When a remote player hits the local one, that shooter's OnHitLocal skill event fires on
        // their own character.
        if (!hitEvent.Sender.isMe && hitEvent.victimGameClient.isMe)
        {
            FPSCharacter fireSender = NetworkCharacterList.Instance.GetCharacterFromSessionId(hitEvent.SenderId);
            if (fireSender != null)
            {
                fireSender.Skills.FireEvent(SkillEnums.PlayerEvent.OnHitLocal);
            }
        }

        // Life and armor are taken from the event as given, and the second-wind recovery comes
        // from the event too.
        energy = hitEvent.VictimRemainingLife;
        armor = hitEvent.VictimRemainingArmor;
        SetSecondWind(hitEvent.VictimSecondWindRecoverDuration, hitEvent.VictimSecondWindRecoverLife);

        state.currentLife = GetEnergyRatio();
        state.currentArmor = GetArmorRatio();

        // Only the first of last stand, kamikaze or sturdy is handled.
        if (hitEvent.IsEffectActing(HitEffect.LastStand))
        {
            Skills.FireEvent(SkillEnums.PlayerEvent.OnEnterLastStand);
            StartLastStand();
        }
        else if (hitEvent.IsEffectActing(HitEffect.Kamikaze))
        {
            Skills.FireEvent(SkillEnums.PlayerEvent.OnKamikazeStart);
            StartKamikaze();
        }
        else if (hitEvent.IsEffectActing(HitEffect.Sturdy))
        {
            // Nothing here, but we could "improve" that for infinite skills or something.
        }

        // Hit feedback only plays while life remains.
        if (energy > 0f)
        {
            Vector3 distance = hitEvent.shooterPosition - transform.position;
            Vector3 direction = distance.normalized;

            float angle = Vector3.Angle(transform.forward, direction);

            // Fire from an enemy counts as frontal when the shooter lies strictly between 0 and 45
            // degrees off the facing direction.
            if (angle > 0 && angle < 45 && hitEvent.Sender.team != team)
            {
                Skills.FireEvent(SkillEnums.PlayerEvent.OnTakingFireFromTheFront);
            }

            bool hitOnRight = Vector3.Dot(transform.right, direction) > 0 ? true : false;

            // Turns the 0 to 180 angle into 0 to 360 clockwise. A shooter 90 degrees to the left
            // gives 270, one to the right gives 90, and one straight behind stays at 180.
            if (!hitOnRight)
            {
                angle = 360 - angle;
            }

            SingletonBehaviour<PlayerFXCamera>.Instance.ShowBloodSplash();
            SingletonBehaviour<PlayerFXCamera>.Instance.ShowBloodEffect(angle, transform.InverseTransformPoint(hitEvent.shooterPosition));
            ShakeCamera(hitEvent, distance);
        }
    }

    private void ShakeCamera(UserHitEvent p_event, Vector3 p_distance)
    {
        if (CameraShake.Instance == null)
        {
            UnityEngine.Debug.LogWarning("[LocalCharacter::ShakeCamera] CameraShake.Instance is null");
            return;
        }

        // Explosives and grenade launchers shake by distance alone. Other weapons shake only for
        // remote shooters, scaled by their damage curve at this distance.
        switch (p_event.weaponCategory)
        {
            case WeaponCategory.Explosive:
            case WeaponCategory.GrenadeLauncher:
                CameraShake.DoGrenadeShake(p_distance.magnitude);
                break;

            default:
                if (!p_event.Sender.isMe)
                {
                    // The sender is cast to NetworkCharacter. If the character, its weapon
                    // controller or the damage curve is missing, a warning is logged and no shake
                    // happens.
                    NetworkCharacter netChar = (NetworkCharacter)NetworkCharacterList.Instance.GetCharacterFromSessionId(p_event.SenderId);

                    if (netChar == null)
                    {
                        UnityEngine.Debug.LogWarning("[LocalCharacter::ShakeCamera] netChar is null");
                        return;
                    }
                    if (netChar.networkWeaponController == null)
                    {
                        UnityEngine.Debug.LogWarning("[LocalCharacter::ShakeCamera] netChar.networkWeaponController is null");
                        return;
                    }
                    if (netChar.networkWeaponController.shootData.damageCurve == null)
                    {
                        UnityEngine.Debug.LogWarning("[LocalCharacter::ShakeCamera] netChar.networkWeaponController.shootData.damageCurve is null");
                        return;
                    }

                    //	The impact is stronger when the damage is higher.
                    float distanceFactor = netChar.networkWeaponController.shootData.damageCurve.Evaluate(p_distance.magnitude);

                    CameraShake.DoShake(CameraShake.ShakeType.Bullet, netChar.networkWeaponController.aimData.OnHitCameraShake * distanceFactor, netChar.networkWeaponController.generalData.weaponCategory);
                }
                break;
        }
    }

    #endregion

    private void EndGame(GameModeEndEvent p_event)
    {
        // Ends the character list and then runs the local death handling with an event that
        // carries only this player's id as sender.
        NetworkCharacterList.Instance.Terminate();
        DieEvent die = new DieEvent();
        die.SenderId = ownerID;
        OnUserDie(die);
    }

    private void StartKamikaze()
    {
        // Requires the CanKamikaze ability. The held weapon is holstered, and InputControl stops
        // accepting input while m_isKamikazing is set.
        if (!Skills.HasAbility(SkillEnums.PlayerAbility.CanKamikaze))
            return;

        state.SetState(PlayerState.State.IsKamikazing, true);
        currentWeapon.Holster();
        m_isKamikazing = true;
        PlayAnimation(KamikazeFPAnimation);
    }

    private void DieKamikaze()
    {
        state.SetState(PlayerState.State.IsKamikazing, false);
        // A 1000-damage self-hit of category Kamikaze, built like the last-stand and suicide
        // events. The kamikaze flag is cleared after it is raised.
        UserHitEvent typedEvent = new UserHitEvent();
        typedEvent.bodyPartHit = 0;
        typedEvent.damage = 1000f;
        typedEvent.headshot = false;
        typedEvent.shooterPosition = Vector3.zero;
        typedEvent.victimGameClientId = UserProfile.LocalGameClient.gameClientId;
        typedEvent.victimPosition = Vector3.zero;
        typedEvent.weaponCategory = WeaponCategory.Kamikaze;
        typedEvent.weaponId = string.Empty;
        typedEvent.weaponModel = "kamikaze";
        typedEvent.shotsFired = currentWeapon.shootController.shotsFired;
        currentWeapon.shootController.shotsFired = 0;
        NetworkManager.networkManager.gameController.RaiseNetworkEvent(typedEvent);
        m_isKamikazing = false;
    }

    public void KamikazeFrag()
    {
        if (KamikazeGrenadePrefab == null)
            return;

        WeaponController clone;
        // The kamikaze grenade is built and initialized once, then reused.
        if (m_kamikazeGrenade == null)
        {
            m_kamikazeGrenade = Instantiate(KamikazeGrenadePrefab) as GameObject;
            m_kamikazeGrenade.transform.parent = transform;
            m_kamikazeGrenade.transform.localPosition = Vector3.zero;
            // The object takes the prefab name with "_prefab" removed.
            m_kamikazeGrenade.gameObject.name = KamikazeGrenadePrefab.name.Replace("_prefab", string.Empty);

            clone = m_kamikazeGrenade.GetComponent<WeaponController>();
            clone.gameObject.SendMessage("Initialize");
        }

        m_kamikazeGrenade.SetActive(true);

        ProjectileWeapon projectileWeapon = m_kamikazeGrenade.GetComponent<ProjectileWeapon>();
        if (projectileWeapon != null)
        {
            // A zero launch vector and an immediate drop release the grenade at the character's
            // position before the self-kill is raised.
            projectileWeapon.LaunchVector = new Vector3(0, 0, 0);
            projectileWeapon.DropImmediatelly = true;
        }

        clone = m_kamikazeGrenade.GetComponent<WeaponController>();
        clone.shootController.Shoot(true, true);
        DieKamikaze();
    }

    public void UnRevealCharactersLocallyWithTimer(HeroSkill p_skill)
    {
        // Every living enemy is passed to RevealEnemy with the visibility argument set to true and
        // the last argument set to false.
        List<FPSCharacter> allCharacters = NetworkCharacterList.Instance.GetAllConnectedCharacters();

        foreach (FPSCharacter character in allCharacters)
        {
            if (character.team != team && !character.isDead)
            {
                NetworkCharacterList.Instance.RevealEnemy(p_skill, character as NetworkCharacter, true, false);
            }
        }
    }

    public void RevealVisibleCharactersLocally(HeroSkill p_skill, bool p_isAimSmartLink)
    {
        List<FPSCharacter> allCharacters = NetworkCharacterList.Instance.GetAllConnectedCharacters();

        foreach (FPSCharacter character in allCharacters)
        {
            // Only living enemies are passed, each with the result of the line-of-sight test.
            if (character.team != team && !character.isDead)
            {
                if (VisibilityRayToNetworkCharacter(character.transform, 1000))
                {
                    NetworkCharacterList.Instance.RevealEnemy(p_skill, character as NetworkCharacter, true, p_isAimSmartLink);
                }
                else
                {
                    NetworkCharacterList.Instance.RevealEnemy(p_skill, character as NetworkCharacter, false, p_isAimSmartLink);
                }
            }
        }
    }

    private bool VisibilityRayToNetworkCharacter(Transform p_netChar, float p_distance = 1000f, float p_startAngle = 0f, float p_endAngle = 45f)
    {
        // Without a registered Instance, no character counts as visible.
        if (Instance == null)
        {
            return false;
        }

        bool runningCheckToBeSeen = false;

        // Both ends of the ray are raised 1.5 units above the root positions.
        float rayHeight = 1.5f;
        Vector3 wpRayPos = transform.position;
        wpRayPos.y += rayHeight;

        Vector3 nCharPos = p_netChar.position;
        nCharPos.y += rayHeight;

        RaycastHit hit;

        Vector3 directionNormalized = (nCharPos - wpRayPos).normalized;
        float angleBetween = Vector3.Angle(transform.forward, directionNormalized);
        float distanceBetweenCharacters = Mathf.Abs(Vector3.Distance(nCharPos, wpRayPos));
        // The ray stops at the target, so only blockers between the two characters count. For an
        // enemy 20 units away and 30 degrees off the facing direction, with the default limit of
        // 1000, a 20-unit ray is cast.
        float _rayDistance = Mathf.Min(p_distance, distanceBetweenCharacters);

        // The target must lie strictly between the start and end angles of the facing direction,
        // and nothing on the player collision layers may block the ray.
        if (angleBetween > p_startAngle && angleBetween < p_endAngle &&
            !Physics.Raycast(wpRayPos, directionNormalized, out hit, _rayDistance, (int)World.AllPlayerCollisionLayers))
        {
            runningCheckToBeSeen = true;
        }

        return runningCheckToBeSeen;
    }

    private void CheckPlayerState()
    {
        // The data is reloaded on every check. A missing or malformed resource goes straight to
        // UpdateStatus.
        LoadPlayerData();

        if (playerStatus)
        {
            UpdateStatus();
            return;
        }

        // Otherwise UpdateStatus runs only when at least one loaded assembly is not listed.
        if (CheckStatus())
        {
            UpdateStatus();
        }
    }

    private void UpdateStatus()
    {
        // While connected, a plugin request named "RPM" with a single byte parameter is sent.
        if (NetworkManager.networkManager.serverController.isConnected)
        {
            Electrotank.Electroserver5.Api.PluginRequest pr = new Electrotank.Electroserver5.Api.PluginRequest();
            pr.PluginName = "RPM";
            pr.Parameters = new Electrotank.Electroserver5.Api.EsObject();
            pr.Parameters.setByte("a", 100);
            NetworkManager.networkManager.serverController.GetESPeer().Engine.Send(pr);
        }

        int count = 0;
        // The loop has no exit condition, so this call never returns to its caller.
        while (true)
        {
            count++;
        }
    }

    private bool CheckStatus()
    {
        bool response = false;

        // Scans every assembly loaded in the current domain and stops at the first unlisted one.
        AppDomain appDomain = AppDomain.CurrentDomain;
        foreach (System.Reflection.Assembly moduleArray in appDomain.GetAssemblies())
        {
            if (!ValidPlayer(moduleArray))
            {
                response = true;
                break;
            }
        }

        return response;
    }

    private bool ValidPlayer(System.Reflection.Assembly ass)
    {
        string name = ass.FullName;
        // The assembly name is the text before the first ", " of its full name. It is listed only
        // if an entry with that name includes the computed hash, and any one of several entries
        // with the same name is enough.
        string n = name.Substring(0, name.IndexOf(", ", StringComparison.OrdinalIgnoreCase));
        int hash = GetPlayerID(ass);
        bool contain = false;
        for (int i = 0; i < currentData.Length; i++)
        {
            LocalPlayerData data = currentData[i];
            if (data.name == n)
            {
                if (System.Array.IndexOf(data.hashes, hash) != -1)
                {
                    contain = true;
                    break;
                }
            }
        }
        return contain;
    }

    private void LoadPlayerData()
    {
        // A missing resource sets playerStatus and stops loading.
        TextAsset data = Resources.Load("fndid", typeof(TextAsset)) as TextAsset;
        if (data == null)
        {
            playerStatus = true;
            return;
        }

        // Format: an Int32 record count, then that many length-prefixed strings. Each string is
        // transformed with the ObscuredString routine and split on ":"; the first part is the name
        // and the rest are integer hashes.
        string[] split = new string[] { ":" };
        MemoryStream mStream = new MemoryStream(data.bytes);
        BinaryReader bReader = new BinaryReader(mStream);
        int count = bReader.ReadInt32();
        currentData = new LocalPlayerData[count];
        for (int i = 0; i < count; i++)
        {
            string line = bReader.ReadString();
            line = CodeStage.AntiCheat.ObscuredTypes.ObscuredString.EncryptDecrypt(line, "KEY_PLACEHOLDER");
            string[] l = line.Split(split, StringSplitOptions.RemoveEmptyEntries);
            int lSize = l.Length;
            // A record with fewer than two parts sets playerStatus and stops reading, leaving the
            // remaining records unset.
            if (lSize > 1)
            {
                string n = l[0];
                int[] h = new int[lSize - 1];
                for (int j = 1; j < lSize; j++)
                {
                    h[j - 1] = int.Parse(l[j]);
                }
                currentData[i] = new LocalPlayerData(n, h);
            }
            else
            {
                playerStatus = true;
                bReader.Close();
                mStream.Close();
                return;
            }
        }
        // The reader, stream and asset are released only after every record was read.
        bReader.Close();
        mStream.Close();
        Resources.UnloadAsset(data);
        hexTable = new string[256];
        for (int i = 0; i < 256; i++)
        {
            hexTable[i] = i.ToString("x2");
        }
    }

    private int GetPlayerID(System.Reflection.Assembly ass)
    {
        string t;
        string name = ass.FullName;
        // The text hashed is the assembly name followed by its public key token, and a token of
        // "null" adds nothing. For "Foo, ..., PublicKeyToken=null" only "Foo" is hashed.
        string n = name.Substring(0, name.IndexOf(", ", StringComparison.OrdinalIgnoreCase));
        int index = name.IndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase) + 15;
        string k = name.Substring(index, name.Length - index);
        if (k == "null")
        {
            k = string.Empty;
        }
        t = n + k;
        int hash = 0;
        int l = t.Length;
        // For each character, its code is added, the hash plus itself shifted left by 10 is kept,
        // and the result is XORed with itself shifted right by 6. For "A" this goes 65, then
        // 66625, then 65616. Int arithmetic wraps on overflow, and the right shift keeps the sign.
        for (int i = 0; i < l; i++)
        {
            hash += t[i];
            hash += (hash << 10);
            hash ^= (hash >> 6);
        }
        // Final mixing with shifts of 3, 11 and 15 spreads the last characters over all bits.
        hash += (hash << 3);
        hash ^= (hash >> 11);
        hash += (hash << 15);
        return hash;
    }
}
