using System.Collections.Generic;
using System.Reflection;
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// A map scene holding every game mode, as a map's scene holds an object per mode (each mode but the one played takes
/// itself away): Scenes' map (its team deathmatch mode and sound system included), the other modes with their
/// spawn points, the capture modes with their capture zones (each with a trigger child and a floor, a wall and an icon
/// showing its owner), the sabotage mode with its objective zones, and the minimap's capture points. Its match UI is
/// Scenes' with the capture point HUD and the kill feed made whole: their templates and callouts.
/// </summary>
internal static class GameModeScene
{
	/// <summary>The capture points of the capture modes (the server and the minimap name them by letter).</summary>
	public static readonly string[] Points = { "A", "B" };

	/// <summary>The objectives of the sabotage mode (the first of a repeated name counts).</summary>
	public static readonly string[] Objectives = { "bomb_site_1", "bomb_site_2", "bomb_site_1" };

	/// <summary>The map scenes of the game server's configuration with their modes: corporate park, sunnsquare mall, museum, wonderdome.</summary>
	public static readonly string[] Maps = { "corporate_park", "sunnsquare_mall", "museum", "wonderdome" };

	/// <summary>Registers the maps' scenes and the match UI (after BootSession's, which they replace).</summary>
	public static void Register()
	{
		foreach (string l_map in Maps)
		{
			Host.RegisterScene(l_map, Map);
		}
		Host.RegisterScene("UIWork_ingame", GameUI);
	}

	/// <summary>The capture point HUD of the match UI (once loaded).</summary>
	public static CPModeHUDView PointHud
	{
		get { return GameObject.Find("UI_Game").transform.Find(BallisticUI.ViewPath.CPModeHUDView).GetComponent<CPModeHUDView>(); }
	}

	/// <summary>
	/// UIWork_ingame: Scenes' match UI, with the capture point HUD's point template (a point with its first-time
	/// scale tween, its call-in effects, its owner fill with the team colour tween, its claim fill with the contestant's
	/// colour tween and its letter) and its capture callouts (each call-in playing its team's callout, the call-out
	/// taking it back). In a capture mode's match the player HUD's call-in for the mode brings this HUD in with it once
	/// the player's soldier spawned; the soldiers stay behind the integrity check here, so it shows from the start.
	/// The kill feed gets its notice template (the agent's names, the action line, the weapon and victim line), the
	/// minimap its capture point icon under its point template.
	/// </summary>
	public static void GameUI()
	{
		Scenes.GameUI();
		KillFeed();
		MinimapHUDView l_minimap = GameObject.Find("UI_Game").transform.Find(BallisticUI.ViewPath.MinimapHUDView).GetComponent<MinimapHUDView>();
		UISprite l_pointIcon = Field<UISprite>(l_minimap, "m_pointIconTemplate");
		l_pointIcon.transform.parent = Field<GameObject>(l_minimap, "m_pointTemplate").transform;
		l_pointIcon.spriteName = "capture_point_A";
		CPModeHUDView l_hud = PointHud;
		CPModeHUDView.Point l_template = new CPModeHUDView.Point();
		l_template.Root = Child(l_hud.gameObject, "point");
		l_template.FirstTimeTween = Child(l_template.Root, "first_time").AddComponent<TweenScale>();
		l_template.CallInEffectRed = Child(l_template.Root, "call_in_red");
		l_template.CallInEffectBlue = Child(l_template.Root, "call_in_blue");
		// The effects play with the point's animation: their objects are shown by it.
		l_template.CallInEffectRed.SetActive(false);
		l_template.CallInEffectBlue.SetActive(false);
		l_template.FillBack = Child(l_template.Root, "fill_back").AddComponent<UISprite>();
		l_template.FillBack.gameObject.AddComponent<TweenColor>();
		l_template.FillFront = Child(l_template.Root, "fill_front").AddComponent<UISprite>();
		l_template.FillFront.gameObject.AddComponent<TweenColor>();
		l_template.Icon = Child(l_template.Root, "icon").AddComponent<UILabel>();
		l_template.TeamTweens = new List<UITweener>();
		SetField(l_hud, "m_pointTemplate", l_template);

		CPModeHUDView.Feedbacks l_feedbacks = Field<CPModeHUDView.Feedbacks>(l_hud, "m_feedbacks");
		Callout(l_feedbacks.CallInBlue, l_feedbacks.BlueFeedbackRoot, Direction.Forward);
		Callout(l_feedbacks.CallInRed, l_feedbacks.RedFeedbackRoot, Direction.Forward);
		Callout(l_feedbacks.CallOut, l_feedbacks.BlueFeedbackRoot, Direction.Reverse).target.Add(l_feedbacks.RedFeedbackRoot.GetComponent<Animation>());
		l_feedbacks.Duration = 2f;
		if (GameController.gameModeType == GameModeType.Conquest || GameController.gameModeType == GameModeType.KingOfTheHill)
		{
			l_hud.gameObject.SetActive(true);
		}
	}

	/// <summary>A map: Scenes' map with every other mode (see the class).</summary>
	public static void Map()
	{
		Scenes.Map();
		Mode<ArenaMode>("Modes/Arena");
		Mode<FreeForAllMode>("Modes/FreeForAll");
		CaptureMode<ConquestMode>("Modes/Conquest", "modes/capture_point");
		CaptureMode<KingOfTheHillMode>("Modes/KingOfTheHill", "modes/king_of_the_hill");
		CaptureMode<TugOfWarMode>("Modes/TugOfWar", null);
		CaptureMode<AttackDefendMode>("Modes/AttackDefend", null);
		Spawns("Modes/Sabotage");
		// The objectives' root holds other things too (no zone).
		Transform l_objectives = At("Modes/Sabotage/ObjectiveZone/fence").parent;
		foreach (string l_objective in Objectives)
		{
			GameObject l_zone = new GameObject(l_objective);
			l_zone.transform.parent = l_objectives;
			l_zone.AddComponent<ObjectiveZone>().objectiveName = l_objective;
		}
		Host.Place<SabotageMode>("Modes/Sabotage");
		Mode<EscortMode>("Modes/Escort");
	}

	/// <summary>A mode at that path, with a spawn point for each team.</summary>
	private static T Mode<T>(string p_path) where T : BaseGameMode
	{
		Spawns(p_path);
		return Host.Place<T>(p_path);
	}

	/// <summary>A mode's spawn points, one for each team.</summary>
	private static void Spawns(string p_path)
	{
		At(p_path + "/SpawnPoints/MFA/spawn0").position = new Vector3(-50f, 0f, 0f);
		At(p_path + "/SpawnPoints/SMOKE/spawn0").position = new Vector3(50f, 0f, 0f);
	}

	/// <summary>
	/// A capture mode with its owner textures and its capture zones under CaptureZones, each with a trigger child and an
	/// environment indication (a floor, a wall and an icon); with p_minimap its points on the minimap under that path.
	/// </summary>
	private static void CaptureMode<T>(string p_path, string p_minimap) where T : CapturePointMode
	{
		Spawns(p_path);
		foreach (string l_point in Points)
		{
			// The zone's references are set here (the mode sets itself on its zones).
			CaptureZone l_zone = At(p_path + "/CaptureZones/" + l_point).gameObject.AddComponent<CaptureZone>();
			l_zone.locationId = l_point;
			l_zone.locationName = "Point " + l_point;
			Host.Place<BoxCollider>(p_path + "/CaptureZones/" + l_point + "/trigger").size = new Vector3(10f, 4f, 10f);
			// The zone's markings (kept out of the zone: the zone takes them away when it goes).
			GameObject l_marks = new GameObject(p_path.Replace('/', '_') + "_" + l_point + "_marks");
			l_zone.EnvironmentIndication = l_marks;
			foreach (string l_part in new[] { "zone_floor", "zone_wall" })
			{
				GameObject l_partObject = new GameObject(l_part);
				l_partObject.transform.parent = l_marks.transform;
				l_partObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			}
			GameObject l_icon = new GameObject("icon");
			l_icon.transform.parent = l_marks.transform;
			l_icon.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			CapturePointIcon l_iconMarks = l_icon.AddComponent<CapturePointIcon>();
			l_iconMarks.NeutralTexture = Texture("icon_neutral");
			l_iconMarks.MfaTexture = Texture("icon_mfa");
			l_iconMarks.SmokesTexture = Texture("icon_smokes");
			if (p_minimap != null)
			{
				At("_minimap/" + p_minimap + "/" + l_point).position = new Vector3(l_point[0] * 10f, 0f, 0f);
			}
		}
		T l_mode = Host.Place<T>(p_path);
		l_mode.MFAFloor = Texture("mfa_floor");
		l_mode.MFAWall = Texture("mfa_wall");
		l_mode.SMKFloor = Texture("smk_floor");
		l_mode.SMKWall = Texture("smk_wall");
		l_mode.NeutralFloor = Texture("neutral_floor");
		l_mode.NeutralWall = Texture("neutral_wall");
	}

	/// <summary>The kill feed's notice template, its parts under it, and the feed's fade.</summary>
	private static void KillFeed()
	{
		NotificationsHUDView l_feed = GameObject.Find("UI_Game").transform.Find(BallisticUI.ViewPath.NotificationsHUDView).GetComponent<NotificationsHUDView>();
		l_feed.gameObject.AddComponent<TweenAlpha>();
		GameObject l_template = Child(l_feed.gameObject, "notification");
		SetField(l_feed, "m_notificationTemplate", l_template);
		SetField(l_feed, "m_notificationHeight", 30f);
		NotificationsHUDView._AgentPlayer l_agent = new NotificationsHUDView._AgentPlayer();
		l_agent.AgentNameBlue = Child(l_template, "agent_blue").AddComponent<UILabel>();
		l_agent.AgentNameRed = Child(l_template, "agent_red").AddComponent<UILabel>();
		SetField(l_feed, "m_agentPlayer", l_agent);
		NotificationsHUDView._ActionSelf l_self = new NotificationsHUDView._ActionSelf();
		l_self.Group = Child(l_template, "self");
		l_self.ActionLabel = Child(l_self.Group, "action").AddComponent<UILabel>();
		l_self.ActionLabel.gameObject.AddComponent<TweenColor>();
		SetField(l_feed, "m_actionSelf", l_self);
		NotificationsHUDView._ActionVictim l_victim = new NotificationsHUDView._ActionVictim();
		l_victim.Group = Child(l_template, "victim");
		l_victim.WeaponIcon = Child(l_victim.Group, "weapon").AddComponent<UISprite>();
		l_victim.WeaponIconGlow = Child(l_victim.Group, "weapon_glow").AddComponent<UISprite>();
		l_victim.WeaponIconGlow.gameObject.AddComponent<TweenColor>();
		l_victim.VictimNameBlue = Child(l_victim.Group, "victim_blue").AddComponent<UILabel>();
		l_victim.VictimNameRed = Child(l_victim.Group, "victim_red").AddComponent<UILabel>();
		SetField(l_feed, "m_actionVictim", l_victim);
	}

	/// <summary>
	/// The object at that path (root first), made along it where missing (Host.Place&lt;Transform&gt; would add a second
	/// Transform to the last object rather than give its own).
	/// </summary>
	private static Transform At(string p_path)
	{
		string[] l_parts = p_path.Split('/');
		GameObject l_root = GameObject.Find(l_parts[0]);
		Transform l_at = l_root != null ? l_root.transform : new GameObject(l_parts[0]).transform;
		for (int i = 1; i < l_parts.Length; i++)
		{
			Transform l_next = l_at.Find(l_parts[i]);
			l_at = l_next != null ? l_next : Child(l_at.gameObject, l_parts[i]).transform;
		}
		return l_at;
	}

	private static GameObject Child(GameObject p_parent, string p_name)
	{
		GameObject l_child = new GameObject(p_name);
		l_child.transform.parent = p_parent.transform;
		return l_child;
	}

	/// <summary>A callout button: clicked, it plays the animation of p_root (made if missing) in that direction.</summary>
	private static UIButtonPlayAnimation Callout(GameObject p_button, GameObject p_root, Direction p_direction)
	{
		Animation l_animation = p_root.GetComponent<Animation>();
		if (l_animation == null)
		{
			l_animation = p_root.AddComponent<Animation>();
		}
		UIButtonPlayAnimation l_play = p_button.AddComponent<UIButtonPlayAnimation>();
		l_play.target.Add(l_animation);
		l_play.playDirection = p_direction;
		return l_play;
	}

	private static T Field<T>(Component p_component, string p_field)
	{
		return (T)p_component.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p_component);
	}

	/// <summary>Sets a private serialized field as the scene's data would (before the component's Awake).</summary>
	private static void SetField(Component p_component, string p_field, object p_value)
	{
		p_component.GetType().GetField(p_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(p_component, p_value);
	}

	private static Texture Texture(string p_name)
	{
		return new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = p_name };
	}
}
