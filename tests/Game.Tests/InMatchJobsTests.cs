using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Xunit;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using Object = UnityEngine.Object;

/// <summary>
/// Jobs of the player's own soldier in a match (InMatch, on the game server stand-in): spawning from the
/// spawn screen, moving and looking, aiming, shooting, reloading, switching weapons, throwing the grenade and striking
/// with the knife, from the keys and mouse of the engine stand-in. The soldier is LocalSoldier's, held before its
/// Start: LocalCharacter.Start and Spawn run the integrity check, which stays in force; its gear comes from the asset
/// bundles. Other players are OtherPlayers; their soldiers are the spawn system's (RemoteSoldier), put where the
/// player's weapons reach them.
/// </summary>
public class InMatchJobsTests
{
	#region Pick hero and loadout, spawn
	[Fact]
	public void PickingAHeroAndALoadoutThenEnterSpawnsThePlayerAtItsWaveAtTheSpawnPointWithTheHud()
	{
		using (InMatch l_match = InMatch.Play(SecondHeroAndLoadout))
		{
			SpawnView l_view = ToSpawnScreen();
			List<SpawnEvent> l_spawns = Spawns(l_match);

			// The screen opens on the first of the player's heroes; the Vanguard's card brings in the Vanguard's two
			// loadouts, the first selected, and the scroller's next button selects the second.
			Assert.Equal(HeroClass.Marksman, QCApplication.Instance.UI.Modal.Spawning.CurrentHeroClass);
			Player.Click(l_view, "m_heroes/Vanguard/unlocked");
			Assert.Equal(HeroClass.Vanguard, QCApplication.Instance.UI.Modal.Spawning.CurrentHeroClass);
			Player.Click(l_view, "m_loadouts/m_panel/m_rightButton");

			// Enter: the spawning modal, and the request with the loadout and the mode's spawn points; the server answers
			// with the seconds to the next wave, counted down on the modal.
			l_match.Server.SpawnWaveSeconds = 30;
			Player.Press(KeyCode.Return);
			SpawningModal l_modal = InMatch.View<SpawningModal>(BallisticModal.ModalPath.SpawningModal);
			Assert.True(l_modal.IsVisible);
			EsObject l_ready = Assert.Single(l_match.ReceivedOf(NetworkGameAction.READY_TO_SPAWN));
			Assert.True(l_ready.getBoolean("rts"));
			Assert.Equal("loadout-3", l_ready.getString("l"));
			Assert.Equal(new[] { "m-spawn0" }, l_ready.getStringArray("s"));
			Assert.InRange(l_match.Mode.WaveTimeLeft, 1f, 30f);
			float l_wave = l_match.Mode.WaveTimeLeft;
			Assert.Equal(Mathf.CeilToInt(l_wave) + " " + NGUILocalization.Localize("seconds_abbreviation"), l_modal.SpawnCountdownLabel[0].text);
			Host.Step(30);
			Assert.Equal(l_wave - 1f, l_match.Mode.WaveTimeLeft, 1);
			Assert.Empty(l_spawns);

			// The wave comes: the mode's next request spawns the player at its point; the modal and the spawn screen close,
			// and the spawn system loads the soldier's gear.
			l_match.Server.SpawnWaveSeconds = 0;
			Assert.True(Host.StepUntil(() => l_spawns.Count == 1, 90));
			Host.Step();
			Assert.Equal("m-spawn0", l_spawns[0].SpawnLocationId);
			Assert.True(l_match.Me.spawned);
			Assert.False(l_modal.IsVisible);
			Assert.False(QCApplication.Instance.UI.Spawn.IsVisible);
			PlayerSpawner l_spawner = Object.FindObjectOfType<PlayerSpawner>();
			Assert.Equal("PlayerSpawner [" + l_match.Me.nickname + "]", l_spawner.name);
			Assert.Contains(LocalSoldier.ARMS, l_spawner.AssetsToLoad);
			Assert.Contains(LocalSoldier.RIFLE + "_1st", l_spawner.AssetsToLoad);

			// The gear loaded (built here: the stand-in's bundles hold no prefab), the soldier stands at the spawn point
			// with the rifle drawn, and the HUD shows.
			LocalSoldier l_soldier = LocalSoldier.Make(l_spawns[0]);
			Assert.Same(LocalCharacter.Instance, l_soldier.Character);
			Assert.Equal(new Vector3(-50f, 0f, 0f), l_soldier.Character.transform.position);
			Assert.Same(l_soldier.Weapon(LocalSoldier.RIFLE), l_soldier.Character.currentWeapon);
			Assert.True(QCApplication.Instance.UI.PlayerHUD.IsVisible);
		}
	}

	[Fact]
	public void AWaitingSpawnAsksOnceAndIsCancelledFromTheModalAndOnceSpawnedTheMenuKeyReopensTheScreen()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			SpawnView l_view = ToSpawnScreen();
			List<SpawnEvent> l_spawns = Spawns(l_match);
			SpawningModal l_modal = InMatch.View<SpawningModal>(BallisticModal.ModalPath.SpawningModal);
			l_match.Server.SpawnWaveSeconds = 30;

			// Waiting for the wave, Enter again asks nothing more; the modal's cancel button tells the server the player no
			// longer waits, which forgets the wave, and takes the modal away.
			Player.Press(KeyCode.Return);
			Assert.True(l_modal.IsVisible);
			Host.Step(5);
			Player.Press(KeyCode.Return);
			Assert.Single(l_match.ReceivedOf(NetworkGameAction.READY_TO_SPAWN));
			Player.Click(l_modal, "cancel");
			Host.Step(5);
			Assert.False(l_modal.IsVisible);
			List<EsObject> l_requests = l_match.ReceivedOf(NetworkGameAction.READY_TO_SPAWN);
			Assert.Equal(2, l_requests.Count);
			Assert.False(l_requests[1].getBoolean("rts"));
			Assert.False(l_match.Mode.SpawnEnabled);
			Assert.True(l_match.Mode.WaveTimeLeft <= 0f);
			Host.Step(70);
			Assert.Equal(2, l_match.ReceivedOf(NetworkGameAction.READY_TO_SPAWN).Count);

			// The spawn screen's spawn button asks again; spawned, the HUD shows.
			l_match.Server.SpawnWaveSeconds = 0;
			Player.Click(l_view, "m_respawnButton");
			Assert.True(Host.StepUntil(() => l_spawns.Count == 1, 30));
			LocalSoldier.Make(l_spawns[0]);
			Assert.True(QCApplication.Instance.UI.PlayerHUD.IsVisible);

			// The menu key brings the full spawn screen back over the HUD; Enter closes it and the match goes on.
			Player.Press(KeyCode.M);
			Host.Step(2);
			Assert.True(l_view.IsVisible);
			Assert.False(QCApplication.Instance.UI.PlayerHUD.IsVisible);
			Player.Press(KeyCode.Return);
			Host.Step(2);
			Assert.False(l_view.IsVisible);
			Assert.True(QCApplication.Instance.UI.PlayerHUD.IsVisible);
			Assert.Equal(3, l_match.ReceivedOf(NetworkGameAction.READY_TO_SPAWN).Count);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void AHitWithinTheThreeSecondsOfSpawnProtectionChangesNeitherTheServerNorTheClientAndOneAfterThemChangesBoth()
	{
		using (InMatch l_match = InMatch.Play(p_spawnProtection: true))
		using (ErrorLog l_errors = new ErrorLog())
		{
			OtherPlayer l_enemy = l_match.Join("enemy");
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			List<UserHitEvent> l_hits = Hits(l_match);

			// A second and a half after the spawn (in real time: the server's clock is the wall clock) the enemy's hit:
			// the server's protection refuses it, and the soldier keeps its life and armor.
			LocalSoldier.RealTime(45);
			l_enemy.SendToGame(InMatch.Hit(l_me.ownerID, 40f).ToEsObject());
			LocalSoldier.RealTime(15);
			Assert.Empty(l_hits);
			Assert.Equal(l_me.MaxEnergy, l_me.energy);
			Assert.Equal(l_me.MaxArmor, l_me.armor);

			// Past the three seconds the same hit counts, once, on the server and on the client alike.
			LocalSoldier.RealTime(60);
			l_enemy.SendToGame(InMatch.Hit(l_me.ownerID, 40f).ToEsObject());
			Assert.True(Host.StepUntil(() => l_hits.Count == 1, 30), "no hit");
			Assert.Equal(l_me.MaxEnergy, l_hits[0].VictimRemainingLife, 3);
			Assert.Equal(l_me.MaxArmor - 0.4f, l_hits[0].VictimRemainingArmor, 3);
			Assert.Equal(l_hits[0].VictimRemainingArmor, l_me.armor, 3);
			l_errors.AssertNone();
		}
	}
	#endregion

	#region Move, look, jump, crouch, sprint
	[Fact]
	public void HoldingForwardWalksWithFootstepsAndSprintRunsFasterOnStamina()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			List<MasterAudio.SoundRequest> l_sounds = MasterAudio.Instance.Requests;
			l_sounds.Clear();
			Vector3 l_start = l_me.transform.position;

			// Forward held for a second: at the walking speed, with a footstep every half second where the soldier is.
			Host.PressKey(KeyCode.W);
			LocalSoldier.RealTime(30);
			Vector3 l_walked = l_me.transform.position - l_start;
			Assert.InRange(l_walked.z, 0.8f * LocalSoldier.WALK_SPEED, 1.2f * LocalSoldier.WALK_SPEED);
			Assert.Equal(0f, l_walked.x, 2);
			Assert.True(l_me.state.GetState(PlayerState.State.IsMoving));
			Assert.True(l_me.state.GetState(PlayerState.State.IsGrounded));
			Assert.False(l_me.state.GetState(PlayerState.State.IsSprinting));
			Assert.Equal(LocalSoldier.SPRINT_DURATION, l_soldier.Movement.currentStamina);
			List<MasterAudio.SoundRequest> l_steps = Played(l_sounds, "footstep_concrete");
			Assert.InRange(l_steps.Count, 2, 3);
			Assert.True(l_steps[1].Position.z > l_steps[0].Position.z);

			// Sprint held too: faster, a second of stamina spent, quicker footsteps of their own.
			l_sounds.Clear();
			l_start = l_me.transform.position;
			Host.PressKey(KeyCode.LeftShift);
			LocalSoldier.RealTime(30);
			Vector3 l_sprinted = l_me.transform.position - l_start;
			Assert.InRange(l_sprinted.z, 0.8f * LocalSoldier.SPRINT_SPEED, 1.2f * LocalSoldier.SPRINT_SPEED);
			Assert.True(l_me.state.GetState(PlayerState.State.IsSprinting));
			Assert.Equal(LocalSoldier.SPRINT_DURATION - 1f, l_soldier.Movement.currentStamina, 1);
			Assert.InRange(Played(l_sounds, "footstep_sprint_concrete").Count, 3, 4);
			Assert.Empty(Played(l_sounds, "footstep_concrete"));
		}
	}

	[Fact]
	public void SprintStopsWhenStaminaRunsOutAndComesBackOnlyOnceItIsFull()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacterMovement l_movement = l_soldier.Movement;
			int l_depleted = 0, l_recharged = 0, l_refused = 0;
			l_movement.onStaminaDepleted += () => l_depleted++;
			l_movement.onStaminaRecharged += () => l_recharged++;
			l_movement.onStaminaUseAttempt += () => l_refused++;

			// Sprinting spends a second of stamina a second: at nothing left the sprint stops.
			Host.PressKey(KeyCode.W);
			Host.PressKey(KeyCode.LeftShift);
			Host.Step(2);
			Assert.True(l_soldier.Character.state.GetState(PlayerState.State.IsSprinting));
			Assert.True(Host.StepUntil(() => l_depleted == 1, 90));
			Assert.Equal(0f, l_movement.currentStamina);
			Host.Step();
			Assert.False(l_soldier.Character.state.GetState(PlayerState.State.IsSprinting));

			// A new press is refused while stamina refills, which takes the hero's recovery time.
			Host.ReleaseKey(KeyCode.LeftShift);
			Host.Step(30);
			Player.Press(KeyCode.LeftShift);
			Assert.Equal(1, l_refused);
			Assert.False(l_soldier.Character.state.GetState(PlayerState.State.IsSprinting));
			Assert.InRange(l_movement.currentStamina, 0.4f, 0.6f);
			Assert.True(Host.StepUntil(() => l_recharged == 1, (int)(LocalSoldier.SPRINT_RECOVERY * 30f)));
			Assert.Equal(LocalSoldier.SPRINT_DURATION, l_movement.currentStamina);
			Host.PressKey(KeyCode.LeftShift);
			Host.Step(2);
			Assert.True(l_soldier.Character.state.GetState(PlayerState.State.IsSprinting));
			Assert.Equal(1, l_depleted);
		}
	}

	[Fact]
	public void AJumpCostsStaminaLeavesTheGroundAndLandsWithItsSound()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			List<MasterAudio.SoundRequest> l_sounds = MasterAudio.Instance.Requests;
			l_sounds.Clear();
			int l_refused = 0;
			l_soldier.Movement.onStaminaUseAttempt += () => l_refused++;
			LocalSoldier.RealTime(3);
			Assert.True(l_soldier.Movement.isGrounded);

			Host.PressKey(KeyCode.Space);
			LocalSoldier.RealTime(1);
			Host.ReleaseKey(KeyCode.Space);
			Assert.Equal(LocalSoldier.SPRINT_DURATION - LocalSoldier.JUMP_COST, l_soldier.Movement.currentStamina, 2);
			float l_top = 0f;
			for (int i = 0; i < 10; i++)
			{
				LocalSoldier.RealTime(1);
				l_top = Mathf.Max(l_top, l_me.transform.position.y);
			}
			Assert.True(l_me.state.GetState(PlayerState.State.IsJumping));
			Assert.False(l_me.state.GetState(PlayerState.State.IsGrounded));
			Assert.InRange(l_top, 0.8f, 1.5f);
			Assert.Single(Played(l_sounds, "player_jump"));
			LocalSoldier.RealTime(20);
			Assert.True(l_me.state.GetState(PlayerState.State.IsGrounded));
			Assert.Equal(0f, l_me.transform.position.y, 2);
			Assert.Single(Played(l_sounds, "player_land_concrete"));

			// Without the stamina a jump costs, no jump.
			l_soldier.Movement.currentStamina = LocalSoldier.JUMP_COST / 2f;
			Player.Press(KeyCode.Space);
			Assert.Equal(1, l_refused);
			Assert.Single(Played(l_sounds, "player_jump"));
			Assert.True(l_me.state.GetState(PlayerState.State.IsGrounded));
		}
	}

	[Fact]
	public void TheMouseTurnsTheSoldierAndTiltsItsViewUpToTheLimit()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			Transform l_view = l_me.transform.Find("mouseMovementReference");

			Host.SetAxis("Mouse X", 10f);
			Host.Step();
			Host.SetAxis("Mouse X", 0f);
			float l_turn = l_soldier.Movement.RotationDelta.x;
			Host.Step();
			Assert.True(l_turn > 0f);
			Assert.Equal(l_turn, l_me.transform.rotation.eulerAngles.y, 2);
			Assert.Equal(l_turn, l_me.state.rotation.eulerAngles.y, 2);

			// Looking far up stops at 85 degrees; the state carries the view's direction.
			Host.SetAxis("Mouse Y", 1000f);
			Host.Step(3);
			Host.SetAxis("Mouse Y", 0f);
			Host.Step();
			Assert.Equal(360f - l_soldier.Movement.YRotationLimit, l_view.localRotation.eulerAngles.x, 2);
			Assert.True(Vector3.Angle(l_view.forward, l_me.state.lookDirection) < 0.5f);
		}
	}

	[Fact]
	public void CrouchLowersTheSoldierWhoStandsUpOnlyWithRoomAbove()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			CharacterController l_capsule = l_me.characterController;
			Host.PressKey(KeyCode.LeftControl);
			LocalSoldier.RealTime(30);
			Assert.True(l_me.state.GetState(PlayerState.State.IsCrouching));
			Assert.Equal(1.2f, l_capsule.height, 2);
			Assert.Single(Played(MasterAudio.Instance.Requests, "player_crouch"));

			// Under a low ceiling, letting go keeps the soldier down; with it gone, he stands.
			GameObject l_ceiling = Wall("ceiling", l_me.transform.position + new Vector3(0f, 1.6f, 0f), new Vector3(3f, 0.2f, 3f));
			Host.ReleaseKey(KeyCode.LeftControl);
			LocalSoldier.RealTime(30);
			Assert.True(l_me.state.GetState(PlayerState.State.IsCrouching));
			Object.Destroy(l_ceiling);
			LocalSoldier.RealTime(30);
			Assert.False(l_me.state.GetState(PlayerState.State.IsCrouching));
			Assert.Equal(1.8f, l_capsule.height, 2);
		}
	}

	[Fact]
	public void AFallFromHighIsSentToTheServerAsAHitOnOneself()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			Host.Step(SPAWN_PROTECTION);

			// A drop of 3 units does not hurt; one of 11 hurts for what is beyond 6 units, 10 a unit (measured from the
			// first frame in the air).
			l_me.transform.position += new Vector3(0f, 3f, 0f);
			LocalSoldier.RealTime(30);
			Assert.Equal(0f, l_me.transform.position.y, 2);
			Assert.Empty(l_match.ReceivedOf(NetworkGameAction.HIT));
			l_me.transform.position += new Vector3(0f, 11f, 0f);
			LocalSoldier.RealTime(45);
			Assert.Equal(0f, l_me.transform.position.y, 2);
			EsObject l_fall = Assert.Single(l_match.ReceivedOf(NetworkGameAction.HIT));
			Assert.Equal(l_me.ownerID, l_fall.getInteger("uh"));
			Assert.Equal((byte)WeaponCategory.Fall, l_fall.getByte("w"));
			float l_damage = l_fall.getFloat("d");
			Assert.InRange(l_damage, 40f, 50f);

			// The server takes it from the armor, then the life, and the soldier keeps what is left.
			Assert.True(Host.StepUntil(() => l_me.armor < l_me.MaxArmor, 30));
			Assert.Equal(l_damage / 100f, l_me.MaxArmor - l_me.armor + l_me.MaxEnergy - l_me.energy, 3);
		}
	}
	#endregion

	#region Aim
	[Fact]
	public void AimingTheRifleZoomsTheCamerasSwaysAndPutsTheScopeOverTheArms()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			AimController l_aim = l_me.currentWeapon.aimController;
			Assert.Equal(LocalSoldier.STAGE_FOV, l_me.StageCamera.fieldOfView);
			Assert.Equal(LocalSoldier.ARMS_FOV, l_me.FpsCamera.fieldOfView);

			// The aim key: the sight comes up, the stage and effects cameras zoom in, and once the sight is up the scope's
			// overlay takes the place of the arms.
			Player.PressMouse(1);
			Assert.True(l_aim.isAiming);
			Assert.True(l_me.state.GetState(PlayerState.State.IsAiming));
			Assert.False(l_aim.ironSightAnimationDone);
			Assert.NotNull(l_me.animatedComponent[LocalSoldier.RIFLE + "_sight_in"]);
			Host.Step(30);
			Assert.True(l_aim.ironSightAnimationDone);
			Assert.Equal(LocalSoldier.STAGE_AIM_FOV, l_me.StageCamera.fieldOfView, 0);
			Assert.Equal(LocalSoldier.STAGE_AIM_FOV, l_me.FXCamera.fieldOfView, 0);
			Assert.Equal(LocalSoldier.ARMS_AIM_FOV, l_me.FpsCamera.fieldOfView, 0);
			Assert.False(l_me.FpsCamera.enabled);

			// Held still, the aim sways the arms, each swing to an extent of its own (after the first half swing, which has
			// none yet).
			float l_sway = 0f;
			for (int i = 0; i < 150; i++)
			{
				Host.Step();
				l_sway = Mathf.Max(l_sway, Quaternion.Angle(Quaternion.identity, l_me.armsObject.transform.localRotation));
			}
			Assert.InRange(l_sway, 0.05f, 0.75f);

			// Again: out of the sight, the arms back and the cameras back to their fields of view.
			Player.PressMouse(1);
			Host.Step(30);
			Assert.False(l_aim.isAiming);
			Assert.True(l_me.FpsCamera.enabled);
			Assert.Equal(LocalSoldier.STAGE_FOV, l_me.StageCamera.fieldOfView, 0);
			Assert.Equal(LocalSoldier.ARMS_FOV, l_me.FpsCamera.fieldOfView, 0);
		}
	}

	[Fact]
	public void AimingStopsTheSprintAndIsDroppedWhileReloading()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			AimController l_aim = l_me.currentWeapon.aimController;

			Host.PressKey(KeyCode.W);
			Host.PressKey(KeyCode.LeftShift);
			Host.Step(2);
			Assert.True(l_me.state.GetState(PlayerState.State.IsSprinting));
			Player.PressMouse(1);
			Assert.True(l_aim.isAiming);
			Assert.False(l_me.state.GetState(PlayerState.State.IsSprinting));
			Assert.False(l_soldier.Movement.IsStartingSprint);
			Host.ReleaseKey(KeyCode.LeftShift);
			Host.ReleaseKey(KeyCode.W);
			Player.PressMouse(1);
			Host.Step(10);

			// During a reload the aim key waits half a second, then is dropped.
			l_me.currentWeapon.shootController.MagazineRemainingAmmo = 10;
			Player.Press(KeyCode.R);
			Assert.True(l_me.state.GetState(PlayerState.State.IsReloading));
			Player.PressMouse(1);
			Assert.True(Host.StepUntil(() => !l_me.state.GetState(PlayerState.State.IsReloading), 60));
			Host.Step(5);
			Assert.False(l_aim.isAiming);
		}
	}
	#endregion

	#region Shoot
	[Fact]
	public void FiringTheRifleMarksTheWallAndItsHitsOnTheEnemyTakeHisLifeOnTheServer()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			ShootController l_rifle = l_me.currentWeapon.shootController;
			GameObject l_wall = Wall("wall", l_me.transform.position + new Vector3(0f, 2f, 30f), new Vector3(10f, 4f, 1f));

			// A tap of the trigger: one round, its flash at the muzzle, its mark and its spark where it hit the wall, and the
			// arms kicked up.
			Player.PressMouse(0);
			Assert.Equal(LocalSoldier.RIFLE_MAGAZINE - 1, l_rifle.MagazineRemainingAmmo);
			GameObject l_flash = GameObject.Find(LocalSoldier.RIFLE + "_muzzle_flash(Clone)");
			Assert.Same(l_rifle.transform.Find("muzzle_blast"), l_flash.transform.parent);
			Transform l_decals = GameObject.Find("_DecalContainer").transform;
			Assert.Equal(1, l_decals.childCount);
			Assert.Equal(29.5f, l_decals.GetChild(0).position.z - l_me.transform.position.z, 1);
			Assert.NotNull(GameObject.Find("concrete_hit(Clone)"));
			Assert.True(l_me.armsObject.transform.localRotation.eulerAngles.x > 180f);
			Assert.Empty(l_match.ReceivedOf(NetworkGameAction.HIT));

			// The enemy in between: the trigger held for half a second, every round hits his chest and goes to the server,
			// which takes it from his armor and life.
			NetworkCharacter l_enemy = RemoteSoldier.JoinAt(l_match, "enemy", l_me.transform.position + new Vector3(0f, 0f, 10f), 180f);
			List<UserHitEvent> l_hits = Hits(l_match);
			List<DieEvent> l_deaths = new List<DieEvent>();
			l_match.Network.gameController.onDie += l_deaths.Add;
			int l_before = l_rifle.MagazineRemainingAmmo;
			Host.PressMouseButton(0);
			Host.Step(15);
			Host.ReleaseMouseButton(0);
			Host.Step(5);
			int l_shots = l_before - l_rifle.MagazineRemainingAmmo;
			Assert.Equal(6, l_shots);
			List<EsObject> l_sent = l_match.ReceivedOf(NetworkGameAction.HIT);
			Assert.Equal(l_shots, l_sent.Count);
			EsObject l_first = l_sent[0];
			Assert.Equal(l_enemy.ownerID, l_first.getInteger("uh"));
			Assert.Equal(LocalSoldier.RIFLE_DAMAGE * 100f, l_first.getFloat("d"), 2);
			Assert.Equal((int)BodyElement.CHEST, l_first.getInteger("b"));
			Assert.Equal((byte)WeaponCategory.AssaultRifle, l_first.getByte("w"));
			Assert.Equal(LocalSoldier.RIFLE, l_first.getString("m"));
			Assert.Equal(l_match.Me.currentLoadout.mainWeaponIds[0], l_first.getString("wi"));
			// The first hit counts the round at the wall too.
			Assert.Equal(2, l_first.getInteger("sf"));
			Assert.Equal(1, l_sent[1].getInteger("sf"));
			Assert.Equal(1, l_decals.childCount);

			// Each hit comes back from the server with what it left the enemy, a quarter less each time, the armor first;
			// the last takes the rest of his life, and he dies by the player's rifle.
			Assert.True(Host.StepUntil(() => l_hits.Count == l_shots && l_deaths.Count == 1, 30));
			for (int i = 1; i < l_hits.Count; i++)
			{
				Assert.Equal(LocalSoldier.RIFLE_DAMAGE, Left(l_hits[i - 1]) - Left(l_hits[i]), 3);
			}
			Assert.Equal(1f, l_hits[0].VictimRemainingLife);
			Assert.Equal(0f, l_hits[l_shots - 1].VictimRemainingLife);
			Assert.Same(l_match.Me, l_deaths[0].killer);
			Assert.Equal(LocalSoldier.RIFLE, l_deaths[0].weaponModel);
			Assert.Equal(1, l_match.Me.kills);
			Assert.Equal(1, l_deaths[0].Sender.deaths);
		}
	}

	[Fact]
	public void ThePistolFiresOncePerPressAtItsRateAndItsLastRoundReloadsIt()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			Player.Press(KeyCode.Alpha2);
			Host.Step(10);
			ShootController l_pistol = l_me.currentWeapon.shootController;
			Assert.Same(l_soldier.Weapon(LocalSoldier.PISTOL), l_me.currentWeapon);

			// Held down, it fires once; a second press within its fire rate is lost, a later one fires.
			Host.PressMouseButton(0);
			Host.Step(20);
			Host.ReleaseMouseButton(0);
			Host.Step();
			Assert.Equal(LocalSoldier.PISTOL_MAGAZINE - 1, l_pistol.MagazineRemainingAmmo);
			Player.PressMouse(0);
			Player.PressMouse(0);
			Assert.Equal(LocalSoldier.PISTOL_MAGAZINE - 2, l_pistol.MagazineRemainingAmmo);
			Host.Step(10);
			Player.PressMouse(0);
			Assert.Equal(LocalSoldier.PISTOL_MAGAZINE - 3, l_pistol.MagazineRemainingAmmo);

			// The last round fired, the pistol reloads by itself from its reserve.
			Host.Step(10);
			l_pistol.MagazineRemainingAmmo = 1;
			Player.PressMouse(0);
			Assert.True(l_me.state.GetState(PlayerState.State.IsReloading));
			Assert.True(Host.StepUntil(() => !l_me.state.GetState(PlayerState.State.IsReloading), 60));
			Assert.Equal(LocalSoldier.PISTOL_MAGAZINE, l_pistol.MagazineRemainingAmmo);
			Assert.Equal(LocalSoldier.PISTOL_RESERVE - LocalSoldier.PISTOL_MAGAZINE, l_pistol.TotalRemainingAmmo);
		}
	}

	[Fact]
	public void AShotAtATeammateIsNotSentWithoutFriendlyFire()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			l_match.Join("enemy", false);
			NetworkCharacter l_ally = RemoteSoldier.JoinAt(l_match, "ally", l_me.transform.position + new Vector3(0f, 0f, 10f), 180f);
			Assert.Equal(l_me.team, l_ally.team);
			Assert.False(l_match.Mode.friendlyFire);

			Player.PressMouse(0);
			Assert.Equal(LocalSoldier.RIFLE_MAGAZINE - 1, l_me.currentWeapon.shootController.MagazineRemainingAmmo);
			Host.Step(5);
			Assert.Empty(l_match.ReceivedOf(NetworkGameAction.HIT));
		}
	}
	#endregion

	#region Reload
	[Fact]
	public void ReloadingRefillsTheMagazineFromTheReserveOnceItsAnimationPlayed()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			ShootController l_rifle = l_me.currentWeapon.shootController;
			Host.PressMouseButton(0);
			Host.Step(15);
			Host.ReleaseMouseButton(0);
			Host.Step(5);
			Assert.Equal(LocalSoldier.RIFLE_MAGAZINE - 6, l_rifle.MagazineRemainingAmmo);

			// The reload key: the reload's first step plays, then the second, which puts the missing rounds in.
			Player.Press(KeyCode.R);
			Assert.True(l_me.state.GetState(PlayerState.State.IsReloading));
			Assert.NotNull(l_me.animatedComponent[LocalSoldier.RIFLE + "_reload_out"]);
			Host.Step((int)(LocalSoldier.RELOAD_STEP * 30f) + 2);
			Assert.NotNull(l_me.animatedComponent[LocalSoldier.RIFLE + "_reload_in"]);
			Assert.Equal(LocalSoldier.RIFLE_MAGAZINE - 6, l_rifle.MagazineRemainingAmmo);
			Assert.True(Host.StepUntil(() => !l_me.state.GetState(PlayerState.State.IsReloading), 30));
			Assert.Equal(LocalSoldier.RIFLE_MAGAZINE, l_rifle.MagazineRemainingAmmo);
			Assert.Equal(LocalSoldier.RIFLE_RESERVE - 6, l_rifle.TotalRemainingAmmo);
		}
	}

	[Fact]
	public void AReloadNeedsRoundsMissingAndInReserveAndTakesTheScopeOffFirst()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			ShootController l_rifle = l_me.currentWeapon.shootController;

			// A full magazine, or an empty reserve: nothing to reload.
			Player.Press(KeyCode.R);
			Host.Step(2);
			Assert.False(l_me.state.GetState(PlayerState.State.IsReloading));
			l_rifle.MagazineRemainingAmmo = 10;
			l_rifle.TotalRemainingAmmo = 0;
			Player.Press(KeyCode.R);
			Host.Step(2);
			Assert.False(l_me.state.GetState(PlayerState.State.IsReloading));

			// Looking through the scope: the reload waits, takes the scope off, then starts.
			l_rifle.TotalRemainingAmmo = LocalSoldier.RIFLE_RESERVE;
			Player.PressMouse(1);
			Host.Step(10);
			Assert.True(l_me.currentWeapon.aimController.isAiming);
			Player.Press(KeyCode.R);
			Host.Step(5);
			Assert.True(l_me.currentWeapon.aimController.isAiming);
			Assert.False(l_me.state.GetState(PlayerState.State.IsReloading));
			Host.Step(20);
			Assert.False(l_me.currentWeapon.aimController.isAiming);
			Assert.True(Host.StepUntil(() => l_me.state.GetState(PlayerState.State.IsReloading), 15));
			Assert.True(Host.StepUntil(() => l_rifle.MagazineRemainingAmmo == LocalSoldier.RIFLE_MAGAZINE, 45));
		}
	}

	[Fact]
	public void AReloadOfAnEmptyMagazineCutByASwitchGoesOnWhenTheWeaponIsBack()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			ShootController l_rifle = l_me.currentWeapon.shootController;

			// Rounds left: a reload cut by the pistol is over.
			l_rifle.MagazineRemainingAmmo = 10;
			Player.Press(KeyCode.R);
			Host.Step(5);
			Player.Press(KeyCode.Alpha2);
			Host.Step(5);
			Assert.False(l_me.state.GetState(PlayerState.State.IsReloading));
			Player.Press(KeyCode.Alpha1);
			Host.Step(45);
			Assert.False(l_me.state.GetState(PlayerState.State.IsReloading));
			Assert.Equal(10, l_rifle.MagazineRemainingAmmo);

			// Empty: the rifle picks the reload up again when it is drawn.
			l_rifle.MagazineRemainingAmmo = 0;
			Player.Press(KeyCode.R);
			Host.Step(5);
			Player.Press(KeyCode.Alpha2);
			Host.Step(5);
			Assert.False(l_me.state.GetState(PlayerState.State.IsReloading));
			Assert.Equal(0, l_rifle.MagazineRemainingAmmo);
			Player.Press(KeyCode.Alpha1);
			Host.Step(5);
			Assert.Same(l_rifle.weaponController, l_me.currentWeapon);
			Assert.True(l_me.state.GetState(PlayerState.State.IsReloading));
			Assert.True(Host.StepUntil(() => l_rifle.MagazineRemainingAmmo == LocalSoldier.RIFLE_MAGAZINE, 45));
		}
	}
	#endregion

	#region Switch weapon
	[Fact]
	public void PressingTwoDrawsThePistolAndTheServerTellsTheOtherPlayers()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			OtherPlayer l_enemy = l_match.Join("enemy", true);
			WeaponController l_rifle = l_soldier.Weapon(LocalSoldier.RIFLE);
			WeaponController l_pistol = l_soldier.Weapon(LocalSoldier.PISTOL);
			Player.PressMouse(0);
			Host.Step(5);

			// The key: the rifle is holstered, then the pistol drawn; the server hears of it.
			Player.Press(KeyCode.Alpha2);
			Host.Step(3);
			Assert.Same(l_pistol, l_me.currentWeapon);
			Assert.True(l_pistol.gameObject.activeSelf);
			Assert.False(l_rifle.gameObject.activeSelf);
			Assert.True(l_me.IsUsingSecondaryWeapon);
			EsObject l_change = l_match.ReceivedOf(NetworkGameAction.CHANGE_WEAPON).FindLast(p_change => p_change.getString("w") == LocalSoldier.PISTOL);
			Assert.NotNull(l_change);
			Assert.Equal(l_match.Me.currentLoadout.mainWeaponIds[1], l_change.getString("wi"));
			Assert.Equal("default", l_change.getString("ws"));
			Assert.Equal(1, l_change.getInteger("sf"));
			Assert.InRange(l_change.getInteger("t"), 1, (int)NetworkGameController.MatchTimestamp);

			// The other players get the change from the player.
			Assert.True(Host.StepUntil(() => l_enemy.Of(l_enemy.GamePlugin, (byte)NetworkGameAction.CHANGE_WEAPON).Exists(p_change => p_change.getString("w") == LocalSoldier.PISTOL), 30));
			EsObject l_relayed = l_enemy.Of(l_enemy.GamePlugin, (byte)NetworkGameAction.CHANGE_WEAPON).FindLast(p_change => p_change.getString("w") == LocalSoldier.PISTOL);
			Assert.Equal(l_me.ownerID, l_relayed.getInteger("i"));
			Assert.Equal("default", l_relayed.getString("ws"));
		}
	}

	[Fact]
	public void TheDrawnWeaponsKeyDoesNothingAndQuickChangeSwapsTheTwoWeapons()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			int l_changes = l_match.ReceivedOf(NetworkGameAction.CHANGE_WEAPON).Count;
			Player.Press(KeyCode.Alpha1);
			Host.Step(5);
			Assert.Same(l_soldier.Weapon(LocalSoldier.RIFLE), l_me.currentWeapon);
			Assert.Equal(l_changes, l_match.ReceivedOf(NetworkGameAction.CHANGE_WEAPON).Count);

			Player.Press(KeyCode.Q);
			Host.Step(5);
			Assert.Same(l_soldier.Weapon(LocalSoldier.PISTOL), l_me.currentWeapon);
			Player.Press(KeyCode.Q);
			Host.Step(5);
			Assert.Same(l_soldier.Weapon(LocalSoldier.RIFLE), l_me.currentWeapon);
			Assert.Equal(l_changes + 2, l_match.ReceivedOf(NetworkGameAction.CHANGE_WEAPON).Count);
		}
	}
	#endregion

	#region Grenade
	[Fact]
	public void PressingGThrowsTheGrenadeWhichLandsAheadAndHurtsTheEnemyThereNotTheThrower()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			NetworkCharacter l_enemy = RemoteSoldier.JoinAt(l_match, "enemy", l_me.transform.position + new Vector3(0f, 0f, 8f), 180f);
			WeaponController l_grenade = l_soldier.Weapon(LocalSoldier.GRENADE);
			Host.Step(SPAWN_PROTECTION);

			// The key: the grenade is drawn and thrown from the view along it, the server hears of the throw.
			Player.Press(KeyCode.G);
			Assert.Same(l_grenade, l_me.currentWeapon);
			Assert.True(Host.StepUntil(() => l_match.ReceivedOf(NetworkGameAction.LAUNCH_GRENADE).Count == 1, 30));
			EsObject l_launch = l_match.ReceivedOf(NetworkGameAction.LAUNCH_GRENADE)[0];
			Assert.Equal(LocalSoldier.GRENADE, l_launch.getString("g"));
			Vector3 l_view = l_me.armsObject.transform.forward;
			Assert.Equal(new[] { l_view.x, l_view.y, l_view.z }, l_launch.getFloatArray("v", null));
			Assert.Equal(0, l_grenade.shootController.MagazineRemainingAmmo);
			GameObject l_projectile = GameObject.Find(LocalSoldier.GRENADE + LocalSoldier.FIRST_PERSON + "_projectile(Clone)");

			// It flies along the view and falls; its fuse burnt, it blows up on the floor by the enemy eight units ahead,
			// who takes the blast's damage at that distance; the thrower is out of its reach.
			Vector3 l_projectileAt = l_projectile.transform.position;
			Assert.True(Host.StepUntil(() =>
			{
				if (l_projectile != null)
				{
					l_projectileAt = l_projectile.transform.position;
				}
				return l_projectile == null;
			}, (int)(LocalSoldier.FUSE * 30f) + 5));
			Assert.NotNull(GameObject.Find(LocalSoldier.GRENADE + LocalSoldier.FIRST_PERSON + "_explosion(Clone)"));
			Assert.Equal(0f, l_projectileAt.y, 1);
			Assert.InRange(XMath.XZDistance(l_projectileAt, l_me.transform.position), LocalSoldier.BLAST_RANGE, 10f);
			EsObject l_blast = l_match.ReceivedOf(NetworkGameAction.HIT).Find(p_hit => p_hit.getInteger("uh") == l_enemy.ownerID);
			Assert.NotNull(l_blast);
			Assert.Equal((byte)WeaponCategory.Explosive, l_blast.getByte("w"));
			Assert.Equal(LocalSoldier.GRENADE, l_blast.getString("m"));
			float l_distance = XMath.XZDistance(l_projectileAt, l_enemy.transform.position);
			Assert.Equal(LocalSoldier.BLAST_DAMAGE * (1f - l_distance / LocalSoldier.BLAST_RANGE) * 100f, l_blast.getFloat("d"), 1);
			Assert.Empty(l_match.ReceivedOf(NetworkGameAction.HIT).FindAll(p_hit => p_hit.getInteger("uh") == l_me.ownerID));

			// The rifle back in hand; with no grenade left the key does nothing.
			Assert.Same(l_soldier.Weapon(LocalSoldier.RIFLE), l_me.currentWeapon);
			Player.Press(KeyCode.G);
			Host.Step(5);
			Assert.Same(l_soldier.Weapon(LocalSoldier.RIFLE), l_me.currentWeapon);
			Assert.Single(l_match.ReceivedOf(NetworkGameAction.LAUNCH_GRENADE));
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void TheBlastSparesWhoIsBehindAWallOrBeyondItsRange()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			Vector3 l_at = l_me.transform.position;
			// The grenade lands some eight units ahead: the enemy is twelve units ahead, behind a wall.
			NetworkCharacter l_enemy = RemoteSoldier.JoinAt(l_match, "enemy", l_at + new Vector3(0f, 0f, 12f), 180f);
			GameObject l_wall = Wall("wall", l_at + new Vector3(0f, 2f, 10.5f), new Vector3(4f, 4f, 0.2f));
			WeaponController l_grenade = l_soldier.Weapon(LocalSoldier.GRENADE);
			Host.Step(SPAWN_PROTECTION);

			Player.Press(KeyCode.G);
			Assert.True(Host.StepUntil(() => GameObject.Find(LocalSoldier.GRENADE + LocalSoldier.FIRST_PERSON + "_explosion(Clone)") != null, 60));
			Object.Destroy(GameObject.Find(LocalSoldier.GRENADE + LocalSoldier.FIRST_PERSON + "_explosion(Clone)"));
			Object.Destroy(l_wall);
			Host.Step(30);

			// Another grenade (as a resupply gives one), the enemy in the open but fifteen units away.
			l_grenade.shootController.MagazineRemainingAmmo = 1;
			l_enemy.transform.position = l_at + new Vector3(0f, 0f, 15f);
			Player.Press(KeyCode.G);
			Assert.True(Host.StepUntil(() => GameObject.Find(LocalSoldier.GRENADE + LocalSoldier.FIRST_PERSON + "_explosion(Clone)") != null, 60));
			Assert.Equal(2, l_match.ReceivedOf(NetworkGameAction.LAUNCH_GRENADE).Count);
			Assert.Empty(l_match.ReceivedOf(NetworkGameAction.HIT).FindAll(p_hit => p_hit.getInteger("uh") == l_enemy.ownerID));
		}
	}

	[Fact]
	public void AnotherPlayersGrenadeIsReplayedByHisSoldierAndHurtsOnlyByHisClient()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			OtherPlayer l_enemyPlayer;
			NetworkCharacter l_enemy = RemoteSoldier.Join(l_match, "enemy", out l_enemyPlayer);
			Host.Step(SPAWN_PROTECTION);

			// The enemy's client throws a grenade at the player's feet: his soldier here throws its own copy from there.
			GrenadeLaunchEvent l_throw = new GrenadeLaunchEvent();
			l_throw.startPosition = l_soldier.Character.transform.position + Vector3.up;
			l_throw.startVelocity = Vector3.forward;
			l_throw.grenadeName = LocalSoldier.GRENADE;
			l_enemyPlayer.SendToGame(l_throw.ToEsObject());
			string l_copy = LocalSoldier.GRENADE + LocalSoldier.THIRD_PERSON + "_projectile(Clone)";
			Assert.True(Host.StepUntil(() => GameObject.Find(l_copy) != null, 30));
			GameObject l_projectile = GameObject.Find(l_copy);
			Vector3 l_flown = l_projectile.transform.position - l_throw.startPosition;
			Assert.True(l_flown.z >= 0f && l_flown.magnitude < 1f, "not thrown from there: " + l_flown);
			Assert.Equal(l_enemy.ownerID, l_projectile.GetComponent<WeaponProjectile>().ownerId);

			// It blows up after its fuse; the blast's hits are the thrower's client's to send, not this one's.
			Assert.True(Host.StepUntil(() => l_projectile == null, (int)(LocalSoldier.FUSE * 30f) + 5));
			Assert.NotNull(GameObject.Find(LocalSoldier.GRENADE + LocalSoldier.THIRD_PERSON + "_explosion(Clone)"));
			Assert.Empty(l_match.ReceivedOf(NetworkGameAction.HIT));
		}
	}
	#endregion

	#region Melee
	[Fact]
	public void PressingFStabsTheEnemyInFrontWithTheKnifeAndTheRifleComesBack()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			NetworkCharacter l_enemy = RemoteSoldier.JoinAt(l_match, "enemy", l_me.transform.position + new Vector3(0f, 0f, 1.2f), 180f);
			Host.Step(MELEE_INTERVAL);

			Player.Press(KeyCode.F);
			Assert.Same(l_soldier.Weapon(LocalSoldier.KNIFE), l_me.currentWeapon);
			Assert.True(Host.StepUntil(() => l_match.ReceivedOf(NetworkGameAction.HIT).Count == 1, 15));
			EsObject l_stab = l_match.ReceivedOf(NetworkGameAction.HIT)[0];
			Assert.Equal(l_enemy.ownerID, l_stab.getInteger("uh"));
			Assert.Equal((byte)WeaponCategory.Melee, l_stab.getByte("w"));
			Assert.Equal(LocalSoldier.KNIFE, l_stab.getString("m"));
			Assert.Equal(LocalSoldier.STAB_DAMAGE * 100f, l_stab.getFloat("d"), 2);
			Assert.Equal((int)HitEffect.FrontStab, l_stab.getInteger("he"));
			Host.Step(STRIKE);
			Assert.Same(l_soldier.Weapon(LocalSoldier.RIFLE), l_me.currentWeapon);
			Assert.Single(l_match.ReceivedOf(NetworkGameAction.HIT));
		}
	}

	[Fact]
	public void TheKnifeSparesWhoIsBehindOrOutOfReachStabsABackHarderAndKeepsItsInterval()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			Vector3 l_at = l_me.transform.position;
			NetworkCharacter l_enemy = RemoteSoldier.JoinAt(l_match, "enemy", l_at + new Vector3(0f, 0f, -1.2f), 0f);
			WeaponController l_knife = l_soldier.Weapon(LocalSoldier.KNIFE);
			Host.Step(MELEE_INTERVAL);

			// Behind the player, and three units ahead (beyond the knife's reach): no hit.
			Player.Press(KeyCode.F);
			Assert.Same(l_knife, l_me.currentWeapon);
			Host.Step(MELEE_INTERVAL);
			l_enemy.transform.position = l_at + new Vector3(0f, 0f, 3f);
			Player.Press(KeyCode.F);
			Assert.Same(l_knife, l_me.currentWeapon);
			Host.Step(MELEE_INTERVAL);
			Assert.Empty(l_match.ReceivedOf(NetworkGameAction.HIT));

			// In reach with his back turned: a backstab, its damage from the back stab curve.
			l_enemy.transform.position = l_at + new Vector3(0f, 0f, 1.2f);
			Player.Press(KeyCode.F);
			Assert.Same(l_knife, l_me.currentWeapon);
			Host.Step(MELEE_INTERVAL);
			EsObject l_stab = Assert.Single(l_match.ReceivedOf(NetworkGameAction.HIT));
			Assert.Equal((int)HitEffect.BackStab, l_stab.getInteger("he"));
			Assert.Equal(100f, l_stab.getFloat("d"), 2);

			// A strike right after another waits for the hero's melee interval: the knife stays in hand for one strike.
			Player.Press(KeyCode.F);
			Host.Step(STRIKE);
			Assert.Same(l_soldier.Weapon(LocalSoldier.RIFLE), l_me.currentWeapon);
			Player.Press(KeyCode.F);
			Assert.Same(l_soldier.Weapon(LocalSoldier.RIFLE), l_me.currentWeapon);
			Host.Step(MELEE_INTERVAL);
			Assert.Equal(2, l_match.ReceivedOf(NetworkGameAction.HIT).Count);
		}
	}
	#endregion

	#region Helpers
	/// <summary>
	/// A second hero of the player's (a Marksman with its loadout) and a second loadout of the Vanguard's ("loadout-3",
	/// the same gear), as the player's items would hold them.
	/// </summary>
	private static void SecondHeroAndLoadout(GameServer.EsGameServer p_server)
	{
		EsObject l_hero = new EsObject();
		l_hero.setByte("a", (byte)PlayerItemType.PlayerHero);
		l_hero.setString("b", "hero-2");
		l_hero.setString("e", "marksman");
		l_hero.setBoolean("f", true);
		l_hero.setBoolean("g", true);
		l_hero.setInteger("j", 1);
		l_hero.setInteger("k", 0);
		l_hero.setInteger("l", 0);
		l_hero.setInteger("m", 1);
		l_hero.setString("n", "skin-2");
		EsObject l_skin = new EsObject();
		l_skin.setByte("a", (byte)PlayerItemType.PlayerHeroSkin);
		l_skin.setString("b", "skin-2");
		l_skin.setString("e", "marksman_default");
		l_skin.setBoolean("f", true);
		l_skin.setBoolean("g", true);
		p_server.NewPlayerItems.Add(l_hero);
		p_server.NewPlayerItems.Add(l_skin);
		p_server.NewPlayerItems.Add(Loadout("loadout-2", "marksman_loadout", "Loadout 1", 1, "hero-2"));
		p_server.NewPlayerItems.Add(Loadout("loadout-3", "vanguard_loadout", "Loadout 2", 2, "hero-1"));
	}

	private static EsObject Loadout(string p_id, string p_item, string p_name, int p_number, string p_hero)
	{
		EsObject l_loadout = new EsObject();
		l_loadout.setByte("a", (byte)PlayerItemType.PlayerLoadout);
		l_loadout.setString("b", p_id);
		l_loadout.setString("e", p_item);
		l_loadout.setBoolean("f", true);
		l_loadout.setBoolean("g", true);
		l_loadout.setString("j", p_name);
		l_loadout.setInteger("k", 0);
		l_loadout.setInteger("l", p_number);
		l_loadout.setIntegerArray("m", new int[0]);
		l_loadout.setString("n", "weapon-1");
		l_loadout.setString("o", "weapon-2");
		l_loadout.setString("p", "weapon-3");
		l_loadout.setString("q", "weapon-4");
		l_loadout.setString("r", p_hero);
		return l_loadout;
	}

	/// <summary>The spawn screen, which the match begins on (the player is past its first match: no intro).</summary>
	private static SpawnView ToSpawnScreen()
	{
		SpawnView l_view = InMatch.View<SpawnView>(BallisticUI.ViewPath.SpawnView);
		Assert.True(l_view.IsVisible);
		return l_view;
	}

	/// <summary>The player's spawns from now on.</summary>
	private static List<SpawnEvent> Spawns(InMatch p_match)
	{
		List<SpawnEvent> l_spawns = new List<SpawnEvent>();
		p_match.Network.gameController.onSpawn += p_evt =>
		{
			if (p_evt.Sender.isMe)
			{
				l_spawns.Add(p_evt);
			}
		};
		return l_spawns;
	}

	/// <summary>Frames (of 1/30 s) of the soldier's spawn protection, in which its client ignores hits on it.</summary>
	private const int SPAWN_PROTECTION = (int)(World.INVINCIBLE_TIME * 30f) + 2;

	/// <summary>Frames (of 1/30 s) past the hero's melee interval, and past the knife's strike.</summary>
	private const int MELEE_INTERVAL = (int)(LocalSoldier.MELEE_INTERVAL * 30f) + 1;
	private const int STRIKE = (int)(LocalSoldier.STRIKE * 30f) + 2;

	/// <summary>The life and armor a hit left its victim.</summary>
	private static float Left(UserHitEvent p_hit)
	{
		return p_hit.VictimRemainingLife + p_hit.VictimRemainingArmor;
	}

	/// <summary>The hits the server reports from now on.</summary>
	private static List<UserHitEvent> Hits(InMatch p_match)
	{
		List<UserHitEvent> l_hits = new List<UserHitEvent>();
		p_match.Network.gameController.onUserHit += l_hits.Add;
		return l_hits;
	}

	/// <summary>The sounds of that group Master Audio was asked to play.</summary>
	private static List<MasterAudio.SoundRequest> Played(List<MasterAudio.SoundRequest> p_requests, string p_group)
	{
		return p_requests.FindAll(p_request => p_request.Name == p_group && p_request.Call != "StopAllOfSound");
	}

	/// <summary>A concrete box of the map (a wall, a ceiling).</summary>
	private static GameObject Wall(string p_name, Vector3 p_center, Vector3 p_size)
	{
		GameObject l_wall = new GameObject(p_name);
		l_wall.tag = "concrete";
		l_wall.transform.position = p_center;
		l_wall.AddComponent<BoxCollider>().size = p_size;
		return l_wall;
	}
	#endregion
}
