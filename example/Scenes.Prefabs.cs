// The host program's prefabs: the soldiers' gear and the menu's 3D models the asset bundles hand over by asset name, and
// what a map holds for the soldiers.
using System.Collections.Generic;
using System.Reflection;
using Ballistic.Sound;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.modifiers;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.weapon;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// The soldiers' prefabs, as the asset bundles and the maps would hold them: the gear of the players' first loadout (the
/// Vanguard's arms and body, the standard rifle, pistol, grenade and knife seen in first and third person, their default
/// skins, the kamikaze grenade), registered by asset name so that the bundle of that name hands it over; and a map's
/// part for the soldiers (its floor, the movement sounds, the bullet effects, the kill cam, the heroes' movement data,
/// the spawn system's character containers, the skill map with the skills' FSMs and the hero presets); and the 3D
/// models the menu shows of the catalog's hero skins and vanity items.
/// </summary>
public static partial class Scenes
{
	/// <summary>The gear's names and the values its prefabs and the heroes' data hold.</summary>
	public static class SoldierGear
	{
		/// <summary>The suffix of the first-person and third-person assets of a piece of gear.</summary>
		public const string FIRST_PERSON = "_1st";
		public const string THIRD_PERSON = "_3rd";

		/// <summary>The first loadout's gear (the server's loadout-1: a Vanguard), and the kamikaze skill's grenade.</summary>
		public const string ARMS = "vanguard_default_arms";
		public const string BODY = "vanguard_default";
		public const string RIFLE = "ar_standard";
		public const string PISTOL = "pistol_standard";
		public const string GRENADE = "grenade_standard";
		public const string KNIFE = "knife_standard";
		public const string KAMIKAZE = "kamikazeGrenade";

		/// <summary>The rifle's and the pistol's magazines and reserves, and the guns' range.</summary>
		public const int RIFLE_MAGAZINE = 30;
		public const int RIFLE_RESERVE = 90;
		public const int PISTOL_MAGAZINE = 12;
		public const int PISTOL_RESERVE = 36;
		public const float RIFLE_RANGE = 300f;

		/// <summary>Seconds between the rifle's and the pistol's shots.</summary>
		public const float RIFLE_FIRE_RATE = 0.1f;
		public const float PISTOL_FIRE_RATE = 0.2f;

		/// <summary>
		/// The rifle's and the pistol's damage up to the guns' full damage range, as a share of a full life; beyond it the
		/// damage falls off to FAR_DAMAGE of it at the guns' range.
		/// </summary>
		public const float RIFLE_DAMAGE = 0.25f;
		public const float PISTOL_DAMAGE = 0.2f;
		public const float FULL_DAMAGE_RANGE = 50f;
		public const float FAR_DAMAGE = 0.6f;

		/// <summary>Seconds of each step of a reload (out, then in with the ammo), of the grenade throw and of the knife strike.</summary>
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

		/// <summary>The heroes' movement: speeds (units a second), sprint duration and full recovery (seconds), jump cost.</summary>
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
	}

	/// <summary>The inactive objects the bundles' assets and the map's prefabs are kept under (out of the scene), made with the first of them.</summary>
	private static Transform m_bundleAssets;
	private static Transform m_mapPrefabs;

	#region Bundles
	/// <summary>
	/// Registers the prefabs the asset bundles hold, by asset name (call after Host.Reset): the arms and the body, the
	/// weapons and their default skins in first and third person, and the kamikaze grenade; the 3D models the menu
	/// shows of the catalog's hero skins and vanity items.
	/// </summary>
	public static void RegisterPrefabs()
	{
		foreach (GameItem l_item in m_catalog)
		{
			// A hero skin's model (its model name carries its hero's prefix) in high detail; a vanity item's model.
			string l_asset = l_item is HeroSkin ? l_item.ItemModel + "_high_prefab" : l_item.ItemModel + "_prefab";
			if (l_item is HeroSkin)
			{
				Host.RegisterPrefab(l_asset, () => HeroModel(l_asset));
			}
			else if (l_item is VanityItem)
			{
				Host.RegisterPrefab(l_asset, () => VanityModel(l_asset));
			}
		}
		Host.RegisterPrefab(SoldierGear.ARMS + "_prefab", GearArms);
		Host.RegisterPrefab(SoldierGear.BODY + "_prefab", GearBody);
		foreach (string l_view in new[] { SoldierGear.FIRST_PERSON, SoldierGear.THIRD_PERSON })
		{
			string l_suffix = l_view;
			Host.RegisterPrefab(SoldierGear.RIFLE + l_suffix + "_prefab", () => GearRifle(l_suffix));
			Host.RegisterPrefab(SoldierGear.PISTOL + l_suffix + "_prefab", () => GearGun(SoldierGear.PISTOL, l_suffix, WeaponType.SecondaryWeapon, WeaponCategory.Sidearm, ShootMode.SEMI_AUTOMATIC, SoldierGear.PISTOL_DAMAGE, SoldierGear.PISTOL_FIRE_RATE, SoldierGear.PISTOL_MAGAZINE, SoldierGear.PISTOL_RESERVE));
			Host.RegisterPrefab(SoldierGear.GRENADE + l_suffix + "_prefab", () => GearGrenade(SoldierGear.GRENADE, l_suffix, SoldierAsset(SoldierGear.GRENADE + l_suffix + "_prefab")));
			Host.RegisterPrefab(SoldierGear.KAMIKAZE + l_suffix + "_prefab", () => GearGrenade(SoldierGear.GRENADE, l_suffix, SoldierAsset(SoldierGear.KAMIKAZE + l_suffix + "_prefab")));
			Host.RegisterPrefab(SoldierGear.KNIFE + l_suffix + "_prefab", () => GearKnife(l_suffix));
			foreach (string l_weapon in new[] { SoldierGear.RIFLE, SoldierGear.PISTOL, SoldierGear.KNIFE, SoldierGear.GRENADE })
			{
				string l_name = l_weapon;
				Host.RegisterPrefab(l_name + "_skin_default" + l_suffix + "_prefab", () => GearSkin(l_name, l_suffix));
			}
		}
	}

	/// <summary>
	/// The arms (first person): a model whose first child is the arms, with their animation, body, camera, gun and hand
	/// bones, and the camera's sway.
	/// </summary>
	private static GameObject GearArms()
	{
		GameObject l_arms = SoldierAsset(SoldierGear.ARMS + "_prefab");
		GameObject l_model = SoldierChild(l_arms, SoldierGear.ARMS, Vector3.zero);
		l_model.AddComponent<Animation>();
		SoldierChild(l_model, "body", Vector3.zero).AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		SoldierChild(l_model, "camera", Vector3.zero);
		SoldierChild(SoldierChild(l_model, "CtrlHandR", new Vector3(0.2f, -0.2f, 0.4f)), "gun", Vector3.zero);
		SoldierChild(l_model, "CtrlHandL", new Vector3(-0.2f, -0.2f, 0.4f));
		GearSway(SoldierChild(l_model, "sway", Vector3.zero));
		return l_arms;
	}

	/// <summary>
	/// The arms' camera sway (its own animation with the sway, strafe, crouch, jump, run, shot and quick draw clips, and
	/// its curves).
	/// </summary>
	private static void GearSway(GameObject p_object)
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
		AnimationClip l_clip = Clip(p_name, 0.5f);
		p_animation.AddClip(l_clip, p_name);
		return l_clip;
	}

	/// <summary>
	/// A body (third person): its animation and ragdoll on the root, the body mesh (its material with the hit falloff
	/// colour), the spine with a chest hit box (a kinematic rigidbody, as the ragdoll's bones have until it takes over), the head, and the hands with
	/// the gun bone.
	/// </summary>
	private static GameObject GearBody()
	{
		GameObject l_root = SoldierAsset(SoldierGear.BODY + "_prefab");
		l_root.AddComponent<Animation>();
		l_root.AddComponent<RagdollComponent>();
		Material l_skin = new Material(Shader.Find("Character"));
		l_skin.SetColor("_FalloffColor", Color.black);
		SoldierChild(l_root, "body", Vector3.zero).AddComponent<SkinnedMeshRenderer>().sharedMaterial = l_skin;
		GameObject l_spine = SoldierChild(l_root, "Bip001 Spine", new Vector3(0f, 1f, 0f));
		// Kinematic (the animation moves the bones) until the ragdoll takes over.
		l_spine.AddComponent<Rigidbody>().isKinematic = true;
		GameObject l_chest = SoldierChild(l_spine, "chest_hitbox", new Vector3(0f, 0.3f, 0f));
		l_chest.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1.6f, 0.5f);
		l_chest.AddComponent<HitBox>().bodyElement = BodyElement.CHEST;
		SoldierChild(l_spine, "Bip001 Head", new Vector3(0f, 0.7f, 0f));
		SoldierChild(SoldierChild(l_spine, "BipR Hand", new Vector3(0.3f, 0.2f, 0.3f)), "gun", Vector3.zero);
		SoldierChild(l_spine, "BipL Hand", new Vector3(-0.3f, 0.2f, 0.3f));
		return l_root;
	}

	/// <summary>The rifle: a gun with a scope (an overlay texture the view goes behind once the sight is up).</summary>
	private static GameObject GearRifle(string p_view)
	{
		GameObject l_rifle = GearGun(SoldierGear.RIFLE, p_view, WeaponType.PrimaryWeapon, WeaponCategory.AssaultRifle, ShootMode.AUTOMATIC, SoldierGear.RIFLE_DAMAGE, SoldierGear.RIFLE_FIRE_RATE, SoldierGear.RIFLE_MAGAZINE, SoldierGear.RIFLE_RESERVE);
		AimData l_scope = l_rifle.GetComponent<AimController>().aimData;
		l_scope.aimMode = AimMode.TextureOverlay;
		l_scope.textureOverlay = new Texture2D(256, 256, TextureFormat.ARGB32, false) { name = SoldierGear.RIFLE + "_scope" };
		return l_rifle;
	}

	/// <summary>
	/// A gun: the weapon (animations: a quick draw, a shot, a reload of two steps, the sight in and out), its shooting
	/// (raycast, with its shot data: one precise round a shot, its damage falling off beyond its full damage range; a
	/// muzzle flash and light, a smoke trail), aiming
	/// (iron sights: precision, the fields of view, recoil and sway; the shake of the view it hits) and reloading (full
	/// ammo, the second step adding it).
	/// </summary>
	private static GameObject GearGun(string p_name, string p_view, WeaponType p_type, WeaponCategory p_category, ShootMode p_mode, float p_damage, float p_fireRate, int p_magazine, int p_reserve)
	{
		GameObject l_gun = GearWeapon(SoldierAsset(p_name + p_view + "_prefab"), p_name, p_view, p_type, p_category);
		WeaponController l_weapon = l_gun.GetComponent<WeaponController>();
		l_weapon.animationData.shoot.Add(GearClip(p_name + "_shoot", 0.1f));
		l_weapon.animationData.reload.Add(GearClip(p_name + "_reload_out", SoldierGear.RELOAD_STEP));
		l_weapon.animationData.reload.Add(GearClip(p_name + "_reload_in", SoldierGear.RELOAD_STEP));
		l_weapon.animationData.ironSightIn = GearClip(p_name + "_sight_in", 0.2f);
		l_weapon.animationData.ironSightOut = GearClip(p_name + "_sight_out", 0.2f);
		Transform l_muzzle = SoldierChild(l_gun, "muzzle_blast", new Vector3(0f, 0f, 0.6f)).transform;

		ShootController l_shoot = l_gun.AddComponent<ShootController>();
		GameObject l_flash = SoldierAsset(p_name + "_muzzle_flash");
		l_flash.AddComponent<ParticleSystem>();
		l_shoot.visualEffects = new[] { new ParticleEffect { effectPrefab = l_flash, instantiationPoint = l_muzzle, parent = l_muzzle } };
		l_shoot.shootData = ScriptableObject.CreateInstance<ShootData>();
		l_shoot.shootData.shootMode = p_mode;
		l_shoot.shootData.fireRate = p_fireRate;
		l_shoot.shootData.magazineSize = p_magazine;
		l_shoot.shootData.totalAmmo = p_reserve;
		l_shoot.shootData.shootSteps = new[] { new ShootStep { stopable = true } };
		l_shoot.shootData.damageCurve = new PlanarSampler { MinX = SoldierGear.FULL_DAMAGE_RANGE, MaxX = SoldierGear.RIFLE_RANGE, MinY = p_damage, MaxY = p_damage * SoldierGear.FAR_DAMAGE };
		l_shoot.shootData.headshotMultiplierCurve = new PlanarSampler { MinX = 0f, MaxX = SoldierGear.RIFLE_RANGE, MinY = 2f, MaxY = 2f };
		// Its muzzle light (flashing at intensity 2 for a tenth of a second) and the smoke trail behind each round.
		GameObject l_light = SoldierAsset(p_name + "_muzzle_light");
		SoldierChild(l_light, "flash", Vector3.zero).AddComponent<Light>().intensity = 2f;
		l_shoot.shootData.muzzleBlastLightPrefab = l_light.AddComponent<MuzzleBlastLight>();
		l_shoot.shootData.muzzleBlastLightPrefab.IntensityAdjustmentCurve = AnimationCurve.Linear(0f, 1f, 0.1f, 1f);
		l_shoot.shootData.SmokeTrailPrefab = SoldierAsset(p_name + "_smoke_trail").AddComponent<SmokeTrail>();
		l_shoot.shootData.SmokeTrailPrefab.TrailMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		l_gun.AddComponent<RaycastWeapon>().raycastData = ScriptableObject.CreateInstance<RaycastData>();
		l_gun.GetComponent<RaycastWeapon>().raycastData.maxRange = SoldierGear.RIFLE_RANGE;

		AimController l_aim = l_gun.GetComponent<AimController>();
		l_aim.aimData.useIronSightAnimation = true;
		l_aim.aimData.aimMode = AimMode.Focus;
		l_aim.aimData.precision = 100f;
		l_aim.aimData.aimPrecision = 100f;
		l_aim.aimData.precisionChangeSpeed = 10f;
		l_aim.aimData.stageAimingFOV = SoldierGear.STAGE_AIM_FOV;
		l_aim.aimData.aimingFOV = SoldierGear.ARMS_AIM_FOV;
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
		l_aim.aimData.OnHitCameraShake = 1f;

		ReloadController l_reload = l_gun.AddComponent<ReloadController>();
		l_reload.reloadData = ScriptableObject.CreateInstance<ReloadData>();
		l_reload.reloadData.reloadType = ReloadType.FULL_AMMO;
		l_reload.reloadData.reloadStep = new[] { new ReloadStep(), new ReloadStep { incrementAmmo = true } };
		return l_gun;
	}

	/// <summary>
	/// A grenade on the root p_root: the weapon (one grenade, thrown by the GRENADE_MELEE shoot mode on the grenade key,
	/// with its throw animation), its launcher (thrown from its launch point along the view) and the projectile it throws
	/// (a frag with its fuse, range, damage curve, explosion effect and ground mark).
	/// </summary>
	private static GameObject GearGrenade(string p_name, string p_view, GameObject p_root)
	{
		GameObject l_grenade = GearWeapon(p_root, p_name, p_view, WeaponType.Explosive, WeaponCategory.Explosive);
		WeaponController l_weapon = l_grenade.GetComponent<WeaponController>();
		l_weapon.animationData.shoot.Add(GearClip(p_name + "_throw", SoldierGear.THROW));
		ShootController l_shoot = l_grenade.AddComponent<ShootController>();
		l_shoot.shootData = ScriptableObject.CreateInstance<ShootData>();
		l_shoot.shootData.shootMode = ShootMode.GRENADE_MELEE;
		l_shoot.shootData.fireRate = 1f;
		l_shoot.shootData.magazineSize = 1;
		l_shoot.shootData.totalAmmo = 1;
		l_shoot.shootData.shootSteps = new[] { new ShootStep() };

		GameObject l_projectile = SoldierAsset(p_name + p_view + "_projectile");
		// Out of the shots' and the blast's rays (on the weapons' layer).
		l_projectile.layer = LayerMask.NameToLayer("Weapons");
		l_projectile.AddComponent<Rigidbody>();
		l_projectile.AddComponent<SphereCollider>().radius = 0.05f;
		WeaponProjectile l_frag = l_projectile.AddComponent<WeaponProjectile>();
		l_frag.projectileData = ScriptableObject.CreateInstance<ProjectileData>();
		l_frag.projectileData.grenadeType = GrenadeType.FRAG;
		l_frag.projectileData.throwForce = 15f;
		l_frag.projectileData.explosionTime = SoldierGear.FUSE;
		l_frag.projectileData.damageCurve = AnimationCurve.Linear(0f, SoldierGear.BLAST_DAMAGE, SoldierGear.BLAST_RANGE, 0f);
		l_frag.range = SoldierGear.BLAST_RANGE;
		l_frag.explosionEffect = SoldierAsset(p_name + p_view + "_explosion");
		GameObject l_mark = SoldierAsset(p_name + p_view + "_mark");
		l_mark.AddComponent<Decal>().decalMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		l_frag.grenadeMarks = new[] { l_mark };

		// Its projectile's hits: the default one and the one on concrete.
		l_grenade.transform.Find("sounds").GetComponent<WeaponSounds>().SoundsPrefabCommon = GearSounds(p_name + "_sounds_common" + p_view, "projectile_hit", "projectile_hit_concrete");
		ProjectileWeapon l_launcher = l_grenade.AddComponent<ProjectileWeapon>();
		l_launcher.projectilePrefab = l_projectile;
		l_launcher.launchReference = SoldierChild(l_grenade, "launch_point", new Vector3(0f, 0f, 0.5f)).transform;
		l_launcher.UseFPSCamera = true;
		l_launcher.LaunchReferenceVectorPower = 1f;
		return l_grenade;
	}

	/// <summary>The knife: the weapon with its strike animation, its shooting (melee mode) and its strike data.</summary>
	private static GameObject GearKnife(string p_view)
	{
		GameObject l_knife = GearWeapon(SoldierAsset(SoldierGear.KNIFE + p_view + "_prefab"), SoldierGear.KNIFE, p_view, WeaponType.MeleeWeapon, WeaponCategory.Melee);
		WeaponController l_weapon = l_knife.GetComponent<WeaponController>();
		l_weapon.animationData.shoot.Add(GearClip(SoldierGear.KNIFE + "_strike", SoldierGear.STRIKE));
		ShootController l_shoot = l_knife.AddComponent<ShootController>();
		l_shoot.shootData = ScriptableObject.CreateInstance<ShootData>();
		l_shoot.shootData.shootMode = ShootMode.GRENADE_MELEE;
		l_shoot.shootData.fireRate = SoldierGear.STRIKE;
		l_shoot.shootData.shootSteps = new[] { new ShootStep() };
		MeleeWeapon l_melee = l_knife.AddComponent<MeleeWeapon>();
		l_melee.meleeData = ScriptableObject.CreateInstance<MeleeData>();
		l_melee.meleeData.strikeTime = 0.2f;
		l_melee.meleeData.strikeRadius = SoldierGear.KNIFE_REACH;
		l_melee.meleeData.strikeAngle = SoldierGear.KNIFE_ANGLE;
		l_melee.meleeData.FrontStabDamage = SoldierGear.STAB_DAMAGE;
		l_melee.meleeData.BackStabLimit = -0.5f;
		l_melee.meleeData.BackStabDamageCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
		return l_knife;
	}

	/// <summary>
	/// A weapon's prefab root p_root, first or third person: a kinematic rigidbody (and for third person the NetworkWeaponController
	/// its controllers hand their data to), its mesh, its sounds (those of the view, heard near up to 10 units, far from
	/// 50), WeaponController with its data (type, category) and
	/// animation data (every animation present, without clip unless set), and an AimController with the normal fields of
	/// view.
	/// </summary>
	private static GameObject GearWeapon(GameObject p_root, string p_name, string p_view, WeaponType p_type, WeaponCategory p_category)
	{
		// Kinematic while held (a dropped weapon falls).
		p_root.AddComponent<Rigidbody>().isKinematic = true;
		if (p_view == SoldierGear.THIRD_PERSON)
		{
			p_root.AddComponent<NetworkWeaponController>();
		}
		GameObject l_mesh = SoldierChild(p_root, "mesh", Vector3.zero);
		l_mesh.AddComponent<MeshFilter>();
		l_mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = p_name };
		WeaponSounds l_sounds = SoldierChild(p_root, "sounds", Vector3.zero).AddComponent<WeaponSounds>();
		l_sounds.MediumDistanceThreshold = 10f;
		l_sounds.FarDistanceThreshold = 50f;
		if (p_view == SoldierGear.FIRST_PERSON)
		{
			l_sounds.SoundsPrefabFirst = GearSounds(p_name + "_sounds" + p_view, "draw", "quickDraw", "aim_in", "aim_out", "shoot_1st", "reload_step0", "reload_step1");
		}
		else
		{
			l_sounds.SoundsPrefabThird = GearSounds(p_name + "_sounds" + p_view, "shoot_near", "shoot_medium", "shoot_far");
		}
		WeaponController l_weapon = p_root.AddComponent<WeaponController>();
		l_weapon.generalWeaponData = ScriptableObject.CreateInstance<NewWeaponData>();
		l_weapon.generalWeaponData.weaponType = p_type;
		l_weapon.generalWeaponData.weaponCategory = p_category;
		AnimationData l_animations = ScriptableObject.CreateInstance<AnimationData>();
		l_animations.idle = new AnimationInfo();
		l_animations.run = new AnimationInfo();
		l_animations.sprint = new AnimationInfo();
		l_animations.draw = GearClip(p_name + "_draw", 0.3f);
		l_animations.quickDraw = GearClip(p_name + "_quick_draw", 0.3f);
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
		l_animations.ThirdPersonAnimations = new ThirdPersonAnimationsList();
		l_weapon.animationData = l_animations;
		AimController l_aim = p_root.AddComponent<AimController>();
		l_aim.aimData = ScriptableObject.CreateInstance<AimData>();
		l_aim.aimData.normalFOV = SoldierGear.ARMS_FOV;
		l_aim.aimData.stageNormalFOV = SoldierGear.STAGE_FOV;
		l_aim.aimData.nearClip = 0.05f;
		return p_root;
	}

	/// <summary>
	/// A weapon's sounds (a bundle's asset): a sound group of each name (the weapon's sound manager puts the weapon's name
	/// before it), each with one variation (art missing: no clip), a reload step's waiting 0.4 s for its moment in the
	/// reload.
	/// </summary>
	private static DynamicSoundGroupCreator GearSounds(string p_name, params string[] p_groups)
	{
		GameObject l_prefab = SoldierAsset(p_name);
		foreach (string l_group in p_groups)
		{
			GameObject l_groupObject = SoldierChild(l_prefab, l_group, Vector3.zero);
			l_groupObject.AddComponent<DynamicSoundGroup>();
			SoldierChild(l_groupObject, "variation", Vector3.zero).AddComponent<SoundGroupVariation>().introSilenceMin = l_group.StartsWith("reload_step") ? 0.4f : 0f;
		}
		return l_prefab.AddComponent<DynamicSoundGroupCreator>();
	}

	/// <summary>A weapon's default skin: its material in place of the weapon mesh's.</summary>
	private static GameObject GearSkin(string p_weapon, string p_view)
	{
		GameObject l_skin = SoldierAsset(p_weapon + "_skin_default" + p_view + "_prefab");
		WeaponSkinDefinition l_definition = l_skin.AddComponent<WeaponSkinDefinition>();
		WeaponSkinDefinition.MaterialPair l_pair = new WeaponSkinDefinition.MaterialPair();
		l_pair.SkinMaterial = new Material(Shader.Find("Diffuse")) { name = p_weapon + "_default" };
		l_pair.RenderersToReplace = new List<WeaponSkinDefinition.RendererReplacementInfo> { new WeaponSkinDefinition.RendererReplacementInfo { PathToRenderer = "mesh" } };
		l_definition.FirstPerson = new List<WeaponSkinDefinition.MaterialPair> { l_pair };
		l_definition.ThirdPerson = new List<WeaponSkinDefinition.MaterialPair> { l_pair };
		l_definition.TargetWeapons = new List<Transform>();
		return l_skin;
	}

	/// <summary>An animation of the gear: its clip of that length (as the asset holds it), at speed 1.</summary>
	private static AnimationInfo GearClip(string p_name, float p_length)
	{
		AnimationInfo l_info = new AnimationInfo();
		l_info.clip = Clip(p_name, p_length);
		return l_info;
	}

	/// <summary>
	/// A hero skin's 3D model as the menu shows it: its body (a renderer taking the team color), the appendage root and
	/// its head's attachment point, where a vanity item goes.
	/// </summary>
	private static GameObject HeroModel(string p_asset)
	{
		GameObject l_model = SoldierAsset(p_asset);
		l_model.AddComponent<Ballistic.Appendages.AppendageRoot>();
		l_model.AddComponent<Branevia.Ballistic.Business.Notification.SoldierViewSkinController>();
		SoldierChild(l_model, "body", Vector3.zero).AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Character"));
		SoldierChild(l_model, "head", new Vector3(0f, 1.7f, 0f)).AddComponent<Ballistic.Appendages.AttachmentPoint>().PointRepresented = Ballistic.Appendages.AttachmentPointCategory.Head;
		return l_model;
	}

	/// <summary>A vanity item's 3D model: its part (a renderer) to go on the head (the catalog's vanity items are worn there).</summary>
	private static GameObject VanityModel(string p_asset)
	{
		GameObject l_item = SoldierAsset(p_asset);
		GameObject l_part = SoldierChild(l_item, "part", Vector3.zero);
		l_part.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		l_part.AddComponent<Ballistic.Appendages.Appendage>().PointToAttachTo = Ballistic.Appendages.AttachmentPointCategory.Head;
		return l_item;
	}

	/// <summary>A bundle's asset: an object out of the scene (under an inactive root kept across level loads).</summary>
	private static GameObject SoldierAsset(string p_name)
	{
		if (m_bundleAssets == null)
		{
			GameObject l_root = new GameObject("BundleAssets");
			l_root.SetActive(false);
			Object.DontDestroyOnLoad(l_root);
			m_bundleAssets = l_root.transform;
		}
		GameObject l_asset = new GameObject(p_name);
		l_asset.transform.parent = m_bundleAssets;
		return l_asset;
	}

	/// <summary>A new child object of the parent at that local position.</summary>
	private static GameObject SoldierChild(GameObject p_parent, string p_name, Vector3 p_position)
	{
		GameObject l_child = new GameObject(p_name);
		l_child.transform.parent = p_parent.transform;
		l_child.transform.localPosition = p_position;
		return l_child;
	}
	#endregion

	#region Map
	/// <summary>
	/// What a map holds for the soldiers: a floor (concrete) at height 0, the damage table's leg multiplier, the movement,
	/// hit, blast and bullet hit sounds' groups on the Master Audio object and the footsteps' intervals, the bullet decal
	/// and hit particle of concrete, the camera system with the kill cam a death shows the killer with, the heroes'
	/// movement data, the spawn system with the local and enemy character containers, and the skill map with the skills'
	/// FSMs and the hero presets.
	/// </summary>
	private static void Soldiers()
	{
		GameObject l_floor = new GameObject("floor");
		l_floor.tag = "concrete";
		l_floor.transform.position = new Vector3(0f, -0.5f, 0f);
		l_floor.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
		// The groups go on the map's Master Audio object (its MasterAudio and sound manager are the match's).
		Transform l_audio = Host.Place<Transform>("MasterAudio");
		foreach (string l_group in new[] { "footstep_concrete", "footstep_sprint_concrete", "player_jump", "player_land_concrete", "player_crouch",
			"player_hitVocal", "player_lowHealth", "player_goBallistic", "player_hitImpact_auto", "player_hitConfirmation", "player_death",
			SoldierGear.GRENADE + "_projectile_explode", "bulletHit_concrete" })
		{
			new GameObject(l_group).transform.parent = l_audio;
		}
		PlayerSounds l_steps = Host.Place<PlayerSounds>("PlayerSounds");
		l_steps.NormalStepInterval = SoldierGear.STEP;
		l_steps.SprintStepInterval = SoldierGear.SPRINT_STEP;
		l_steps.CrouchStepInterval = 0.7f;
		BulletDecals l_decals = Host.Place<BulletDecals>("FX/BulletDecals");
		l_decals.BulletDecalList = new[] { new DecalData { TagName = global::GameSystem.TagType.concrete, Info = new[] { new DecalInfo { DecalMaterial = new Material(Shader.Find("Decal")), Tiling = Vector2.one, Size = new Vector2(0.2f, 0.2f) } } } };
		BulletParticles l_particles = Host.Place<BulletParticles>("FX/BulletParticles");
		GameObject l_spark = MapPrefab("concrete_hit");
		l_spark.AddComponent<ParticleSystem>();
		l_particles.BulletParticlesList = new[] { new ParticleData { TagName = global::GameSystem.TagType.concrete, Particles = new[] { l_spark } } };
		// The map's damage table: a leg hit does half (the list, and the table its Awake made of it, made anew).
		Branevia.Ballistic.Gameplay.Damage.DamageData l_damage = Branevia.Ballistic.Gameplay.Damage.DamageData.Instance;
		l_damage.bodyDamageData = new List<Branevia.Ballistic.Gameplay.Damage.BodyDamage> { new Branevia.Ballistic.Gameplay.Damage.BodyDamage { bodyElement = BodyElement.LEG, damageMultiplier = 0.5f } };
		l_damage.damageTable = new Dictionary<BodyElement, float> { { BodyElement.LEG, 0.5f } };
		KillCam l_killCam = Host.Place<KillCam>("CameraSystem/KillCam");
		l_killCam.gameObject.AddComponent<Camera>();
		Host.Place<CameraSystem>("CameraSystem").KillCam = l_killCam;
		HeroMovement(HeroDataFactory.Instance);
		SpawnSystem l_spawns = Host.Place<SpawnSystem>("SpawnSystem");
		l_spawns.LocalCharacterContainer = LocalCharacterContainer();
		l_spawns.EnemyCharacterContainer = EnemyCharacterContainer();
		HeroSkills();
	}

	/// <summary>The heroes' data as its assets hold it: the shared base movement, and every hero's multipliers 1 at every level.</summary>
	private static void HeroMovement(HeroDataFactory p_factory)
	{
		BaseHeroData l_base = p_factory.BaseData;
		l_base.MoveSpeed = SoldierGear.WALK_SPEED;
		l_base.CrouchMoveSpeed = 2f;
		l_base.AimMoveSpeed = 2.5f;
		l_base.CrouchAimMoveSpeed = 1.5f;
		l_base.SprintMoveSpeed = SoldierGear.SPRINT_SPEED;
		l_base.SprintDuration = SoldierGear.SPRINT_DURATION;
		l_base.SprintRecoverDuration = SoldierGear.SPRINT_RECOVERY;
		l_base.JumpHeight = 1.2f;
		l_base.StandingHeight = 1.8f;
		l_base.CrouchHeight = 1.2f;
		l_base.AirCrouchHeight = 1.4f;
		l_base.MeleeSkill = 1f;
		l_base.WeaponHandling = 1f;
		l_base.MeleeDamage = 1f;
		l_base.ExplosiveDamage = 1f;
		l_base.WeaponDamage = 1f;
		l_base.JumpStaminaCost = SoldierGear.JUMP_COST;
		l_base.JumpCooldownTime = 0.5f;
		l_base.PenaltyJumpAirDirectionModifier = 0.5f;
		l_base.PenaltyJumpHeightModifier = 0.5f;
		l_base.ConsecutiveJumpsWithoutPenalty = 2f;
		l_base.MeleeInterval = SoldierGear.MELEE_INTERVAL;
		foreach (HeroData l_hero in p_factory.HeroDatas)
		{
			l_hero.MoveSpeedMultiplier = HeroOne();
			l_hero.CrouchSpeedMultiplier = HeroOne();
			l_hero.AimMoveSpeedMultiplier = HeroOne();
			l_hero.CrouchAimMoveSpeedMultiplier = HeroOne();
			l_hero.SprintSpeedMultiplier = HeroOne();
			l_hero.SprintDurationMultiplier = HeroOne();
			l_hero.SprintRecoverDurationMultiplier = HeroOne();
			l_hero.JumpHeightMultiplier = HeroOne();
			l_hero.StandingHeightMultiplier = HeroOne();
			l_hero.CrouchHeightMultiplier = HeroOne();
			l_hero.AirCrouchHeightMultiplier = HeroOne();
			l_hero.MeleeSkillMultiplier = HeroOne();
			l_hero.WeaponHandlingMultiplier = HeroOne();
			l_hero.ExplosiveDamageMultiplier = HeroOne();
			l_hero.MeleeDamageMultiplier = HeroOne();
			l_hero.WeaponDamageMultiplier = HeroOne();
		}
	}

	private static LevelBasedProperty HeroOne()
	{
		return new LevelBasedProperty { MaxValue = 1f, MinValue = 1f };
	}

	/// <summary>
	/// The local character container (SpawnSystem.LocalCharacterContainer): the character (its kamikaze grenade), its
	/// capsule and movement with the platform compensation collider, the sphere of the shots close by, the point capturer (on a kinematic body),
	/// the sender StateSync, an audio source and the character sounds; the view's pivot (mouseMovementReference) the arms hang from; the player's cameras
	/// (stage, arms and effects camera) under their parent.
	/// </summary>
	private static GameObject LocalCharacterContainer()
	{
		GameObject l_root = MapPrefab("LocalCharacterContainer");
		// The local player's body is on the player layer (only the replays of the other players' shots hit it).
		l_root.layer = LayerMask.NameToLayer("Player");
		CharacterController l_capsule = l_root.AddComponent<CharacterController>();
		l_capsule.height = 1.8f;
		l_capsule.radius = 0.4f;
		l_capsule.center = new Vector3(0f, 0.9f, 0f);
		l_root.AddComponent<AudioSource>();
		l_root.AddComponent<StateSync>().isSender = true;
		SoldierChild(l_root, "mouseMovementReference", new Vector3(0f, 1.6f, 0f)).tag = "mouseMovementReference";
		CapsuleCollider l_compensation = SoldierChild(l_root, "platformCompensation", Vector3.zero).AddComponent<CapsuleCollider>();
		l_compensation.isTrigger = true;
		l_compensation.gameObject.layer = l_root.layer;
		// The sphere the other players' shots passing close by cross: the player is under fire.
		GameObject l_ears = SoldierChild(l_root, "audioSphere", new Vector3(0f, 1f, 0f));
		l_ears.tag = "playerAudioSphere";
		l_ears.layer = l_root.layer;
		SphereCollider l_sphere = l_ears.AddComponent<SphereCollider>();
		l_sphere.radius = 3f;
		l_sphere.isTrigger = true;
		// The collider the capture zones take for the soldier's (out of the raycasts' way).
		GameObject l_capturer = SoldierChild(l_root, "pointCapturer", Vector3.zero);
		l_capturer.layer = LayerMask.NameToLayer("Ignore Raycast");
		l_capturer.AddComponent<CapsuleCollider>().isTrigger = true;
		// Its kinematic body makes the engine tell the capture zones' triggers it touches (the soldier carries it).
		l_capturer.AddComponent<Rigidbody>().isKinematic = true;
		LocalCharacterMovement l_movement = l_root.AddComponent<LocalCharacterMovement>();
		l_movement.gravity = -20f;
		l_movement.JumpInertiaFactor = 1f;
		l_movement.JumpAirControlFactor = 0.2f;
		l_movement.FallInertiaFactor = 1f;
		l_movement.FallAirControlFactor = 0.2f;
		l_movement.PlatformCompensationCollider = l_compensation;
		// The low life warning under three tenths of the life.
		l_root.AddComponent<FPSCharacterSounds>().MinLifeToPlayAlert = 0.3f;

		LocalCharacter l_character = l_root.AddComponent<LocalCharacter>();
		l_character.DeathAnimations = new[] { new AnimationInfo() };
		l_character.ScopeFovAdjustmentCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		l_character.ScavengeAmmoSound = new SoundEffect();
		l_character.KamikazeGrenadePrefab = GearGrenade(SoldierGear.GRENADE, SoldierGear.FIRST_PERSON, MapPrefab(SoldierGear.KAMIKAZE + "_prefab"));
		GameObject l_cameras = SoldierChild(l_root, "cameras", Vector3.zero);
		l_cameras.tag = "camerasParent";
		l_character.StageCamera = SoldierChild(l_cameras, "stage_camera", Vector3.zero).AddComponent<Camera>();
		l_character.StageCamera.gameObject.tag = "stageCamera";
		GrenadeBlur(l_character.StageCamera.gameObject);
		ViewShake(l_character.StageCamera.gameObject);
		l_character.FpsCamera = SoldierChild(l_cameras, "fps_camera", Vector3.zero).AddComponent<Camera>();
		l_character.FpsCamera.gameObject.tag = "fpsCamera";
		l_character.FXCamera = SoldierChild(l_cameras, "fx_camera", Vector3.zero).AddComponent<Camera>();
		PlayerEffects(l_character.FXCamera.gameObject);
		return l_root;
	}

	/// <summary>
	/// The stage camera's blur of nearby explosions (RadialBlur): from full strength and width 1 unit away to none 10 units
	/// away.
	/// </summary>
	private static void GrenadeBlur(GameObject p_camera)
	{
		p_camera.AddComponent<RadialBlur>();
		GrenadeExplosionEffect l_blast = p_camera.AddComponent<GrenadeExplosionEffect>();
		l_blast.MinDistance = 1f;
		l_blast.MaxDistance = 10f;
		l_blast.MaxBlurStrength = 1f;
		l_blast.MaxBlurWidth = 1f;
		l_blast.BlurStrengthCurve = AnimationCurve.Linear(0f, 1f, 0.5f, 1f);
		l_blast.BlurWidthCurve = AnimationCurve.Linear(0f, 1f, 0.5f, 1f);
	}

	/// <summary>
	/// The stage camera's shake of the hits taken (CameraShake): a bullet's and a grenade's, of any weapon, fading out
	/// over half a second at 10 shakes a second; a bullet's capped by its impact, a grenade's from full 1 unit away to
	/// none 10 units away; a tenth of a unit and a degree at full strength.
	/// </summary>
	private static void ViewShake(GameObject p_camera)
	{
		CameraShake l_shake = p_camera.AddComponent<CameraShake>();
		l_shake.MaxStrengthFactor = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		l_shake.GrenadeCurve = AnimationCurve.Linear(1f, 1f, 10f, 0f);
		l_shake.Horizontal = new CameraShake.ShakeAxis { Amplitude = 0.1f };
		l_shake.Vertical = new CameraShake.ShakeAxis { Amplitude = 0.1f };
		l_shake.RotationHorizontal = new CameraShake.ShakeAxis { Amplitude = 1f };
		l_shake.RotationVertical = new CameraShake.ShakeAxis { Amplitude = 1f };
		l_shake.RotationRoll = new CameraShake.ShakeAxis { Amplitude = 1f };
		l_shake.DefaultShakes = new List<CameraShake.ShakeInfo>();
		foreach (CameraShake.ShakeType l_type in new[] { CameraShake.ShakeType.Bullet, CameraShake.ShakeType.Grenade })
		{
			l_shake.DefaultShakes.Add(new CameraShake.ShakeInfo
			{
				Type = l_type, Categories = new List<WeaponCategory>(), Frequency = 10f, ModulationCurve = AnimationCurve.Linear(0f, 1f, 0.5f, 0f),
				VerticalMultiplier = 1f, HorizontalMultiplier = 1f, RotationVerticalMultiplier = 1f, RotationHorizontalMultiplier = 1f, RotationRollMultiplier = 1f
			});
		}
	}

	/// <summary>
	/// The effects camera's screen effects (PlayerFXCamera): glow, tonemapping and antialiasing, the blood overlay's renderer, the
	/// blood splash prefab, the curves of the splash, the pulse and the desaturation.
	/// </summary>
	private static void PlayerEffects(GameObject p_camera)
	{
		PlayerFXCamera l_fx = p_camera.AddComponent<PlayerFXCamera>();
		l_fx.GlowEffect = p_camera.AddComponent<GlowEffect>();
		l_fx.Tonemapping = p_camera.AddComponent<BallisticTonemapper>();
		l_fx.AntiAlias = p_camera.AddComponent<AntialiasingAsPostEffect>();
		l_fx.BloodMaterial = new Material(Shader.Find("Blood"));
		l_fx.BlooRenderer = SoldierChild(p_camera, "blood", new Vector3(0f, 0f, 0.5f)).AddComponent<MeshRenderer>();
		l_fx.BlooRenderer.sharedMaterial = l_fx.BloodMaterial;
		GameObject l_splash = MapPrefab("blood_splash");
		l_splash.AddComponent<ParticleSystem>();
		l_fx.BloodEffects = new[] { l_splash };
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
	/// The enemy character container (SpawnSystem.EnemyCharacterContainer): the character (the shader its weapons take,
	/// the trigger its death leaves for the dead body), its third-person animation (every clip of its list a second long), its
	/// receiving StateSync (snapping to a state packet more than 3 units off), capsule and audio source.
	/// </summary>
	private static GameObject EnemyCharacterContainer()
	{
		GameObject l_root = MapPrefab("EnemyCharacterContainer");
		CapsuleCollider l_capsule = l_root.AddComponent<CapsuleCollider>();
		l_capsule.height = 1.8f;
		l_capsule.radius = 0.4f;
		l_capsule.center = new Vector3(0f, 0.9f, 0f);
		l_root.AddComponent<AudioSource>();
		StateSync l_sync = l_root.AddComponent<StateSync>();
		l_sync.isSender = false;
		l_sync.DistanceForForcedUpdate = 3f;
		ThirdPersonAnimationsList l_clips = new ThirdPersonAnimationsList();
		foreach (FieldInfo l_clip in typeof(ThirdPersonAnimationsList).GetFields())
		{
			l_clip.SetValue(l_clips, GearClip(l_clip.Name, 1f));
		}
		l_root.AddComponent<ThirdPersonAnimationGame>().ThirdPersonAnimationsList = l_clips;
		NetworkCharacter l_character = l_root.AddComponent<NetworkCharacter>();
		l_character.KamikazeAnimationInfo = new AnimationInfo();
		l_character.ThirdPersonWeaponShaderName = "Ballistic/Weapon3rdPerson";
		GameObject l_body = MapPrefab("dead_body");
		l_body.layer = LayerMask.NameToLayer("DeadBody");
		l_body.AddComponent<SphereCollider>().isTrigger = true;
		l_character.DeadBodyTrigger = l_body;
		return l_root;
	}

	/// <summary>
	/// The skill map with the skills' FSM prefabs (each named like its skill): Last Stand (armed from the start: in last
	/// stand half damage with its notice, the next hit ends it; a death disarms it), Scavenger (its ability), Kamikaze
	/// (armed: once started the next hit blows the soldier up), Aim Smart Link (on the other players' soldiers only: a hit
	/// of theirs marks the player until they die), Smart Bullets (enemies coming near reveal those in sight, the last one
	/// going hides them), Sturdy (under enemy fire, crouching braces: a damage reduction while braced) and Bloodlust (a
	/// kill raises the damage for five seconds, with its notice); and the hero presets (every Berserker has Bloodlust).
	/// Returns the skill map.
	/// </summary>
	public static SkillMap HeroSkills()
	{
		HeroPreset.ClassSkills l_berserker = new HeroPreset.ClassSkills { HeroClass = HeroClass.Berserker };
		l_berserker.Skills.Add(HeroSkill.Bloodlust);
		Host.Place<HeroPreset>("SkillMap").Presets.Add(l_berserker);
		SkillMap l_map = Host.Place<SkillMap>("SkillMap");
		Fsm l_lastStand = SkillFsm(l_map, HeroSkill.LastStand);
		l_lastStand.AddState("Armed", new AddAbility { ability = SkillEnums.PlayerAbility.CanLastStand });
		l_lastStand.AddState("Standing",
			new AddBonusValue { bonusType = SkillEnums.BonusType.DamageReduction, bonusValue = 0.5f },
			new LaunchSkillNotification { actionType = LaunchSkillNotification.NotificationActionType.Launch, notificationType = SkillNotificationManager.NotificationType.Simple, useBonus = true, bonusType = SkillEnums.BonusType.DamageReduction, modifierValue = 0.5f, notificationDuration = 0f, newTime = 0f });
		l_lastStand.AddState("Finish", new ExecuteAbilityAction { actionToExecute = SkillEnums.PlayerAbilityEvent.FinishLastStand });
		l_lastStand.AddState("Spent", new RemoveAbility { ability = SkillEnums.PlayerAbility.CanLastStand });
		l_lastStand.AddTransition("Armed", "OnEnterLastStand", "Standing");
		l_lastStand.AddTransition("Standing", "OnBeingHit", "Finish");
		l_lastStand.AddGlobalTransition("OnDie", "Spent");
		SkillFsm(l_map, HeroSkill.Scavenger).AddState("Armed", new AddAbility { ability = SkillEnums.PlayerAbility.Scavenger });
		Fsm l_kamikaze = SkillFsm(l_map, HeroSkill.Kamikaze);
		l_kamikaze.AddState("Armed", new AddAbility { ability = SkillEnums.PlayerAbility.CanKamikaze });
		l_kamikaze.AddState("Primed");
		l_kamikaze.AddState("Blow", new ExecuteAbilityAction { actionToExecute = SkillEnums.PlayerAbilityEvent.KamikazeBlow });
		l_kamikaze.AddTransition("Armed", "OnKamikazeStart", "Primed");
		l_kamikaze.AddTransition("Primed", "OnBeingHit", "Blow");
		Fsm l_smartLink = SkillFsm(l_map, HeroSkill.AimSmartLink);
		l_map.HeroSkills[l_map.HeroSkills.Count - 1].AddComponent<SkillLoadDefinition>().ShouldBeLoadedOn = SkillLoadDefinition.PlayerSkillDefinition.NetworkOnly;
		l_smartLink.AddState("Idle");
		l_smartLink.AddState("Mark", new ExecuteNetPlayerAbilityOnLocal { actionToExecute = SkillEnums.ForeignAbilityEvent.BecomeMarked });
		l_smartLink.AddState("Unmark", new ExecuteNetPlayerAbilityOnLocal { actionToExecute = SkillEnums.ForeignAbilityEvent.StopBeingMarked });
		l_smartLink.AddGlobalTransition("OnHitLocal", "Mark");
		l_smartLink.AddGlobalTransition("OnDie", "Unmark");
		Fsm l_smartBullets = SkillFsm(l_map, HeroSkill.SmartBullets);
		l_smartBullets.AddState("Idle");
		l_smartBullets.AddState("Reveal", new ExecuteAbilityAction { actionToExecute = SkillEnums.PlayerAbilityEvent.RevealEnemiesOnScreen });
		l_smartBullets.AddState("Hide", new ExecuteAbilityAction { actionToExecute = SkillEnums.PlayerAbilityEvent.StopRevealingEnemiesOnScreen });
		l_smartBullets.AddGlobalTransition("OnAliveEnemyNearbyIncrease", "Reveal");
		l_smartBullets.AddGlobalTransition("OnAliveEnemyNearbyDecrease", "Hide");
		Fsm l_sturdy = SkillFsm(l_map, HeroSkill.Sturdy);
		l_sturdy.AddState("Idle");
		l_sturdy.AddState("Check", new CheckState { playerState = PlayerState.State.IsCrouching, isTrue = new FsmEvent("BRACE"), isFalse = new FsmEvent("STAND") });
		l_sturdy.AddState("Braced", new AddBonusValue { bonusType = SkillEnums.BonusType.DamageReduction, bonusValue = 0.2f, restoreOnExit = true });
		l_sturdy.AddTransition("Idle", "OnTakingFire", "Check");
		l_sturdy.AddTransition("Check", "BRACE", "Braced");
		l_sturdy.AddTransition("Check", "STAND", "Idle");
		l_sturdy.AddGlobalTransition("OnDie", "Idle");
		Fsm l_bloodlust = SkillFsm(l_map, HeroSkill.Bloodlust);
		l_bloodlust.AddState("Idle");
		l_bloodlust.AddState("Bloodlust", new AddModifier { modifierType = SkillEnums.ModifierType.Damage, modifierValue = 0.25f, notification = SkillNotificationManager.NotificationType.Timer, notificationDuration = 5f });
		l_bloodlust.AddTransition("Idle", "OnKill", "Bloodlust");
		l_bloodlust.AddTransition("Bloodlust", "FINISHED", "Idle");
		return l_map;
	}

	/// <summary>A skill's FSM prefab (named like its skill) in the skill map; returns its FSM, which starts in its first state.</summary>
	private static Fsm SkillFsm(SkillMap p_map, HeroSkill p_skill)
	{
		GameObject l_prefab = MapPrefab(p_skill.ToString());
		p_map.HeroSkills.Add(l_prefab);
		return l_prefab.AddComponent<PlayMakerFSM>().Fsm;
	}

	/// <summary>A prefab the map refers to: an object out of the scene (under the map's inactive prefab root).</summary>
	private static GameObject MapPrefab(string p_name)
	{
		if (m_mapPrefabs == null)
		{
			GameObject l_root = new GameObject("SoldierPrefabs");
			l_root.SetActive(false);
			m_mapPrefabs = l_root.transform;
		}
		GameObject l_prefab = new GameObject(p_name);
		l_prefab.transform.parent = m_mapPrefabs;
		return l_prefab;
	}
	#endregion
}
