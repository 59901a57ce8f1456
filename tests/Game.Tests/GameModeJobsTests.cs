// The tests of the game modes' jobs in a match.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game modes: the match bootstrap in the map scene; the deathmatch family, team deathmatch "T",
/// arena "A" and free for all "F"; the capture-point modes, conquest "C" and king of the hill "P". The client
/// is booted to its home screen as a returning player and plays on the game server stand-in the game of the map and mode
/// it picked in the lobby (InMatch), on the maps of Scenes, each holding the modes the server's map configuration gives
/// it; other players are OtherPlayers.
/// </summary>
public class GameModeJobsTests
{
	#region Match bootstrap
	[Fact]
	public void TheMapsStartMakesTheGameControllerWhichTakesTheModeStartsTheAFKCheckAsksForThePlayersAndTracksThePerformance()
	{
		using (InMatch l_match = InMatch.Home())
		{
			BootSession l_session = l_match.Boot;
			int l_requestsBefore = l_session.Server.PluginRequests.Count;
			l_match.StartGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch);

			// The map's Start makes the game controller from the game system's prefab, which stays as it is.
			Assert.True(Host.StepUntil(() => GameController.gameController != null, 300), "no game controller");
			float l_awake = Time.realtimeSinceStartup;
			int l_loadTime = (int)(l_awake - MapLoader.Instance.MapStartLoadingTime);
			GameController l_game = GameController.gameController;
			Assert.Equal(BootSession.MAP, Application.loadedLevelName);
			Assert.NotSame(GameSystem.Instance.GameControllerPrefab, l_game.gameObject);

			// The team deathmatch mode takes itself to the controller with the room's players; the controller then
			// starts the AFK check and the environment awareness and asks for the players once more.
			Assert.True(Host.StepUntil(() => l_game.gameMode != null, 100), "no mode");
			Host.Step(2);
			Assert.Same(Object.FindObjectOfType<AnnihilationMode>(), l_game.gameMode);
			Assert.Same(Map.Instance, l_game.currentMap);
			Assert.NotNull(QCApplication.Instance.AFK);
			Assert.NotNull(GameObject.Find("_EnvironmentAwarenessSystem"));
			Assert.Equal(2, GameRequests(l_session.Server, NetworkGameAction.GET_GAME_USER_LIST, l_requestsBefore).Count);

			// Another player's spawn has the spawn system load that player (its gear not counted in the loading).
			OtherPlayer l_other = Join(l_session.Server, "p2", GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch);
			l_other.Spawn();
			Assert.True(Host.StepUntil(() => Object.FindObjectOfType<PlayerSpawner>() != null, 30), "no spawner");
			Assert.Equal("PlayerSpawner [Bravo]", Object.FindObjectOfType<PlayerSpawner>().name);
			Assert.Equal(1f, SpawnSystem.Instance.AssetLoadPercentage);

			// The map's performance goes with the end: the whole seconds from the map's load to the controller, and
			// the seconds played.
			Host.Step(100);
			Assert.True(l_session.Server.EndGame(NetworkManager.networkManager.roomController.RoomId));
			Assert.True(Host.StepUntil(() => BaseGameMode.GameEnd, 30), "no end");
			EsObject l_performance = Assert.Single(GameRequests(l_session.Server, (NetworkGameAction)24, l_requestsBefore)).getEsObject("m");
			Assert.Equal(l_loadTime, l_performance.getInteger("a"));
			Assert.Equal((int)(Time.realtimeSinceStartup - l_awake), l_performance.getInteger("e"));
			Assert.Equal(0, l_performance.getInteger("pl"));
		}
	}

	[Fact]
	public void APlayerSpawnedBeforeTheMapLoadsIsSpawnedFromTheFirstListAndTheCharacterOfAPlayerWhoLeavesGoes()
	{
		using (InMatch l_match = InMatch.Home())
		{
			OtherPlayer l_first = Join(l_match.Server, "p2", GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch);
			l_first.Spawn();
			l_match.StartGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch);
			l_match.Ready();
			GameController l_game = GameController.gameController;
			GameClient l_other = NetworkManager.networkManager.gameController.GetClientByGukey("p2");
			Assert.True(l_other.spawned);

			// The controller's first list brings the player in at the "default" spawn, its gear counted in the loading.
			PlayerSpawner l_spawner = Object.FindObjectOfType<PlayerSpawner>();
			Assert.NotNull(l_spawner);
			Assert.Equal("PlayerSpawner [Bravo]", l_spawner.name);
			Assert.Equal(0f, SpawnSystem.Instance.AssetLoadPercentage);

			// The character the spawner makes (from the player's gear in the asset bundles) goes into the controller's
			// table; when its player leaves the room, it goes.
			GameObject l_characterObject = RemoteSoldier.Of(l_other).gameObject;
			EsObject l_leave = new EsObject();
			l_leave.setByte("a", 2);
			l_first.Send("BNC", l_leave);
			Assert.True(Host.StepUntil(() => !l_game.activePlayers.ContainsKey(l_other.gameClientId), 30), "the character stayed");
			Host.Step();
			Assert.True(l_characterObject == null);
			Assert.Null(NetworkManager.networkManager.gameController.GetClientByGukey("p2"));
		}
	}

	[Fact]
	public void FramesWithThePingOverTheLimitCountAsLaggedAndEachRunOfThemAsOneLag()
	{
		// The general settings' ping limit: 50 ms.
		using (InMatch l_match = InMatch.Play(MatchmakingScene.PingLimit(50)))
		{
			BootSession l_session = l_match.Boot;
			try
			{
				int l_requestsBefore = l_session.Server.PluginRequests.Count;
				NetworkClock l_clock = NetworkManager.networkManager.serverController.Clock;
				int l_lagged = 0;
				Action<int> l_frames = p_count =>
				{
					for (int i = 0; i < p_count; i++)
					{
						Host.Step();
						l_lagged += l_clock.Ping > 50f ? 1 : 0;
					}
				};
				// The clock measures the ping anew (as matchmaking has it do; not while it is measuring) against a server
				// answering that late.
				Action<int> l_measure = p_latency =>
				{
					l_session.Server.ClockLatency = p_latency;
					bool l_over = p_latency > 50;
					for (int i = 0; i < 100 && (l_clock.Ping > 50f) != l_over; i++)
					{
						l_clock.ForceSync();
						l_frames(1);
					}
					Assert.Equal(l_over, l_clock.Ping > 50f);
				};

				l_measure(80);
				l_frames(10);
				l_measure(1);
				l_frames(5);
				l_measure(80);
				l_frames(10);
				Assert.True(l_session.Server.EndGame());
				Assert.True(Host.StepUntil(() => BaseGameMode.GameEnd, 30), "no end");
				EsObject l_performance = Assert.Single(GameRequests(l_session.Server, (NetworkGameAction)24, l_requestsBefore)).getEsObject("m");
				Assert.Equal(2, l_performance.getInteger("pl"));
				Assert.Equal(l_lagged, l_performance.getInteger("pf"));
				Assert.True(l_lagged >= 20);
			}
			finally
			{
				l_session.Server.ClockLatency = 1;
			}
		}
	}
	#endregion

	#region Deathmatch family
	[Fact]
	public void TheArenaModeOfTheMapTakesTheModeInfoWhileTheOtherModesGoAwayAndADeathCostsItsTeamATicket()
	{
		using (InMatch l_match = InMatch.Play(null, GameMap.WONDERDOME, GameModeType.Arena))
		{
			BootSession l_session = l_match.Boot;
			BaseGameMode l_mode = l_match.Mode;

			// The arena game's plugin; of the map's modes only the arena mode is left.
			Assert.Equal("A", ElectroServerConstants.GameControllerPluginName);
			Assert.IsType<ArenaMode>(l_mode);
			Assert.Single(Object.FindObjectsOfType<BaseGameMode>());

			// The mode's info: no friendly fire, each team's tickets (a hundredfold), the match's start.
			Assert.False(l_mode.friendlyFire);
			Assert.Equal(2000, l_mode.mfaData.startTickets);
			Assert.Equal(2000, l_mode.mfaData.remainingTickets);
			Assert.Equal(2000, l_mode.smokesData.remainingTickets);
			Assert.InRange(l_mode.startTime, 1L, NetworkManager.networkManager.clock.ServerTime);

			// An enemy (the next player: the other team) and a teammate (the one after).
			LocalSoldier.SpawnOnServer(l_match);
			OtherPlayer l_enemy = Join(l_session.Server, "p2", GameMap.WONDERDOME, GameModeType.Arena);
			l_enemy.Spawn();
			Join(l_session.Server, "p3", GameMap.WONDERDOME, GameModeType.Arena);
			NetworkGameController l_clients = NetworkManager.networkManager.gameController;
			Assert.True(Host.StepUntil(() => l_clients.GetClientByGukey("p3") != null && l_clients.GetClientByGukey("p2").spawned, 30), "no other players");
			GameClient l_me = UserProfile.LocalGameClient;
			Assert.True(l_mode.IsEnemy(l_me, l_clients.GetClientByGukey("p2")));
			Assert.False(l_mode.IsEnemy(l_me, l_clients.GetClientByGukey("p3")));
			Assert.False(l_mode.IsEnemy(l_me, l_me));

			// The enemy kills the player: the update takes a ticket from the player's team, gives the enemy's team a
			// point, and sets the time left, which then runs down frame by frame.
			List<GameModeUpdateEvent> l_updates = new List<GameModeUpdateEvent>();
			float l_updateTime = 0f;
			l_mode.onGameModeUpdate += p_update =>
			{
				l_updates.Add(p_update);
				l_updateTime = Time.time;
			};
			l_enemy.SendToGame(InMatch.Hit(l_me.gameClientId, 300f).ToEsObject());
			Assert.True(Host.StepUntil(() => l_updates.Exists(p_update => p_update.gameModeInfo.mfaData.remainingTickets < 2000), 30), "no update");
			Assert.Equal(1900, l_mode.mfaData.remainingTickets);
			Assert.Equal(19, l_mode.mfaData.HumanReadableTickets);
			Assert.Equal(2000, l_mode.smokesData.remainingTickets);
			Assert.Equal(1, l_mode.smokesData.points);
			Assert.Equal(0, l_mode.mfaData.points);
			Host.Step(15);
			GameModeUpdateEvent l_last = l_updates[l_updates.Count - 1];
			Assert.InRange(l_last.TimeLeft, 590f, 600f);
			Assert.InRange(l_mode.TimeLeft, l_last.TimeLeft - (Time.time - l_updateTime) - 0.05f, l_last.TimeLeft - (Time.time - l_updateTime));
		}
	}

	[Fact]
	public void TheServerSendsTheModesUpdateWhenThePlayerEntersAndEverySecondWithoutARequest()
	{
		using (InMatch l_match = InMatch.Play())
		{
			BootSession l_session = l_match.Boot;
			BaseGameMode l_mode = l_match.Mode;
			Assert.InRange(l_mode.TimeLeft, 590f, 600f);

			// Nothing sent (no clock, no other player): the updates still come as the match time goes.
			int l_updates = 0;
			l_mode.onGameModeUpdate += p_update => l_updates++;
			int l_requestsBefore = l_session.Server.PluginRequests.Count;
			Assert.True(Host.StepUntil(() =>
			{
				Thread.Sleep(20);
				return l_updates == 2;
			}, 200), "no updates");
			Assert.Equal(l_requestsBefore, l_session.Server.PluginRequests.Count);
			Assert.InRange(l_mode.TimeLeft, 590f, 600f);
		}
	}

	[Fact]
	public void InFreeForAllEveryoneIsAnEnemySpawnsUseTheFirstTeamsPointsAndTheFirstToTheScoreLimitEndsTheMatch()
	{
		using (InMatch l_match = InMatch.Home())
		{
			BootSession l_session = l_match.Boot;
			l_session.Server.ScoreLimit = 1;
			// Another player makes the game: the player comes second, on the second team.
			Join(l_session.Server, "p2", GameMap.SUNNSQUARE_MALL, GameModeType.FreeForAll).Spawn();
			l_match.StartGame(GameMap.SUNNSQUARE_MALL, GameModeType.FreeForAll);
			l_match.Ready();
			FreeForAllMode l_mode = (FreeForAllMode)l_match.Mode;
			Assert.Equal("F", ElectroServerConstants.GameControllerPluginName);
			GameClient l_me = UserProfile.LocalGameClient;
			Assert.Equal(Team.SMOKE, l_me.team);
			// The match's end time came with the mode's info.
			Assert.Equal(l_mode.startTime + 600000L, l_mode.endGameTime);

			// The spawn asks for the first team's points whatever the player's team.
			int l_requestsBefore = l_session.Server.PluginRequests.Count;
			LocalSoldier.SpawnOnServer(l_match);
			EsObject l_request = Assert.Single(GameRequests(l_session.Server, NetworkGameAction.READY_TO_SPAWN, l_requestsBefore));
			Assert.Equal(new[] { "m-spawn0" }, l_request.getStringArray("s"));

			// Two players of one team are enemies, and a kill between them counts: at the score limit the match ends.
			OtherPlayer l_third = Join(l_session.Server, "p3", GameMap.SUNNSQUARE_MALL, GameModeType.FreeForAll);
			l_third.Spawn();
			NetworkGameController l_clients = NetworkManager.networkManager.gameController;
			Assert.True(Host.StepUntil(() => l_clients.GetClientByGukey("p3") != null && l_clients.GetClientByGukey("p3").spawned, 30), "no third player");
			GameClient l_second = l_clients.GetClientByGukey("p2");
			GameClient l_killer = l_clients.GetClientByGukey("p3");
			Assert.Equal(l_second.team, l_killer.team);
			Assert.True(l_mode.IsEnemy(l_second, l_killer));
			Assert.False(l_mode.IsEnemy(l_me, l_me));

			GameModeEndEvent l_end = null;
			l_mode.onGameEnd += p_end => l_end = p_end;
			l_third.SendToGame(InMatch.Hit(l_second.gameClientId, 300f).ToEsObject());
			Assert.True(Host.StepUntil(() => l_end != null, 30), "no end");
			Assert.Same(l_end, BaseGameMode.GameEndData);
			Assert.Equal(l_killer.team, l_end.WinnerTeam);
			Assert.False(l_me.spawned);
			Assert.False(l_killer.spawned);
			// The mode stops: its clock stands.
			float l_timeLeft = l_mode.TimeLeft;
			Host.Step(10);
			Assert.Equal(l_timeLeft, l_mode.TimeLeft);
		}
	}

	[Fact]
	public void AReadyPlayerIsToldTheWaitForTheServersSpawnWaveWhichRunsDownUntilItSpawnsThere()
	{
		using (InMatch l_match = InMatch.Play(p_server => p_server.SpawnWaveSeconds = 1))
		{
			BootSession l_session = l_match.Boot;
			BaseGameMode l_mode = l_match.Mode;
			int l_requestsBefore = l_session.Server.PluginRequests.Count;

			// The player picks the Vanguard's card on the spawn screen and presses Spawn, which hands over the
			// loadout: the server answers with the seconds to the next wave.
			SpawnView l_view = InMatch.View<SpawnView>(BallisticUI.ViewPath.SpawnView);
			Player.Click(l_view, "m_heroes/" + LocalSoldier.HERO + "/unlocked");
			Player.Click(l_view, "m_respawnButton");
			Assert.True(Host.StepUntil(() => l_mode.WaveTimeLeft > 0f, 10), "no wait");
			float l_wait = l_mode.WaveTimeLeft;
			Assert.InRange(l_wait, 0.9f, 1f);
			Host.Step(6);
			Assert.Equal(l_wait - 6f / 30f, l_mode.WaveTimeLeft, 3);
			Assert.False(UserProfile.LocalGameClient.spawned);

			// The player keeps asking while it waits; once the wave came (on the server's clock), it spawns.
			Assert.True(Host.StepUntil(() =>
			{
				Thread.Sleep(10);
				return UserProfile.LocalGameClient.spawned;
			}, 300), "no spawn");
			Assert.True(GameRequests(l_session.Server, NetworkGameAction.READY_TO_SPAWN, l_requestsBefore).Count >= 2);
		}
	}

	[Fact]
	public void AnEmptyGameIsToldToTheModeAndTheServerEndsTheMatch()
	{
		using (InMatch l_match = InMatch.Play())
		{
			BootSession l_session = l_match.Boot;
			BaseGameMode l_mode = l_match.Mode;

			// The empty game settings (type 12): checked from now on, with no time given to fill up (two players at
			// least); the match closes when it stays empty.
			EsObject l_settings = l_session.Server.Settings.Find(p_setting => p_setting.getByte("a") == (byte)SettingType.EmptyGame);
			l_settings.setInteger("e", 0);
			l_settings.setInteger("c", 0);
			List<string> l_heard = new List<string>();
			l_mode.onEmptyGame += () => l_heard.Add("empty");
			l_mode.onGameEnd += p_end => l_heard.Add("end");

			// The server's rules run on its requests: another player's client (in no game) asks for the time.
			OtherPlayer l_clock = new OtherPlayer(l_session.Server, "p2");
			Assert.True(Host.StepUntil(() =>
			{
				l_clock.Send("NT", new EsObject());
				return l_heard.Contains("end");
			}, 30), "no end");
			Assert.Equal(new[] { "empty", "end" }, l_heard);
			Assert.True(BaseGameMode.GameEnd);
		}
	}
	#endregion

	#region Capture-point modes
	[Fact]
	public void APlayerStayingOnAConquestPointTellsTheServerAndItsCaptureTurnsThePointToItsTeamOnTheMapAndInTheHud()
	{
		using (InMatch l_match = InMatch.Play(null, GameMap.MUSEUM, GameModeType.Conquest))
		using (ErrorLog l_errors = new ErrorLog())
		{
			BootSession l_session = l_match.Boot;
			l_session.Server.CaptureSeconds = 0.05f;
			ConquestMode l_mode = (ConquestMode)l_match.Mode;
			Assert.Equal("C", ElectroServerConstants.GameControllerPluginName);

			// The mode took its zones; each zone's colliders became triggers on the capture point layer.
			Assert.Equal(Scenes.CapturePoints, new List<string>(l_mode.availableZones.Keys).ToArray());
			CaptureZone l_zone = l_mode.availableZones["A"];
			Assert.Same(l_mode, l_zone.capturePointMode);
			Collider l_trigger = l_zone.transform.Find("trigger").collider;
			Assert.True(l_trigger.isTrigger);
			Assert.Equal(LayerMask.NameToLayer("CapturePoint"), l_trigger.gameObject.layer);

			// The player, spawned, walks onto the point and stays: the engine tells the trigger of the player's capturer
			// collider every frame.
			Soldier(l_match);
			int l_requestsBefore = l_session.Server.PluginRequests.Count;
			Assert.True(LocalSoldier.Walk(KeyCode.W, () => LocalCharacter.Instance.IsInsideCaptureZone, 90), "not on the point");
			EsObject l_enter = Assert.Single(GameRequests(l_session.Server, NetworkGameAction.GAME_MODE_ACTION, l_requestsBefore));
			Assert.Equal((byte)GameModeAction.StartPointCapture, l_enter.getByte("g"));
			Assert.Equal("A", l_enter.getString("n"));
			Assert.True(LocalCharacter.Instance.IsInsideCaptureZone);
			Assert.Same(l_zone, LocalCharacter.Instance.CurrentCaptureZone);

			// The capture takes the server's capture time (its rules run on its requests: another player's client,
			// in no game, asks for the time); the point turns to the player's team.
			OtherPlayer l_clock = new OtherPlayer(l_session.Server, "p2");
			Assert.True(Host.StepUntil(() =>
			{
				Thread.Sleep(5);
				l_clock.Send("NT", new EsObject());
				return l_zone.owner == PointOwner.MFA;
			}, 100), "no capture");
			Assert.Single(GameRequests(l_session.Server, NetworkGameAction.GAME_MODE_ACTION, l_requestsBefore));

			// The point's marks on the map show the owner's floor, wall and icon.
			Transform l_marks = l_zone.EnvironmentIndication.transform;
			Assert.Same(l_mode.MFAFloor, l_marks.Find("zone_floor").renderer.material.mainTexture);
			Assert.Same(l_mode.MFAWall, l_marks.Find("zone_wall").renderer.material.mainTexture);
			Assert.Same(l_marks.Find("icon").GetComponent<CapturePointIcon>().MfaTexture, l_marks.Find("icon").renderer.material.mainTexture);

			// The other team pays a ticket per point the capturers own; the HUD calls the capture out and shows the
			// point as the player's team's and the other team's tickets.
			Assert.True(Host.StepUntil(() => l_mode.smokesData.remainingTickets == 1900, 30), "no update");
			CPModeHUDView l_hud = InMatch.View<CPModeHUDView>(BallisticUI.ViewPath.CPModeHUDView);
			Host.Step(5);
			CPModeHUDView.Feedbacks l_callouts = Field<CPModeHUDView.Feedbacks>(l_hud, "m_feedbacks");
			Assert.Equal("A", l_callouts.BluePointLabel.text);
			Assert.Equal("19", Field<CPModeHUDView.Bar>(l_hud, "m_redBar").Score.text);
			UILabel l_timer = Field<List<UILabel>>(l_hud, "m_timer")[0];
			Assert.True(l_timer.gameObject.activeInHierarchy);
			Assert.StartsWith("9:5", l_timer.text);
			Assert.Equal(PointOwner.MFA, EnvironmentAwarenessSystem.CapturePoints[0].Owner);
			Assert.True(FindPoint(l_hud, "A").Find("fill_back").gameObject.activeSelf);

			// The player walks back off the point: half a second later it has left, and the server is told.
			Assert.True(LocalSoldier.Walk(KeyCode.S, () => !LocalCharacter.Instance.IsInsideCaptureZone, 90), "still on the point");
			List<EsObject> l_actions = GameRequests(l_session.Server, NetworkGameAction.GAME_MODE_ACTION, l_requestsBefore);
			Assert.Equal(2, l_actions.Count);
			Assert.Equal((byte)GameModeAction.EndPointCapture, l_actions[1].getByte("g"));
			Assert.Equal("A", l_actions[1].getString("n"));
			Assert.False(LocalCharacter.Instance.IsInsideCaptureZone);
			l_errors.AssertNone();
		}
	}

	[Fact]
	public void KingOfTheHillUpdatesCarryThePointsGaugePlayersAndRateAndOnlyThePlayersCapturerTakesPart()
	{
		using (InMatch l_match = InMatch.Play(null, GameMap.MUSEUM, GameModeType.KingOfTheHill))
		using (ErrorLog l_errors = new ErrorLog())
		{
			// A capture of 20 s: 5 of the gauge's 100 a second.
			BootSession l_session = l_match.Boot;
			l_session.Server.CaptureSeconds = 20f;
			KingOfTheHillMode l_mode = (KingOfTheHillMode)l_match.Mode;
			Assert.Equal("P", ElectroServerConstants.GameControllerPluginName);
			Soldier(l_match);
			CaptureZone l_zone = l_mode.availableZones["A"];
			GameObject l_trigger = l_zone.transform.Find("trigger").gameObject;
			int l_requestsBefore = l_session.Server.PluginRequests.Count;

			// Anything else in the trigger (a grenade the soldier threw, landing on the point) is no one capturing.
			Player.Press(KeyCode.G);
			string l_projectile = LocalSoldier.GRENADE + LocalSoldier.FIRST_PERSON + "_projectile(Clone)";
			Assert.True(Host.StepUntil(() => GameObject.Find(l_projectile) != null, 30), "no grenade");
			GameObject l_grenade = GameObject.Find(l_projectile);
			Assert.True(Host.StepUntil(() => l_grenade.GetComponent<Rigidbody>().velocity == Vector3.zero, 60), "the grenade did not land");
			Assert.True(Within(l_trigger.collider, l_grenade.transform.position), "the grenade is off the point");
			Host.Step();
			Assert.Empty(GameRequests(l_session.Server, NetworkGameAction.GAME_MODE_ACTION, l_requestsBefore));
			Assert.False(LocalCharacter.Instance.IsInsideCaptureZone);

			// The player stays on the point; the server's updates (a second apart) carry the point's state.
			List<float> l_updateTimes = new List<float>();
			List<PointInfo> l_states = new List<PointInfo>();
			l_mode.onGameModeUpdate += p_update =>
			{
				PointInfo l_state = p_update.gameModeInfo.points.Find(p_point => p_point.pointName == "A");
				if (l_state != null && l_state.mfaConquerGauge > 0)
				{
					l_states.Add(l_state);
					l_updateTimes.Add(Time.time);
				}
			};
			OtherPlayer l_clock = new OtherPlayer(l_session.Server, "p2");
			Assert.True(LocalSoldier.Walk(KeyCode.W, () => LocalCharacter.Instance.IsInsideCaptureZone, 90), "not on the point");
			Assert.True(Host.StepUntil(() =>
			{
				Thread.Sleep(20);
				l_clock.Send("NT", new EsObject());
				return l_states.Count == 2;
			}, 300), "no updates");
			Assert.Single(GameRequests(l_session.Server, NetworkGameAction.GAME_MODE_ACTION, l_requestsBefore));

			// The zone: still no one's, one player of the player's team on it, the gauge's share and its rate.
			PointInfo l_last = l_states[1];
			Assert.Equal(PointOwner.NEUTRAL, l_zone.owner);
			Assert.Equal(1, l_zone.mfaPlayersOnPoint);
			Assert.Equal(0, l_zone.smkPlayersOnPoint);
			Assert.Equal(l_last.mfaConquerGauge / 100f, l_zone.mfaCapturePercentage, 4);
			Assert.Equal((l_last.mfaConquerGauge - l_states[0].mfaConquerGauge) / (l_updateTimes[1] - l_updateTimes[0]), l_zone.MfaCaptureRate, 3);
			Assert.True(l_zone.MfaCaptureRate > 0f);

			// The HUD's point: the player's team contests it, its claim shown.
			EnvironmentAwarenessSystem.CapturePointInfo l_point = EnvironmentAwarenessSystem.CapturePoints[0];
			Assert.Equal(PointOwner.NEUTRAL, l_point.Owner);
			Assert.Equal(PointOwner.MFA, l_point.Contestant);
			Assert.Equal(l_zone.mfaCapturePercentage, l_point.ClaimAmount, 4);
			Transform l_hudPoint = FindPoint(InMatch.View<CPModeHUDView>(BallisticUI.ViewPath.CPModeHUDView), "A");
			Assert.True(l_hudPoint.Find("fill_front").gameObject.activeSelf);
			Assert.False(l_hudPoint.Find("fill_back").gameObject.activeSelf);
			l_errors.AssertNone();
		}
	}
	#endregion

	#region Helpers
	/// <summary>Another player asking for a game of that map and mode.</summary>
	private static OtherPlayer Join(EsGameServer p_server, string p_name, GameMap p_map, GameModeType p_mode)
	{
		OtherPlayer l_player = new OtherPlayer(p_server, p_name);
		l_player.RequestGame(p_map, p_mode);
		return l_player;
	}

	/// <summary>
	/// The player spawns (its first loadout) and its soldier is made from the asset bundles, held behind its integrity
	/// check (LocalSoldier; the HUD comes in with the capture point HUD).
	/// </summary>
	private static void Soldier(InMatch p_match)
	{
		Assert.True(Host.StepUntil(() => !QCApplication.Instance.UI.MapLoading.IsVisible, 100), "the loading screen stayed");
		LocalSoldier.Spawn(p_match);
	}

	/// <summary>Whether the point is within the collider's box.</summary>
	private static bool Within(Collider p_box, Vector3 p_point)
	{
		Vector3 l_min = p_box.bounds.min;
		Vector3 l_max = p_box.bounds.max;
		return p_point.x >= l_min.x && p_point.x <= l_max.x && p_point.y >= l_min.y && p_point.y <= l_max.y && p_point.z >= l_min.z && p_point.z <= l_max.z;
	}

	/// <summary>A point of the capture point HUD, by its letter.</summary>
	private static Transform FindPoint(CPModeHUDView p_hud, string p_letter)
	{
		foreach (UILabel l_icon in p_hud.GetComponentsInChildren<UILabel>(true))
		{
			if (l_icon.name == "icon" && l_icon.text == p_letter && l_icon.transform.parent.gameObject.activeSelf)
			{
				return l_icon.transform.parent;
			}
		}
		return null;
	}

	/// <summary>A private serialized field of a view (its parts as the scene sets them).</summary>
	private static T Field<T>(Component p_component, string p_field)
	{
		return (T)p_component.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p_component);
	}

	/// <summary>The game plugin requests with that action the server got, from the p_from-th request on.</summary>
	private static List<EsObject> GameRequests(EsGameServer p_server, NetworkGameAction p_action, int p_from = 0)
	{
		List<EsObject> l_found = new List<EsObject>();
		List<PluginRequest> l_requests = new List<PluginRequest>(p_server.PluginRequests);
		for (int i = p_from; i < l_requests.Count; i++)
		{
			if (l_requests[i].PluginName == ElectroServerConstants.GameControllerPluginName && l_requests[i].Parameters.getByte("a") == (byte)p_action)
			{
				l_found.Add(l_requests[i].Parameters);
			}
		}
		return l_found;
	}
	#endregion
}
