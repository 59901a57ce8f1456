using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.hero;

/// <summary>
/// The client in a team deathmatch on the game server stand-in, for the in-match actions (area H): booted to its home
/// screen (BootSession), in the room of the game it asked for, the map loaded as matchmaking loads it and the mode
/// ready. The map and the match UI are the HUD's (HudMatch's scene builders: GameModeScene's map with the HUD's parts,
/// the mode's spawn point of team MFA at (-50, 0, 0); the match UI made whole where the HUD reads it), the spawn screens
/// made whole here. The player is on team MFA; other players join as OtherPlayers (Join), the first on SMOKE, the next
/// on MFA. Spawn protection is off on the server.
/// </summary>
internal sealed class InMatch : IDisposable
{
	public BootSession Boot { get; private set; }

	public BaseGameMode Mode { get; private set; }

	public EsGameServer Server
	{
		get { return Boot.Server; }
	}

	public NetworkManager Network
	{
		get { return NetworkManager.networkManager; }
	}

	/// <summary>The player's game client.</summary>
	public GameClient Me
	{
		get { return UserProfile.LocalGameClient; }
	}

	private int m_requestsBefore;

	private InMatch()
	{
		Boot = new BootSession();
		Boot.Server.SpawnInvincibleTime = 0;
		// A page load starts the game afresh: no new player's match asked for yet.
		MatchmakingController.m_onBoardingMatch = false;
		Host.RegisterScene(BootSession.MAP, () => Hud("Map"));
		Host.RegisterScene("UIWork_ingame", GameUI);
	}

	/// <summary>
	/// Boots, joins a team deathmatch and loads its map; steps until the mode is ready and hooked. The game server's data
	/// may be changed in p_adjust before the login.
	/// </summary>
	public static InMatch Play(Action<EsGameServer> p_adjust = null)
	{
		InMatch l_match = new InMatch();
		try
		{
			if (p_adjust != null)
			{
				p_adjust(l_match.Server);
			}
			Check(l_match.Boot.BootToHome(), "no home screen");
			// The player plays with the default keys (the profile, kept for the process, may hold another test's).
			OptionControls.SetDefaultSettings(OptionControls.currentControls);
			RoomInfo l_room = l_match.Boot.JoinRoom();
			Check(l_room != null, "no room");
			GameController.gameModeType = l_room.RoomGameMode;
			MapLoader.Instance.LoadMap(l_room.map);
			Check(Host.StepUntil(() => GameController.gameController != null && GameController.gameController.gameMode != null
				&& GameController.gameController.gameMode.state == GameModeState.Ready && GameController.gameController.gameMode.localClient != null, 600), "the mode did not get ready");
			// The game controller hooks the mode's events the frame after the mode registered itself.
			Host.Step(2);
			l_match.Mode = GameController.gameController.gameMode;
			l_match.m_requestsBefore = l_match.Server.PluginRequests.Count;
			return l_match;
		}
		catch
		{
			l_match.Dispose();
			throw;
		}
	}

	/// <summary>Another player joining the game; with p_spawn it spawns with its first loadout at once.</summary>
	public OtherPlayer Join(string p_name, bool p_spawn)
	{
		OtherPlayer l_player = new OtherPlayer(Server, p_name);
		l_player.RequestGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch);
		Check(Host.StepUntil(() => l_player.RoomId >= 0 && Network.gameController.GetClientByGukey(p_name) != null, 30), p_name + " did not join");
		if (p_spawn)
		{
			Gameplay.MatchHarness.Spawn(l_player);
			Check(Host.StepUntil(() => Network.gameController.GetClientByGukey(p_name).spawned, 30), p_name + " did not spawn");
		}
		return l_player;
	}

	/// <summary>The game plugin requests with that action the server received since the mode got ready.</summary>
	public List<EsObject> ReceivedOf(NetworkGameAction p_action)
	{
		List<EsObject> l_found = new List<EsObject>();
		for (int i = m_requestsBefore; i < Server.PluginRequests.Count; i++)
		{
			PluginRequest l_request = Server.PluginRequests[i];
			if (l_request.PluginName == ElectroServerConstants.GameControllerPluginName && l_request.Parameters.getByte("a") == (byte)p_action)
			{
				l_found.Add(l_request.Parameters);
			}
		}
		return l_found;
	}

	public void Dispose()
	{
		Boot.Dispose();
		LocalCharacter.Instance = null;
		UserProfile.LocalGameClient = null;
		GameController.localGameClient = null;
		GameController.gameModeType = GameModeType.TeamDeathMatch;
		Host.Reset();
	}

	#region Match UI
	private const string ROOT = "UI_Game";

	/// <summary>The view (or other component) at the path under the match UI root.</summary>
	public static T View<T>(string p_path) where T : Component
	{
		return GameObject.Find(ROOT).transform.Find(p_path).GetComponent<T>();
	}

	/// <summary>
	/// UIWork_ingame: the HUD's match UI (HudMatch's, made whole where the HUD reads it), with the spawn screens made
	/// whole: the spawn views' spawning modal call-in, a card per hero class (its button sends the card its click), the
	/// loadout scroller's label template and its next button (moving it on); the spawning modal's countdown label, team
	/// name label and call-out.
	/// </summary>
	private static void GameUI()
	{
		Hud("GameUI");
		Transform l_root = GameObject.Find(ROOT).transform;
		SpawningModal l_modal = l_root.Find(BallisticModal.ModalPath.SpawningModal).GetComponent<SpawningModal>();
		foreach (string l_spawn in new[] { BallisticUI.ViewPath.SpawnView, BallisticUI.ViewPath.SimplifiedSpawnView })
		{
			SpawnView l_view = l_root.Find(l_spawn).GetComponent<SpawnView>();
			Call(Field<GameObject>(l_view, "m_modalCallIn"), l_modal.animation, AnimationOrTween.Direction.Forward);
			Transform l_heroes = Field<SpawnHeroesPanel>(l_view, "m_heroes").transform;
			foreach (HeroClass l_class in Enum.GetValues(typeof(HeroClass)))
			{
				GameObject l_card = new GameObject(l_class.ToString());
				l_card.transform.parent = l_heroes;
				SoldierButton l_button = l_card.AddComponent<SoldierButton>();
				l_button.HeroIdentifier = l_class;
				GameObject l_unlocked = new GameObject("unlocked");
				l_unlocked.transform.parent = l_card.transform;
				l_button.Unlocked = l_unlocked.AddComponent<UIButtonMultiTarget>();
				UIButtonMessage l_click = l_unlocked.AddComponent<UIButtonMessage>();
				l_click.target = l_card;
				l_click.functionName = "HandleClick";
				l_button.Locked = new GameObject("locked");
				l_button.Locked.transform.parent = l_card.transform;
			}
			SpawnLoadoutSelectionPanel l_loadouts = Field<SpawnLoadoutSelectionPanel>(l_view, "m_loadouts");
			Field<UILabel>(l_loadouts, "m_lblTemplate").transform.parent = l_loadouts.transform;
			ScrollablePanel l_scroller = Field<ScrollablePanel>(l_loadouts, "m_panel");
			UIButtonMessage l_next = Field<UIButtonMultiTarget>(l_scroller, "m_rightButton").gameObject.AddComponent<UIButtonMessage>();
			l_next.target = l_scroller.gameObject;
			l_next.functionName = "MoveForward";
		}
		l_modal.TeamNameTween.gameObject.AddComponent<UILabel>();
		UILabel l_countdown = new GameObject("countdown").AddComponent<UILabel>();
		l_countdown.transform.parent = l_modal.transform;
		l_modal.SpawnCountdownLabel.Add(l_countdown);
		Call(Field<GameObject>(l_modal, "m_callViewOut"), l_modal.animation, AnimationOrTween.Direction.Reverse);
	}

	/// <summary>One of HudMatch's scene builders (its map, its match UI).</summary>
	private static void Hud(string p_builder)
	{
		typeof(HudMatch).GetMethod(p_builder, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
	}

	/// <summary>A call object: clicked, it plays the animation forward (showing its object first) or backward (then hiding it).</summary>
	private static void Call(GameObject p_object, Animation p_target, AnimationOrTween.Direction p_direction)
	{
		UIButtonPlayAnimation l_play = p_object.AddComponent<UIButtonPlayAnimation>();
		l_play.target.Add(p_target);
		l_play.playDirection = p_direction;
		l_play.ifDisabledOnPlay = p_direction == AnimationOrTween.Direction.Forward ? AnimationOrTween.EnableCondition.EnableThenPlay : AnimationOrTween.EnableCondition.DoNothing;
		l_play.disableWhenFinished = p_direction == AnimationOrTween.Direction.Forward ? AnimationOrTween.DisableCondition.DoNotDisable : AnimationOrTween.DisableCondition.DisableAfterReverse;
	}

	/// <summary>A private field of a component (its parts as the scene sets them).</summary>
	public static T Field<T>(object p_owner, string p_field)
	{
		return (T)p_owner.GetType().GetField(p_field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(p_owner);
	}
	#endregion

	private static void Check(bool p_arrived, string p_message)
	{
		if (!p_arrived)
		{
			throw new TimeoutException(p_message);
		}
	}
}
