// The tests of the HUD's jobs in a match.
using System;
using System.Collections.Generic;
using System.Threading;
using Ballistic.Signals.Match;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD: the in-match screen switching; the player HUD, crosshair and action feedback; the kill
/// feed and the score system; the minimap; the world overlays; the scoreboard and the server's notices.
/// The client plays a match on the game server stand-in as matchmaking loads it (InMatch): the map loader built
/// the match screens; the player's soldier is made from the asset bundles and held behind its integrity check
/// (LocalSoldier); other players are OtherPlayers, their soldiers the spawn system's (RemoteSoldier).
/// </summary>
public class HudJobsTests
{
	#region Screen switching
	[Fact]
	public void TheScoresKeyHoldsTheScoreboardUpTheMenuKeyOpensTheSpawnScreenAndReturnGivesTheHudBackWithTheCursorLocked()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			BallisticUI l_ui = QCApplication.Instance.UI;
			// The map's textures made, the loading screen went and the spawn screen shows (the player is past its first
			// match: no intro).
			Assert.False(l_ui.MapLoading.IsVisible);
			Assert.True(l_ui.Spawn.IsVisible);
			Assert.False(l_ui.PlayerHUD.IsVisible);
			Assert.False(Screen.lockCursor);

			// The spawn: the player picks the Vanguard's card and presses Spawn, asking for the hero's first loadout; the
			// server's spawn closes the spawn screen; the soldier placed, the HUD comes with its parts and the cursor is
			// locked.
			SpawnEvent l_spawn = LocalSoldier.SpawnOnServer(l_match);
			PluginRequest l_ready = new List<PluginRequest>(l_match.Server.PluginRequests).FindLast(p_request =>
				p_request.PluginName == ElectroServerConstants.GameControllerPluginName && p_request.Parameters.getByte("a") == (byte)NetworkGameAction.READY_TO_SPAWN);
			Assert.Equal(LocalSoldier.LOADOUT, l_ready.Parameters.getString("l"));
			Host.Step();
			Assert.False(l_ui.Spawn.IsVisible);
			LocalSoldier.Make(l_spawn);
			Host.Step(2);
			Assert.True(l_ui.PlayerHUD.IsVisible);
			Assert.True(l_ui.MinimapHUD.IsVisible && l_ui.GameWorldHUD.IsVisible && l_ui.Crosshair.IsVisible && l_ui.ActionFeedbackHUD.IsVisible);
			Assert.True(Screen.lockCursor);
			Assert.False(Screen.showCursor);

			// The scoreboard shows while Tab is held, and goes when it is let go.
			Host.PressKey(KeyCode.Tab);
			Host.Step(2);
			Assert.True(l_ui.Scores.IsVisible);
			Host.ReleaseKey(KeyCode.Tab);
			Host.Step(2);
			Assert.False(l_ui.Scores.IsVisible);

			// The Menu key (M) opens the whole spawn screen over the HUD, and frees the cursor.
			Press(KeyCode.M);
			Assert.True(l_ui.Spawn.IsVisible);
			Assert.False(l_ui.PlayerHUD.IsVisible);
			Assert.False(Screen.lockCursor);

			// Return closes it, and the HUD is back.
			Press(KeyCode.Return);
			Assert.False(l_ui.Spawn.IsVisible);
			Assert.True(l_ui.PlayerHUD.IsVisible);
			Assert.True(Screen.lockCursor);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void TheLoaderBarShowsWhileTheSoldiersGearStreamsTheSpawnScreenKeepsTheScoreboardAwayAndADeathOrTheEndTakesTheScreensDown()
	{
		using (InMatch l_match = InMatch.Play())
		{
			BallisticUI l_ui = QCApplication.Instance.UI;
			Assert.False(l_ui.StreamingAssets.IsVisible);

			// While the spawn screen is up, the Scores key shows nothing.
			Host.PressKey(KeyCode.Tab);
			Host.Step(2);
			Assert.False(l_ui.Scores.IsVisible);
			Host.ReleaseKey(KeyCode.Tab);

			// Spawned but not yet placed: the soldier's gear streams from the asset bundles, and the loader bar shows
			// its share, over the Scores key.
			SpawnEvent l_spawn = LocalSoldier.SpawnOnServer(l_match);
			Host.Step(2);
			Assert.Equal(0f, SpawnSystem.Instance.AssetLoadPercentage);
			Assert.True(l_ui.StreamingAssets.IsVisible);
			LoadingBarComponent l_bar = InMatch.Field<LoadingBarComponent>(InMatch.View<StreamingAssetsView>(BallisticUI.ViewPath.StreamingAssetsView), "m_progressBar");
			Assert.True(l_bar.gameObject.activeSelf);
			Host.PressKey(KeyCode.Tab);
			Host.Step(2);
			Assert.False(l_ui.Scores.IsVisible);

			// Placed, the loader goes and the HUD comes; the scoreboard is held up.
			LocalSoldier l_soldier = LocalSoldier.Make(l_spawn);
			Host.Step(2);
			Assert.False(l_ui.StreamingAssets.IsVisible);
			Assert.True(l_ui.PlayerHUD.IsVisible);
			Assert.True(l_ui.Scores.IsVisible);

			// The player's death takes the HUD down; dead, with the gear loaded, the scoreboard is up while the Scores key
			// is held.
			l_soldier.Unhook();
			OtherPlayer l_enemy = l_match.Join("enemy");
			Host.Step(SPAWN_PROTECTION);
			l_enemy.SendToGame(InMatch.Hit(UserProfile.LocalGameClient.gameClientId, 300f).ToEsObject());
			Assert.True(Host.StepUntil(() => !UserProfile.LocalGameClient.spawned, 30), "the player did not die");
			Host.Step();
			Assert.False(l_ui.PlayerHUD.IsVisible);
			Assert.True(l_ui.Scores.IsVisible);
			Host.ReleaseKey(KeyCode.Tab);
			Host.Step(2);
			Assert.False(l_ui.Scores.IsVisible);

			// The death's spawn screen, the simplified one, as the soldier's death handler asks for it after the integrity
			// check (LocalCharacter.OnUserDie, taken off).
			QCApplication.Instance.GameScreens.DisplaySpawnScreen(false);
			Host.Step(2);
			Assert.True(l_ui.Spawn.IsSimplifiedVisible);

			// The match's end: every match screen goes, and a spawn screen asked for stays away.
			Assert.True(l_match.Server.EndGame(NetworkManager.networkManager.roomController.RoomId));
			Assert.True(Host.StepUntil(() => BaseGameMode.GameEnd, 30), "no end");
			Host.Step(2);
			Assert.False(l_ui.Spawn.IsSimplifiedVisible);
			QCApplication.Instance.GameScreens.DisplaySpawnScreen(true);
			Host.PressKey(KeyCode.Tab);
			Host.Step(2);
			Assert.False(l_ui.Spawn.IsVisible || l_ui.Scores.IsVisible || l_ui.PlayerHUD.IsVisible);
			Host.ReleaseKey(KeyCode.Tab);
		}
	}
	#endregion

	#region Player HUD, crosshair and action feedback
	[Fact]
	public void TheHudShowsTheSoldiersLifeArmorAmmoAndTeamAndTheLifeAHitLeaves()
	{
		using (InMatch l_match = InMatch.Play())
		{
			PlayerHUDView l_hud = InMatch.View<PlayerHUDView>(BallisticUI.ViewPath.PlayerHUDView);
			LocalSoldier.Spawn(l_match);
			Host.Step(5);

			// The spawn's life in full, no armor (the loadout has no special armor), the gun's magazine and reserve, the
			// player's team (the MFA's blue), no equipment.
			Assert.Equal("100", Value(l_hud, "Health").Value.text);
			Assert.Equal("", Value(l_hud, "Health").Shadow.text);
			Assert.Equal(1f, Value(l_hud, "Health").Bar.localScale.x);
			Assert.Equal("0", Value(l_hud, "Armor").Value.text);
			Assert.Equal("30", Value(l_hud, "Ammo").Value.text);
			Assert.Equal("90", Value(l_hud, "Clip").Value.text);
			Assert.Equal(Team.MFA, UserProfile.LocalGameClient.team);
			Assert.Equal(Scenes.Blue, l_hud.transform.Find("team").GetComponent<UISprite>().color);
			Assert.False(l_hud.transform.Find("equipment0").gameObject.activeSelf);

			// A hit of 70 from the enemy, 50 of it on the hero's armor: at the end of the frame the HUD shows the 80
			// life the hit leaves, the bar at 0.8 and its colour a fifth of the way to red; a second hit of 70 brings it
			// under the critical mark.
			Assert.Equal(0.5f, LocalCharacter.Instance.MaxArmor);
			OtherPlayer l_enemy = l_match.Join("enemy");
			Host.Step(SPAWN_PROTECTION);
			int l_me = UserProfile.LocalGameClient.gameClientId;
			l_enemy.SendToGame(InMatch.Hit(l_me, 70f).ToEsObject());
			Assert.True(Host.StepUntil(() => Value(l_hud, "Health").Value.text == "80", 30), "the hit was not shown");
			Assert.Equal("0", Value(l_hud, "Health").Shadow.text);
			Assert.Equal(0.8f, Value(l_hud, "Health").Bar.localScale.x, 3);
			Near(Color.Lerp(Color.green, Color.red, 0.2f), Value(l_hud, "Health").Bar.GetComponent<UISprite>().color);
			Assert.Equal("0", Value(l_hud, "Armor").Value.text);
			Assert.False(Value(l_hud, "Health").CriticalWarning.activeSelf);
			l_enemy.SendToGame(InMatch.Hit(l_me, 70f).ToEsObject());
			Assert.True(Host.StepUntil(() => Value(l_hud, "Health").Value.text == "10", 30), "the second hit was not shown");
			Assert.True(Value(l_hud, "Health").CriticalWarning.activeSelf);

			// A shot fired: the magazine shown follows.
			Host.PressMouseButton(0);
			Host.Step();
			Host.ReleaseMouseButton(0);
			Host.Step(2);
			Assert.Equal((LocalSoldier.RIFLE_MAGAZINE - 1).ToString(), Value(l_hud, "Ammo").Value.text);
		}
	}

	[Fact]
	public void TheCrosshairSpreadsWithTheWeaponsPrecisionAndMovementAndFlashesOnlyOnTheEnemiesThePlayerHitsOrKills()
	{
		using (InMatch l_match = InMatch.Play())
		{
			HUDCrosshairView l_view = InMatch.View<HUDCrosshairView>(BallisticUI.ViewPath.CrosshairFeedback);
			LocalSoldier.Spawn(l_match);

			// The default crosshair's parts spread with what the rifle's precision lacks (of its 50 units): at its full
			// precision from the hip, none; they close to the crosshair's least spread of 2.
			Transform l_crosshair = l_view.transform.Find("default");
			Assert.True(l_crosshair.gameObject.activeSelf);
			Host.Step(5);
			Assert.Equal(100f, LocalCharacter.Instance.currentWeapon.aimController.CurrentPrecision, 2);
			Near(new Vector3(0f, 2f, 0f), l_crosshair.Find("top").localPosition);
			Near(new Vector3(-2f, 0f, 0f), l_crosshair.Find("left").localPosition);
			// The still spread puts the moving part at 5; crouching (the crouch key held) at 3.
			Near(new Vector3(0f, 5f, 0f), l_crosshair.Find("ring").localPosition);
			Host.PressKey(KeyCode.LeftControl);
			Host.Step(2);
			Near(new Vector3(0f, 3f, 0f), l_crosshair.Find("ring").localPosition);
			Host.ReleaseKey(KeyCode.LeftControl);

			// The enemy's hit on the player does not flash; the player's hit on the enemy does, then fades.
			UIPanel l_flash = InMatch.Field<UIPanel>(l_view, "m_pnlHitFeedbackDefault");
			OtherPlayer l_enemy = l_match.Join("enemy");
			GameClient l_enemyClient = l_match.Clients.GetClientByGukey("enemy");
			Host.Step(SPAWN_PROTECTION);
			l_enemy.SendToGame(InMatch.Hit(UserProfile.LocalGameClient.gameClientId, 10f).ToEsObject());
			Host.Step(10);
			Assert.Equal(0f, l_flash.alpha);
			l_match.Clients.RaiseNetworkEvent(InMatch.Hit(l_enemyClient.gameClientId, 10f));
			Assert.True(Host.StepUntil(() => l_flash.alpha == 1f, 30), "no hit flash");
			Assert.True(Host.StepUntil(() => l_flash.alpha == 0f, 30), "the flash stayed");
			Assert.False(l_flash.animation.isPlaying);

			// The kill plays the kill flash.
			l_match.Clients.RaiseNetworkEvent(InMatch.Hit(l_enemyClient.gameClientId, 300f));
			Assert.True(Host.StepUntil(() => !l_enemyClient.spawned, 30), "the enemy did not die");
			Assert.True(l_flash.animation["kill_flash"].enabled);
			Host.Step(3);
			Assert.Equal(1f, l_flash.alpha);
		}
	}

	[Fact]
	public void AKillPopsUpItsScoreAndTheLowOrEmptyMagazineAndTheSpawnProtectionAreCalledOut()
	{
		using (InMatch l_match = InMatch.Play())
		{
			ActionFeedbackHUDView l_view = InMatch.View<ActionFeedbackHUDView>(BallisticUI.ViewPath.ActionFeedbackHUDView);
			LocalCharacter l_soldier = LocalSoldier.Spawn(l_match).Character;
			Host.Step(2);
			// The spawn protection's time is called out while it runs.
			Assert.True(Sign(l_view, "invincible"));
			Host.Step(SPAWN_PROTECTION);
			Assert.False(Sign(l_view, "low_ammo") || Sign(l_view, "no_ammo") || Sign(l_view, "invincible"));

			// The player kills the enemy (its soldier in the match's table): the score system's kill bonus pops up on
			// the player's team colour, in a notice of its own.
			l_match.Join("enemy");
			GameClient l_enemy = l_match.Clients.GetClientByGukey("enemy");
			RemoteSoldier.Of(l_enemy);
			l_match.Clients.RaiseNetworkEvent(InMatch.Hit(l_enemy.gameClientId, 300f));
			Assert.True(Host.StepUntil(() => !l_enemy.spawned, 30), "the enemy did not die");
			Host.Step(10);
			UILabel l_notice = Notices(l_view);
			Assert.NotNull(l_notice);
			Assert.Equal("Kill +5 XP", l_notice.text);
			Assert.Equal(Scenes.Blue, l_notice.color);

			// Six rounds left of the rifle's 30: low ammo, with the reload key; none at all: no ammo.
			ShootController l_gun = l_soldier.currentWeapon.shootController;
			l_gun.MagazineRemainingAmmo = 6;
			Host.Step(2);
			Assert.True(Sign(l_view, "low_ammo"));
			Assert.Equal("Low ammo: press R to reload", l_view.LowAmmoLabel.text);
			l_gun.MagazineRemainingAmmo = 0;
			l_gun.TotalRemainingAmmo = 0;
			Host.Step(2);
			Assert.True(Sign(l_view, "no_ammo"));
			Assert.False(Sign(l_view, "low_ammo"));

			// The knife (drawn for a strike) has no ammo to call out.
			Press(KeyCode.F);
			Assert.Equal(com.branevia.ballistic.model.item.game.WeaponType.MeleeWeapon, l_soldier.currentWeapon.generalWeaponData.weaponType);
			Assert.False(Sign(l_view, "no_ammo") || Sign(l_view, "low_ammo"));
		}
	}
	#endregion

	#region Kill feed and scoring
	[Fact]
	public void TheKillFeedTellsWhoKilledWhomAndWhoCameAndWentAndThePlayersKillScoresItsBonusWithItsSound()
	{
		using (InMatch l_match = InMatch.Play())
		using (ErrorLog l_errors = new ErrorLog())
		{
			NotificationsHUDView l_feed = InMatch.View<NotificationsHUDView>(BallisticUI.ViewPath.NotificationsHUDView);
			List<OnPlayerScoredData> l_scores = Listen();
			try
			{
				LocalSoldier.Spawn(l_match);
				GameClient l_me = UserProfile.LocalGameClient;

				// Another player comes in: the feed shows it on its team's colour.
				OtherPlayer l_enemy = l_match.Join("enemy");
				GameClient l_enemyClient = l_match.Clients.GetClientByGukey("enemy");
				Host.Step(2);
				Assert.True(l_feed.IsVisible);
				Transform l_notice = Newest(l_feed);
				Assert.Equal("_notification_self", l_notice.name);
				Assert.True(l_notice.Find("agent_red").gameObject.activeSelf);
				Assert.False(l_notice.Find("agent_blue").gameObject.activeSelf);
				Assert.Equal(l_enemyClient.nickname, l_notice.Find("agent_red").GetComponent<UILabel>().text);
				Assert.Equal("joined the game", l_notice.Find("self/action").GetComponent<UILabel>().text);

				// The player kills it: the feed names the killer, the weapon's kind and the victim; the score system
				// scores the kill, and its sound plays at the player's ears.
				RemoteSoldier.Of(l_enemyClient);
				l_match.Clients.RaiseNetworkEvent(InMatch.Hit(l_enemyClient.gameClientId, 300f));
				Assert.True(Host.StepUntil(() => !l_enemyClient.spawned, 30), "the enemy did not die");
				Host.Step();
				l_notice = Newest(l_feed);
				Assert.Equal("_notification_victim", l_notice.name);
				Assert.Equal(l_me.nickname, l_notice.Find("agent_blue").GetComponent<UILabel>().text);
				Assert.True(l_notice.Find("agent_blue").gameObject.activeSelf);
				Assert.False(l_notice.Find("agent_red").gameObject.activeSelf);
				Assert.Equal("kill", l_notice.Find("victim/weapon").GetComponent<UISprite>().spriteName);
				Assert.Equal("headshot_glow", l_notice.Find("victim/weapon_glow").GetComponent<UISprite>().spriteName);
				Assert.Equal(l_enemyClient.nickname, l_notice.Find("victim/victim_red").GetComponent<UILabel>().text);
				Assert.True(l_notice.Find("victim/victim_red").gameObject.activeSelf);
				Assert.False(l_notice.Find("victim/victim_blue").gameObject.activeSelf);
				OnPlayerScoredData l_kill = Assert.Single(l_scores);
				Assert.Equal(ScoreSystem.Event.Kill, l_kill.Event);
				Assert.Equal(ScoreSystem.Kill, l_kill.Points);
				MasterAudio.SoundRequest l_sound = Assert.Single(UnityEngine.Object.FindObjectOfType<MasterAudio>().Requests.FindAll(p_sound => p_sound.Name.StartsWith("score_")));
				Assert.Equal("score_notification_kill", l_sound.Name);
				Assert.Same(LocalCharacter.Instance.localCharacterMovement.mouseMovementReference, l_sound.Transform);

				// It leaves the game: the feed says so.
				EsObject l_leave = new EsObject();
				l_leave.setByte("a", 2);
				l_enemy.Send("BNC", l_leave);
				Assert.True(Host.StepUntil(() => l_match.Clients.GetClientByGukey("enemy") == null, 30), "the enemy stayed");
				Host.Step();
				Assert.Equal("left the game", Newest(l_feed).Find("self/action").GetComponent<UILabel>().text);
			}
			finally
			{
				Unlisten(l_scores);
			}
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void ThePlayersMultiKillsStreakHeadshotsAndAssistsScoreButNotItsDeathOrOthersKillsAndTheFeedNamesHeadshotsAndSuicides()
	{
		using (InMatch l_match = InMatch.Play())
		{
			NotificationsHUDView l_feed = InMatch.View<NotificationsHUDView>(BallisticUI.ViewPath.NotificationsHUDView);
			List<OnPlayerScoredData> l_scores = Listen();
			try
			{
				LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
				OtherPlayer l_enemy = l_match.Join("enemy");
				OtherPlayer l_ally = l_match.Join("ally");
				GameClient l_enemyClient = l_match.Clients.GetClientByGukey("enemy");
				GameClient l_allyClient = l_match.Clients.GetClientByGukey("ally");
				Assert.Equal(Team.MFA, l_allyClient.team);
				RemoteSoldier.Of(l_enemyClient);
				RemoteSoldier.Of(l_allyClient);

				// Kills moments apart: a kill, then a double kill.
				Kill(l_match, l_enemy, InMatch.Hit(l_enemyClient.gameClientId, 300f));
				Kill(l_match, l_enemy, InMatch.Hit(l_enemyClient.gameClientId, 300f));
				Assert.Equal(new[] { ScoreSystem.Event.Kill, ScoreSystem.Event.DoubleKill }, Events(l_scores));
				Assert.Equal(ScoreSystem.DoubleKill, l_scores[1].Points);

				// A headshot kill scores its bonus and shows the headshot icon; from afar it is the marksman's longshot.
				l_scores.Clear();
				UserHitEvent l_headshot = InMatch.Hit(l_enemyClient.gameClientId, 300f);
				l_headshot.headshot = true;
				Kill(l_match, l_enemy, l_headshot);
				Assert.Equal(ScoreSystem.Event.HeadShot, l_scores[l_scores.Count - 1].Event);
				Assert.Equal("headshot", Newest(l_feed).Find("victim/weapon").GetComponent<UISprite>().spriteName);
				l_headshot.shooterPosition = new Vector3(-60f, 0f, 0f);
				l_headshot.victimPosition = new Vector3(60f, 0f, 0f);
				l_scores.Clear();
				Kill(l_match, l_enemy, l_headshot);
				Assert.Equal(ScoreSystem.Event.MarksmanHeadshot, l_scores[l_scores.Count - 1].Event);
				Assert.Equal(ScoreSystem.MarksmanHeadshot, l_scores[l_scores.Count - 1].Points);
				Assert.Equal("longshot", Newest(l_feed).Find("victim/weapon").GetComponent<UISprite>().spriteName);

				// The fifth kill in a row is a streak of five.
				l_scores.Clear();
				Kill(l_match, l_enemy, InMatch.Hit(l_enemyClient.gameClientId, 300f));
				OnPlayerScoredData l_streak = l_scores.Find(p_score => p_score.Event == ScoreSystem.Event.KillStreak5);
				Assert.Equal(ScoreSystem.KillStreak5, l_streak.Points);
				Assert.Equal(5, l_streak.KillStreakAmount);

				// The ally's kill of an enemy the player hurt: an assist for the player, critical from 50 damage.
				l_scores.Clear();
				l_match.Clients.RaiseNetworkEvent(InMatch.Hit(l_enemyClient.gameClientId, 20f));
				Host.Step(3);
				Kill(l_match, l_enemy, InMatch.Hit(l_enemyClient.gameClientId, 300f), l_ally);
				Assert.Equal(new[] { ScoreSystem.Event.KillAssist }, Events(l_scores));
				l_scores.Clear();
				l_match.Clients.RaiseNetworkEvent(InMatch.Hit(l_enemyClient.gameClientId, 60f));
				Host.Step(3);
				Kill(l_match, l_enemy, InMatch.Hit(l_enemyClient.gameClientId, 300f), l_ally);
				Assert.Equal(new[] { ScoreSystem.Event.CriticalKillAssist }, Events(l_scores));

				// The ally's kill without the player's help, and the player's own death, score nothing.
				l_scores.Clear();
				Kill(l_match, l_enemy, InMatch.Hit(l_enemyClient.gameClientId, 300f), l_ally);
				l_soldier.Unhook();
				l_enemy.SendToGame(InMatch.Hit(UserProfile.LocalGameClient.gameClientId, 300f).ToEsObject());
				Assert.True(Host.StepUntil(() => !UserProfile.LocalGameClient.spawned, 30), "the player did not die");
				Host.Step();
				Assert.Empty(l_scores);

				// The enemy's own grenade: the feed tells its suicide.
				UserHitEvent l_suicide = InMatch.Hit(l_enemyClient.gameClientId, 300f);
				l_suicide.weaponCategory = (com.branevia.ballistic.model.item.game.weapon.WeaponCategory)NotificationsHUDController.DeathCategory.Suicide;
				l_enemy.SendToGame(l_suicide.ToEsObject());
				Assert.True(Host.StepUntil(() => !l_enemyClient.spawned, 30), "the enemy did not die");
				Host.Step();
				Transform l_notice = Newest(l_feed);
				Assert.Equal("took the easy way out", l_notice.Find("self/action").GetComponent<UILabel>().text);
				Assert.Equal(l_enemyClient.nickname, l_notice.Find("agent_red").GetComponent<UILabel>().text);
				Assert.Empty(l_scores);
			}
			finally
			{
				Unlisten(l_scores);
			}
		}
	}
	#endregion

	#region Minimap
	[Fact]
	public void TheMinimapDrawsTheMapsFloorsAndFollowsThePlayerAcrossThemNamingItsTeamAndClass()
	{
		using (InMatch l_match = InMatch.Play())
		{
			MinimapHUDView l_minimap = InMatch.View<MinimapHUDView>(BallisticUI.ViewPath.MinimapHUDView);
			// The map's floor tiles make the minimap's floors, each the size its tile covers, at the tile's place.
			Transform l_floors = l_minimap.transform.Find("map_root");
			UITexture l_ground = l_floors.Find("lv0").GetComponent<UITexture>();
			UITexture l_upstairs = l_floors.Find("lv1").GetComponent<UITexture>();
			Assert.Equal("floor0", l_ground.mainTexture.name);
			Assert.Equal("floor1", l_upstairs.mainTexture.name);
			Assert.Equal(new Vector3(200f, 200f, 1f), l_minimap.MapSizeInWorld[0]);
			Assert.Equal(new Vector3(0f, 10f, 0f), l_minimap.WorldOrigin[1]);

			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			Host.Step(2);

			// The map moves under the player: the soldier at x -50 puts it 500 minimap units to the right.
			Near(new Vector3(500f, 0f, 0f), InMatch.Field<Transform>(l_minimap, "m_positionPivot").localPosition);
			Assert.Equal("Blue team - Vanguard", InMatch.Field<List<UILabel>>(l_minimap, "m_teamName")[0].text);

			// On the ground floor, half way up, and upstairs (the soldier put there, its movement held: it would fall).
			Assert.Equal(1f, l_ground.alpha);
			Assert.Equal(0f, l_upstairs.alpha);
			l_soldier.Movement.enabled = false;
			l_soldier.Character.transform.position = new Vector3(-50f, 5f, 0f);
			Host.Step();
			Assert.Equal(Mathf.Pow(0.5f, 0.7f), l_ground.alpha, 3);
			Assert.Equal(Mathf.Pow(0.5f, 0.7f), l_upstairs.alpha, 3);
			l_soldier.Character.transform.position = new Vector3(-30f, 10f, 20f);
			Host.Step();
			Assert.Equal(0f, l_ground.alpha);
			Assert.Equal(1f, l_upstairs.alpha);
			Near(new Vector3(300f, -200f, 0f), InMatch.Field<Transform>(l_minimap, "m_positionPivot").localPosition);
		}
	}

	[Fact]
	public void TheMinimapShowsAnEnemyInThePlayersNinetyDegreeViewAndNotOneFurtherAside()
	{
		using (InMatch l_match = InMatch.Play())
		{
			MinimapHUDView l_minimap = InMatch.View<MinimapHUDView>(BallisticUI.ViewPath.MinimapHUDView);
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			l_soldier.Movement.enabled = false;
			Transform l_me = l_soldier.Character.transform;

			// An enemy 10 units off, 50 degrees to the side: outside the view's 45 degrees each side, its icon stays out.
			NetworkCharacter l_enemy = RemoteSoldier.JoinAt(l_match, "enemy", l_me.position + Quaternion.Euler(0f, 50f, 0f) * l_me.forward * 10f, 0f);
			Host.Step(15);
			Assert.Equal(0f, EnemyIconAlpha(l_minimap, l_enemy));

			// 40 degrees to the side it shows.
			l_enemy.transform.position = l_me.position + Quaternion.Euler(0f, 40f, 0f) * l_me.forward * 10f;
			Host.Step(15);
			Assert.Equal(1f, EnemyIconAlpha(l_minimap, l_enemy));
		}
	}

	[Fact]
	public void TheMinimapMarksACapturePointWhereItLiesOnItsCapturersTeamOnceTheServerKnowsIt()
	{
		using (InMatch l_match = InMatch.Play(null, GameMap.MUSEUM, GameModeType.Conquest))
		using (ErrorLog l_errors = new ErrorLog())
		{
			l_match.Server.CaptureSeconds = 0.05f;
			MinimapHUDView l_minimap = InMatch.View<MinimapHUDView>(BallisticUI.ViewPath.MinimapHUDView);
			LocalCharacter l_soldier = LocalSoldier.Spawn(l_match).Character;

			// The mode's updates bring the points the server knows, from the first player who entered each: none yet.
			OtherPlayer l_clock = new OtherPlayer(l_match.Server, "clock");
			Tick(l_clock, () => false);
			Assert.Null(MinimapPoint(l_minimap, "A"));
			Assert.Equal(GameModeType.Conquest, InMatch.Field<GameModeType>(l_minimap, "m_gameMode"));

			// The player takes point A: its icon, named after its letter, shows blue (the MFA's) towards where the point
			// lies (650 units east), held at the minimap's edge (its right clamp).
			Capture(l_match, l_clock, l_soldier, "A");
			Assert.True(Tick(l_clock, () => MinimapPoint(l_minimap, "A") != null && Tint(MinimapPoint(l_minimap, "A")) == Scenes.Blue), "point A did not show");
			Assert.Equal(650f, EnvironmentAwarenessSystem.CapturePoints[0].Position.x);
			Transform l_edge = InMatch.Field<Transform>(l_minimap, "m_clampTopRight");
			Assert.Equal(l_edge.localPosition.x, MinimapPoint(l_minimap, "A").localPosition.x, 2);
			Assert.Equal(0f, MinimapPoint(l_minimap, "A").localPosition.y, 2);
			Assert.Null(MinimapPoint(l_minimap, "B"));
			l_errors.AssertNone();
		}
	}
	#endregion

	#region World overlays
	[Fact]
	public void TheWorldOverlaysMarkTheSpawnBlockersAndTheResupplyStationAtTheSpawnAndTheDamageArrowPointsToTheShooter()
	{
		using (InMatch l_match = InMatch.Play())
		{
			GameWorldHUDView l_world = InMatch.View<GameWorldHUDView>(BallisticUI.ViewPath.GameWorldHUDView);
			LocalCharacter l_soldier = LocalSoldier.Spawn(l_match).Character;
			Host.Step(3);
			Assert.Same(l_soldier.StageCamera, l_world.GameWorldCamera);

			// The spawn blockers: the player's team's as a safe area, the other's as a blocker; the blocker behind the
			// player is not shown.
			GameWorldHUDView.BlockerOverlays l_blockers = InMatch.Field<GameWorldHUDView.BlockerOverlays>(l_world, "m_blockerOverlays");
			Transform l_safe = Clone(l_blockers.TemplateSafeBlue);
			Transform l_blocker = Clone(l_blockers.TemplateBlockerRed);
			Assert.NotNull(l_safe);
			Assert.NotNull(l_blocker);
			Assert.Null(Clone(l_blockers.TemplateBlockerBlue));
			Assert.True(l_safe.gameObject.activeSelf);
			Assert.False(l_blocker.gameObject.activeSelf);

			// The resupply station, ready, with the Action key to hold.
			GameWorldHUDView.ResupplyStations l_stations = InMatch.Field<GameWorldHUDView.ResupplyStations>(l_world, "m_resupplyStations");
			Transform l_near = Clone(l_stations.TemplateNear);
			Assert.NotNull(l_near);
			Assert.NotNull(Clone(l_stations.TemplateFar));
			Assert.Equal("Hold E to resupply", l_near.Find(l_stations.PressKeyLabel.name).GetComponent<UILabel>().text);

			// The enemy's shot from behind: the damage arrow points down (180 degrees); one from the right points
			// right (270). The arrows go with their animation.
			OtherPlayer l_enemy = l_match.Join("enemy");
			int l_me = UserProfile.LocalGameClient.gameClientId;
			UserHitEvent l_shot = InMatch.Hit(l_me, 10f);
			l_shot.shooterPosition = l_soldier.transform.position + new Vector3(0f, 0f, -30f);
			l_enemy.SendToGame(l_shot.ToEsObject());
			GameWorldHUDView.DamageFeedbacks l_damage = InMatch.Field<GameWorldHUDView.DamageFeedbacks>(l_world, "m_damageFeedbacks");
			Assert.True(Host.StepUntil(() => Clone(l_damage.TemplateRoot) != null, 30), "no damage arrow");
			Host.Step();
			Assert.Equal(180f, Clone(l_damage.TemplateRoot).localEulerAngles.z, 1);
			Assert.True(Host.StepUntil(() => Clone(l_damage.TemplateRoot) == null, 60), "the arrow stayed");
			l_shot.shooterPosition = l_soldier.transform.position + new Vector3(30f, 0f, 0f);
			l_enemy.SendToGame(l_shot.ToEsObject());
			Assert.True(Host.StepUntil(() => Clone(l_damage.TemplateRoot) != null, 30), "no damage arrow");
			Host.Step();
			Assert.Equal(270f, Clone(l_damage.TemplateRoot).localEulerAngles.z, 1);
		}
	}

	[Fact]
	public void TheWorldOverlaysFollowTheCapturePointsShowTheDamageDoneToAnEnemyAndTheGrenadesCloseByButNoArrowForTheKillingShot()
	{
		using (InMatch l_match = InMatch.Play(null, GameMap.MUSEUM, GameModeType.Conquest))
		{
			l_match.Server.CaptureSeconds = 0.05f;
			GameWorldHUDView l_world = InMatch.View<GameWorldHUDView>(BallisticUI.ViewPath.GameWorldHUDView);
			LocalSoldier l_local = LocalSoldier.Spawn(l_match);
			LocalCharacter l_soldier = l_local.Character;
			GameWorldHUDView.CapturePoints l_points = InMatch.Field<GameWorldHUDView.CapturePoints>(l_world, "m_capturePoints");

			// The player's capture of point A brings its marker, filled with the MFA's owner fill.
			OtherPlayer l_clock = new OtherPlayer(l_match.Server, "clock");
			Capture(l_match, l_clock, l_soldier, "A");
			Assert.True(Tick(l_clock, () => WorldPoint(l_world, "A") != null), "no point marker");
			Transform l_a = WorldPoint(l_world, "A");
			Assert.Equal(1f, l_a.Find(l_points.OwnerFill.name).GetComponent<UISprite>().fillAmount);
			Assert.Equal(0f, l_a.Find(l_points.ContestantFill.name).GetComponent<UISprite>().fillAmount);
			Assert.True(l_a.gameObject.activeSelf);

			// The player's hit on the enemy ahead: its armor and life damage rise over it.
			OtherPlayer l_enemy = l_match.Join("enemy");
			GameClient l_enemyClient = l_match.Clients.GetClientByGukey("enemy");
			RemoteSoldier.Of(l_enemyClient).transform.position = l_soldier.transform.position + new Vector3(0f, 0f, 10f);
			l_match.Clients.RaiseNetworkEvent(InMatch.Hit(l_enemyClient.gameClientId, 70f));
			GameWorldHUDView.HitParticles l_hits = InMatch.Field<GameWorldHUDView.HitParticles>(l_world, "m_hitParticles");
			Assert.True(Host.StepUntil(() => Clone(l_hits.TemplateList) != null, 30), "no damage shown");
			List<string> l_numbers = new List<string>();
			foreach (UILabel l_number in Clone(l_hits.TemplateList).GetComponentsInChildren<UILabel>())
			{
				l_numbers.Add(l_number.name + " " + l_number.text);
			}
			Assert.Equal(new[] { "ValueArmor 50", "ValueHealth 20" }, l_numbers.ToArray());

			// An enemy's grenade thrown close by (his soldier here throws its copy) shows its icon, until it blows up.
			GameWorldHUDView.GrenadeIcons l_grenades = InMatch.Field<GameWorldHUDView.GrenadeIcons>(l_world, "m_grenadeIcons");
			GrenadeLaunchEvent l_throw = new GrenadeLaunchEvent();
			l_throw.startPosition = l_soldier.transform.position + new Vector3(0f, 1f, 3f);
			l_throw.startVelocity = Vector3.zero;
			l_throw.grenadeName = LocalSoldier.GRENADE;
			l_enemy.SendToGame(l_throw.ToEsObject());
			Assert.True(Host.StepUntil(() => Clone(l_grenades.TemplateRoot) != null, 30), "no grenade icon");
			Assert.True(Host.StepUntil(() => Clone(l_grenades.TemplateRoot) == null, (int)(LocalSoldier.FUSE * 30f) + 10), "the icon stayed");

			// The enemy's killing shot on the player shows no damage arrow.
			l_local.Unhook();
			GameWorldHUDView.DamageFeedbacks l_damage = InMatch.Field<GameWorldHUDView.DamageFeedbacks>(l_world, "m_damageFeedbacks");
			UserHitEvent l_shot = InMatch.Hit(UserProfile.LocalGameClient.gameClientId, 300f);
			l_shot.shooterPosition = l_soldier.transform.position + new Vector3(0f, 0f, -30f);
			l_enemy.SendToGame(l_shot.ToEsObject());
			Assert.True(Host.StepUntil(() => !UserProfile.LocalGameClient.spawned, 30), "the player did not die");
			Assert.Null(Clone(l_damage.TemplateRoot));
		}
	}
	#endregion

	#region Scoreboard and server notices
	[Fact]
	public void TheScoreboardListsEachTeamByScoreWithTheTimeLeftAndTheTeamsScoresAndFollowsAKill()
	{
		using (InMatch l_match = InMatch.Play())
		{
			ScoreboardScreen l_board = InMatch.View<ScoreboardScreen>(BallisticUI.ViewPath.ScoreboardView);
			LocalSoldier.Spawn(l_match);
			OtherPlayer l_enemyPlayer = l_match.Join("enemy");
			l_match.Join("ally");
			GameClient l_me = UserProfile.LocalGameClient;
			GameClient l_enemy = l_match.Clients.GetClientByGukey("enemy");
			GameClient l_ally = l_match.Clients.GetClientByGukey("ally");
			RemoteSoldier.Of(l_enemy);

			// Tab held: the mode's name, the shortcuts, the blue team (the player highlighted, then the ally) on the left
			// and the red team on the right, each row with the hero's level, name, kills, deaths, score and class; the
			// time left of the server's ten minutes once its mode update came; both teams' 20 tickets, tied.
			Host.PressKey(KeyCode.Tab);
			Host.Step(2);
			Assert.True(l_board.IsVisible);
			Assert.Equal("TEAM DEATHMATCH", Label(l_board, "m_gameModeLabel"));
			Assert.Equal("[K]", Label(l_board, "m_lblSuicideShortcut"));
			Assert.Equal("[M]", Label(l_board, "m_lblMenuShortcut"));
			Assert.Equal(new[] { l_me.nickname, l_ally.nickname }, Names(l_board, "m_leftCells"));
			Assert.Equal(new[] { l_enemy.nickname }, Names(l_board, "m_rightCells"));
			ScoreTableCell l_myRow = Row(l_board, "m_leftCells", 0);
			Assert.Equal(l_me.currentLoadout.HeroLevel.ToString(), l_myRow.NumberLabel.text);
			Assert.Equal("0", l_myRow.KillsLabel.text);
			Assert.Equal("vanguard", l_myRow.PlayerIcon.spriteName);
			TeamScoreBoardComponent l_table = InMatch.Field<TeamScoreBoardComponent>(l_board, "m_teamScoreBoard");
			Assert.Equal(l_table.HighlightedColor, l_myRow.PlayerNameLabel.color);
			Assert.Equal(l_table.NormalColor, Row(l_board, "m_leftCells", 1).PlayerNameLabel.color);
			OtherPlayer l_clock = new OtherPlayer(l_match.Server, "clock");
			Assert.True(Tick(l_clock, () => Label(l_board, "m_timeRemainingLabel") != "00:00"), "no time left");
			Assert.StartsWith("09:5", Label(l_board, "m_timeRemainingLabel"));
			// The HUD shows the time left as well, from the mode's next update.
			Assert.True(Tick(l_clock, () => HudLabel("m_timer").text != ""), "no time left on the HUD");
			Assert.True(HudLabel("m_timer").gameObject.activeInHierarchy);
			Assert.StartsWith("9:5", HudLabel("m_timer").text);
			Assert.Equal(Label(l_board, "m_timeRemainingLabel"), Label(l_board, "m_timeRemainingLabel2"));
			Assert.Equal("Tied: 20", Label(l_board, "m_blueTeamScoreLabel"));
			Assert.Equal("Tied: 20", Label(l_board, "m_redTeamScoreLabel"));

			// The player's kill of the enemy: the player's row shows its kill and score, the enemy's its death; the blue
			// team wins 20 to 19.
			Kill(l_match, l_enemyPlayer, InMatch.Hit(l_enemy.gameClientId, 300f));
			Host.Step(2);
			Assert.Equal(new[] { l_me.nickname, l_ally.nickname }, Names(l_board, "m_leftCells"));
			Assert.Equal("1", l_myRow.KillsLabel.text);
			Assert.Equal(ScoreSystem.Kill.ToString(), l_myRow.ScoreLabel.text);
			Assert.Equal("1", Row(l_board, "m_rightCells", 0).DeathsLabel.text);
			Assert.Equal("Winning: 20", Label(l_board, "m_blueTeamScoreLabel"));
			Assert.Equal("Losing: 19", Label(l_board, "m_redTeamScoreLabel"));
			Host.ReleaseKey(KeyCode.Tab);
		}
	}

	[Fact]
	public void TheScoreboardMovesAPlayerWhoChangesTeamsAndDropsOneWhoLeaves()
	{
		using (InMatch l_match = InMatch.Play())
		{
			ScoreboardScreen l_board = InMatch.View<ScoreboardScreen>(BallisticUI.ViewPath.ScoreboardView);
			LocalSoldier.Spawn(l_match);
			OtherPlayer l_enemy = l_match.Join("enemy");
			OtherPlayer l_ally = l_match.Join("ally");
			GameClient l_me = UserProfile.LocalGameClient;
			string l_allyName = l_match.Clients.GetClientByGukey("ally").nickname;
			string l_enemyName = l_match.Clients.GetClientByGukey("enemy").nickname;
			Host.PressKey(KeyCode.Tab);
			Host.Step(2);
			Assert.Equal(new[] { l_me.nickname, l_allyName }, Names(l_board, "m_leftCells"));

			// The ally goes over to the red team (two to one is within the balance).
			UserJoinTeamEvent l_change = new UserJoinTeamEvent();
			l_change.team = Team.SMOKE;
			l_ally.SendToGame(l_change.ToEsObject());
			Assert.True(Host.StepUntil(() => Names(l_board, "m_rightCells").Length == 2, 30), "the ally did not change teams");
			Assert.Equal(new[] { l_me.nickname }, Names(l_board, "m_leftCells"));
			Assert.Contains(l_allyName, Names(l_board, "m_rightCells"));

			// The enemy leaves the game: its row goes.
			EsObject l_leave = new EsObject();
			l_leave.setByte("a", 2);
			l_enemy.Send("BNC", l_leave);
			Assert.True(Host.StepUntil(() => Names(l_board, "m_rightCells").Length == 1, 30), "the enemy's row stayed");
			Assert.Equal(new[] { l_allyName }, Names(l_board, "m_rightCells"));
			Assert.DoesNotContain(l_enemyName, Names(l_board, "m_leftCells"));
			Host.ReleaseKey(KeyCode.Tab);
		}
	}

	[Fact]
	public void TheFreeForAllScoreboardRanksEveryoneOnOneTableAndShowsThePlayersPlace()
	{
		using (InMatch l_match = InMatch.Play(null, GameMap.SUNNSQUARE_MALL, GameModeType.FreeForAll))
		using (ErrorLog l_errors = new ErrorLog())
		{
			ScoreboardScreen l_board = InMatch.View<ScoreboardScreen>(BallisticUI.ViewPath.ScoreboardView);
			LocalSoldier.Spawn(l_match);
			// The one who comes to lead joins second, on the player's team (the room alternates them).
			l_match.Join("second");
			OtherPlayer l_first = l_match.Join("first");
			GameClient l_me = UserProfile.LocalGameClient;
			GameClient l_firstClient = l_match.Clients.GetClientByGukey("first");
			Assert.Equal(l_me.team, l_firstClient.team);
			RemoteSoldier.Of(l_match.Clients.GetClientByGukey("second"));

			// The free for all table only, the mode's name; the player's place.
			Host.PressKey(KeyCode.Tab);
			Host.Step(2);
			Assert.True(InMatch.Field<FFAScoreBoardComponent>(l_board, "m_FFAScoreBoard").gameObject.activeSelf);
			Assert.False(InMatch.Field<TeamScoreBoardComponent>(l_board, "m_teamScoreBoard").gameObject.activeSelf);
			Assert.Equal(3, Names(l_board, "m_leftCells", "m_FFAScoreBoard").Length);

			// The first player kills the second: it leads, the others follow, and the player is second.
			l_first.SendToGame(InMatch.Hit(l_match.Clients.GetClientByGukey("second").gameClientId, 300f).ToEsObject());
			Assert.True(Host.StepUntil(() => l_firstClient.score > 0, 30), "no kill");
			Host.Step(2);
			string[] l_ranking = Names(l_board, "m_leftCells", "m_FFAScoreBoard");
			Assert.Equal(l_firstClient.nickname, l_ranking[0]);
			Assert.Equal(l_me.nickname, l_ranking[1]);
			Assert.Equal("2", Label(l_board, "m_yourPosition"));
			Assert.Equal("1", Row(l_board, "m_leftCells", 0, "m_FFAScoreBoard").NumberLabel.text);
			Host.ReleaseKey(KeyCode.Tab);

			// The HUD shows the time left, the player's own score and the scoreboard's place, as the mode's next update tells.
			Assert.True(Tick(new OtherPlayer(l_match.Server, "clock"), () => HudLabel("m_lblFFAPosition").text == "2"), "no place on the HUD");
			Assert.True(HudLabel("m_lblFFAPosition").gameObject.activeInHierarchy);
			Assert.Equal("0", HudLabel("m_lblFFAScore").text);
			Assert.True(HudLabel("m_timer").gameObject.activeInHierarchy);
			Assert.StartsWith("9:5", HudLabel("m_timer").text);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void TheServersNoticesTellOfTooFewPlayersAndOfTheirReturnOfARestartAndOfAVoteKickAndAnEmptyGameEndsInAnError()
	{
		using (InMatch l_match = InMatch.Play())
		{
			ServerMessageHUDView l_notice = InMatch.View<ServerMessageHUDView>(BallisticUI.ViewPath.ServerMessageHUDView);
			UILabel l_text = InMatch.Field<UILabel>(l_notice, "m_label");
			LocalSoldier.Spawn(l_match);
			Assert.False(l_notice.IsVisible);

			// The empty game settings checked from now on: one player of the two needed, the server says so.
			EsObject l_settings = l_match.Server.Settings.Find(p_setting => p_setting.getByte("a") == (byte)SettingType.EmptyGame);
			l_settings.setInteger("e", 0);
			OtherPlayer l_clock = new OtherPlayer(l_match.Server, "clock");
			Assert.True(Tick(l_clock, () => l_notice.IsVisible), "no notice");
			Assert.Equal("Server > Not enough players in this game.", l_text.text);

			// Another player comes: the notice is taken back.
			OtherPlayer l_other = l_match.Join("other");
			Assert.True(Host.StepUntil(() => l_text.text == "Server > Enough players again.", 30), "the notice stayed");

			// The notice goes by itself after ten seconds.
			Assert.True(Host.StepUntil(() => !l_notice.IsVisible, 400), "the notice stayed up");

			// The server restarts in five minutes.
			l_match.Server.AnnounceRestart(300);
			Assert.True(Host.StepUntil(() => l_notice.IsVisible, 30), "no restart notice");
			Assert.Equal("Server > The server restarts in 5 minutes.", l_text.text);

			// A vote kick won: the server tells its result.
			OtherPlayer l_starter = l_match.Join("starter");
			l_match.Join("target");
			string l_target = l_match.Clients.GetClientByGukey("target").nickname;
			EsObject l_vote = new EsObject();
			l_vote.setByte("a", (byte)NetworkGameAction.VOTE_KICK);
			l_vote.setString("p", "target");
			l_vote.setBoolean("v", true);
			l_starter.SendToGame(l_vote);
			l_other.SendToGame(l_vote);
			Assert.True(Host.StepUntil(() => l_text.text == "Server > " + l_target + " was kicked.", 30), "no vote result");

			// The other players leave and the game stays empty past its timeout: the mode's empty game shows the error.
			l_settings.setInteger("c", 0);
			l_settings.setBoolean("f", false);
			EsObject l_leave = new EsObject();
			l_leave.setByte("a", 2);
			l_starter.Send("BNC", l_leave);
			l_other.Send("BNC", l_leave);
			Assert.True(Tick(l_clock, () => QCApplication.Instance.UI.Modal.ErrorHandling.IsVisible), "no empty game error");
			Assert.Equal("Server > Not enough players in this game.", l_text.text);
		}
	}

	[Fact]
	public void AFriendsInviteOverTheChatShowsOnTheHudWithTheFriendsName()
	{
		using (InMatch l_match = InMatch.Play(p_chat: true))
		{
			ServerMessageHUDView l_notice = InMatch.View<ServerMessageHUDView>(BallisticUI.ViewPath.ServerMessageHUDView);
			LocalSoldier.Spawn(l_match);

			// Bravo, in the menu, invites the player from its in-match popup: the chat carries the invite (event 1).
			jabber.client.JabberClient l_bravo = l_match.Chat("p2", "Bravo");
			Host.Step(5);
			l_bravo.Message(PlatformLaunch.PlayerGukey + "@" + l_match.Boot.LaunchData.Chat.ChatResource, new XmppCustomMessage(new XmppCustomEventData(1)).JSONString());
			Assert.True(Host.StepUntil(() => l_notice.IsVisible, 60), "no invite notice");
			Assert.Equal("Server > Bravo invited you to a party.", InMatch.Field<UILabel>(l_notice, "m_label").text);
		}
	}
	#endregion

	#region Helpers
	private static string Label(Component p_view, string p_field)
	{
		return InMatch.Field<UILabel>(p_view, p_field).text;
	}

	/// <summary>A row of a side of the scoreboard's team table (its left or right cells), by its place.</summary>
	private static ScoreTableCell Row(ScoreboardScreen p_board, string p_side, int p_place, string p_table = "m_teamScoreBoard")
	{
		return InMatch.Field<List<ScoreTableCell>>(InMatch.Field<ScoreBoardComponent>(p_board, p_table), p_side)[p_place];
	}

	/// <summary>The names on the rows shown of a side of a table of the scoreboard, in order.</summary>
	private static string[] Names(ScoreboardScreen p_board, string p_side, string p_table = "m_teamScoreBoard")
	{
		List<string> l_names = new List<string>();
		for (int i = 0; i < 8; i++)
		{
			ScoreTableCell l_row = Row(p_board, p_side, i, p_table);
			if (l_row.gameObject.activeSelf)
			{
				l_names.Add(l_row.PlayerNameLabel.text);
			}
		}
		return l_names.ToArray();
	}

	/// <summary>
	/// Steps until the condition holds (or 3 seconds), the game server's rules running meanwhile (it sends the mode's
	/// update every second): they run on its requests, and p_clock (another player's client, in no game) asks for the
	/// time each frame, 10 milliseconds apart.
	/// </summary>
	private static bool Tick(OtherPlayer p_clock, Func<bool> p_condition)
	{
		return Host.StepUntil(() =>
		{
			Thread.Sleep(10);
			p_clock.Send("NT", new EsObject());
			return p_condition();
		}, 300);
	}

	/// <summary>
	/// The soldier walks ahead onto the capture point of that letter (in front of its spawn) and stays there until the
	/// server gives the point to its team.
	/// </summary>
	private static void Capture(InMatch p_match, OtherPlayer p_clock, LocalCharacter p_soldier, string p_point)
	{
		CaptureZone l_zone = ((CapturePointMode)p_match.Mode).availableZones[p_point];
		Assert.True(LocalSoldier.Walk(KeyCode.W, () => p_soldier.CurrentCaptureZone == l_zone, 90), "not on the point");
		Assert.True(Tick(p_clock, () => l_zone.owner == PointOwner.MFA), "no capture");
	}

	/// <summary>The (first) label of that list of the capture point HUD (its time left, the free for all's score and place).</summary>
	private static UILabel HudLabel(string p_list)
	{
		return InMatch.Field<List<UILabel>>(InMatch.View<CPModeHUDView>(BallisticUI.ViewPath.CPModeHUDView), p_list)[0];
	}

	/// <summary>The minimap's icon of the capture point of that letter, or null.</summary>
	private static Transform MinimapPoint(MinimapHUDView p_minimap, string p_point)
	{
		GameObject l_template = InMatch.Field<GameObject>(p_minimap, "m_pointTemplate");
		UISprite l_icon = InMatch.Field<UISprite>(p_minimap, "m_pointIconTemplate");
		Transform l_found = null;
		foreach (Transform l_child in l_template.transform.parent)
		{
			if (l_child != l_template.transform && l_child.name.StartsWith(l_template.name) && l_child.Find(l_icon.name).GetComponent<UISprite>().spriteName == "capture_point_" + p_point)
			{
				l_found = l_child;
			}
		}
		return l_found;
	}

	/// <summary>How far the minimap's icon of the character has faded in (0 hidden, 1 shown).</summary>
	private static float EnemyIconAlpha(MinimapHUDView p_minimap, NetworkCharacter p_character)
	{
		object l_icon = InMatch.Field<System.Collections.IDictionary>(p_minimap, "m_characterToIcon")[p_character.gameObject];
		return InMatch.Field<float>(l_icon, "VisibilityAlpha");
	}

	/// <summary>The colour of a minimap point's icon (its team tween's).</summary>
	private static Color Tint(Transform p_point)
	{
		return p_point.GetComponentInChildren<UISprite>().color;
	}

	/// <summary>The world overlays' marker of the capture point of that letter, or null.</summary>
	private static Transform WorldPoint(GameWorldHUDView p_world, string p_point)
	{
		GameWorldHUDView.CapturePoints l_points = InMatch.Field<GameWorldHUDView.CapturePoints>(p_world, "m_capturePoints");
		foreach (Transform l_child in l_points.TemplateRoot.transform.parent)
		{
			if (l_child != l_points.TemplateRoot.transform && l_child.name.StartsWith(l_points.TemplateRoot.name) && l_child.Find(l_points.NameLabel.name).GetComponent<UILabel>().text == p_point)
			{
				return l_child;
			}
		}
		return null;
	}

	/// <summary>A clone of the template (beside it, under the same parent), or null.</summary>
	private static Transform Clone(GameObject p_template)
	{
		foreach (Transform l_child in p_template.transform.parent)
		{
			if (l_child != p_template.transform && l_child.name.StartsWith(p_template.name))
			{
				return l_child;
			}
		}
		return null;
	}

	private static Action<OnPlayerScoredData> s_scoreListener;

	/// <summary>The score system's signals from now on, kept in a list (until Unlisten).</summary>
	private static List<OnPlayerScoredData> Listen()
	{
		List<OnPlayerScoredData> l_scores = new List<OnPlayerScoredData>();
		s_scoreListener = l_scores.Add;
		Ballistic.Signalling.Signal<OnPlayerScoredData>.AddListener(s_scoreListener);
		return l_scores;
	}

	private static void Unlisten(List<OnPlayerScoredData> p_scores)
	{
		Ballistic.Signalling.Signal<OnPlayerScoredData>.RemoveListener(s_scoreListener);
	}

	private static ScoreSystem.Event[] Events(List<OnPlayerScoredData> p_scores)
	{
		return p_scores.ConvertAll(p_score => p_score.Event).ToArray();
	}

	/// <summary>
	/// The hit kills its victim (the player's own, or p_shooter's when given); steps until the victim died, then the
	/// victim (p_victim's player) spawns again.
	/// </summary>
	private static void Kill(InMatch p_match, OtherPlayer p_victim, UserHitEvent p_hit, OtherPlayer p_shooter = null)
	{
		GameClient l_victim = p_match.Clients.GetClient(p_hit.victimGameClientId);
		if (p_shooter == null)
		{
			p_match.Clients.RaiseNetworkEvent(p_hit);
		}
		else
		{
			p_shooter.SendToGame(p_hit.ToEsObject());
		}
		Assert.True(Host.StepUntil(() => !l_victim.spawned, 30), "the victim did not die");
		Host.Step();
		p_victim.Spawn();
		Assert.True(Host.StepUntil(() => l_victim.spawned, 30), "the victim did not spawn again");
	}

	/// <summary>Frames (of 1/30 s) past the soldier's own spawn protection, in which it takes no hits.</summary>
	private const int SPAWN_PROTECTION = (int)(World.INVINCIBLE_TIME * 30f) + 2;

	/// <summary>The kill feed's newest notice.</summary>
	private static Transform Newest(NotificationsHUDView p_feed)
	{
		Transform l_queue = p_feed.transform.Find("_queue_root");
		return l_queue.GetChild(l_queue.childCount - 1);
	}

	private static void Near(Vector3 p_expected, Vector3 p_actual)
	{
		Assert.True(Vector3.Distance(p_expected, p_actual) < 0.001f, "expected " + p_expected + ", got " + p_actual);
	}

	private static void Near(Color p_expected, Color p_actual)
	{
		Assert.True(Mathf.Abs(p_expected.r - p_actual.r) + Mathf.Abs(p_expected.g - p_actual.g) + Mathf.Abs(p_expected.b - p_actual.b) < 0.001f, "expected " + p_expected + ", got " + p_actual);
	}

	/// <summary>Whether the action feedback's sign of that name shows.</summary>
	private static bool Sign(ActionFeedbackHUDView p_view, string p_sign)
	{
		return p_view.transform.Find(p_sign).gameObject.activeSelf;
	}

	/// <summary>The label of the newest notice of the action feedback (a clone of its notice template), or null.</summary>
	private static UILabel Notices(ActionFeedbackHUDView p_view)
	{
		UILabel l_newest = null;
		foreach (Transform l_child in p_view.NotificationRoot.transform.parent)
		{
			if (l_child != p_view.NotificationRoot.transform && l_child.name.StartsWith(p_view.NotificationRoot.name))
			{
				l_newest = l_child.Find(p_view.NotificationLabel.name).GetComponent<UILabel>();
			}
		}
		return l_newest;
	}

	/// <summary>A value of the player HUD (its label, shadow, bar and warning as the scene sets them).</summary>
	private static PlayerHUDView.HUDValue Value(PlayerHUDView p_hud, string p_value)
	{
		return InMatch.Field<PlayerHUDView.HUDValue>(p_hud, p_value);
	}

	/// <summary>A key pressed for a frame, then let go, and a frame more.</summary>
	private static void Press(KeyCode p_key)
	{
		Player.Press(p_key);
		Host.Step();
	}
	#endregion
}
