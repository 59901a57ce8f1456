using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Xunit;
using Branevia.Ballistic.AntiCheat;
using Branevia.Ballistic.Gameplay.Damage;
using Ballistic.Signalling;
using Ballistic.Signals.Match;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.user.information;
using com.branevia.platform;

namespace Gameplay
{
	/// <summary>
	/// The soldiers in a match (issue GAMEPLAY): a state packet going out from one character and
	/// coming back into another, a hit that kills, the spawn request, and the rules of the anti-cheat
	/// state validator and of the gun damage.
	/// </summary>
	public class GameplayTests
	{
		#region Helpers
		/// <summary>
		/// A character as the match builds it: the component, its owner and game client, its hero, and
		/// the spawn's Initialize broadcast (which starts its StateSync).
		/// </summary>
		private static T Character<T>(MatchHarness p_match, string p_name, int p_owner, bool p_sender) where T : FPSCharacter
		{
			GameObject l_object = new GameObject(p_name);
			T l_character = l_object.AddComponent<T>();
			l_character.ownerID = p_owner;
			l_character.gameClient = p_match.Network.gameController.GetClient(p_owner);
			l_character.team = l_character.gameClient.team;
			p_match.GiveHero(l_character);
			StateSync l_sync = l_object.AddComponent<StateSync>();
			l_sync.isSender = p_sender;
			l_object.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
			p_match.Game.IncludeOnActivePlayersTable(l_character);
			return l_character;
		}

		/// <summary>
		/// A weapon of damage p_damage (a fraction of a full life) at any range, in p_shooter's hands.
		/// </summary>
		private static WeaponController Weapon(LocalCharacter p_shooter, float p_damage)
		{
			GameObject l_weapon = new GameObject("rifle_root");
			l_weapon.transform.parent = p_shooter.transform;
			l_weapon.AddComponent<Rigidbody>();
			WeaponController l_controller = l_weapon.AddComponent<WeaponController>();
			l_controller.generalWeaponData = ScriptableObject.CreateInstance<NewWeaponData>();
			l_controller.generalWeaponData.weaponCategory = WeaponCategory.AssaultRifle;
			l_controller.weaponId = "rifle-id";
			ShootController l_shoot = l_weapon.AddComponent<ShootController>();
			l_shoot.shootData = Gun(p_damage);
			l_weapon.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
			p_shooter.currentWeapon = l_controller;
			return l_controller;
		}

		private static ShootData Gun(float p_damage)
		{
			ShootData l_data = ScriptableObject.CreateInstance<ShootData>();
			l_data.damageCurve = new PlanarSampler { MinX = 0f, MaxX = 100f, MinY = p_damage, MaxY = p_damage };
			l_data.headshotMultiplierCurve = new PlanarSampler { MinX = 0f, MaxX = 100f, MinY = 2f, MaxY = 2f };
			return l_data;
		}
		#endregion

		#region Jobs
		[Fact]
		public void AStatePacketGoesOutAndComesBackIntoTheOtherPlayersCharacter()
		{
			using (MatchHarness l_match = new MatchHarness())
			{
				// The server relays every state packet to the other players; the enemy's client plays back what it
				// gets as its own state, as a recorded player's client would.
				l_match.EnemyPlayer.OnMessage = p_message =>
				{
					if (p_message.Parameters.getByte("a") == (byte)NetworkGameAction.UPDATE_STATE)
					{
						l_match.EnemyPlayer.SendToGame(p_message.Parameters);
					}
				};

				NetworkCharacter l_enemy = Character<NetworkCharacter>(l_match, "enemy", MatchHarness.ENEMY, false);
				FPSCharacter l_sender = Character<FPSCharacter>(l_match, "sender", MatchHarness.ME, true);
				// The sender speaks for the enemy, as a recorded player's packets would.
				PlayerState.overridenClientID = MatchHarness.ENEMY;
				l_sender.state.position = new Vector3(12.5f, 3f, -40f);
				l_sender.state.rotation = Quaternion.Euler(0f, 90f, 0f);
				l_sender.state.lookDirection = new Vector3(0f, 0.5f, 1f).normalized;
				l_sender.state.currentLife = 0.75f;
				l_sender.state.SetState(PlayerState.State.IsCrouching, true);
				l_sender.state.SetState(PlayerState.State.IsGrounded, true);

				Assert.True(Host.StepUntil(() => Vector3.Distance(l_enemy.state.position, l_sender.state.position) < 0.01f, 30));

				PlayerState l_received = l_match.Enemy.lastStateReceived;
				Assert.True(l_received.validChecksum);
				Assert.Equal(MatchHarness.ENEMY, l_received.gameClientId);
				Assert.Equal(90f, l_received.rotation.eulerAngles.y, 1);
				Assert.True(Vector3.Angle(l_sender.state.lookDirection, l_received.lookDirection) < 0.5f);
				Assert.Equal(0.75f, l_received.currentLife, 2);
				Assert.True(l_enemy.state.GetState(PlayerState.State.IsCrouching));
				Assert.False(l_enemy.state.GetState(PlayerState.State.IsShooting));
				Assert.True(l_match.Enemy.StateChecksumTrustCounter > 0);
			}
		}

		[Fact]
		public void AShotThatTakesTheLastLifeKillsTheOtherPlayer()
		{
			using (MatchHarness l_match = new MatchHarness())
			{
				// The server takes each hit from the victim's life and, at zero, reports the death.
				List<UserHitEvent> l_hits = new List<UserHitEvent>();
				List<DieEvent> l_deaths = new List<DieEvent>();
				l_match.Network.gameController.onUserHit += l_hits.Add;
				l_match.Network.gameController.onDie += l_deaths.Add;
				List<OnPlayerScoredData> l_scores = new List<OnPlayerScoredData>();
				System.Action<OnPlayerScoredData> l_listener = l_scores.Add;
				Signal<OnPlayerScoredData>.AddListener(l_listener);
				new GameObject("ScoreSystem").AddComponent<ScoreSystem>();
				l_match.Game.gameMode = new GameObject("mode").AddComponent<BaseGameMode>();
				l_match.Game.gameMode.enabled = false;

				// The local soldier, held before its Start (which runs the integrity check).
				GameObject l_shooterObject = new GameObject("me");
				l_shooterObject.SetActive(false);
				LocalCharacter l_shooter = l_shooterObject.AddComponent<LocalCharacter>();
				l_shooter.state = new PlayerState();
				l_shooter.ownerID = MatchHarness.ME;
				l_shooter.gameClient = l_match.Me;
				l_shooter.team = Team.MFA;
				l_match.GiveHero(l_shooter);
				LocalCharacter.Instance = l_shooter;
				l_match.Game.IncludeOnActivePlayersTable(l_shooter);
				l_shooterObject.SetActive(true);
				l_shooter.enabled = false;
				Weapon(l_shooter, 0.6f);

				// The enemy's body, with a chest hit box, 20 units in front of the shooter.
				NetworkCharacter l_enemy = Character<NetworkCharacter>(l_match, "enemy", MatchHarness.ENEMY, false);
				GameObject l_enemyObject = l_enemy.gameObject;
				l_enemyObject.transform.position = new Vector3(0f, 0f, 20f);
				GameObject l_bone = new GameObject("Bip001 Spine");
				l_bone.transform.parent = l_enemyObject.transform;
				l_bone.transform.localPosition = Vector3.zero;
				l_bone.AddComponent<Rigidbody>();
				GameObject l_chest = new GameObject("chest_hitbox");
				l_chest.transform.parent = l_bone.transform;
				l_chest.transform.localPosition = new Vector3(0f, 1.4f, 0f);
				l_chest.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
				HitBox l_hitBox = l_chest.AddComponent<HitBox>();
				l_hitBox.bodyElement = BodyElement.CHEST;
				l_hitBox.networkCharacter = l_enemy;
				Host.Step();

				// Two shots, as RaycastWeapon hands them to what its ray hit.
				for (int i = 0; i < 2; i++)
				{
					RaycastHit l_ray;
					Assert.True(Physics.Raycast(new Vector3(0f, 1.4f, 0f), Vector3.forward, out l_ray, 100f, 1 << LayerMask.NameToLayer("BodyPart")));
					l_ray.collider.GetComponent<HitBox>().GotHit(l_shooter, l_ray, Vector3.forward);
					Host.Step(2);
				}

				List<EsObject> l_sent = l_match.ReceivedOf(NetworkGameAction.HIT);
				Assert.Equal(2, l_sent.Count);
				Assert.Equal(60f, l_sent[0].getFloat("d"), 2);
				Assert.Equal(MatchHarness.ENEMY, l_sent[0].getInteger("uh"));
				Assert.Equal((int)BodyElement.CHEST, l_sent[0].getInteger("b"));
				Assert.Equal(2, l_hits.Count);
				Assert.Equal(0.4f, l_hits[0].VictimRemainingLife, 2);

				DieEvent l_death = Assert.Single(l_deaths);
				Assert.Same(l_match.Enemy, l_death.Sender);
				Assert.Same(l_match.Me, l_death.killer);
				Assert.Equal("rifle", l_death.weaponModel);
				Assert.False(l_match.Enemy.spawned);
				Assert.Equal(1, l_match.Enemy.deaths);
				Assert.Equal(1, l_match.Me.kills);
				Signal<OnPlayerScoredData>.RemoveListener(l_listener);
				OnPlayerScoredData l_score = Assert.Single(l_scores);
				Assert.Equal(ScoreSystem.Event.Kill, l_score.Event);
				Assert.Equal(ScoreSystem.Kill, l_score.Points);
			}
		}
		#endregion

		#region Rules
		[Fact]
		public void AStatePacketThatWasAlteredOrCutShortIsNotTrusted()
		{
			using (MatchHarness l_match = new MatchHarness())
			{
				PlayerState l_state = new PlayerState();
				l_state.gameClientId = MatchHarness.ENEMY;
				l_state.position = new Vector3(1f, 2f, 3f);
				byte[] l_packet = l_state.ToByteArray(l_match.Map.bounds);

				// The packet as sent reads back whole and trusted.
				PlayerState l_intact = new PlayerState(l_packet, l_match.Map.bounds);
				Assert.True(l_intact.validChecksum);
				Assert.Equal(MatchHarness.ENEMY, l_intact.gameClientId);

				// One byte changed on the way: read, but not trusted, and the sender's trust drops.
				byte[] l_altered = (byte[])l_packet.Clone();
				l_altered[8] ^= 0x01;
				EsObject l_data = new EsObject();
				l_data.setByteArray(UserStateUpdateEvent.PLAYER_STATE_DATA, l_altered);
				UserStateUpdateEvent l_event = new UserStateUpdateEvent(l_data);
				Assert.False(l_event.newState.validChecksum);
				Assert.Equal(-1, l_match.Enemy.StateChecksumTrustCounter);

				// A cut packet names no player, so its event is dropped.
				byte[] l_cut = new byte[5];
				System.Array.Copy(l_packet, l_cut, l_cut.Length);
				PlayerState l_short = new PlayerState(l_cut, l_match.Map.bounds);
				Assert.False(l_short.validChecksum);
				Assert.Equal(-1, l_short.gameClientId);

				// With overridenClientID set, the packet goes out under that player's id.
				PlayerState.overridenClientID = MatchHarness.ALLY;
				Assert.Equal(MatchHarness.ALLY, new PlayerState(l_state.ToByteArray(l_match.Map.bounds), l_match.Map.bounds).gameClientId);
			}
		}

		[Fact]
		public void TheStateValidatorReportsPlayersTooFastOrSendingTooMuch()
		{
			using (MatchHarness l_match = new MatchHarness())
			{
				GameLoadout l_berserker = new GameLoadout();
				List<PlayerState> l_walk = Track(5f);
				// Without cheat detection settings (the login synced some: taken away) nothing is checked.
				SettingsContainer.Instance.ResetContainer();
				Assert.Equal(ValidationResult.Invalid, PlayerStateValidator.Validate(MatchHarness.ENEMY, l_berserker, l_walk, null));

				SettingsContainer.Instance.AddSettings(new CheatDetectionSettings(0.03f, 4, 0.02f, 1f, 1f, 0.3f, 0.3f));
				PlayerStateValidator.ResetPacketCount(MatchHarness.ENEMY);

				// Walking at 5 units a second, under the hero's sprint speed of 6.
				Assert.Equal(ValidationResult.Pass, PlayerStateValidator.Validate(MatchHarness.ENEMY, l_berserker, l_walk, null));

				// Going at 10 units a second.
				Assert.Equal(ValidationResult.Fail, PlayerStateValidator.Validate(MatchHarness.ENEMY, l_berserker, Track(10f), null));
				// A dash is left out of the check.
				List<PlayerState> l_dash = Track(10f);
				foreach (PlayerState l_state in l_dash)
				{
					l_state.SetState(PlayerState.State.IsDashing, true);
				}
				PlayerStateValidator.ResetPacketCount(MatchHarness.ENEMY);
				Assert.Equal(ValidationResult.Pass, PlayerStateValidator.Validate(MatchHarness.ENEMY, l_berserker, l_dash, null));

				// 60 packets in a second where a client sends 20.
				PlayerStateValidator.ResetPacketCount(MatchHarness.ENEMY);
				ValidationResult l_last = ValidationResult.Pass;
				for (int i = 0; i < 80 && l_last == ValidationResult.Pass; i++)
				{
					if (i % 2 == 0)
					{
						Host.Step();
					}
					l_last = PlayerStateValidator.Validate(MatchHarness.ENEMY, l_berserker, l_walk, null);
				}
				Assert.Equal(ValidationResult.Fail, l_last);
				Host.Step();

				List<EsObject> l_reports = l_match.ReceivedOf(NetworkGameAction.REPORT_PLAYER_CHEAT);
				Assert.Equal(2, l_reports.Count);
				Assert.All(l_reports, p_report => Assert.Equal(MatchHarness.ENEMY, p_report.getInteger("p")));
				Assert.Equal((int)CheatType.SpeedHack, l_reports[0].getInteger("t"));
				Assert.Equal(10f / 6f, l_reports[0].getFloat("l"), 2);
				Assert.Equal((int)CheatType.TooManyStatePackets, l_reports[1].getInteger("t"));
			}
		}

		/// <summary>
		/// Six states a player sent every 50 ms going forward at p_speed units a second, newest first.
		/// </summary>
		private static List<PlayerState> Track(float p_speed)
		{
			List<PlayerState> l_states = new List<PlayerState>();
			for (int i = 5; i >= 0; i--)
			{
				PlayerState l_state = new PlayerState();
				l_state.timeStamp = (uint)(1000 + 50 * i);
				l_state.position = new Vector3(0f, 0f, p_speed * 0.05f * i);
				l_states.Add(l_state);
			}
			return l_states;
		}

		[Fact]
		public void GunDamageFollowsRangeBodyPartDirectionAndSkills()
		{
			using (MatchHarness l_match = new MatchHarness())
			{
				ShootData l_gun = Gun(0.3f);
				l_gun.damageCurve = new PlanarSampler { MinX = 10f, MaxX = 50f, MinY = 0.4f, MaxY = 0.2f };

				// A weapon alone (the damage test rig): the range curve, in life points.
				HitData l_hit = new HitData { WeaponShootData = l_gun, Distance = 30f, BodyPart = BodyElement.CHEST, Direction = HitDirection.Unknown };
				Assert.Equal(30f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);

				// On the head, the weapon's headshot multiplier at that range, unless it has none.
				l_hit.BodyPart = BodyElement.HEAD;
				Assert.Equal(60f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);
				l_gun.headShotUseMaxDamage = false;
				Assert.Equal(30f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);

				// The body part's multiplier of the damage table, and its overall multiplier.
				GameObject l_tableObject = new GameObject("DamageData");
				l_tableObject.SetActive(false);
				DamageData l_table = l_tableObject.AddComponent<DamageData>();
				l_table.bodyDamageData = new List<BodyDamage> { new BodyDamage { bodyElement = BodyElement.LEG, damageMultiplier = 0.5f } };
				l_table.OverallDamageMultiplier = 2f;
				l_tableObject.SetActive(true);
				l_hit.BodyPart = BodyElement.LEG;
				Assert.Equal(30f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);
				l_hit.BodyPart = BodyElement.CHEST;
				Assert.Equal(60f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);
				Object.DestroyImmediate(l_tableObject);
				DamageData.Instance = null;

				// The shooter's skills: damage from behind.
				FPSCharacter l_shooter = new GameObject("shooter").AddComponent<FPSCharacter>();
				l_match.GiveHero(l_shooter);
				l_shooter.Skills.GetSkillControllerObject().GetComponent<SkillController>().SetModifierValue(SkillEnums.ModifierType.DamageFromBehind, 0.5f);
				l_hit.ShooterSkills = l_shooter.Skills;
				l_hit.Direction = HitDirection.Behind;
				Assert.Equal(45f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);

				// The victim's reductions, as its state sends them: overall, then frontal.
				l_hit.Direction = HitDirection.Frontal;
				l_hit.VictimState = new PlayerState();
				l_hit.VictimState.Skills.DamageReduction = 0.8f;
				l_hit.VictimState.Skills.FrontalDamageReduction = 0.5f;
				Assert.Equal(12f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);
			}
		}

		[Fact]
		public void ADeathNamesItsAssistersAndASuicideCountsNoKill()
		{
			using (MatchHarness l_match = new MatchHarness())
			{
				List<DieEvent> l_deaths = new List<DieEvent>();
				l_match.Network.gameController.onDie += l_deaths.Add;

				// The local player takes 60 of the enemy's life, then the ally finishes it with a headshot from afar.
				l_match.Network.gameController.RaiseNetworkEvent(Hit(MatchHarness.ENEMY, 60f, false, Vector3.zero));
				l_match.AllyPlayer.SendToGame(Hit(MatchHarness.ENEMY, 60f, true, new Vector3(0f, 0f, 80f)).ToEsObject());
				Assert.True(Host.StepUntil(() => l_deaths.Count == 1, 30));

				// Back in the match, the enemy kills itself.
				MatchHarness.Spawn(l_match.EnemyPlayer);
				UserHitEvent l_suicide = Hit(MatchHarness.ENEMY, 100f, false, Vector3.zero);
				l_suicide.weaponCategory = WeaponCategory.Suicide;
				l_match.EnemyPlayer.SendToGame(l_suicide.ToEsObject());
				Assert.True(Host.StepUntil(() => l_deaths.Count == 2, 30));

				DieEvent l_first = l_deaths[0];
				Assert.Same(l_match.Ally, l_first.killer);
				Assert.Equal(HeadshotType.MarksmanHeadshot, l_first.headshot);
				Assert.True(l_first.isHeadshot);
				AdditionalScorer l_assist = Assert.Single(l_first.AdditionalPlayers);
				Assert.Same(l_match.Me, l_assist.Sender);
				Assert.True(l_assist.IsValid() && l_assist.isAssist && l_assist.IsCriticalAssist);
				Assert.Equal(1, l_match.Ally.kills);
				Assert.Equal(ScoreSystem.Kill + ScoreSystem.MarksmanHeadshot, l_match.Ally.score);

				DieEvent l_second = l_deaths[1];
				Assert.Same(l_match.Enemy, l_second.killer);
				Assert.False(l_second.isHeadshot);
				Assert.Null(l_second.AdditionalPlayers);
				Assert.Equal(2, l_match.Enemy.deaths);
				Assert.Equal(0, l_match.Enemy.kills);
			}
		}

		/// <summary>A rifle hit on the chest (or the head) of the player with that id, fired from p_from.</summary>
		private static UserHitEvent Hit(int p_victim, float p_damage, bool p_headshot, Vector3 p_from)
		{
			UserHitEvent l_hit = new UserHitEvent();
			l_hit.victimGameClientId = p_victim;
			l_hit.bodyPartHit = (int)(p_headshot ? BodyElement.HEAD : BodyElement.CHEST);
			l_hit.damage = p_damage;
			l_hit.headshot = p_headshot;
			l_hit.shooterPosition = p_from;
			l_hit.weaponCategory = WeaponCategory.AssaultRifle;
			l_hit.weaponModel = "rifle";
			l_hit.weaponId = "rifle-id";
			return l_hit;
		}

		[Fact]
		public void ThePlayerWhoChoseToSpawnAsksTheServerAndKeepsAsking()
		{
			using (MatchHarness l_match = new MatchHarness())
			{
				GameController.gameModeType = GameModeType.Any;
				BaseGameMode l_mode = Host.Place<BaseGameMode>("Mode");
				GameObject l_points = new GameObject("SpawnPoints");
				l_points.transform.parent = l_mode.transform;
				GameObject l_team = new GameObject("MFA");
				l_team.transform.parent = l_points.transform;
				new GameObject("North").transform.parent = l_team.transform;
				Host.Step();
				l_match.Network.gameController.RequestGameClientsInRoom();
				Host.Step(3);
				Assert.Empty(l_match.ReceivedOf(NetworkGameAction.READY_TO_SPAWN));

				// The spawn screen hands over the loadout and enables the spawn. It is not one of the player's: the
				// server spawns no one, and the client keeps asking.
				PlayerLoadout l_loadout = new PlayerLoadout();
				l_loadout.ItemId = "loadout-9";
				l_mode.selectedLoadout = l_loadout;
				l_mode.EnableSpawn();
				EsObject l_request = Assert.Single(l_match.ReceivedOf(NetworkGameAction.READY_TO_SPAWN));
				Assert.True(l_request.getBoolean("rts"));
				Assert.Equal("loadout-9", l_request.getString("l"));
				Assert.Equal(new string[] { "m-north" }, l_request.getStringArray("s"));

				// Asked again every server scheduler period while waiting.
				Host.Step(70);
				Assert.Equal(2, l_match.ReceivedOf(NetworkGameAction.READY_TO_SPAWN).Count);

				// Leaving the spawn screen tells the server at once.
				l_mode.DisableSpawn();
				List<EsObject> l_requests = l_match.ReceivedOf(NetworkGameAction.READY_TO_SPAWN);
				Assert.Equal(3, l_requests.Count);
				Assert.False(l_requests[2].getBoolean("rts"));
			}
		}
		#endregion
	}
}
