// The tests of the client's services: telemetry, settings, sounds, localization.
using System;
using System.Collections.Generic;
using System.Text;
using com.branevia.platform;
using com.branevia.platform.telemetry;
using com.branevia.platform.telemetry.events;
using Electrotank.Electroserver5.Api;
using GameServer;
using LitJson;
using Ballistic.Signalling;
using Ballistic.Signals.Environment;
using Ballistic.Signals.Match;
using Ballistic.Signals.Weapons;
using Ballistic.Sound;
using com.branevia.ballistic.model.item.game.weapon;
using UnityEngine;
using Xunit;

/// <summary>
/// The client's services: funnel telemetry and the login's figures (the match's performance reports are
/// tried with the match's end and quit, GameModeJobsTests and InMatchSocialJobsTests), settings kept in the engine's
/// PlayerPrefs and on the game server, music and sound effects in a match (the player's soldier of the asset
/// bundles, InMatch), localization.
/// </summary>
public class ClientServicesJobsTests
{
	#region Telemetry and performance reports
	[Fact]
	public void AFunnelStepReachesTheTelemetryServiceOnceWithTheLaunchDetails()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		// A level's game system with the client's version (every level holds one): the end game level's.
		Host.RegisterScene("3_end_game", Scenes.Builder("3_end_game"));
		Application.LoadLevel("3_end_game");
		Host.Step();

		// A step no other part of the client sends, so it goes out here for the first time in the run.
		TelemetryController.SendFunnelEvent(TelemetryFunnelEvent.FunnelStep.Game_Load_110_User_Profile_Loaded);
		TelemetryController.SendFunnelEvent(TelemetryFunnelEvent.FunnelStep.Game_Load_110_User_Profile_Loaded);

		Dictionary<string, string> l_event = Assert.Single(PlatformLaunch.Server.NotedEvents);
		Assert.Equal("Funnel", l_event["event"]);
		// The event's fields, as JSON lowercased and base64 encoded.
		JsonData l_data = JsonMapper.ToObject(Encoding.ASCII.GetString(Convert.FromBase64String(l_event["data"])));
		Assert.Equal("game_load", (string)l_data["funnel_type"]);
		Assert.Equal("game_load_110_user_profile_loaded", (string)l_data["funnel_step"]);
		Assert.Equal(PlatformLaunch.PlayerGukey, (string)l_data["rumplayer_gukey"]);
		Assert.Equal("request-1", (string)l_data["page_request_id"]);
		Assert.Equal("standin", (string)l_data["client_channel"]);
		Assert.Equal("1.0.0", (string)l_data["game_version"]);
		Assert.True((int)l_data["gameplayer_time_since_last_step_s"] >= 0);
	}

	[Fact]
	public void TheLoginCarriesTheBootFiguresAndTheClientsTechnicalDetails()
	{
		// The menu logs in with its boot figures: the time from start to the menu, no page time, the top memory measured so far.
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			EsObject l_login = RequestsOf(l_session.Server, "LoginPlugin", null)[0].Parameters;
			EsObject l_boot = l_login.getEsObject("m");
			Assert.InRange(l_boot.getInteger("a"), 0, 60);
			Assert.Equal(-1, l_boot.getInteger("b"));
			Assert.InRange(l_boot.getInteger("c"), 1, LoadingController.MaxMemory);
			EsObject l_tech = l_login.getEsObject("n");
			Assert.Equal(SingletonBehaviour<GameSystem>.Instance.Version.GetClientVersion(), l_tech.getString("a"));
			Assert.Equal(Application.unityVersion, l_tech.getString("i"));
			Assert.Equal(Screen.currentResolution.width, l_tech.getInteger("k"));
		}
	}
	#endregion

	#region Settings persistence
	[Fact]
	public void OptionsChosenInASessionComeBackFromThePrefsFileInTheNext()
	{
		using (PrefsFolder l_prefs = new PrefsFolder())
		{
			// The menu's application object makes the options as it wakes: nothing stored yet, so the defaults.
			OptionController l_options = MenuOptions();
			Assert.Equal(OptionPresetLevel.Medium, OptionController.CurrentQualityLevel);
			Assert.False(OptionController.Mute);
			Assert.Equal(1f, AudioListener.volume);

			// The player picks high quality and vertical sync in the graphics options, and mutes the sound in the utility bar.
			l_options.OnQualityLevelChangedByUser(OptionPresetLevel.High);
			OptionController.VSync = true;
			OptionController.Mute = true;
			PlayerPrefs.SetInt(OptionController.GetMuteKey(), 1);

			// The next session reads the prefs file anew.
			l_prefs.NextSession();
			OptionController.Mute = false;
			OptionPresetLevel l_changedTo = OptionPresetLevel.Low;
			MenuOptions().onQualityLevelChanged += p_level => l_changedTo = p_level;
			Assert.Equal(OptionPresetLevel.High, OptionController.CurrentQualityLevel);
			Assert.True(OptionController.Mute);
			Assert.Equal(0f, AudioListener.volume);
			Assert.True(OptionController.VSync);
			Assert.False(OptionController.MotionBlur);
		}
	}

	[Fact]
	public void AStoredQualityThatIsNoLevelGivesTheRecommendedOneAndWakingWritesEveryOptionBack()
	{
		using (PrefsFolder l_prefs = new PrefsFolder())
		{
			PlayerPrefs.SetInt(OptionController.GetOptionQualityKey(), 7);
			PlayerPrefs.SetFloat("e", 0.25f);
			l_prefs.NextSession();

			MenuOptions();

			Assert.Equal(OptionPresetLevel.Medium, OptionController.CurrentQualityLevel);
			Assert.Equal(0.25f, OptionController.FxVolume);
			Assert.Equal(0.25f, AudioListener.volume);
			l_prefs.NextSession();
			Assert.Equal((int)OptionPresetLevel.Medium, PlayerPrefs.GetInt(OptionController.GetOptionQualityKey()));
			Assert.Equal(0, PlayerPrefs.GetInt(OptionController.GetMuteKey(), -1));
			Assert.Equal(1f, PlayerPrefs.GetFloat("d"));
			Assert.Equal(0.25f, PlayerPrefs.GetFloat("e"));
			Assert.Equal(1f, PlayerPrefs.GetFloat("f"));
			Assert.Equal(0, PlayerPrefs.GetInt(OptionController.GetOptionVsyncKey(), -1));
			Assert.Equal(0, PlayerPrefs.GetInt(OptionController.GetOptionAAKey(), -1));
			Assert.Equal(0, PlayerPrefs.GetInt(OptionController.GetOptionMotionBlurKey(), -1));
		}
	}

	[Fact]
	public void SavedControlsAreKeptInThePlayersPersistentPrefsOnTheGameServer()
	{
		using (GameServerSession l_session = GameServerSession.LogIn())
		{
			KeyCode l_jump = OptionControls.currentControls[KeyType.Jump];
			try
			{
				// The controls screen rebinds jump and saves.
				OptionControls.currentControls[KeyType.Jump] = KeyCode.L;
				int l_saves = RequestsOf(l_session.Server, "U", 11).Count;
				OptionControls.Save();
				Assert.True(l_session.Await(() => RequestsOf(l_session.Server, "U", 11).Count == l_saves + 1));

				string l_prefs = RequestsOf(l_session.Server, "U", 11)[l_saves].Parameters.getString("pp");
				Assert.Equal(l_prefs, UserProfile.Instance.UserData.Preferences.ClientPrefs);
				Assert.Equal(l_prefs, l_session.ServerProfile.getEsObject("l").getString("a"));
				// The prefs: a count, then key and value strings; the controls are the base64 of their serialized form.
				Dictionary<string, string> l_entries = ReadPersistentPrefs(l_prefs);
				OptionControls l_saved = (OptionControls)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(new System.IO.MemoryStream(Convert.FromBase64String(l_entries["OptionControls"])));
				Assert.Equal(KeyCode.L, l_saved[KeyType.Jump]);
				Assert.Equal(KeyCode.W, l_saved[KeyType.Forward]);
			}
			finally
			{
				OptionControls.currentControls[KeyType.Jump] = l_jump;
			}
		}
	}

	[Fact]
	public void NotificationsKeptThisSessionComeBackNextSessionButFriendRequestsDoNot()
	{
		using (PrefsFolder l_prefs = new PrefsFolder())
		{
			PlatformLaunch.Launch();
			com.branevia.ballistic.notification.NotificationSystem l_system = new com.branevia.ballistic.notification.NotificationSystem();
			l_system.Add(new com.branevia.ballistic.notification.model.LevelUpNotification(com.branevia.ballistic.model.item.game.hero.HeroClass.Berserker, 4) { Count = 1 });
			l_system.Add(new com.branevia.ballistic.notification.model.FriendRequestNotification("friend-1"));
			l_system.SaveNotifications();

			l_prefs.NextSession();
			PlatformLaunch.Launch();
			com.branevia.ballistic.notification.NotificationSystem l_next = new com.branevia.ballistic.notification.NotificationSystem();
			l_next.LoadNotifications();

			com.branevia.ballistic.notification.model.LevelUpNotification l_levelUp = Assert.IsType<com.branevia.ballistic.notification.model.LevelUpNotification>(Assert.Single(l_next.ListAllNotifications()));
			Assert.Equal(com.branevia.ballistic.model.item.game.hero.HeroClass.Berserker, l_levelUp.HeroClass);
			Assert.Equal(4, l_levelUp.Level);
			Assert.Equal(1, l_levelUp.Count);
		}
	}
	#endregion

	#region Music and sound effects
	[Fact]
	public void TheRiflesSoundsItBroughtToMasterAudioPlayAsThePlayerFiresAimsReloadsAndDrawsIt()
	{
		using (InMatch l_match = InMatch.Play())
		{
			// The spawn initialized the soldier's rifle: its first-person sound groups are in Master Audio.
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			WeaponController l_rifle = l_soldier.Weapon(LocalSoldier.RIFLE);
			MasterAudio l_audio = MasterAudio.Instance;
			Assert.NotNull(l_audio.transform.Find(LocalSoldier.RIFLE + "_shoot_1st"));
			l_audio.Requests.Clear();

			// A round fired, the sight up and down, a reload, the pistol drawn and the rifle again (a quick draw, from the
			// other weapon).
			Host.PressMouseButton(0);
			Host.Step();
			Host.ReleaseMouseButton(0);
			Host.Step(5);
			Player.PressMouse(1);
			Host.Step(10);
			Player.PressMouse(1);
			Host.Step(10);
			Player.Press(KeyCode.R);
			Host.Step((int)(2f * LocalSoldier.RELOAD_STEP * 30f) + 5);
			Player.Press(KeyCode.Alpha2);
			Host.Step(15);
			Player.Press(KeyCode.Alpha1);
			Host.Step(15);

			List<MasterAudio.SoundRequest> l_sounds = l_audio.Requests.FindAll(p_request => p_request.Name.StartsWith(LocalSoldier.RIFLE + "_"));
			Assert.Equal(new[] { "shoot_1st", "aim_in", "aim_out", "reload_step0", "reload_step1", "quickDraw" }, Array.ConvertAll(Names(l_sounds), p_name => p_name.Substring(LocalSoldier.RIFLE.Length + 1)));
			Assert.All(l_sounds, p_request => Assert.Same(l_rifle.transform, p_request.Transform));
			// A reload step's sound waits for its moment, at the normal reload speed.
			SoundGroupVariation l_step = l_audio.transform.Find(LocalSoldier.RIFLE + "_reload_step0").GetComponentInChildren<SoundGroupVariation>();
			Assert.Equal(0.4f, l_step.introSilenceMin, 4);
		}
	}

	[Fact]
	public void AnotherPlayersShotsSoundAtHisGunWithTheSoundOfTheirDistance()
	{
		using (InMatch l_match = InMatch.Play())
		{
			Vector3 l_me = LocalSoldier.Spawn(l_match).Character.transform.position;
			OtherPlayer l_enemy;
			NetworkCharacter l_other = RemoteSoldier.Join(l_match, "enemy", out l_enemy);
			MasterAudio l_audio = MasterAudio.Instance;
			l_audio.Requests.Clear();

			// His state packets (a second old, newer each time) put him 5, 20 and 60 units away, shooting, then not: his
			// soldier's rifle fires there; near up to 10 units from the player, medium up to 50, far beyond.
			uint l_time = NetworkGameController.MatchTimestamp - 1000;
			List<string> l_heard = new List<string>();
			foreach (float l_distance in new[] { 5f, 20f, 60f })
			{
				l_audio.Requests.Clear();
				l_enemy.SendState(State(l_other.ownerID, l_time += 100, l_me + new Vector3(0f, 0f, l_distance), true));
				Host.Step(5);
				l_enemy.SendState(State(l_other.ownerID, l_time += 100, l_me + new Vector3(0f, 0f, l_distance), false));
				Host.Step(5);
				List<MasterAudio.SoundRequest> l_shots = l_audio.Requests.FindAll(p_request => p_request.Name.StartsWith(LocalSoldier.RIFLE + "_shoot_"));
				Assert.NotEmpty(l_shots);
				Assert.All(l_shots, p_request => Assert.Equal("PlaySound3DAtTransformAndForget", p_request.Call));
				l_heard.Add(l_shots[0].Name.Substring(LocalSoldier.RIFLE.Length + 1));
			}
			Assert.Equal(new[] { "shoot_near", "shoot_medium", "shoot_far" }, l_heard.ToArray());
		}
	}

	[Fact]
	public void AGrenadesHitSoundsByTheSurfaceOrElseItsDefaultHit()
	{
		using (InMatch l_match = InMatch.Play())
		{
			// The grenade's common sounds came to Master Audio with the spawn. The player throws it.
			LocalSoldier.Spawn(l_match);
			Player.Press(KeyCode.G);
			string l_name = LocalSoldier.GRENADE + LocalSoldier.FIRST_PERSON + "_projectile(Clone)";
			Assert.True(Host.StepUntil(() => GameObject.Find(l_name) != null, 30), "no grenade");
			GameObject l_grenade = GameObject.Find(l_name);
			MasterAudio l_audio = MasterAudio.Instance;
			l_audio.Requests.Clear();

			// It bounces off the map's concrete floor, then off the resupply station's metal, which has no sound of its
			// own: the default hit (the engine stand-in sends no collision messages: the projectile's collision handling is
			// sent here).
			l_grenade.SendMessage("OnGuerillaCollision", GameObject.Find("floor"));
			l_grenade.SendMessage("OnGuerillaCollision", UnityEngine.Object.FindObjectOfType<ResupplyStation>().gameObject);
			List<MasterAudio.SoundRequest> l_hits = l_audio.Requests.FindAll(p_request => p_request.Name.Contains("_projectile_hit"));
			Assert.Equal(new[] { LocalSoldier.GRENADE + "_projectile_hit_concrete", LocalSoldier.GRENADE + "_projectile_hit" }, Names(l_hits));
			Assert.Equal(l_grenade.transform.position, l_hits[1].Position);
		}
	}

	[Fact]
	public void BulletHitsSoundByTheSurfaceAndEachFramePlaysTheScoreNoticesOfHighestPriority()
	{
		using (InMatch l_match = InMatch.Play())
		{
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			OtherPlayer l_enemy;
			int l_victim = RemoteSoldier.Join(l_match, "enemy", out l_enemy).ownerID;
			MasterAudio l_audio = MasterAudio.Instance;

			// A round into the map's concrete floor (the view down): its hit sounds where it hit.
			Host.SetAxis("Mouse Y", -1000f);
			Host.Step(3);
			Host.SetAxis("Mouse Y", 0f);
			Host.Step();
			l_audio.Requests.Clear();
			Host.PressMouseButton(0);
			Host.Step();
			Host.ReleaseMouseButton(0);
			Host.Step();
			MasterAudio.SoundRequest l_hit = Assert.Single(l_audio.Requests.FindAll(p_request => p_request.Name.StartsWith("bulletHit_")));
			Assert.Equal("bulletHit_concrete", l_hit.Name);
			Assert.Equal("PlaySound3DAtVector3AndForget", l_hit.Call);
			Assert.Equal(0f, l_hit.Position.y, 2);

			// A headshot kill scores the kill and the headshot in one frame: only the headshot's notice plays, it
			// outranking the kill, at the player's ears.
			List<ScoreSystem.Event> l_scored = new List<ScoreSystem.Event>();
			Action<OnPlayerScoredData> l_listener = p_score => l_scored.Add(p_score.Event);
			Signal<OnPlayerScoredData>.AddListener(l_listener);
			try
			{
				l_audio.Requests.Clear();
				UserHitEvent l_headshot = Hit(l_victim, 500f);
				l_headshot.headshot = true;
				l_match.Clients.RaiseNetworkEvent(l_headshot);
				Assert.True(Host.StepUntil(() => l_scored.Count > 0, 30), "no score");
				Host.Step();
				Assert.Contains(ScoreSystem.Event.Kill, l_scored);
				Assert.Contains(ScoreSystem.Event.HeadShot, l_scored);
				List<MasterAudio.SoundRequest> l_notices = l_audio.Requests.FindAll(p_request => p_request.Name.StartsWith("score_notification_"));
				Assert.Equal(new[] { "score_notification_headshot" }, Names(l_notices));
				Assert.Same(l_soldier.Movement.mouseMovementReference, l_notices[0].Transform);
			}
			finally
			{
				Signal<OnPlayerScoredData>.RemoveListener(l_listener);
			}
		}
	}

	[Fact]
	public void HitsOnTheLocalPlayerPlayItsVoiceWarningAndImpactAndItsDeathPlaysTheDeathSound()
	{
		using (InMatch l_match = InMatch.Play())
		{
			// The player's soldier (its sounds the map's container's) and an enemy.
			LocalSoldier l_soldier = LocalSoldier.Spawn(l_match);
			LocalCharacter l_me = l_soldier.Character;
			OtherPlayer l_enemy;
			int l_enemyId = RemoteSoldier.Join(l_match, "enemy", out l_enemy).ownerID;
			Host.Step((int)(World.INVINCIBLE_TIME * 30f) + 2);
			List<MasterAudio.SoundRequest> l_audio = MasterAudio.Instance.Requests;
			l_audio.Clear();
			Func<string[]> l_played = () => Names(l_audio.FindAll(p_request => p_request.Name.StartsWith("player_")));

			// The enemy's rifle takes the player through its armor to a quarter of its life.
			l_enemy.SendToGame(Hit(l_me.ownerID, l_me.MaxArmor * 100f + 75f).ToEsObject());
			Assert.True(Host.StepUntil(() => l_played().Length == 3, 30));
			Assert.Equal(new[] { "player_hitVocal", "player_lowHealth", "player_hitImpact_auto" }, l_played());
			Assert.Equal(l_me.transform.position, l_audio.FindLast(p_request => p_request.Name == "player_hitImpact_auto").Position);

			// A second hit within the voice's delay: only the impact; the warning waits until the life is over the alert again.
			l_enemy.SendToGame(Hit(l_me.ownerID, 10f).ToEsObject());
			Assert.True(Host.StepUntil(() => l_played().Length == 4, 30));
			Assert.Equal("player_hitImpact_auto", l_played()[3]);

			// The player's own hit on the enemy is confirmed.
			l_match.Clients.RaiseNetworkEvent(Hit(l_enemyId, 10f));
			Assert.True(Host.StepUntil(() => l_played().Length == 5, 30));
			Assert.Equal("player_hitConfirmation", l_played()[4]);

			// Killed by the enemy: the last impact, then the death. (The soldier's death handler, which runs the
			// integrity check, is taken off.)
			l_soldier.Unhook();
			l_enemy.SendToGame(Hit(l_me.ownerID, 500f).ToEsObject());
			Assert.True(Host.StepUntil(() => l_played().Length == 7, 30));
			Assert.Equal(new[] { "player_hitImpact_auto", "player_death" }, new[] { l_played()[5], l_played()[6] });

			// The soldier going away (as its death camera takes it) stops the warning.
			l_me.gameObject.SetActive(false);
			MasterAudio.SoundRequest l_stop = l_audio[l_audio.Count - 1];
			Assert.Equal("StopAllOfSound", l_stop.Call);
			Assert.Equal("player_lowHealth", l_stop.Name);
		}
	}
	#endregion

	#region Localization
	[Fact]
	public void AWeaponsHeroesAreNamedInTheDownloadedLanguage()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		NGUILocalization.instance.currentLanguage = "en_US";
		Assert.True(Host.StepUntil(() => NGUILocalization.Localize("next_match") == "Next match", 5));

		// A weapon's heroes, named in the language; "all" when it suits every hero.
		Weapon l_weapon = new Weapon();
		l_weapon.AvailableForHeroes = new Branevia.Utils.BigBitMask();
		l_weapon.addHero((int)com.branevia.ballistic.model.item.game.hero.HeroClass.Berserker);
		l_weapon.addHero((int)com.branevia.ballistic.model.item.game.hero.HeroClass.Tank);
		Assert.Equal("Berserker, Tank", Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedHeroListForWeapon(l_weapon, true));
		foreach (com.branevia.ballistic.model.item.game.hero.HeroClass l_hero in com.branevia.ballistic.model.item.game.hero.HeroClassUtils.HeroClassList)
		{
			l_weapon.addHero((int)l_hero);
		}
		Assert.Equal("All", Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedHeroListForWeapon(l_weapon, true));
		Assert.StartsWith("Berserker, Grenadier, ", Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedHeroListForWeapon(l_weapon, false));
	}
	#endregion

	#region Sound helpers
	/// <summary>The state of the player with that id (its time, place and whether it shoots), as its client sends it.</summary>
	private static PlayerState State(int p_player, uint p_time, Vector3 p_position, bool p_shooting)
	{
		PlayerState l_state = OtherPlayer.State(p_player, p_time, p_position);
		l_state.SetState(PlayerState.State.IsShooting, p_shooting);
		return l_state;
	}

	/// <summary>A chest hit from a rifle for that many life points, as the shooter's client raises it.</summary>
	private static UserHitEvent Hit(int p_victim, float p_damage)
	{
		UserHitEvent l_hit = new UserHitEvent();
		l_hit.victimGameClientId = p_victim;
		l_hit.bodyPartHit = (int)BodyElement.CHEST;
		l_hit.damage = p_damage;
		l_hit.weaponCategory = WeaponCategory.AssaultRifle;
		l_hit.weaponModel = "rifle";
		l_hit.weaponId = "rifle-id";
		return l_hit;
	}

	private static string[] Names(List<MasterAudio.SoundRequest> p_requests)
	{
		return p_requests.ConvertAll(p_request => p_request.Name).ToArray();
	}
	#endregion

	#region Helpers
	/// <summary>The menu level loaded as a session loads it: its application object makes the options as it wakes.</summary>
	private static OptionController MenuOptions()
	{
		Host.RegisterScene("1_menu", Scenes.Builder("1_menu"));
		Application.LoadLevel("1_menu");
		Host.Step();
		return QCApplication.Instance.Options;
	}

	/// <summary>The entries of the persistent prefs as PersistentPlayerPrefs writes them.</summary>
	private static Dictionary<string, string> ReadPersistentPrefs(string p_base64)
	{
		System.IO.BinaryReader l_reader = new System.IO.BinaryReader(new System.IO.MemoryStream(Convert.FromBase64String(p_base64)));
		Dictionary<string, string> l_entries = new Dictionary<string, string>();
		int l_count = l_reader.ReadInt32();
		for (int i = 0; i < l_count; i++)
		{
			string l_key = l_reader.ReadString();
			l_entries[l_key] = l_reader.ReadString();
		}
		return l_entries;
	}

	/// <summary>The plugin requests the server got for that plugin (with that action under "a", unless null).</summary>
	private static List<PluginRequest> RequestsOf(EsGameServer p_server, string p_plugin, byte? p_action)
	{
		List<PluginRequest> l_requests = new List<PluginRequest>();
		foreach (PluginRequest l_request in p_server.PluginRequests)
		{
			if (l_request.PluginName == p_plugin && (p_action == null || l_request.Parameters.getByte("a") == p_action.Value))
			{
				l_requests.Add(l_request);
			}
		}
		return l_requests;
	}
	#endregion
}
