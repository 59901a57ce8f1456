using System;
using System.Collections.Generic;
using System.Reflection;
using AnimationOrTween;
using Branevia.Ballistic.Party;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.fps.maps;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;

/// <summary>
/// A match of the client on the game server stand-in, up to its end (area J): the client booted to the home screen
/// (BootSession; no party or new player's match left from another test), playing as a player does (Play, a nickname,
/// the game the matchmaking finds; or an event's game), on the map with the mode ready and, when asked, spawned with
/// its first loadout. The scenes are Scenes' with what the match end takes from them: the levels' map managers
/// holding the game's maps; the maps' game controller prefab (its mode unset, as the scene saves it); the card
/// rewards' three cards, tween template and hero
/// pictures; the lockbox card templates; the parts the end UI shares with the menu (MenuScreens.CompleteEndGame: the
/// lockbox popup, the hero overview, the purchase modal, the shop); the skills preview's icon for the first skill;
/// the text fields' labels. Dispose ends the BootSession.
/// </summary>
internal sealed class EndOfMatchSession : IDisposable
{
	/// <summary>The event of the game server's event settings (a tournament).</summary>
	public const int EVENT = 1;

	/// <summary>The player's first loadout on a fresh profile.</summary>
	public const string LOADOUT = "loadout-1";

	private const string END_ROOT = "UI_EndGame";

	public BootSession Boot { get; private set; }

	public EsGameServer Server
	{
		get { return Boot.Server; }
	}

	/// <summary>The mode of the match (the map's team deathmatch mode).</summary>
	public BaseGameMode Mode { get; private set; }

	/// <summary>The end scoreboard of the match UI (moved to the end UI when the end scene has loaded).</summary>
	public EndGameScoreBoardView Scoreboard { get; private set; }

	/// <summary>The other player of the match, on the other team (see Fight).</summary>
	public OtherPlayer Enemy { get; private set; }

	private EndOfMatchSession()
	{
		Boot = new BootSession();
		// A page load starts the game afresh: no new player's match asked for yet.
		MatchmakingController.m_onBoardingMatch = false;
		Server.SpawnInvincibleTime = 0;
		foreach (string l_map in new[] { BootSession.MAP, "sunnsquare_mall" })
		{
			Host.RegisterScene(l_map, KeepingMaps(Map));
		}
		Host.RegisterScene("1_menu", KeepingMaps(Scenes.Menu));
		Host.RegisterScene("3_end_game", KeepingMaps(Scenes.EndGame));
		Host.RegisterScene("UIWork_ingame", Scenes.GameUI);
		Host.RegisterScene("UIWork_endgame", EndGameUI);
	}

	/// <summary>
	/// Boots to the home screen and plays: Play, a nickname (a fresh profile has none), then the game the matchmaking
	/// finds (a new player's first match: team deathmatch on SUNNSQUARE_MALL), or, with p_event, the event's game as
	/// the event screens ask for it (MatchmakingController.JoinEvent); steps until the map is loaded and the mode
	/// ready. With p_spawn the player then asks to spawn with its first loadout, and the server spawns it.
	/// </summary>
	public static EndOfMatchSession InMatch(bool p_spawn, bool p_event = false)
	{
		EndOfMatchSession l_session = new EndOfMatchSession();
		try
		{
			Check(l_session.Boot.BootToHome(), "the home screen did not show");
			if (p_event)
			{
				QCApplication.Instance.Matchmaking.JoinEvent(EVENT);
			}
			else
			{
				Transform l_menu = GameObject.Find("UI_Menu").transform;
				l_menu.Find(BallisticUI.ViewPath.MainMenu).GetComponent<MainMenuScreenView>().PlayNow();
				Host.Step();
				PlayerAliasView l_alias = l_menu.Find(OnBoardingUI.ViewPath.AliasView).GetComponent<PlayerAliasView>();
				l_alias.transform.Find("m_inputField").GetComponent<UIInput>().text = "Rookie";
				l_alias.AcceptNickname();
			}
			Check(Host.StepUntil(() => GameController.gameController != null && GameController.gameController.gameMode != null
				&& GameController.gameController.gameMode.state == GameModeState.Ready && GameController.gameController.gameMode.localClient != null, 600), "the match did not start");
			// The game controller hooks the mode's events the frame after the mode registered itself.
			Host.Step(2);
			l_session.Mode = GameController.gameController.gameMode;
			l_session.Scoreboard = GameObject.Find("UI_Game").transform.Find(BallisticUI.ViewPath.EndBoardScoreboardView).GetComponent<EndGameScoreBoardView>();
			if (p_spawn)
			{
				l_session.Mode.selectedLoadout = new PlayerLoadout();
				l_session.Mode.selectedLoadout.ItemId = LOADOUT;
				l_session.Mode.EnableSpawn();
				Check(Host.StepUntil(() => UserProfile.LocalGameClient.spawned, 100), "the player did not spawn");
			}
			return l_session;
		}
		catch
		{
			l_session.Dispose();
			throw;
		}
	}

	/// <summary>
	/// Another player joins the match (on the other team) and the spawned player kills it p_kills times in a row,
	/// the enemy spawning again each time, as the player's weapon reports its hits (a hit of 300 damage with the
	/// standard assault rifle). Kills a few frames apart are multi kills for the server.
	/// </summary>
	public void Fight(int p_kills)
	{
		JoinEnemy();
		for (int i = 0; i < p_kills; i++)
		{
			GameClient l_enemy = SpawnEnemy();
			UserHitEvent l_hit = new UserHitEvent();
			l_hit.victimGameClientId = l_enemy.gameClientId;
			l_hit.bodyPartHit = 2;
			l_hit.damage = 300f;
			l_hit.weaponCategory = WeaponCategory.AssaultRifle;
			l_hit.weaponModel = "ar_standard";
			l_hit.weaponId = "ar_standard";
			NetworkManager.networkManager.gameController.RaiseNetworkEvent(l_hit);
			Check(Host.StepUntil(() => !l_enemy.spawned, 30), "the enemy did not die");
		}
	}

	/// <summary>Another player joins the match (on the other team), spawns and kills the player (a hit of 300 damage).</summary>
	public void BeKilled()
	{
		JoinEnemy();
		SpawnEnemy();
		UserHitEvent l_hit = new UserHitEvent();
		l_hit.victimGameClientId = UserProfile.LocalGameClient.gameClientId;
		l_hit.bodyPartHit = 2;
		l_hit.damage = 300f;
		l_hit.weaponCategory = WeaponCategory.AssaultRifle;
		l_hit.weaponModel = "ar_standard";
		l_hit.weaponId = "ar_standard";
		Enemy.SendToGame(l_hit.ToEsObject());
		Check(Host.StepUntil(() => !UserProfile.LocalGameClient.spawned, 30), "the player did not die");
	}

	/// <summary>
	/// The game server ends the match; steps until the end scene's screens are built and the scoreboard can be
	/// clicked on (or fails the frame budget).
	/// </summary>
	public void EndMatch()
	{
		Check(Server.EndGame(NetworkManager.networkManager.roomController.RoomId), "no match to end");
		Check(Host.StepUntil(() => QCApplication.Instance.UI.MenuMatchResults != null, 600), "the end screens did not come");
		Host.Step();
	}

	/// <summary>The view (or other component) at the path under the end-of-match UI root.</summary>
	public T EndView<T>(string p_path) where T : Component
	{
		return GameObject.Find(END_ROOT).transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>The component on the scene's object under p_owner at the path (a field's placeholder is named after the field).</summary>
	public static T Part<T>(Component p_owner, string p_path) where T : Component
	{
		return p_owner.transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>The text of the label under p_owner at the path.</summary>
	public static string Text(Component p_owner, string p_path)
	{
		return Part<UILabel>(p_owner, p_path).text;
	}

	/// <summary>The game server's platform requests ("U") with that action, received so far.</summary>
	public List<EsObject> PlatformRequests(PlatformManager.Action p_action)
	{
		List<EsObject> l_found = new List<EsObject>();
		foreach (PluginRequest l_request in new List<PluginRequest>(Server.PluginRequests))
		{
			if (l_request.PluginName == "U" && l_request.Parameters.getByte("a") == (byte)p_action)
			{
				l_found.Add(l_request.Parameters);
			}
		}
		return l_found;
	}

	public void Dispose()
	{
		if (PartyServices.Instance.HasParty)
		{
			PartyServices.Instance.DroppedFromRoom();
		}
		Boot.Dispose();
		UserProfile.LocalGameClient = null;
		GameController.localGameClient = null;
	}

	private void JoinEnemy()
	{
		if (Enemy == null)
		{
			Enemy = new OtherPlayer(Server, "enemy");
			Enemy.RequestGame(NetworkManager.networkManager.roomController.CurrentRoomInfo.map.Map, GameModeType.TeamDeathMatch);
			Check(Host.StepUntil(() => NetworkManager.networkManager.gameController.GetClientByGukey(Enemy.Name) != null, 30), "the enemy did not join");
		}
	}

	private GameClient SpawnEnemy()
	{
		EsObject l_ready = new EsObject();
		l_ready.setByte("a", (byte)NetworkGameAction.READY_TO_SPAWN);
		l_ready.setBoolean("rts", true);
		l_ready.setString("l", LOADOUT);
		Enemy.SendToGame(l_ready);
		GameClient l_enemy = NetworkManager.networkManager.gameController.GetClientByGukey(Enemy.Name);
		Check(Host.StepUntil(() => l_enemy.spawned, 30), "the enemy did not spawn");
		return l_enemy;
	}

	private static void Check(bool p_arrived, string p_message)
	{
		if (!p_arrived)
		{
			throw new TimeoutException(p_message);
		}
	}

	#region Scenes
	/// <summary>
	/// The map as Scenes builds it, with a game controller prefab whose mode is unset (the
	/// mode registers itself when the client list comes).
	/// </summary>
	private static void Map()
	{
		Scenes.Map();
		GameSystem l_system = UnityEngine.Object.FindObjectOfType<GameSystem>();
		GameObject l_prefab = new GameObject("GameController");
		l_prefab.transform.parent = l_system.GameControllerPrefab.transform.parent;
		l_prefab.AddComponent<GameController>();
		l_system.GameControllerPrefab = l_prefab;
	}

	/// <summary>
	/// A level whose map manager holds the game's maps as the scene's data does: the list the game server's map
	/// configuration gave at the login (the map manager of the level before has it).
	/// </summary>
	private static Action KeepingMaps(Action p_builder)
	{
		return () =>
		{
			List<MapInfo> l_maps = MapManager.Instance == null ? null : MapManager.Instance.MapConfiguration;
			p_builder();
			if (l_maps != null)
			{
				MapManager.Instance.MapConfiguration = l_maps;
			}
		};
	}

	/// <summary>The end UI as Scenes builds it, with the parts EndOfMatchSession tells.</summary>
	private static void EndGameUI()
	{
		Scenes.EndGameUI();
		Transform l_root = GameObject.Find(END_ROOT).transform;
		CardRewards(l_root.Find(BallisticUI.ViewPath.EndBoardRewards).GetComponent<EndBoardRewardsView>());
		Lockboxes(l_root.Find(BallisticUI.ViewPath.EndLockboxesView).GetComponent<EndLockboxesView>());
		l_root.Find(BallisticUI.ViewPath.SkillsPreviewScreen).GetComponent<SkillsPreviewScreen>().SkillIconList.Add(Host.Place<SkillButtonPreview>(END_ROOT + "/" + BallisticUI.ViewPath.SkillsPreviewScreen + "/skills/skill0"));
		foreach (UIInput l_input in l_root.GetComponentsInChildren<UIInput>(true))
		{
			l_input.label = new GameObject("Label").AddComponent<UILabel>();
			l_input.label.transform.parent = l_input.transform;
		}
	}

	/// <summary>
	/// The card rewards screen: its sound, three cards (each on a panel, reporting to the screen, its class icon with
	/// a material) on their way through five midway points, the card tween template calling back TweenFinished, a
	/// picture named after each hero class, the click to continue hidden.
	/// </summary>
	private static void CardRewards(EndBoardRewardsView p_view)
	{
		p_view.gameObject.AddComponent<AudioSource>();
		for (int i = 0; i < 3; i++)
		{
			string l_path = END_ROOT + "/" + BallisticUI.ViewPath.EndBoardRewards + "/cards/card" + i;
			Host.Place<UIPanel>(l_path);
			RewardCardComponent l_card = Host.Place<RewardCardComponent>(l_path);
			UnityEngine.Object.DestroyImmediate(l_card.transform.Find("m_view").gameObject);
			SceneField(l_card, "m_view", p_view);
			Part<Renderer>(l_card, "m_classIcon").sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
			p_view.Cards.Add(l_card);
		}
		for (int i = 0; i < 5; i++)
		{
			p_view.MidWayPoints.Add(new Vector3(i * 100f, 0f, 0f));
		}
		p_view.EndWaypoint = new Vector3(1000f, 0f, 0f);
		p_view.DefaultTween.enabled = false;
		p_view.DefaultTween.duration = 0.25f;
		p_view.DefaultTween.eventReceiver = p_view.gameObject;
		p_view.DefaultTween.callWhenFinished = "TweenFinished";
		foreach (HeroClass l_hero in Enum.GetValues(typeof(HeroClass)))
		{
			if (l_hero != HeroClass.None)
			{
				p_view.HeroTextures.Add(new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = l_hero.ToString().ToLower() });
			}
		}
		p_view.ClickToContinue.SetActive(false);
		p_view.ClickToContinueCollider.enabled = false;
	}

	/// <summary>
	/// The lockbox screen: the card templates (one picture per lockbox type, counting 200 points a second, short
	/// pauses) and the four places the cards stop at.
	/// </summary>
	private static void Lockboxes(EndLockboxesView p_view)
	{
		foreach (string l_template in new[] { "m_defaultCard", "m_eventCard" })
		{
			LockboxCardComponent l_card = Part<LockboxCardComponent>(p_view, l_template);
			GameObject[] l_types = new GameObject[3];
			for (int i = 0; i < l_types.Length; i++)
			{
				l_types[i] = new GameObject("type" + (i + 1));
				l_types[i].transform.parent = l_card.transform;
			}
			SceneField(l_card, "m_lockboxTypes", l_types);
			SceneField(l_card, "m_scoreCountSpeed", 200f);
			SceneField(l_card, "m_pauseBeforeNextCard", 0.2f);
			SceneField(l_card, "m_timeToWaitForUnlockAnimation", 0.2f);
			l_card.gameObject.SetActive(false);
		}
		SceneField(p_view, "m_cardPositions", new[] { new Vector3(-200f, 0f, 0f), Vector3.zero, new Vector3(200f, 0f, 0f), new Vector3(400f, 0f, 0f) });
		SceneField(p_view, "m_tweenTime", 0.25f);
	}

	/// <summary>Sets a serialized field as the scene's data would (before the component wakes).</summary>
	private static void SceneField(Component p_owner, string p_field, object p_value)
	{
		p_owner.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(p_owner, p_value);
	}
	#endregion
}
