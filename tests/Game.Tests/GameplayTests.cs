// The tests of the soldiers' state packets, the anti-cheat validator, the gun damage and the deaths' assists.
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
	/// The soldiers in a match (InMatch): the soldier's state packets going out and coming back into
	/// another player's soldier, and the rules of the state packets, the anti-cheat state validator, the gun damage and
	/// the deaths' assists.
	/// </summary>
	public class GameplayTests
	{
		#region Helpers
		/// <summary>
		/// A team deathmatch (InMatch) whose heroes have no armor, so that a hit's damage goes to life at once, with the
		/// enemy (SMOKE) and the ally (MFA) joined and spawned, their soldiers made.
		/// </summary>
		private static InMatch Match(out OtherPlayer p_enemy, out OtherPlayer p_ally)
		{
			InMatch l_match = InMatch.Play(p_server =>
			{
				foreach (EsObject l_item in p_server.GameItems.FindAll(p_item => p_item.getByte("a") == 10))
				{
					l_item.setIntegerArray("t", new int[] { 0 });
				}
			});
			RemoteSoldier.Join(l_match, "enemy", out p_enemy);
			RemoteSoldier.Join(l_match, "ally", out p_ally);
			return l_match;
		}

		private static GameClient Client(InMatch p_match, string p_gukey)
		{
			return p_match.Network.gameController.GetClientByGukey(p_gukey);
		}
		#endregion

		#region Jobs
		[Fact]
		public void TheSoldiersStateGoesOutEveryFrameAndComesBackIntoTheOtherPlayersSoldier()
		{
			using (InMatch l_match = InMatch.Play())
			{
				LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
				OtherPlayer l_enemyPlayer;
				NetworkCharacter l_enemy = RemoteSoldier.Join(l_match, "enemy", out l_enemyPlayer);
				// The server relays every state packet to the other players; the enemy's client plays back what it
				// gets as its own state, as a recorded player's client would.
				l_enemyPlayer.OnMessage = p_message =>
				{
					if (p_message.Parameters.getByte("a") == (byte)NetworkGameAction.UPDATE_STATE)
					{
						l_enemyPlayer.SendToGame(p_message.Parameters);
					}
				};
				try
				{
					// The soldier's packets speak for the enemy, as a recorded player's would; it crouches.
					PlayerState.overridenClientID = l_enemy.ownerID;
					Host.PressKey(KeyCode.LeftControl);
					Vector3 l_at = l_soldier.Character.transform.position;

					Assert.True(Host.StepUntil(() => Vector3.Distance(l_enemy.transform.position, l_at) < 0.01f && l_enemy.state.GetState(PlayerState.State.IsCrouching), 60));
					PlayerState l_received = l_enemy.gameClient.lastStateReceived;
					Assert.True(l_received.validChecksum);
					Assert.Equal(l_enemy.ownerID, l_received.gameClientId);
					Assert.Equal(l_soldier.Character.transform.eulerAngles.y, l_received.rotation.eulerAngles.y, 1);
					Assert.Equal(1f, l_received.currentLife, 2);
					Assert.False(l_enemy.state.GetState(PlayerState.State.IsShooting));
					Assert.True(l_enemy.gameClient.StateChecksumTrustCounter > 0);
				}
				finally
				{
					Host.ReleaseKey(KeyCode.LeftControl);
					PlayerState.overridenClientID = -1;
				}
			}
		}
		#endregion

		#region Rules
		[Fact]
		public void AStatePacketThatWasAlteredOrCutShortIsNotTrusted()
		{
			OtherPlayer l_enemyPlayer;
			OtherPlayer l_allyPlayer;
			using (InMatch l_match = Match(out l_enemyPlayer, out l_allyPlayer))
			{
				GameClient l_enemy = Client(l_match, "enemy");
				MapBounds l_bounds = GameController.gameController.currentMap.bounds;
				PlayerState l_state = new PlayerState();
				l_state.gameClientId = l_enemy.gameClientId;
				l_state.position = new Vector3(1f, 2f, 3f);
				byte[] l_packet = l_state.ToByteArray(l_bounds);

				// The packet as sent reads back whole and trusted.
				PlayerState l_intact = new PlayerState(l_packet, l_bounds);
				Assert.True(l_intact.validChecksum);
				Assert.Equal(l_enemy.gameClientId, l_intact.gameClientId);

				// One byte changed on the way: read, but not trusted, and the sender's trust drops.
				byte[] l_altered = (byte[])l_packet.Clone();
				l_altered[8] ^= 0x01;
				EsObject l_data = new EsObject();
				l_data.setByteArray(UserStateUpdateEvent.PLAYER_STATE_DATA, l_altered);
				UserStateUpdateEvent l_event = new UserStateUpdateEvent(l_data);
				Assert.False(l_event.newState.validChecksum);
				Assert.Equal(-1, l_enemy.StateChecksumTrustCounter);

				// A cut packet names no player, so its event is dropped.
				byte[] l_cut = new byte[5];
				System.Array.Copy(l_packet, l_cut, l_cut.Length);
				PlayerState l_short = new PlayerState(l_cut, l_bounds);
				Assert.False(l_short.validChecksum);
				Assert.Equal(-1, l_short.gameClientId);

				// With overridenClientID set, the packet goes out under that player's id.
				int l_ally = Client(l_match, "ally").gameClientId;
				PlayerState.overridenClientID = l_ally;
				try
				{
					Assert.Equal(l_ally, new PlayerState(l_state.ToByteArray(l_bounds), l_bounds).gameClientId);
				}
				finally
				{
					PlayerState.overridenClientID = -1;
				}
			}
		}

		[Fact]
		public void TheStateValidatorReportsPlayersTooFastOrSendingTooMuch()
		{
			OtherPlayer l_enemyPlayer;
			OtherPlayer l_allyPlayer;
			using (InMatch l_match = Match(out l_enemyPlayer, out l_allyPlayer))
			{
				// The enemy's hero (a Vanguard): a sprint speed of 7.
				int l_enemy = Client(l_match, "enemy").gameClientId;
				GameLoadout l_vanguard = Client(l_match, "enemy").currentLoadout;
				List<PlayerState> l_walk = Track(5f);
				// Without cheat detection settings (the login synced some: taken away) nothing is checked.
				SettingsContainer.Instance.ResetContainer();
				Assert.Equal(ValidationResult.Invalid, PlayerStateValidator.Validate(l_enemy, l_vanguard, l_walk, null));

				SettingsContainer.Instance.AddSettings(new CheatDetectionSettings(0.03f, 4, 0.02f, 1f, 1f, 0.3f, 0.3f));
				PlayerStateValidator.ResetPacketCount(l_enemy);

				// Walking at 5 units a second, under the hero's sprint speed.
				Assert.Equal(ValidationResult.Pass, PlayerStateValidator.Validate(l_enemy, l_vanguard, l_walk, null));

				// Going at 10 units a second.
				Assert.Equal(ValidationResult.Fail, PlayerStateValidator.Validate(l_enemy, l_vanguard, Track(10f), null));
				// A dash is left out of the check.
				List<PlayerState> l_dash = Track(10f);
				foreach (PlayerState l_state in l_dash)
				{
					l_state.SetState(PlayerState.State.IsDashing, true);
				}
				PlayerStateValidator.ResetPacketCount(l_enemy);
				Assert.Equal(ValidationResult.Pass, PlayerStateValidator.Validate(l_enemy, l_vanguard, l_dash, null));

				// 60 packets in a second where a client sends 20.
				PlayerStateValidator.ResetPacketCount(l_enemy);
				ValidationResult l_last = ValidationResult.Pass;
				for (int i = 0; i < 80 && l_last == ValidationResult.Pass; i++)
				{
					if (i % 2 == 0)
					{
						Host.Step();
					}
					l_last = PlayerStateValidator.Validate(l_enemy, l_vanguard, l_walk, null);
				}
				Assert.Equal(ValidationResult.Fail, l_last);
				Host.Step();

				List<EsObject> l_reports = l_match.ReceivedOf(NetworkGameAction.REPORT_PLAYER_CHEAT);
				Assert.Equal(2, l_reports.Count);
				Assert.All(l_reports, p_report => Assert.Equal(l_enemy, p_report.getInteger("p")));
				Assert.Equal((int)CheatType.SpeedHack, l_reports[0].getInteger("t"));
				Assert.Equal(10f / Scenes.SoldierGear.SPRINT_SPEED, l_reports[0].getFloat("l"), 2);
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
			using (InMatch l_match = InMatch.Play())
			{
				// The player's rifle (its data the bundle's) halfway between its full damage range and its range: the range
				// curve, in life points.
				LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
				float l_far = (Scenes.SoldierGear.FULL_DAMAGE_RANGE + Scenes.SoldierGear.RIFLE_RANGE) / 2f;
				float l_damage = LocalSoldier.RIFLE_DAMAGE * (1f + Scenes.SoldierGear.FAR_DAMAGE) / 2f * 100f;
				HitData l_hit = new HitData { WeaponShootData = l_soldier.Weapon(LocalSoldier.RIFLE).shootController.shootData, Distance = l_far, BodyPart = BodyElement.CHEST, Direction = HitDirection.Unknown };
				Assert.Equal(l_damage, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);
				l_hit.Distance = 10f;
				Assert.Equal(LocalSoldier.RIFLE_DAMAGE * 100f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);

				// On the head, the weapon's headshot multiplier; on a leg, the map's damage table's multiplier.
				l_hit.BodyPart = BodyElement.HEAD;
				Assert.Equal(LocalSoldier.RIFLE_DAMAGE * 200f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);
				l_hit.BodyPart = BodyElement.LEG;
				Assert.Equal(LocalSoldier.RIFLE_DAMAGE * 50f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);

				// The shooter's skills (the player's soldier's): damage from behind.
				l_hit.BodyPart = BodyElement.CHEST;
				l_hit.ShooterSkills = l_soldier.Character.Skills;
				l_soldier.Character.Skills.GetSkillControllerObject().GetComponent<SkillController>().SetModifierValue(SkillEnums.ModifierType.DamageFromBehind, 0.5f);
				l_hit.Direction = HitDirection.Behind;
				Assert.Equal(LocalSoldier.RIFLE_DAMAGE * 150f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);

				// The victim's reductions, as its state sends them: overall, then frontal.
				l_hit.Direction = HitDirection.Frontal;
				l_hit.VictimState = new PlayerState();
				l_hit.VictimState.Skills.DamageReduction = 0.8f;
				l_hit.VictimState.Skills.FrontalDamageReduction = 0.5f;
				Assert.Equal(LocalSoldier.RIFLE_DAMAGE * 40f, DamageCalculationFacade.CalculateGunDamage(l_hit), 3);
			}
		}

		[Fact]
		public void ADeathNamesItsAssistersAndASuicideCountsNoKill()
		{
			OtherPlayer l_enemyPlayer;
			OtherPlayer l_allyPlayer;
			using (InMatch l_match = Match(out l_enemyPlayer, out l_allyPlayer))
			{
				GameClient l_enemy = Client(l_match, "enemy");
				GameClient l_ally = Client(l_match, "ally");
				List<DieEvent> l_deaths = new List<DieEvent>();
				l_match.Network.gameController.onDie += l_deaths.Add;

				// The local player takes 60 of the enemy's life, then the ally finishes it with a headshot from afar.
				l_match.Network.gameController.RaiseNetworkEvent(Hit(l_enemy.gameClientId, 60f, false, Vector3.zero));
				l_allyPlayer.SendToGame(Hit(l_enemy.gameClientId, 60f, true, new Vector3(0f, 0f, 80f)).ToEsObject());
				Assert.True(Host.StepUntil(() => l_deaths.Count == 1, 30));

				// Back in the match, the enemy kills itself.
				l_enemyPlayer.Spawn();
				Assert.True(Host.StepUntil(() => l_enemy.spawned, 30));
				UserHitEvent l_suicide = Hit(l_enemy.gameClientId, 100f, false, Vector3.zero);
				l_suicide.weaponCategory = WeaponCategory.Suicide;
				l_enemyPlayer.SendToGame(l_suicide.ToEsObject());
				Assert.True(Host.StepUntil(() => l_deaths.Count == 2, 30));

				DieEvent l_first = l_deaths[0];
				Assert.Same(l_ally, l_first.killer);
				Assert.Equal(HeadshotType.MarksmanHeadshot, l_first.headshot);
				Assert.True(l_first.isHeadshot);
				AdditionalScorer l_assist = Assert.Single(l_first.AdditionalPlayers);
				Assert.Same(l_match.Me, l_assist.Sender);
				Assert.True(l_assist.IsValid() && l_assist.isAssist && l_assist.IsCriticalAssist);
				Assert.Equal(1, l_ally.kills);
				Assert.Equal(ScoreSystem.Kill + ScoreSystem.MarksmanHeadshot, l_ally.score);

				DieEvent l_second = l_deaths[1];
				Assert.Same(l_enemy, l_second.killer);
				Assert.False(l_second.isHeadshot);
				Assert.Null(l_second.AdditionalPlayers);
				Assert.Equal(2, l_enemy.deaths);
				Assert.Equal(0, l_enemy.kills);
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
		#endregion
	}
}
