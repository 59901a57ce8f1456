// The tests of the soldiers' jobs in a match: resupply, skills, damage and death, the other players' soldiers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using com.branevia.ballistic.network.response;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.modifiers;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.weapon;

/// <summary>
/// Jobs of the soldiers in a match: resupply, the heroes' skills through the characters, damage and
/// death, and the other players' soldiers kept in step with their state packets. The local soldier is LocalSoldier's,
/// held before its Start (LocalCharacter.Start and Spawn run the integrity check, which stays in force); the other
/// players' soldiers are the spawn system's (RemoteSoldier); the skills' FSMs are the map's.
/// </summary>
public class InMatchCharacterJobsTests
{
	#region Resupply
	[Fact]
	public void WalkingIntoAResupplyStationAndHoldingActionRefillsTheSoldierAndTheStationCoolsDown()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			l_match.Server.ResupplyCooldown = 5000;
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			ResupplyStation l_station = Object.FindObjectOfType<ResupplyStation>();
			OtherPlayer l_enemy = l_match.Join("enemy", true);
			Host.Step(SPAWN_PROTECTION_FRAMES);

			// Shot by the enemy, the rifle nearly spent, the grenade thrown.
			l_enemy.SendToGame(Shot(l_me.ownerID, 60f));
			Assert.True(Host.StepUntil(() => l_me.energy < 1f, 30));
			WeaponController l_rifle = l_soldier.Weapon(LocalSoldier.RIFLE);
			l_rifle.shootController.MagazineRemainingAmmo = 3;
			l_rifle.shootController.TotalRemainingAmmo = 0;
			WeaponController l_grenade = l_soldier.Weapon(LocalSoldier.GRENADE);
			l_grenade.shootController.MagazineRemainingAmmo = 0;

			// The soldier walks into the station; standing there, holding the action key: the kits open, then the hold
			// counts up for three seconds.
			WalkInto(l_station, l_me);
			Host.PressKey(KeyCode.E);
			List<ResupplyResponse> l_answers = Answers(l_match);
			Host.Step(60);
			Assert.Empty(l_match.ReceivedOf(NetworkGameAction.RESUPPLY));
			Assert.InRange(l_station.ReadyAmount, 0.2f, 0.6f);
			Host.Step(60);
			EsObject l_request = Assert.Single(l_match.ReceivedOf(NetworkGameAction.RESUPPLY));
			Assert.Equal(l_station.name, l_request.getString("l"));
			Assert.True(Host.StepUntil(() => l_answers.Count == 1, 30));

			// The server's answer refills life, ammunition and grenades.
			Assert.True(l_answers[0].Success);
			Assert.Equal(1f, l_me.energy);
			Assert.Equal(1f, l_me.state.currentLife);
			Assert.Equal(LocalSoldier.RIFLE_MAGAZINE, l_rifle.shootController.MagazineRemainingAmmo);
			Assert.Equal(LocalSoldier.RIFLE_RESERVE, l_rifle.shootController.TotalRemainingAmmo);
			Assert.Equal(1, l_grenade.shootController.MagazineRemainingAmmo);

			// The station cools down for the five seconds the server gave, the key still held: no other request.
			Host.Step(60);
			Assert.InRange(l_station.ReadyAmount, 0.1f, 0.5f);
			Host.Step(60);
			Assert.Single(l_match.ReceivedOf(NetworkGameAction.RESUPPLY));
			// Then it is ready again, and another hold asks again.
			Host.Step(180);
			Assert.Equal(2, l_match.ReceivedOf(NetworkGameAction.RESUPPLY).Count);
			Host.ReleaseKey(KeyCode.E);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void AResupplyHoldStopsWhenTheKeyIsLetGoOrTheSoldierStepsOutAndAnotherPlayersResupplyChangesNothing()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			ResupplyStation l_station = Object.FindObjectOfType<ResupplyStation>();
			List<ResupplyResponse> l_answers = Answers(l_match);
			OtherPlayer l_ally = l_match.Join("ally", true);

			// In the station, let go two seconds into the hold: nothing is asked, and the next hold starts from the
			// beginning.
			WalkInto(l_station, l_me);
			Host.PressKey(KeyCode.E);
			Host.Step(60);
			Host.ReleaseKey(KeyCode.E);
			Host.Step(30);
			Assert.Equal(1f, l_station.ReadyAmount);
			// Stepping out two seconds into the hold (no trigger message comes any more) ends it too; back in, the hold
			// starts again.
			Host.PressKey(KeyCode.E);
			Host.Step(60);
			Assert.True(LocalSoldier.Walk(KeyCode.A, () => !l_station.IsInsideArea, 60), "still in the station");
			Assert.True(LocalSoldier.Walk(KeyCode.D, () => l_station.IsInsideArea, 60), "not back in the station");
			Host.Step(60);
			Assert.Empty(l_match.ReceivedOf(NetworkGameAction.RESUPPLY));
			Host.ReleaseKey(KeyCode.E);

			// The ally resupplies at a station of that name: every client gets the answer, but it is not this soldier's.
			WeaponController l_rifle = l_soldier.Weapon(LocalSoldier.RIFLE);
			l_rifle.shootController.MagazineRemainingAmmo = 3;
			l_ally.SendToGame(new com.branevia.ballistic.network.request.ResupplyRequest(l_station.name, true).ToEsObject());
			Assert.True(Host.StepUntil(() => l_answers.Count == 1, 30));
			Assert.True(l_answers[0].Success);
			Assert.Equal(3, l_rifle.shootController.MagazineRemainingAmmo);
			// Nor does this station cool down: a full hold asks at once.
			Host.PressKey(KeyCode.E);
			Host.Step(120);
			Assert.Single(l_match.ReceivedOf(NetworkGameAction.RESUPPLY));
			Host.ReleaseKey(KeyCode.E);
		}
	}
	#endregion

	#region Hero skills through the soldiers
	[Fact]
	public void AHitThatPutsTheSoldierInLastStandRunsItsSkillWhichShowsItsNoticeAndTheNextHitEndsIt()
	{
		// The loadout's Last Stand (its FSM the map's): armed from the start; in last stand the soldier takes half damage
		// (its notice on the HUD); being hit again ends it.
		using (InMatch l_match = InMatch.Play(Skills(HeroSkill.LastStand)))
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			OtherPlayer l_enemy = l_match.Join("enemy", true);
			SkillNotificationsView l_notices = InMatch.View<SkillNotificationsView>(BallisticUI.ViewPath.SkillNotificationsView);
			Host.Step(SPAWN_PROTECTION_FRAMES);
			Assert.True(l_me.Skills.HasAbility(SkillEnums.PlayerAbility.CanLastStand));
			Assert.Same(l_soldier.Weapon(LocalSoldier.RIFLE), l_me.currentWeapon);

			// The server marks a hit as putting the soldier in last stand (the stand-in passes on the effect the hit
			// carries): the skill runs, the soldier holds still with its secondary weapon.
			EsObject l_lastStand = Shot(l_me.ownerID, 10f);
			l_lastStand.setInteger("he", (int)HitEffect.LastStand);
			l_enemy.SendToGame(l_lastStand);
			Assert.True(Host.StepUntil(() => l_me.state.GetState(PlayerState.State.IsLastStanding), 30));
			Host.Step(2);
			Assert.Same(l_soldier.Weapon(LocalSoldier.PISTOL), l_me.currentWeapon);
			Assert.Equal(1.5f, l_me.Skills.GetDamageReduction(), 3);
			SkillNotificationComponent l_notice = Assert.Single(Notices(l_notices));
			Assert.Equal("+0.5%", Label(l_notice, "m_bonusValueLabel"));

			// The next hit ends it: the soldier reports its own death by last stand, and the server counts it.
			l_soldier.Unhook();
			List<DieEvent> l_deaths = new List<DieEvent>();
			l_match.Network.gameController.onDie += l_deaths.Add;
			l_enemy.SendToGame(Shot(l_me.ownerID, 1f));
			Assert.True(Host.StepUntil(() => l_deaths.Count == 1, 30));
			Assert.False(l_me.state.GetState(PlayerState.State.IsLastStanding));
			EsObject l_end = l_match.ReceivedOf(NetworkGameAction.HIT).Last();
			Assert.Equal(l_me.ownerID, l_end.getInteger("uh"));
			Assert.Equal((byte)WeaponCategory.LastStand, l_end.getByte("w"));
			Assert.Equal("last_stand", l_end.getString("m"));
			Assert.True(l_deaths[0].Sender.isMe);
		}
	}

	[Fact]
	public void WithTheScavengerSkillWalkingOverADeadBodyRefillsAmmunitionAndGrenadesWithoutItTheBodyJustGoes()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			WeaponController l_rifle = l_soldier.Weapon(LocalSoldier.RIFLE);
			WeaponController l_pistol = l_soldier.Weapon(LocalSoldier.PISTOL);
			WeaponController l_grenade = l_soldier.Weapon(LocalSoldier.GRENADE);
			OtherPlayer l_enemy;
			NetworkCharacter l_enemySoldier = RemoteSoldier.Join(l_match, "enemy", out l_enemy);
			Host.Step();

			// Without the skill, the soldier walks over the body: it goes and nothing is refilled.
			l_rifle.shootController.MagazineRemainingAmmo = 0;
			l_rifle.shootController.TotalRemainingAmmo = 0;
			Collider l_body = DeadBody(l_match, l_enemy, l_enemySoldier, l_me.transform.position + new Vector3(0f, 0f, 3f));
			Assert.True(LocalSoldier.Walk(KeyCode.W, () => l_body == null, 60), "the body stayed");
			Assert.Equal(0, l_rifle.shootController.TotalRemainingAmmo);

			// The soldier gets the skill (as a spawn with a loadout that has it instantiates it).
			l_me.Skills.InstantiateSkill(HeroSkill.Scavenger);
			Host.Step();
			Assert.True(l_me.Skills.HasAbility(SkillEnums.PlayerAbility.Scavenger));
			l_pistol.shootController.MagazineRemainingAmmo = 5;
			l_pistol.shootController.TotalRemainingAmmo = 30;
			l_grenade.shootController.MagazineRemainingAmmo = 0;
			l_body = DeadBody(l_match, l_enemy, l_enemySoldier, l_me.transform.position + new Vector3(0f, 0f, 3f));
			Assert.True(LocalSoldier.Walk(KeyCode.W, () => l_body == null, 60), "the body stayed");
			// A magazine more for each weapon, up to its total; the empty rifle in hand reloads; a grenade back.
			Assert.Equal(LocalSoldier.PISTOL_RESERVE, l_pistol.shootController.TotalRemainingAmmo);
			Assert.Equal(1, l_grenade.shootController.MagazineRemainingAmmo);
			Assert.True(Host.StepUntil(() => l_rifle.shootController.MagazineRemainingAmmo == LocalSoldier.RIFLE_MAGAZINE, 60));
			Assert.Equal(0, l_rifle.shootController.TotalRemainingAmmo);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void AnEnemysSmartLinkSkillMarksTheSoldierItHitsUntilTheEnemyDies()
	{
		// The loadout's smart link (its FSM the map's), loaded on the other players' soldiers only: the soldier it hits is
		// marked on screen and on the radar until it dies.
		using (InMatch l_match = InMatch.Play(Skills(HeroSkill.AimSmartLink)))
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			OtherPlayer l_enemy;
			NetworkCharacter l_enemySoldier = RemoteSoldier.Join(l_match, "enemy", out l_enemy);
			GameClient l_enemyClient = l_enemySoldier.gameClient;
			Assert.Null(l_me.Skills.GetSkillControllerObject().transform.Find(HeroSkill.AimSmartLink.ToString()));
			Assert.NotNull(l_enemySoldier.Skills.GetSkillControllerObject().transform.Find(HeroSkill.AimSmartLink.ToString()));
			Host.Step(SPAWN_PROTECTION_FRAMES);

			l_enemy.SendToGame(Shot(l_me.ownerID, 10f));
			Assert.True(Host.StepUntil(() => l_me.state.GetState(PlayerState.State.IsMarked), 30));
			Assert.True(l_me.state.GetState(PlayerState.State.IsMarkedOnRadar));
			Assert.NotNull(l_me.GetComponent<AimSmartLinkMarkComponent>());

			// The soldier kills the enemy: a kill in a row, and the enemy's death ends its marks.
			l_match.Network.gameController.RaiseNetworkEvent(new UserHitEvent(Shot(l_enemyClient.gameClientId, 500f)) { victimGameClientId = l_enemyClient.gameClientId });
			Assert.True(Host.StepUntil(() => !l_me.state.GetState(PlayerState.State.IsMarked), 30));
			Assert.False(l_me.state.GetState(PlayerState.State.IsMarkedOnRadar));
			Assert.Equal(1, l_me.KillsInARow);
			Host.Step();
			Assert.Null(l_me.GetComponent<AimSmartLinkMarkComponent>());
		}
	}

	[Fact]
	public void InKamikazeTheSoldierDropsItsWeaponAndIgnoresTheKeysUntilItsSkillBlowsItUp()
	{
		// The loadout's Kamikaze (its FSM the map's): armed from the start; once started, the next hit blows the soldier
		// up with the grenade its container holds.
		using (InMatch l_match = InMatch.Play(Skills(HeroSkill.Kamikaze)))
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			OtherPlayer l_enemy = l_match.Join("enemy", true);
			Host.Step(SPAWN_PROTECTION_FRAMES);

			// The server marks a hit as starting the kamikaze (the stand-in passes on the effect the hit carries).
			EsObject l_start = Shot(l_me.ownerID, 10f);
			l_start.setInteger("he", (int)HitEffect.Kamikaze);
			l_enemy.SendToGame(l_start);
			Assert.True(Host.StepUntil(() => l_me.state.GetState(PlayerState.State.IsKamikazing), 30));
			Host.Step(2);
			Assert.False(l_soldier.Weapon(LocalSoldier.RIFLE).gameObject.activeSelf);
			// The weapon keys do nothing.
			Player.Press(KeyCode.Alpha2);
			Host.Step(15);
			Assert.False(l_soldier.Weapon(LocalSoldier.PISTOL).gameObject.activeSelf);

			// The next hit blows it up: it reports its own death by kamikaze, and its grenade goes off at its feet.
			l_soldier.Unhook();
			List<DieEvent> l_deaths = new List<DieEvent>();
			l_match.Network.gameController.onDie += l_deaths.Add;
			l_enemy.SendToGame(Shot(l_me.ownerID, 1f));
			Assert.True(Host.StepUntil(() => l_deaths.Count == 1, 30));
			Assert.False(l_me.state.GetState(PlayerState.State.IsKamikazing));
			Assert.True(Host.StepUntil(() => l_match.ReceivedOf(NetworkGameAction.LAUNCH_GRENADE).Count == 1, 30));
			EsObject l_end = l_match.ReceivedOf(NetworkGameAction.HIT).Last();
			Assert.Equal((byte)WeaponCategory.Kamikaze, l_end.getByte("w"));
			Assert.Equal("kamikaze", l_end.getString("m"));
			Assert.True(l_deaths[0].Sender.isMe);
		}
	}
	#endregion

	#region Damage, death, suicide
	[Fact]
	public void AnEnemyKilledInLastStandFallsAsARagdoll()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalCharacter l_me = LocalSoldier.Spawn(l_match).Character;
			OtherPlayer l_enemy;
			NetworkCharacter l_other = RemoteSoldier.Join(l_match, "enemy", out l_enemy);

			// In sight a few steps ahead, in last stand as its state packets tell; then killed.
			PlayerState l_state = OtherPlayer.State(l_other.gameClient.gameClientId, NetworkGameController.MatchTimestamp - 1000, l_me.transform.position + new Vector3(0f, 0f, 3f));
			l_state.SetState(PlayerState.State.IsLastStanding, true);
			l_enemy.SendState(l_state);
			Assert.True(Host.StepUntil(() => l_other.state.GetState(PlayerState.State.IsLastStanding), 30));
			int l_id = l_other.ownerID;
			l_match.Network.gameController.RaiseNetworkEvent(new UserHitEvent(Shot(l_id, 500f)) { victimGameClientId = l_id });
			Assert.True(Host.StepUntil(() => l_other.isDead, 30));

			Assert.True(Host.StepUntil(() => l_other.Ragdoll.IsRagdoll, 90));
		}
	}

	[Fact]
	public void EnemyShotsHurtTheSoldierAndTheLastOneShowsItsKillerOnTheDeathCameraThenTheSpawnScreen()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			PlayerFXCamera l_fx = l_me.FXCamera.GetComponent<PlayerFXCamera>();
			OtherPlayer l_enemy;
			GameClient l_enemyClient = RemoteSoldier.Join(l_match, "enemy", out l_enemy).gameClient;
			KillCamView l_card = InMatch.View<KillCamView>(BallisticUI.ViewPath.KillCam);
			Host.Step(SPAWN_PROTECTION_FRAMES);
			// The enemy's state packets tell its life: 80 of its 100.
			l_enemy.SendState(State(l_enemyClient.gameClientId, 0.8f));

			// A hit through all the armor and 40 life points: blood splashes toward the shooter, the view greys and shakes
			// for a moment (no missing camera shake logged).
			Assert.True(l_me.MaxArmor > 0f);
			TextWriter l_console = Console.Out;
			StringWriter l_log = new StringWriter();
			Console.SetOut(l_log);
			l_enemy.SendToGame(Shot(l_me.ownerID, l_me.MaxArmor * 100f + 40f));
			bool l_hurt = Host.StepUntil(() => l_me.energy < l_me.MaxEnergy, 30);
			Console.SetOut(l_console);
			Assert.True(l_hurt);
			Assert.DoesNotContain("CameraShake.Instance is null", l_log.ToString());
			Assert.Equal(0f, l_me.armor);
			Assert.Equal(l_me.MaxEnergy - 0.4f, l_me.energy, 3);
			Assert.Equal((l_me.MaxEnergy - 0.4f) / l_me.MaxEnergy, l_me.state.currentLife, 3);
			Host.Step();
			Assert.Single(l_fx.GetComponentsInChildren<ParticleSystem>());
			Assert.True(l_fx.Tonemapping.DamageFX > 0f);
			Assert.True(Host.StepUntil(() => l_me.StageCamera.transform.localPosition != Vector3.zero, 5));
			Host.Step(20);
			Assert.Equal(Vector3.zero, l_me.StageCamera.transform.localPosition);

			// The second hit kills: the server tells every client. The soldier's death handler runs the integrity check
			// first (LocalCharacter.OnUserDie), so it is taken off; the test runs the death camera it starts after.
			l_soldier.Unhook();
			DieEvent l_death = null;
			l_match.Network.gameController.onDie += p_death => l_death = p_death.Sender.isMe ? p_death : l_death;
			string l_rifle = l_enemyClient.currentLoadout.mainWeapons[0];
			l_enemy.SendToGame(Shot(l_me.ownerID, 100f * l_me.MaxEnergy, l_rifle));
			Assert.True(Host.StepUntil(() => l_death != null, 30));
			Assert.Same(l_enemyClient, l_death.killer);
			Assert.Equal(l_rifle, l_death.weaponModel);
			DeathCamera(l_me, l_death);
			Host.Step(2);

			// The kill cam follows the killer and its card shows who it is, with what and how much life it has left.
			Assert.False(l_me.gameObject.activeSelf);
			Assert.Equal(World.DEAD_POSITION, l_me.transform.position);
			Assert.True(SingletonBehaviour<CameraSystem>.Instance.KillCam.gameObject.activeSelf);
			Assert.True(l_card.gameObject.activeSelf);
			Assert.Equal("enemy", CardLabel(l_card, "m_charNameLabels"));
			Assert.Equal("Vanguard", CardLabel(l_card, "m_classLabels"));
			Assert.Equal("Level 1", CardLabel(l_card, "m_levelLabels"));
			Assert.Equal("STANDARD ASSAULT RIFLE", CardLabel(l_card, "m_weaponNameLabels"));
			Assert.Equal("80", Label(l_card, "m_enemyHealth"));

			// Five seconds on, the kill cam hands over to the spawn screen.
			Host.Step(160);
			Assert.False(SingletonBehaviour<CameraSystem>.Instance.KillCam.gameObject.activeSelf);
			Assert.False(l_card.gameObject.activeSelf);
			Assert.True(QCApplication.Instance.UI.Spawn.IsVisible || QCApplication.Instance.UI.Spawn.IsSimplifiedVisible);
		}
	}

	[Fact]
	public void TheSuicideKeyKillsTheSoldierByItsOwnHand()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			List<DieEvent> l_deaths = new List<DieEvent>();
			l_match.Network.gameController.onDie += l_deaths.Add;

			// The suicide key: a hit of the soldier on itself, which kills it and counts no kill. (Its own death's
			// handler runs the integrity check: it is taken off.)
			// (The key does nothing for 15 frames after the input is enabled, at the map's start.)
			l_soldier.Unhook();
			Host.Step(16);
			Player.Press(KeyCode.K);
			Assert.True(Host.StepUntil(() => l_deaths.Count == 1, 30));
			EsObject l_suicide = l_match.ReceivedOf(NetworkGameAction.HIT).Last();
			Assert.Equal(l_me.ownerID, l_suicide.getInteger("uh"));
			Assert.Equal((byte)WeaponCategory.Suicide, l_suicide.getByte("w"));
			Assert.Equal("suicide_action", l_suicide.getString("m"));
			Assert.True(l_deaths[0].Sender.isMe && l_deaths[0].killer.isMe);
			Assert.Equal(1, UserProfile.LocalGameClient.deaths);
			Assert.Equal(0, UserProfile.LocalGameClient.kills);
		}
	}

	[Fact]
	public void AFallOutOfTheMapKillsTheSoldierByItsOwnHand()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			List<DieEvent> l_deaths = new List<DieEvent>();
			l_match.Network.gameController.onDie += l_deaths.Add;
			l_soldier.Unhook();
			Host.Step(2);
			Assert.Empty(l_deaths);
			l_me.transform.position = new Vector3(0f, -30f, 0f);
			Assert.True(Host.StepUntil(() => l_deaths.Count == 1, 30));
			EsObject l_fall = l_match.ReceivedOf(NetworkGameAction.HIT).Last();
			Assert.Equal((byte)WeaponCategory.OutOfBounds, l_fall.getByte("w"));
			Assert.Equal("out_of_bounds", l_fall.getString("m"));
		}
	}

	[Fact]
	public void ADeathPitUnderTheSoldierDragsItDownhillWhileItStandsOnIt()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			Host.Step(10);
			Assert.True(l_soldier.Movement.isGrounded);
			Vector3 l_start = l_me.transform.position;

			// A pit sloping down toward +z under the soldier's feet (on a layer of its own), as the map places one.
			GameObject l_pit = new GameObject("death_pit");
			l_pit.layer = LayerMask.NameToLayer("Water");
			l_pit.transform.position = l_start + new Vector3(0f, -1f, 0f);
			l_pit.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
			l_pit.AddComponent<BoxCollider>().size = new Vector3(20f, 0.2f, 20f);
			l_pit.AddComponent<DeathPit>();

			LocalSoldier.RealTime(30);
			Assert.Equal(1, l_soldier.Movement.DeathPitCount);
			float l_dragged = l_me.transform.position.z;
			Assert.True(l_dragged > l_start.z + 0.05f);
			Assert.Equal(l_start.x, l_me.transform.position.x, 2);
			LocalSoldier.RealTime(30);
			Assert.True(l_me.transform.position.z > l_dragged);

			// Off the pit, the count goes back and the drag stops.
			l_pit.transform.position += new Vector3(100f, 0f, 0f);
			Host.Step(2);
			Assert.Equal(0, l_soldier.Movement.DeathPitCount);
			l_dragged = l_me.transform.position.z;
			LocalSoldier.RealTime(30);
			Assert.Equal(l_dragged, l_me.transform.position.z, 2);
		}
	}
	#endregion

	#region Other players' soldiers
	[Fact]
	public void AnotherPlayerWhoSpawnsShowsAsASoldierOfItsGearAndItsStatePacketsMoveItSmoothly()
	{
		using (InMatch l_match = InMatch.Play())
		{
			// The player still on the spawn screen, an enemy joins and spawns: the spawn system makes its soldier out of
			// the map's enemy container and the gear of its loadout, from the asset bundles.
			using (ErrorLog l_errors = new ErrorLog())
			{
				OtherPlayer l_enemy;
				NetworkCharacter l_other = RemoteSoldier.Join(l_match, "enemy", out l_enemy);
				GameClient l_enemyClient = l_other.gameClient;
				Assert.True(l_other.gameObject.activeInHierarchy);
				Assert.Equal(BodyElement.CHEST, l_other.GetComponentInChildren<HitBox>().bodyElement);
				Assert.Equal(WeaponCategory.AssaultRifle, l_other.networkWeaponController.generalData.weaponCategory);
				Vector3 l_from = new Vector3(-50f, 0f, 20f);

				// Two packets, a second before and a second after now, two units apart: the soldier (out of sight until
				// then) is shown where it was a tenth of a second ago, between them (0.45 of the way), with the nearer
				// packet's crouch.
				// The packets' times are of the server's clock, once the client's clock locked on it.
				Assert.True(Host.StepUntil(() => NetworkManager.networkManager.clock.LockedInServerTime, 60), "the clock did not lock");
				uint l_now = NetworkGameController.MatchTimestamp;
				l_enemy.SendState(State(l_enemyClient.gameClientId, l_now - 1000, l_from, true, false));
				l_enemy.SendState(State(l_enemyClient.gameClientId, l_now + 1000, l_from + new Vector3(0f, 0f, 2f), false, false));
				Host.Step(3);
				Assert.InRange(l_other.transform.position.z, l_from.z + 0.85f, l_from.z + 0.95f);
				Assert.Equal(l_from.x, l_other.transform.position.x, 2);
				Assert.True(Vector3.Distance(l_other.state.position, l_other.transform.position) < 0.1f);
				Assert.True(l_other.state.GetState(PlayerState.State.IsCrouching));
				l_errors.AssertNone();
			}
		}
	}

	[Fact]
	public void AnEnemyCloseByIsCountedItsCamouflageShowsAndASkillOnTheCountRevealsItWhileInSight()
	{
		// A skill of the loadout (its FSM the map's): enemies coming near reveal those in sight; the last going away hides
		// them.
		using (InMatch l_match = InMatch.Play(Skills(HeroSkill.SmartBullets)))
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			OtherPlayer l_enemy;
			NetworkCharacter l_other = RemoteSoldier.Join(l_match, "enemy", out l_enemy);
			GameClient l_enemyClient = l_other.gameClient;
			Vector3 l_me0 = l_me.transform.position;
			// The packets are a second old and newer each time, each more than the soldier's snapping distance from the
			// last: each one shows as it is (its soldier snapping to its place).
			uint l_now = NetworkGameController.MatchTimestamp - 1000;

			// Camouflaged a few steps away: shown camouflaged, not counted.
			l_enemy.SendState(State(l_enemyClient.gameClientId, l_now, l_me0 + new Vector3(0f, 0f, 5f), false, true));
			Assert.True(Host.StepUntil(() => l_other.isCamouflaged, 30));
			Host.Step(40);
			Assert.Equal(0, NetworkCharacterList.Instance.EnemyAliveNearby());

			// Visible, right in front: counted at the list's next count (once a second), and the skill reveals it.
			l_enemy.SendState(State(l_enemyClient.gameClientId, l_now + 100, l_me0 + new Vector3(0.3f, 0f, 1f), false, false));
			Assert.True(Host.StepUntil(() => NetworkCharacterList.Instance.EnemyAliveNearby() == 1, 45));
			Assert.False(l_other.isCamouflaged);
			Assert.True(l_other.IsRevealed());
			Assert.Equal(0, NetworkCharacterList.Instance.FriendlyAliveNearby());

			// Gone away: no longer counted, no longer revealed.
			l_enemy.SendState(State(l_enemyClient.gameClientId, l_now + 200, l_me0 + new Vector3(0f, 0f, 5f), false, false));
			Assert.True(Host.StepUntil(() => NetworkCharacterList.Instance.EnemyAliveNearby() == 0, 45));
			Assert.False(l_other.IsRevealed());

			// Back close, but behind a wall: counted, not revealed.
			GameObject l_wall = new GameObject("wall");
			l_wall.transform.position = l_me0 + new Vector3(0.15f, 1.5f, 0.5f);
			l_wall.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.1f);
			l_enemy.SendState(State(l_enemyClient.gameClientId, l_now + 300, l_me0 + new Vector3(0.3f, 0f, 1f), false, false));
			Assert.True(Host.StepUntil(() => NetworkCharacterList.Instance.EnemyAliveNearby() == 1, 45));
			Assert.False(l_other.IsRevealed());
		}
	}
	#endregion

	#region Helpers
	/// <summary>Frames (of 1/30 s) past the soldier's own spawn protection, in which it takes no hits.</summary>
	private const int SPAWN_PROTECTION_FRAMES = (int)(World.INVINCIBLE_TIME * 30f) + 2;

	/// <summary>
	/// The enemy's soldier at p_at killed by the player (a hit its client reports), and the trigger its death leaves there
	/// for its dead body (on the dead body layer); a dead enemy spawns again first.
	/// </summary>
	private static Collider DeadBody(InMatch p_match, OtherPlayer p_enemy, NetworkCharacter p_soldier, Vector3 p_at)
	{
		if (p_soldier.isDead)
		{
			p_enemy.Spawn();
			Assert.True(Host.StepUntil(() => !p_soldier.isDead, 60));
		}
		p_soldier.transform.position = p_at;
		Host.Step();
		int l_id = p_soldier.ownerID;
		p_match.Network.gameController.RaiseNetworkEvent(new UserHitEvent(Shot(l_id, 500f)) { victimGameClientId = l_id });
		Assert.True(Host.StepUntil(() => p_soldier.isDead, 30));
		return p_soldier.transform.Find("dead_body(Clone)").GetComponent<Collider>();
	}

	/// <summary>The players' first loadout (the server's loadout-1 of every new player) with those skills.</summary>
	private static Action<GameServer.EsGameServer> Skills(params HeroSkill[] p_skills)
	{
		return p_server => p_server.NewPlayerItems.Find(p_item => p_item.getString("b") == "loadout-1").setIntegerArray("m", Array.ConvertAll(p_skills, p_skill => (int)p_skill));
	}

	/// <summary>The skill notices the panel shows.</summary>
	private static List<SkillNotificationComponent> Notices(SkillNotificationsView p_panel)
	{
		return new List<SkillNotificationComponent>(Field<UITable>(p_panel, "m_notificationTable").GetComponentsInChildren<SkillNotificationComponent>());
	}

	private static string CardLabel(KillCamView p_card, string p_list)
	{
		return Field<List<UILabel>>(p_card, p_list)[0].text;
	}

	private static string Label(Component p_owner, string p_field)
	{
		return Field<UILabel>(p_owner, p_field).text;
	}

	private static T Field<T>(object p_owner, string p_field)
	{
		return (T)p_owner.GetType().GetField(p_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(p_owner);
	}

	/// <summary>The state of the player with that id: its time, place, crouch and camouflage, as its client sends it.</summary>
	private static PlayerState State(int p_player, uint p_time, Vector3 p_position, bool p_crouching, bool p_invisible)
	{
		PlayerState l_state = OtherPlayer.State(p_player, p_time, p_position);
		l_state.SetState(PlayerState.State.IsCrouching, p_crouching);
		l_state.SetState(PlayerState.State.IsInvisible, p_invisible);
		return l_state;
	}

	/// <summary>The state of the player with that id, at that life, as its client sends it.</summary>
	private static PlayerState State(int p_player, float p_life)
	{
		PlayerState l_state = new PlayerState();
		l_state.gameClientId = p_player;
		l_state.currentLife = p_life;
		return l_state;
	}

	/// <summary>What LocalCharacter.OnUserDie starts for the soldier's own death after the integrity check: its death camera.</summary>
	private static void DeathCamera(LocalCharacter p_me, DieEvent p_death)
	{
		object l_routine = typeof(LocalCharacter).GetMethod("PlayDeathCamera", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(p_me, new object[] { p_death.killer, p_death.weaponModel });
		p_me.StartCoroutine((System.Collections.IEnumerator)l_routine);
	}

	/// <summary>The resupply answers the client gets from now on.</summary>
	private static List<ResupplyResponse> Answers(InMatch p_match)
	{
		List<ResupplyResponse> l_answers = new List<ResupplyResponse>();
		p_match.Network.gameController.onResupplyResponse += l_answers.Add;
		return l_answers;
	}

	/// <summary>The soldier walks ahead until abreast of the station, then right into its trigger, where it stays.</summary>
	private static void WalkInto(ResupplyStation p_station, LocalCharacter p_me)
	{
		Assert.True(LocalSoldier.Walk(KeyCode.W, () => p_me.transform.position.z >= p_station.transform.position.z, 120), "not abreast of the station");
		Assert.True(LocalSoldier.Walk(KeyCode.D, () => p_station.IsInsideArea, 60), "not in the station");
	}

	/// <summary>A hit with an assault rifle (of that model) on the player with that id, as the shooter's client sends it.</summary>
	private static EsObject Shot(int p_victim, float p_damage, string p_weapon = "rifle")
	{
		UserHitEvent l_hit = new UserHitEvent();
		l_hit.victimGameClientId = p_victim;
		l_hit.bodyPartHit = (int)BodyElement.CHEST;
		l_hit.damage = p_damage;
		l_hit.weaponCategory = WeaponCategory.AssaultRifle;
		l_hit.weaponModel = p_weapon;
		l_hit.weaponId = p_weapon;
		return l_hit.ToEsObject();
	}
	#endregion
}
