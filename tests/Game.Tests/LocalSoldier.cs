// The tests' local soldier in a match: the player's spawn, its gear from the asset bundles, the soldier held behind its integrity check.
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using Ballistic.Asset.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
using Gear = Scenes.SoldierGear;

/// <summary>
/// The local player's soldier in a match (InMatch), as the spawn makes it, held before its Start:
/// LocalCharacter.Start and LocalCharacter.Spawn run the integrity check that halts a client without its allow-list
/// resource, so the player's spawner is held before it places the soldier (Hold), the soldier's LocalCharacter is
/// disabled once made (no Start: what it does before the check is done here), Spawn itself is not called but the
/// pieces it calls after the check are, in its order, and a frame driver runs the character's Update every frame as
/// the engine would once Start had run. The soldier's container is the map's (SpawnSystem.LocalCharacterContainer); its
/// gear (the arms and the first-person weapons and skins of the first loadout) is what the spawner loaded from the
/// asset bundles.
/// </summary>
internal sealed class LocalSoldier
{
	#region Constants
	/// <summary>The suffix of the first-person and third-person assets of a piece of gear.</summary>
	public const string FIRST_PERSON = Gear.FIRST_PERSON;
	public const string THIRD_PERSON = Gear.THIRD_PERSON;

	/// <summary>The player's first loadout on a fresh profile, its hero (its card on the spawn screen) and its gear (the server's loadout-1: a Vanguard).</summary>
	public const string LOADOUT = "loadout-1";
	public const string HERO = "Vanguard";
	public const string ARMS = Gear.ARMS;
	public const string BODY = Gear.BODY;
	public const string RIFLE = Gear.RIFLE;
	public const string PISTOL = Gear.PISTOL;
	public const string GRENADE = Gear.GRENADE;
	public const string KNIFE = Gear.KNIFE;

	/// <summary>The rifle's and the pistol's magazines and reserves.</summary>
	public const int RIFLE_MAGAZINE = Gear.RIFLE_MAGAZINE;
	public const int RIFLE_RESERVE = Gear.RIFLE_RESERVE;
	public const int PISTOL_MAGAZINE = Gear.PISTOL_MAGAZINE;
	public const int PISTOL_RESERVE = Gear.PISTOL_RESERVE;

	/// <summary>The rifle's and the pistol's damage at any range, as a share of a full life.</summary>
	public const float RIFLE_DAMAGE = Gear.RIFLE_DAMAGE;

	/// <summary>Seconds of each step of a reload, and of the knife strike.</summary>
	public const float RELOAD_STEP = Gear.RELOAD_STEP;
	public const float STRIKE = Gear.STRIKE;

	/// <summary>The grenade's fuse (seconds), blast range and damage at the centre (share of a life); the knife's front-stab damage.</summary>
	public const float FUSE = Gear.FUSE;
	public const float BLAST_RANGE = Gear.BLAST_RANGE;
	public const float BLAST_DAMAGE = Gear.BLAST_DAMAGE;
	public const float STAB_DAMAGE = Gear.STAB_DAMAGE;

	/// <summary>The hero's movement: speeds (units a second), sprint duration and full recovery (seconds), jump cost.</summary>
	public const float WALK_SPEED = Gear.WALK_SPEED;
	public const float SPRINT_SPEED = Gear.SPRINT_SPEED;
	public const float SPRINT_DURATION = Gear.SPRINT_DURATION;
	public const float SPRINT_RECOVERY = Gear.SPRINT_RECOVERY;
	public const float JUMP_COST = Gear.JUMP_COST;

	/// <summary>Seconds from a melee strike before the next may start.</summary>
	public const float MELEE_INTERVAL = Gear.MELEE_INTERVAL;

	/// <summary>The stage camera's field of view, and while aiming the rifle; the arms camera's.</summary>
	public const float STAGE_FOV = Gear.STAGE_FOV;
	public const float STAGE_AIM_FOV = Gear.STAGE_AIM_FOV;
	public const float ARMS_FOV = Gear.ARMS_FOV;
	public const float ARMS_AIM_FOV = Gear.ARMS_AIM_FOV;
	#endregion

	private static readonly MethodInfo s_update = typeof(LocalCharacter).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
	private static readonly FieldInfo s_spawnerClient = typeof(PlayerSpawner).GetField("m_GameClient", BindingFlags.Instance | BindingFlags.NonPublic);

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
	/// Holds the local player's spawners before they place the soldier, from now on (kept across level loads): placed, the
	/// soldier's spawn would run the integrity check, which never returns here. A spawner made in a frame is held at that
	/// frame's end, before its first Update; its loads go on.
	/// </summary>
	public static void Hold()
	{
		GameObject l_hold = new GameObject("hold local spawners");
		l_hold.AddComponent<SpawnerHold>();
		Object.DontDestroyOnLoad(l_hold);
	}

	/// <summary>
	/// The player asks the server to spawn: on the spawn screen that shows (the whole or the simplified one) it picks the
	/// card of its first loadout's hero and presses Spawn (the mode asks for that loadout at its safest spawn point); the
	/// server's spawn comes back.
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
		SpawnView l_view = InMatch.View<SpawnView>(BallisticUI.ViewPath.SpawnView);
		if (!l_view.IsVisible)
		{
			l_view = InMatch.View<SpawnView>(BallisticUI.ViewPath.SimplifiedSpawnView);
		}
		Player.Click(l_view, "m_heroes/" + HERO + "/unlocked");
		Player.Click(l_view, "m_respawnButton");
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
		return Make(SpawnOnServer(p_match));
	}

	/// <summary>
	/// The soldier of the player's spawn as its (held) spawner makes it once the spawn's gear came from the asset bundles:
	/// the map's local character container instantiated at the spawn's point, given its player, put in the game
	/// controller's table and deactivated, the spawner gone; then the pieces LocalCharacter.Spawn calls after the
	/// integrity check, in its order; steps until its first weapon is drawn.
	/// </summary>
	public static LocalSoldier Make(SpawnEvent p_spawn)
	{
		LocalSoldier l_soldier = new LocalSoldier();
		l_soldier.SpawnEvent = p_spawn;
		PlayerSpawner l_spawner = GameObject.Find("PlayerSpawner [" + p_spawn.Sender.nickname + "]").GetComponent<PlayerSpawner>();
		if (!Host.StepUntil(() => l_spawner.AssetsToLoad.TrueForAll(p_asset => AssetLoader.Instance.LoadPreCachedAsset(p_asset) != null), 120))
		{
			throw new TimeoutException("the spawn's gear did not load");
		}
		Object.DestroyImmediate(l_spawner.gameObject);
		// The spawn happens in a frame, as the spawner's Update makes it; the weapons are built at the end of that frame
		// and the first drawn; from the next frame on the character's frames run, as the engine runs them once Start
		// has run.
		new GameObject("spawn").AddComponent<Spawner>().Spawn = () => l_soldier.Character = Spawned(p_spawn);
		Host.Step();
		// LocalCharacter.Start before its integrity check: the character list starts counting the players around it.
		NetworkCharacterList.Instance.Initiate(l_soldier.Character);
		new GameObject("LocalCharacter frames").AddComponent<Frames>().Character = l_soldier.Character;
		// Its first frame: the soldier stands on the ground; then the weapon's draw plays out.
		Host.Step();
		if (!Host.StepUntil(() => !l_soldier.Character.state.GetState(PlayerState.State.IsDrawing), 30))
		{
			throw new TimeoutException("the soldier's weapon was not drawn");
		}
		return l_soldier;
	}

	/// <summary>
	/// The spawner's last step and LocalCharacter.Spawn after its integrity check: the container instantiated at the
	/// spawn's point, given its player, put in the game controller's table and deactivated; then Spawn's pieces.
	/// </summary>
	private static LocalCharacter Spawned(SpawnEvent p_spawn)
	{
		Transform l_point = SpawnPoint(p_spawn);
		LocalCharacter l_character = ((GameObject)Object.Instantiate(SpawnSystem.Instance.LocalCharacterContainer, l_point.position, l_point.rotation)).GetComponent<LocalCharacter>();
		// Held before its Start (which runs the integrity check): its frames are the test's (Frames).
		l_character.enabled = false;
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

	/// <summary>
	/// Takes the soldier's death handler off the game's deaths, and its end of the match (which runs the handler) off the
	/// mode's end: for the soldier's own death LocalCharacter.OnUserDie runs the integrity check, which would never return
	/// here (the test stops at the death instead, or runs what the handler starts after it).
	/// </summary>
	public void Unhook()
	{
		NetworkGameController l_network = NetworkManager.networkManager.gameController;
		l_network.onDie -= (OnDie)Delegate.CreateDelegate(typeof(OnDie), Character, "OnUserDie");
		GameController.gameController.gameMode.onGameEnd -= (OnGameModeEnd)Delegate.CreateDelegate(typeof(OnGameModeEnd), Character, "EndGame");
		Delegate l_deaths = (Delegate)typeof(NetworkGameController).GetField("onDie", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(l_network);
		if (l_deaths != null && Array.Exists(l_deaths.GetInvocationList(), p_handler => p_handler.Target == (object)Character))
		{
			throw new InvalidOperationException("the soldier's death handler is still hooked");
		}
	}
	#endregion

	#region Helpers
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

	/// <summary>
	/// The player holds the key (a movement key: the soldier walks) in real time (RealTime) until p_until holds, for at
	/// most p_maxFrames frames, then lets it go and a frame passes. Whether p_until came.
	/// </summary>
	public static bool Walk(KeyCode p_key, Func<bool> p_until, int p_maxFrames)
	{
		Host.PressKey(p_key);
		bool l_arrived = p_until();
		for (int i = 0; i < p_maxFrames && !l_arrived; i++)
		{
			RealTime(1);
			l_arrived = p_until();
		}
		Host.ReleaseKey(p_key);
		Host.Step();
		return l_arrived;
	}
	#endregion

	/// <summary>Holds the local player's spawners (see Hold): at the end of each frame, those made in it.</summary>
	private sealed class SpawnerHold : MonoBehaviour
	{
		private void LateUpdate()
		{
			foreach (PlayerSpawner l_spawner in FindObjectsOfType<PlayerSpawner>())
			{
				GameClient l_client = (GameClient)s_spawnerClient.GetValue(l_spawner);
				if (l_spawner.enabled && l_client != null && l_client.isMe)
				{
					l_spawner.enabled = false;
				}
			}
		}
	}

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
