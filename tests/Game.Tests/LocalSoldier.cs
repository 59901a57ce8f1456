using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Ballistic.Asset.Utils;
using Ballistic.Sound;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The local player's soldier in a match (area H, InMatch), as the spawn makes it, held before its Start:
/// LocalCharacter.Start and LocalCharacter.Spawn run the integrity check that halts a client without its allow-list
/// resource, so the soldier's prefab keeps its LocalCharacter disabled (no Start), Spawn itself is not called but the
/// pieces it calls after the check are, in its order, and a frame driver runs the character's Update every frame as the
/// engine would once Start had run.
/// The first loadout's gear comes from asset bundles the stand-in cannot fill (they hold no prefab): the arms and the
/// weapons (first person here, third person for RemoteSoldier) are built as their prefabs hold them (components with
/// their serialized data) and handed to the asset loader as its bundle load hands a loaded prefab over.
/// </summary>
internal sealed class LocalSoldier
{
	#region Constants
	/// <summary>The suffix of the first-person and third-person assets of a piece of gear.</summary>
	public const string FIRST_PERSON = "_1st";
	public const string THIRD_PERSON = "_3rd";

	/// <summary>The first loadout's gear (the server's loadout-1: a Vanguard).</summary>
	public const string ARMS = "vanguard_default_arms";
	public const string BODY = "vanguard_default";
	public const string RIFLE = "ar_standard";
	public const string PISTOL = "pistol_standard";
	public const string GRENADE = "grenade_standard";
	public const string KNIFE = "knife_standard";

	/// <summary>The rifle's and the pistol's magazines and reserves, and the rifle's range.</summary>
	public const int RIFLE_MAGAZINE = 30;
	public const int RIFLE_RESERVE = 90;
	public const int PISTOL_MAGAZINE = 12;
	public const int PISTOL_RESERVE = 36;
	public const float RIFLE_RANGE = 300f;

	/// <summary>Seconds between the rifle's and the pistol's shots.</summary>
	public const float RIFLE_FIRE_RATE = 0.1f;
	public const float PISTOL_FIRE_RATE = 0.2f;

	/// <summary>The rifle's and the pistol's damage at any range, as a share of a full life.</summary>
	public const float RIFLE_DAMAGE = 0.25f;
	public const float PISTOL_DAMAGE = 0.2f;

	/// <summary>Seconds of each step of a reload (two steps: out, then in with the ammo), and of the grenade throw and the knife strike.</summary>
	public const float RELOAD_STEP = 0.5f;
	public const float THROW = 0.6f;
	public const float STRIKE = 0.5f;

	/// <summary>The grenade's fuse (seconds), blast range and damage at the centre (share of a life); the knife's reach and front-stab damage.</summary>
	public const float FUSE = 1f;
	public const float BLAST_RANGE = 5f;
	public const float BLAST_DAMAGE = 0.8f;
	public const float KNIFE_REACH = 2f;
	public const float KNIFE_ANGLE = 60f;
	public const float STAB_DAMAGE = 0.5f;

	/// <summary>The hero's movement: speeds (units a second), sprint duration and full recovery (seconds), jump cost.</summary>
	public const float WALK_SPEED = 4f;
	public const float SPRINT_SPEED = 7f;
	public const float SPRINT_DURATION = 2f;
	public const float SPRINT_RECOVERY = 4f;
	public const float JUMP_COST = 0.5f;

	/// <summary>Seconds from a melee strike before the next may start.</summary>
	public const float MELEE_INTERVAL = 1f;

	/// <summary>Seconds between footsteps walking and sprinting.</summary>
	public const float STEP = 0.5f;
	public const float SPRINT_STEP = 0.3f;

	/// <summary>The stage camera's field of view, and while aiming the rifle; the arms camera's.</summary>
	public const float STAGE_FOV = 70f;
	public const float STAGE_AIM_FOV = 40f;
	public const float ARMS_FOV = 60f;
	public const float ARMS_AIM_FOV = 45f;
	#endregion

	private static readonly MethodInfo s_update = typeof(LocalCharacter).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);

	public LocalCharacter Character { get; private set; }

	public LocalCharacterMovement Movement
	{
		get { return Character.localCharacterMovement; }
	}

	/// <summary>The spawn the server sent for the player.</summary>
	public SpawnEvent SpawnEvent { get; private set; }

	/// <summary>The weapons the spawn built, by name (their objects are named "&lt;weapon&gt;_root").</summary>
	public WeaponController Weapon(string p_name)
	{
		foreach (WeaponController l_weapon in Character.GetComponentsInChildren<WeaponController>(true))
		{
			if (l_weapon.name == p_name + "_root")
			{
				return l_weapon;
			}
		}
		return null;
	}

	#region Spawning
	/// <summary>
	/// The player asks the server to spawn with the first loadout at its mode's safest spawn point (as the mode asks
	/// once the spawn screen enabled the spawn), and the server's spawn comes back.
	/// </summary>
	public static SpawnEvent SpawnOnServer(InMatch p_match)
	{
		SpawnEvent l_spawn = null;
		OnSpawn l_listener = p_evt =>
		{
			if (p_evt.Sender.isMe)
			{
				l_spawn = p_evt;
			}
		};
		p_match.Network.gameController.onSpawn += l_listener;
		p_match.Mode.selectedLoadout = new PlayerLoadout();
		p_match.Mode.selectedLoadout.ItemId = "loadout-1";
		p_match.Mode.EnableSpawn();
		bool l_spawned = Host.StepUntil(() => l_spawn != null, 30);
		p_match.Network.gameController.onSpawn -= l_listener;
		if (!l_spawned)
		{
			throw new TimeoutException("the server did not spawn the player");
		}
		return l_spawn;
	}

	/// <summary>In the match, the player spawns on the server and its soldier is made (Make).</summary>
	public static LocalSoldier Spawn(InMatch p_match)
	{
		Map();
		return Make(SpawnOnServer(p_match));
	}

	/// <summary>
	/// What the map scene holds for a soldier beyond InMatch's map: a floor (concrete) at height 0, Master Audio with the
	/// movement sounds on concrete and the footsteps' intervals, the bullet decal and hit particle of concrete, and the
	/// heroes' data with every property (the Vanguard of the loadout: its asset's values filled in).
	/// </summary>
	public static void Map()
	{
		GameObject l_floor = new GameObject("floor");
		l_floor.tag = "concrete";
		l_floor.transform.position = new Vector3(0f, -0.5f, 0f);
		l_floor.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);

		MasterAudio l_audio = Host.Place<MasterAudio>("MasterAudio");
		foreach (string l_group in new[] { "footstep_concrete", "footstep_sprint_concrete", "player_jump", "player_land_concrete", "player_crouch" })
		{
			new GameObject(l_group).transform.parent = l_audio.transform;
		}
		Host.Place<MasterAudioSoundManager>("MasterAudio");
		PlayerSounds l_steps = Host.Place<PlayerSounds>("PlayerSounds");
		l_steps.NormalStepInterval = STEP;
		l_steps.SprintStepInterval = SPRINT_STEP;
		l_steps.CrouchStepInterval = 0.7f;
		BulletDecals l_decals = Host.Place<BulletDecals>("FX/BulletDecals");
		l_decals.BulletDecalList = new[] { new DecalData { TagName = GameSystem.TagType.concrete, Info = new[] { new DecalInfo { DecalMaterial = new Material(Shader.Find("Decal")), Size = Vector2.one } } } };
		BulletParticles l_particles = Host.Place<BulletParticles>("FX/BulletParticles");
		GameObject l_spark = Asset("concrete_hit");
		l_spark.AddComponent<ParticleSystem>();
		l_particles.BulletParticlesList = new[] { new ParticleData { TagName = GameSystem.TagType.concrete, Particles = new[] { l_spark } } };

		BaseHero(HeroDataFactory.Instance.BaseData);
		Hero(HeroDataFactory.Instance.GetHeroData(HeroClass.Vanguard));
	}

	/// <summary>
	/// The soldier of the player's spawn as PlayerSpawner makes it, the loadout's gear handed to the asset loader first
	/// as its bundles would hand it over: the local character container instantiated at the spawn's point, given its
	/// player, put in the game controller's table and deactivated, the spawner gone; then the pieces
	/// LocalCharacter.Spawn calls after the integrity check, in its order.
	/// </summary>
	public static LocalSoldier Make(SpawnEvent p_spawn)
	{
		LocalSoldier l_soldier = new LocalSoldier();
		l_soldier.SpawnEvent = p_spawn;
		foreach (PlayerSpawner l_spawner in Object.FindObjectsOfType<PlayerSpawner>())
		{
			if (l_spawner.name == "PlayerSpawner [" + p_spawn.Sender.nickname + "]")
			{
				Object.DestroyImmediate(l_spawner.gameObject);
			}
		}
		Gear();
		// The spawn happens in a frame, as the spawner's Update makes it; the weapons are built at the end of that frame
		// and the first drawn; from the next frame on the character's frames run, as the engine runs them once Start
		// has run.
		new GameObject("spawn").AddComponent<Spawner>().Spawn = () => l_soldier.Character = Spawned(p_spawn);
		Host.Step();
		new GameObject("LocalCharacter frames").AddComponent<Frames>().Character = l_soldier.Character;
		// Its first frame: the soldier stands on the ground.
		Host.Step();
		return l_soldier;
	}

	/// <summary>
	/// The spawner's last step and LocalCharacter.Spawn after its integrity check: the container instantiated at the
	/// spawn's point, given its player, put in the game controller's table and deactivated; then Spawn's pieces.
	/// </summary>
	private static LocalCharacter Spawned(SpawnEvent p_spawn)
	{
		Transform l_point = SpawnPoint(p_spawn);
		LocalCharacter l_character = ((GameObject)Object.Instantiate(Container(), l_point.position, l_point.rotation)).GetComponent<LocalCharacter>();
		l_character.team = p_spawn.Sender.team;
		l_character.ownerID = p_spawn.SenderId;
		l_character.gameClient = p_spawn.Sender;
		GameController.gameController.IncludeOnActivePlayersTable(l_character);
		l_character.gameObject.SetActive(false);

		// LocalCharacter.Spawn: (the integrity check,) then as it goes.
		l_character.isSpawning = true;
		BaseSpawn(l_character, p_spawn);
		LocalCharacter.showArms = true;
		NetworkGameController l_network = NetworkManager.networkManager.gameController;
		l_network.onUserHit += (OnUserHit)Delegate.CreateDelegate(typeof(OnUserHit), l_character, "OnUserHit");
		l_network.onDie += (OnDie)Delegate.CreateDelegate(typeof(OnDie), l_character, "OnUserDie");
		l_network.onResupplyResponse += (Action<com.branevia.ballistic.network.response.ResupplyResponse>)Delegate.CreateDelegate(typeof(Action<com.branevia.ballistic.network.response.ResupplyResponse>), l_character, "ResupplyResponseHandler");
		GameController.gameController.gameMode.onGameEnd += (OnGameModeEnd)Delegate.CreateDelegate(typeof(OnGameModeEnd), l_character, "EndGame");
		SetField(l_character, "_mouseMovementReference", l_character.transform.Find("mouseMovementReference"));
		Call(l_character, "InitializeArms");
		l_character.gameObject.SetActive(true);
		l_character.animatedComponent = l_character.armsObject.GetComponentInChildren<Animation>();
		foreach (Transform l_bone in l_character.GetComponentsInChildren<Transform>(true))
		{
			switch (l_bone.name)
			{
				case "gun": l_character.weaponParent = l_bone; break;
				case "CtrlHandR": l_character.rightHandParent = l_bone; break;
				case "CtrlHandL": l_character.leftHandParent = l_bone; break;
			}
		}
		l_character.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
		l_character.StartCoroutine((IEnumerator)Call(l_character, "InitializeWeaponsRoutine"));
		l_character.localCharacterMovement.ResetCameras();
		SingletonBehaviour<CameraSystem>.Instance.ShowCutSceneCam(false);
		l_character.isSpawning = false;
		l_character.Spectator = false;
		l_character.state.SetState(PlayerState.State.IsLastStanding, false);
		l_character.invincibleTimer = World.INVINCIBLE_TIME;
		Call(l_character, "CreateHitValidator");
		QCApplication.Instance.GameScreens.PlayerSpawnComplete();
		GameController.gameController.IsFirstMatchSpawn = false;
		return l_character;
	}

	/// <summary>The spawn's point: the point of the player's team in the mode's SpawnPoints whose id ("m-"/"s-" and its name) the spawn names.</summary>
	private static Transform SpawnPoint(SpawnEvent p_spawn)
	{
		Transform l_team = GameController.gameController.gameMode.transform.Find("SpawnPoints/" + p_spawn.Sender.team);
		foreach (Transform l_point in l_team)
		{
			if (((p_spawn.Sender.team == Team.MFA ? "m-" : "s-") + l_point.name).ToLower() == p_spawn.SpawnLocationId)
			{
				return l_point;
			}
		}
		throw new InvalidOperationException("no spawn point " + p_spawn.SpawnLocationId);
	}

	/// <summary>
	/// FPSCharacter.Spawn, the base part of LocalCharacter.Spawn (a base call the test cannot make on a LocalCharacter
	/// without calling its override): life and armor of the spawn, the game client's loadout, a fresh state, the hero's
	/// skills of that loadout.
	/// </summary>
	private static void BaseSpawn(FPSCharacter p_character, SpawnEvent p_evt)
	{
		p_character.isDead = false;
		p_character.isBallistic = false;
		p_character.ResetSecondWind();
		p_character.currentLoadout = p_character.gameClient.currentLoadout;
		p_character.MaxEnergy = p_evt.Health;
		p_character.MaxArmor = p_evt.Armor;
		p_character.energy = p_character.MaxEnergy;
		p_character.armor = p_character.MaxArmor;
		p_character.state.StateBitMask = 0;
		p_character.state.gameClientId = p_character.ownerID;
		p_character.state.position = p_character.transform.position;
		p_character.state.rotation = p_character.transform.rotation;
		p_character.state.currentLife = p_character.GetEnergyRatio();
		p_character.state.currentArmor = p_character.GetArmorRatio();
		p_character.Skills = HeroDataFactory.Instance.BuildPropertyController(p_character, p_character.currentLoadout.HeroClassSelected, p_character.currentLoadout.HeroLevel, 30);
		p_character.CreateSkillController();
	}
	#endregion

	#region Prefabs
	/// <summary>
	/// The local character container (SpawnSystem.LocalCharacterContainer): the character (disabled: held before its
	/// Start), its capsule and movement with the platform compensation collider, the sender StateSync, an audio source
	/// and the character sounds; the view's pivot (mouseMovementReference) the arms hang from; the player's cameras
	/// (stage, arms and effects camera) under their parent.
	/// </summary>
	private static GameObject Container()
	{
		GameObject l_root = Asset("LocalCharacterContainer");
		CharacterController l_capsule = l_root.AddComponent<CharacterController>();
		l_capsule.height = 1.8f;
		l_capsule.radius = 0.4f;
		l_capsule.center = new Vector3(0f, 0.9f, 0f);
		l_root.AddComponent<AudioSource>();
		l_root.AddComponent<StateSync>().isSender = true;
		GameObject l_pivot = Child(l_root, "mouseMovementReference", new Vector3(0f, 1.6f, 0f));
		l_pivot.tag = "mouseMovementReference";
		CapsuleCollider l_compensation = Child(l_root, "platformCompensation", Vector3.zero).AddComponent<CapsuleCollider>();
		l_compensation.isTrigger = true;
		LocalCharacterMovement l_movement = l_root.AddComponent<LocalCharacterMovement>();
		l_movement.gravity = -20f;
		l_movement.JumpInertiaFactor = 1f;
		l_movement.JumpAirControlFactor = 0.2f;
		l_movement.FallInertiaFactor = 1f;
		l_movement.FallAirControlFactor = 0.2f;
		l_movement.PlatformCompensationCollider = l_compensation;
		l_root.AddComponent<FPSCharacterSounds>();

		LocalCharacter l_character = l_root.AddComponent<LocalCharacter>();
		l_character.enabled = false;
		l_character.DeathAnimations = new[] { new AnimationInfo() };
		l_character.ScopeFovAdjustmentCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		l_character.ScavengeAmmoSound = new SoundEffect();
		GameObject l_cameras = Child(l_root, "cameras", Vector3.zero);
		l_cameras.tag = "camerasParent";
		l_character.StageCamera = Child(l_cameras, "stage_camera", Vector3.zero).AddComponent<Camera>();
		l_character.StageCamera.gameObject.tag = "stageCamera";
		l_character.FpsCamera = Child(l_cameras, "fps_camera", Vector3.zero).AddComponent<Camera>();
		l_character.FpsCamera.gameObject.tag = "fpsCamera";
		l_character.FXCamera = Child(l_cameras, "fx_camera", Vector3.zero).AddComponent<Camera>();
		FXCamera(l_character.FXCamera.gameObject);
		return l_root;
	}

	/// <summary>
	/// The effects camera's screen effects (PlayerFXCamera): glow and tonemapping, the blood overlay's renderer, the
	/// blood splash prefab, the curves of the splash, the pulse and the desaturation.
	/// </summary>
	private static void FXCamera(GameObject p_camera)
	{
		PlayerFXCamera l_fx = p_camera.AddComponent<PlayerFXCamera>();
		l_fx.GlowEffect = p_camera.AddComponent<GlowEffect>();
		l_fx.Tonemapping = p_camera.AddComponent<BallisticTonemapper>();
		l_fx.BloodMaterial = new Material(Shader.Find("Blood"));
		l_fx.BlooRenderer = Child(p_camera, "blood", new Vector3(0f, 0f, 0.5f)).AddComponent<MeshRenderer>();
		l_fx.BlooRenderer.sharedMaterial = l_fx.BloodMaterial;
		l_fx.BloodEffects = new[] { Asset("blood_splash") };
		l_fx.BloodTimeToAppear = 0.2f;
		l_fx.BloodTimeToDisappear = 0.5f;
		l_fx.SpeedAppear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		l_fx.SpeedDisappar = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		l_fx.IncreaseBloodSpeed = AnimationCurve.Linear(0f, 0f, 1f, 0.1f);
		l_fx.PulsingSpeed = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		l_fx.DesaturateDamageCurve = AnimationCurve.Linear(0f, 1f, 0.5f, 0f);
		l_fx.DesaturateAmountByDamage = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	}

	/// <summary>
	/// The loadout's gear as the bundles hold it, handed to the asset loader: the arms (a model whose first child is the
	/// arms: animation, body, the camera, gun and hand bones) and the first-person rifle, pistol, grenade and knife.
	/// </summary>
	private static void Gear()
	{
		GameObject l_arms = Asset(ARMS + "_prefab");
		GameObject l_model = Child(l_arms, ARMS, Vector3.zero);
		l_model.AddComponent<Animation>();
		Child(l_model, "body", Vector3.zero).AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		Child(l_model, "camera", Vector3.zero);
		GameObject l_handR = Child(l_model, "CtrlHandR", new Vector3(0.2f, -0.2f, 0.4f));
		Child(l_handR, "gun", Vector3.zero);
		Child(l_model, "CtrlHandL", new Vector3(-0.2f, -0.2f, 0.4f));
		Sway(Child(l_model, "sway", Vector3.zero));
		Loaded(l_arms);

		Weapons(FIRST_PERSON);
	}

	/// <summary>
	/// The loadout's weapons seen in first or third person (p_view: their assets' suffix), and the default skins of its
	/// guns, knife and grenade, handed to the asset loader.
	/// </summary>
	public static void Weapons(string p_view)
	{
		// The rifle has a scope: an overlay texture the view goes behind once the sight is up.
		GameObject l_rifle = Gun(RIFLE, p_view, WeaponType.PrimaryWeapon, WeaponCategory.AssaultRifle, ShootMode.AUTOMATIC, RIFLE_DAMAGE, RIFLE_FIRE_RATE, RIFLE_MAGAZINE, RIFLE_RESERVE);
		AimData l_scope = l_rifle.GetComponent<AimController>().aimData;
		l_scope.aimMode = AimMode.TextureOverlay;
		l_scope.textureOverlay = new Texture2D(256, 256, TextureFormat.ARGB32, false) { name = RIFLE + "_scope" };
		Loaded(l_rifle);
		Loaded(Gun(PISTOL, p_view, WeaponType.SecondaryWeapon, WeaponCategory.Sidearm, ShootMode.SEMI_AUTOMATIC, PISTOL_DAMAGE, PISTOL_FIRE_RATE, PISTOL_MAGAZINE, PISTOL_RESERVE));
		Loaded(Grenade(p_view));
		Loaded(Knife(p_view));
		foreach (string l_weapon in new[] { RIFLE, PISTOL, KNIFE, GRENADE })
		{
			Loaded(Skin(l_weapon, p_view));
		}
	}

	/// <summary>A weapon's default skin (the loadout's skin of its weapons): its material in place of the weapon mesh's.</summary>
	private static GameObject Skin(string p_weapon, string p_view)
	{
		GameObject l_skin = Asset(p_weapon + "_skin_default" + p_view + "_prefab");
		WeaponSkinDefinition l_definition = l_skin.AddComponent<WeaponSkinDefinition>();
		WeaponSkinDefinition.MaterialPair l_pair = new WeaponSkinDefinition.MaterialPair();
		l_pair.SkinMaterial = new Material(Shader.Find("Diffuse")) { name = p_weapon + "_default" };
		l_pair.RenderersToReplace = new List<WeaponSkinDefinition.RendererReplacementInfo> { new WeaponSkinDefinition.RendererReplacementInfo { PathToRenderer = "mesh" } };
		l_definition.FirstPerson = new List<WeaponSkinDefinition.MaterialPair> { l_pair };
		l_definition.ThirdPerson = new List<WeaponSkinDefinition.MaterialPair> { l_pair };
		l_definition.TargetWeapons = new List<Transform>();
		return l_skin;
	}

	/// <summary>
	/// The arms' camera sway (its own animation with the sway, strafe, crouch, jump, run, shot and quick draw clips, and
	/// its curves).
	/// </summary>
	private static void Sway(GameObject p_object)
	{
		Animation l_animation = p_object.AddComponent<Animation>();
		CameraAimSway l_sway = p_object.AddComponent<CameraAimSway>();
		l_sway.AimLeft = new CameraAimSway.AimDirectionEntry { Clip = SwayClip(l_animation, "aim_left") };
		l_sway.AimRight = new CameraAimSway.AimDirectionEntry { Clip = SwayClip(l_animation, "aim_right") };
		l_sway.AimDown = new CameraAimSway.AimDirectionEntry { Clip = SwayClip(l_animation, "aim_down") };
		l_sway.AimUp = new CameraAimSway.AimDirectionEntry { Clip = SwayClip(l_animation, "aim_up") };
		l_sway.StrafeLeft = new CameraAimSway.StrafeDirectionEntry { Clip = SwayClip(l_animation, "strafe_left") };
		l_sway.StrafeRight = new CameraAimSway.StrafeDirectionEntry { Clip = SwayClip(l_animation, "strafe_right") };
		l_sway.StrafeForward = new CameraAimSway.StrafeDirectionEntry { Clip = SwayClip(l_animation, "strafe_forward") };
		l_sway.StrafeBack = new CameraAimSway.StrafeDirectionEntry { Clip = SwayClip(l_animation, "strafe_back") };
		l_sway.CrouchAnimation = SwayClip(l_animation, "crouch");
		l_sway.StandAnimation = SwayClip(l_animation, "stand");
		l_sway.JumpAnimation = SwayClip(l_animation, "jump");
		l_sway.LandAnimation = SwayClip(l_animation, "land");
		l_sway.RunAnimation = SwayClip(l_animation, "run");
		l_sway.ShootAnimation = SwayClip(l_animation, "shoot");
		l_sway.QuickDrawAnimation = SwayClip(l_animation, "quick_draw");
		l_sway.AimRecoverThreshold = AnimationCurve.Linear(0f, 0.01f, 1f, 0.01f);
		l_sway.ShootWeightCurve = AnimationCurve.Linear(0f, 0f, 5f, 1f);
		l_sway.ShootRecoilCurve = AnimationCurve.Linear(0f, 0f, 5f, 0.05f);
		l_sway.ShootSpeedBasedOnFireRate = AnimationCurve.Linear(0f, 1f, 1f, 1f);
		l_sway.ShootWeightAcceleration = 10f;
		l_sway.ShootWeightRecover = 5f;
		l_sway.ShootRecoilAcceleration = 10f;
		l_sway.ShootRecoilRecover = 5f;
	}

	private static AnimationClip SwayClip(Animation p_animation, string p_name)
	{
		AnimationClip l_clip = Animation(p_name, 0.5f).clip;
		p_animation.AddClip(l_clip, p_name);
		return l_clip;
	}

	/// <summary>
	/// A gun: the weapon (animations: a quick draw, a shot, a reload of two steps, the sight in and out), its shooting
	/// (raycast, with its shot data: one precise round a shot, the same damage at any range; a muzzle flash), aiming
	/// (iron sights: precision, the fields of view, recoil and sway) and reloading (full ammo, the second step adding it).
	/// </summary>
	private static GameObject Gun(string p_name, string p_view, WeaponType p_type, WeaponCategory p_category, ShootMode p_mode, float p_damage, float p_fireRate, int p_magazine, int p_reserve)
	{
		GameObject l_gun = WeaponPrefab(p_name, p_view, p_type, p_category);
		WeaponController l_weapon = l_gun.GetComponent<WeaponController>();
		l_weapon.animationData.shoot.Add(Animation(p_name + "_shoot", 0.1f));
		l_weapon.animationData.reload.Add(Animation(p_name + "_reload_out", RELOAD_STEP));
		l_weapon.animationData.reload.Add(Animation(p_name + "_reload_in", RELOAD_STEP));
		l_weapon.animationData.ironSightIn = Animation(p_name + "_sight_in", 0.2f);
		l_weapon.animationData.ironSightOut = Animation(p_name + "_sight_out", 0.2f);
		Transform l_muzzle = Child(l_gun, "muzzle_blast", new Vector3(0f, 0f, 0.6f)).transform;

		ShootController l_shoot = l_gun.AddComponent<ShootController>();
		GameObject l_flash = Asset(p_name + "_muzzle_flash");
		l_flash.AddComponent<ParticleSystem>();
		l_shoot.visualEffects = new[] { new ParticleEffect { effectPrefab = l_flash, instantiationPoint = l_muzzle, parent = l_muzzle } };
		l_shoot.shootData = ScriptableObject.CreateInstance<ShootData>();
		l_shoot.shootData.shootMode = p_mode;
		l_shoot.shootData.fireRate = p_fireRate;
		l_shoot.shootData.magazineSize = p_magazine;
		l_shoot.shootData.totalAmmo = p_reserve;
		l_shoot.shootData.shootSteps = new[] { new ShootStep { stopable = true } };
		l_shoot.shootData.damageCurve = new PlanarSampler { MinX = 0f, MaxX = RIFLE_RANGE, MinY = p_damage, MaxY = p_damage };
		l_shoot.shootData.headshotMultiplierCurve = new PlanarSampler { MinX = 0f, MaxX = RIFLE_RANGE, MinY = 2f, MaxY = 2f };
		l_gun.AddComponent<RaycastWeapon>().raycastData = ScriptableObject.CreateInstance<RaycastData>();
		l_gun.GetComponent<RaycastWeapon>().raycastData.maxRange = RIFLE_RANGE;

		AimController l_aim = l_gun.GetComponent<AimController>();
		l_aim.aimData.useIronSightAnimation = true;
		l_aim.aimData.aimMode = AimMode.Focus;
		l_aim.aimData.precision = 100f;
		l_aim.aimData.aimPrecision = 100f;
		l_aim.aimData.precisionChangeSpeed = 10f;
		l_aim.aimData.stageAimingFOV = STAGE_AIM_FOV;
		l_aim.aimData.aimingFOV = ARMS_AIM_FOV;
		l_aim.aimData.recoil = 0.5f;
		l_aim.aimData.upRecoil = 0.3f;
		l_aim.aimData.upRecoilLimit = 1.5f;
		l_aim.aimData.aimingRecoil = 0.5f;
		l_aim.aimData.aimingUpRecoil = 0.5f;
		l_aim.aimData.aimingUpRecoilLimit = 3f;
		l_aim.aimData.recoilSpeed = 10f;
		l_aim.aimData.recoilReturnSpeed = 5f;
		l_aim.aimData.SwaySpeed = 1f;
		l_aim.aimData.XSwaySpeed = 1f;
		l_aim.aimData.YSwaySpeed = 0.5f;
		l_aim.aimData.XSwayMinimum = 0.2f;
		l_aim.aimData.XSwayIntensity = 0.5f;
		l_aim.aimData.YSwayMinimum = 0.2f;
		l_aim.aimData.YSwayIntensity = 0.5f;

		ReloadController l_reload = l_gun.AddComponent<ReloadController>();
		l_reload.reloadData = ScriptableObject.CreateInstance<ReloadData>();
		l_reload.reloadData.reloadType = ReloadType.FULL_AMMO;
		l_reload.reloadData.reloadStep = new[] { new ReloadStep(), new ReloadStep { incrementAmmo = true } };
		return l_gun;
	}

	/// <summary>
	/// The grenade: the weapon (one grenade, thrown by the GRENADE_MELEE shoot mode on the grenade key, with
	/// its throw animation), its launcher (thrown from its launch point along the view) and the projectile it throws (a
	/// frag with its fuse, range, damage curve and explosion effect).
	/// </summary>
	private static GameObject Grenade(string p_view)
	{
		GameObject l_grenade = WeaponPrefab(GRENADE, p_view, WeaponType.Explosive, WeaponCategory.Explosive);
		WeaponController l_weapon = l_grenade.GetComponent<WeaponController>();
		l_weapon.animationData.shoot.Add(Animation(GRENADE + "_throw", THROW));
		ShootController l_shoot = l_grenade.AddComponent<ShootController>();
		l_shoot.shootData = ScriptableObject.CreateInstance<ShootData>();
		l_shoot.shootData.shootMode = ShootMode.GRENADE_MELEE;
		l_shoot.shootData.fireRate = 1f;
		l_shoot.shootData.magazineSize = 1;
		l_shoot.shootData.totalAmmo = 1;
		l_shoot.shootData.shootSteps = new[] { new ShootStep() };

		GameObject l_projectile = Asset(GRENADE + p_view + "_projectile");
		l_projectile.AddComponent<Rigidbody>();
		l_projectile.AddComponent<SphereCollider>().radius = 0.05f;
		WeaponProjectile l_frag = l_projectile.AddComponent<WeaponProjectile>();
		l_frag.projectileData = ScriptableObject.CreateInstance<ProjectileData>();
		l_frag.projectileData.grenadeType = GrenadeType.FRAG;
		l_frag.projectileData.throwForce = 15f;
		l_frag.projectileData.explosionTime = FUSE;
		l_frag.projectileData.damageCurve = AnimationCurve.Linear(0f, BLAST_DAMAGE, BLAST_RANGE, 0f);
		l_frag.range = BLAST_RANGE;
		l_frag.explosionEffect = Asset(GRENADE + p_view + "_explosion");

		ProjectileWeapon l_launcher = l_grenade.AddComponent<ProjectileWeapon>();
		l_launcher.projectilePrefab = l_projectile;
		l_launcher.launchReference = Child(l_grenade, "launch_point", new Vector3(0f, 0f, 0.5f)).transform;
		l_launcher.UseFPSCamera = true;
		l_launcher.LaunchReferenceVectorPower = 1f;
		return l_grenade;
	}

	/// <summary>The knife: the weapon with its strike animation, its shooting (melee mode) and its strike data.</summary>
	private static GameObject Knife(string p_view)
	{
		GameObject l_knife = WeaponPrefab(KNIFE, p_view, WeaponType.MeleeWeapon, WeaponCategory.Melee);
		WeaponController l_weapon = l_knife.GetComponent<WeaponController>();
		l_weapon.animationData.shoot.Add(Animation(KNIFE + "_strike", STRIKE));
		ShootController l_shoot = l_knife.AddComponent<ShootController>();
		l_shoot.shootData = ScriptableObject.CreateInstance<ShootData>();
		l_shoot.shootData.shootMode = ShootMode.GRENADE_MELEE;
		l_shoot.shootData.fireRate = STRIKE;
		l_shoot.shootData.shootSteps = new[] { new ShootStep() };
		MeleeWeapon l_melee = l_knife.AddComponent<MeleeWeapon>();
		l_melee.meleeData = ScriptableObject.CreateInstance<MeleeData>();
		l_melee.meleeData.strikeTime = 0.2f;
		l_melee.meleeData.strikeRadius = KNIFE_REACH;
		l_melee.meleeData.strikeAngle = KNIFE_ANGLE;
		l_melee.meleeData.FrontStabDamage = STAB_DAMAGE;
		l_melee.meleeData.BackStabLimit = -0.5f;
		l_melee.meleeData.BackStabDamageCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
		return l_knife;
	}

	/// <summary>
	/// A weapon's prefab root, first or third person: rigidbody (and for third person the NetworkWeaponController its
	/// controllers hand their data to), its mesh, its sounds, WeaponController with its data (type, category) and
	/// animation data (every animation present, without clip unless set), and an AimController with the normal fields of
	/// view.
	/// </summary>
	private static GameObject WeaponPrefab(string p_name, string p_view, WeaponType p_type, WeaponCategory p_category)
	{
		GameObject l_root = Asset(p_name + p_view + "_prefab");
		l_root.AddComponent<Rigidbody>();
		if (p_view == THIRD_PERSON)
		{
			l_root.AddComponent<NetworkWeaponController>();
		}
		GameObject l_mesh = Child(l_root, "mesh", Vector3.zero);
		l_mesh.AddComponent<MeshFilter>();
		l_mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = p_name };
		WeaponSounds l_sounds = Child(l_root, "sounds", Vector3.zero).AddComponent<WeaponSounds>();
		l_sounds.MediumDistanceThreshold = 10f;
		l_sounds.FarDistanceThreshold = 50f;
		WeaponController l_weapon = l_root.AddComponent<WeaponController>();
		l_weapon.generalWeaponData = ScriptableObject.CreateInstance<NewWeaponData>();
		l_weapon.generalWeaponData.weaponType = p_type;
		l_weapon.generalWeaponData.weaponCategory = p_category;
		AnimationData l_animations = ScriptableObject.CreateInstance<AnimationData>();
		l_animations.idle = new AnimationInfo();
		l_animations.run = new AnimationInfo();
		l_animations.sprint = new AnimationInfo();
		l_animations.draw = new AnimationInfo();
		l_animations.quickDraw = Animation(p_name + "_draw", 0.3f);
		l_animations.secondFunctionDraw = new AnimationInfo();
		l_animations.jump = new AnimationInfo();
		l_animations.death = new AnimationInfo();
		l_animations.shoot = new List<AnimationInfo>();
		l_animations.shootCombos = new List<AnimationInfo>();
		l_animations.boltAction = new List<AnimationInfo>();
		l_animations.doubleToss = new AnimationInfo();
		l_animations.reload = new List<AnimationInfo>();
		l_animations.ironSightIn = new AnimationInfo();
		l_animations.ironSightIdle = new AnimationInfo();
		l_animations.ironSightShoot = new AnimationInfo();
		l_animations.ironSightWalk = new AnimationInfo();
		l_animations.ironSightOut = new AnimationInfo();
		l_animations.lastStandingIdle = new AnimationInfo();
		l_weapon.animationData = l_animations;
		AimController l_aim = l_root.AddComponent<AimController>();
		l_aim.aimData = ScriptableObject.CreateInstance<AimData>();
		l_aim.aimData.normalFOV = ARMS_FOV;
		l_aim.aimData.stageNormalFOV = STAGE_FOV;
		l_aim.aimData.nearClip = 0.05f;
		return l_root;
	}

	/// <summary>An animation of a weapon: its clip of that length (as the asset holds it), at speed 1.</summary>
	public static AnimationInfo Animation(string p_name, float p_length)
	{
		AnimationClip l_clip = new AnimationClip();
		l_clip.name = p_name;
		SetField(l_clip, "m_length", p_length);
		AnimationInfo l_info = new AnimationInfo();
		l_info.clip = l_clip;
		return l_info;
	}

	/// <summary>The heroes' shared base data, as its asset holds it.</summary>
	private static void BaseHero(BaseHeroData p_base)
	{
		p_base.MoveSpeed = WALK_SPEED;
		p_base.CrouchMoveSpeed = 2f;
		p_base.AimMoveSpeed = 2.5f;
		p_base.CrouchAimMoveSpeed = 1.5f;
		p_base.SprintMoveSpeed = SPRINT_SPEED;
		p_base.SprintDuration = SPRINT_DURATION;
		p_base.SprintRecoverDuration = SPRINT_RECOVERY;
		p_base.JumpHeight = 1.2f;
		p_base.StandingHeight = 1.8f;
		p_base.CrouchHeight = 1.2f;
		p_base.AirCrouchHeight = 1.4f;
		p_base.MeleeSkill = 1f;
		p_base.WeaponHandling = 1f;
		p_base.MeleeDamage = 1f;
		p_base.ExplosiveDamage = 1f;
		p_base.WeaponDamage = 1f;
		p_base.JumpStaminaCost = JUMP_COST;
		p_base.JumpCooldownTime = 0.5f;
		p_base.PenaltyJumpAirDirectionModifier = 0.5f;
		p_base.PenaltyJumpHeightModifier = 0.5f;
		p_base.ConsecutiveJumpsWithoutPenalty = 2f;
		p_base.MeleeInterval = MELEE_INTERVAL;
	}

	/// <summary>A hero's data with every multiplier 1 at every level, as its asset holds it.</summary>
	private static void Hero(HeroData p_hero)
	{
		p_hero.MoveSpeedMultiplier = One();
		p_hero.CrouchSpeedMultiplier = One();
		p_hero.AimMoveSpeedMultiplier = One();
		p_hero.CrouchAimMoveSpeedMultiplier = One();
		p_hero.SprintSpeedMultiplier = One();
		p_hero.SprintDurationMultiplier = One();
		p_hero.SprintRecoverDurationMultiplier = One();
		p_hero.JumpHeightMultiplier = One();
		p_hero.StandingHeightMultiplier = One();
		p_hero.CrouchHeightMultiplier = One();
		p_hero.AirCrouchHeightMultiplier = One();
		p_hero.MeleeSkillMultiplier = One();
		p_hero.WeaponHandlingMultiplier = One();
		p_hero.ExplosiveDamageMultiplier = One();
		p_hero.MeleeDamageMultiplier = One();
		p_hero.WeaponDamageMultiplier = One();
	}

	private static LevelBasedProperty One()
	{
		return new LevelBasedProperty { MaxValue = 1f, MinValue = 1f };
	}
	#endregion

	#region Helpers
	/// <summary>An object out of the scene, as an asset is: under an inactive root.</summary>
	public static GameObject Asset(string p_name)
	{
		GameObject l_assets = GameObject.Find("Assets");
		if (l_assets == null)
		{
			l_assets = new GameObject("Assets");
			l_assets.SetActive(false);
		}
		GameObject l_asset = new GameObject(p_name);
		l_asset.transform.parent = l_assets.transform;
		return l_asset;
	}

	private static GameObject Child(GameObject p_parent, string p_name, Vector3 p_position)
	{
		GameObject l_child = new GameObject(p_name);
		l_child.transform.parent = p_parent.transform;
		l_child.transform.localPosition = p_position;
		return l_child;
	}

	/// <summary>Hands a prefab to the asset loader as its bundle load does once the bundle gave the prefab.</summary>
	public static void Loaded(GameObject p_prefab)
	{
		Call(AssetLoader.Instance, "AssetWasLoadedAsyncFromBundle", p_prefab);
	}

	private static object Call(object p_target, string p_method, params object[] p_arguments)
	{
		return p_target.GetType().GetMethod(p_method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p_target, p_arguments);
	}

	private static void SetField(object p_target, string p_field, object p_value)
	{
		p_target.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(p_target, p_value);
	}

	/// <summary>
	/// Steps p_frames frames of 1/30 s in real time: the soldier moves by the match's clock (wall-clock milliseconds), so
	/// each frame comes as long after the one before as it says.
	/// </summary>
	public static void RealTime(int p_frames)
	{
		Stopwatch l_clock = Stopwatch.StartNew();
		for (int i = 1; i <= p_frames; i++)
		{
			int l_wait = (int)(i * 1000f / 30f - l_clock.ElapsedMilliseconds);
			if (l_wait > 0)
			{
				System.Threading.Thread.Sleep(l_wait);
			}
			Host.Step();
		}
	}
	#endregion

	/// <summary>Runs a spawn in its first frame's Update, then goes.</summary>
	private sealed class Spawner : MonoBehaviour
	{
		public Action Spawn;

		private void Update()
		{
			Spawn();
			Destroy(gameObject);
		}
	}

	/// <summary>Runs the character's Update every frame, as the engine does for a started character.</summary>
	private sealed class Frames : MonoBehaviour
	{
		public LocalCharacter Character;

		private void Update()
		{
			if (Character != null && Character.gameObject.activeInHierarchy)
			{
				s_update.Invoke(Character, null);
			}
		}
	}
}
