// The host program's maps, their match content: the modes with their spawn points and zones, the score system, the
// resupply station, the props, the spawn blockers, the minimap's floors and the sound objects.
using System.Collections.Generic;
using Ballistic.Sound;
using UnityEngine;

/// <summary>
/// What each map scene holds for the match, besides Map's camera, managers and bounds: an object per mode the game
/// server's map configuration gives the map (each mode but the one played takes itself away), with a spawn point per
/// team, the capture modes with their capture zones and the minimap's marks of them; the score system, the minimap's
/// floor tiles, a spawn blocker per team, a resupply station, props, and Master Audio with the score notices' sound groups
/// and the sound manager.
/// </summary>
public static partial class Scenes
{
	/// <summary>The capture points of a capture mode (the server and the minimap name them by letter).</summary>
	public static readonly string[] CapturePoints = { "A", "B" };

	/// <summary>Where the capture points lie: A some steps ahead of the MFA's spawn, on its left; B the same by the SMOKE's.</summary>
	private static readonly Vector3[] CapturePointPlaces = { new Vector3(-54f, 0f, 10f), new Vector3(54f, 0f, 10f) };

	/// <summary>The heights of the map's floors (a minimap tile each, in the map's _minimap object).</summary>
	private static readonly float[] Floors = { 0f, 10f };

	#region Map
	/// <summary>
	/// The map's match content (after the _minimap object is made): its modes, the score system, the floors, the spawn
	/// blockers, the resupply station, the props and the sounds.
	/// </summary>
	private static void MapMatch()
	{
		// The map loading is the game room's map: the modes the configuration gives it.
		foreach (GameModeType l_mode in NetworkManager.networkManager.roomController.CurrentRoomInfo.map.SupportedModes)
		{
			switch (l_mode)
			{
				case GameModeType.TeamDeathMatch: MatchMode<AnnihilationMode>("Modes/Annihilation"); break;
				case GameModeType.Arena: MatchMode<ArenaMode>("Modes/Arena"); break;
				case GameModeType.FreeForAll: MatchMode<FreeForAllMode>("Modes/FreeForAll"); break;
				case GameModeType.Conquest: CaptureMode<ConquestMode>("Modes/Conquest", "modes/capture_point"); break;
				case GameModeType.KingOfTheHill: CaptureMode<KingOfTheHillMode>("Modes/KingOfTheHill", "modes/king_of_the_hill"); break;
			}
		}
		Host.Place<ScoreSystem>("ScoreSystem");
		MinimapFloors();
		SpawnBlocker l_blue = Host.Place<SpawnBlocker>("SpawnBlockers/MFA");
		l_blue.Team = Team.MFA;
		l_blue.HUDPivot.position = new Vector3(-50f, 2f, 20f);
		SpawnBlocker l_red = Host.Place<SpawnBlocker>("SpawnBlockers/SMOKE");
		l_red.Team = Team.SMOKE;
		l_red.HUDPivot.position = new Vector3(-50f, 2f, -20f);
		Station();
		Props();
		ScoreSounds();
	}

	/// <summary>
	/// The resupply station (a metal box: its trigger box, its counter and its two kits: the medkit with its idle, open, charge, close,
	/// exit and cooldown animations, the ammo box with its open and close, each half a second long).
	/// </summary>
	private static void Station()
	{
		Host.Place<BoxCollider>("ResupplyStation").size = new Vector3(4f, 4f, 4f);
		ResupplyStation l_station = Host.Place<ResupplyStation>("ResupplyStation");
		l_station.transform.position = new Vector3(-45f, 0f, 10f);
		l_station.tag = "hollowmetal";
		Kit(l_station.transform, "medkit", "idle", "open", "charge", "close", "exit", "cooldown");
		Kit(l_station.transform, "ammo", "open", "close");
	}

	/// <summary>
	/// The map's props whose designer set how bullet marks take on them (north of the MFA spawn, off its line of fire): a
	/// door that takes none, a crate that holds them (they move with it).
	/// </summary>
	private static void Props()
	{
		Prop("Props/door", new Vector3(-40f, 1.5f, 40f), new Vector3(2f, 3f, 0.2f)).Options = new[] { new VisualEffectCustomizer.EffectOptions { EffectType = FXSystem.EffectType.BulletMarks, DoNotCreate = true } };
		VisualEffectCustomizer l_crate = Prop("Props/crate", new Vector3(-60f, 1f, 40f), new Vector3(2f, 2f, 2f));
		l_crate.Options = new[] { new VisualEffectCustomizer.EffectOptions { EffectType = FXSystem.EffectType.BulletMarks, ParentToObject = true, ParentTarget = l_crate.transform } };
	}

	/// <summary>A concrete prop at that path: its box there, of that size, and its effects' options.</summary>
	private static VisualEffectCustomizer Prop(string p_path, Vector3 p_position, Vector3 p_size)
	{
		BoxCollider l_box = Host.Place<BoxCollider>(p_path);
		l_box.size = p_size;
		l_box.transform.position = p_position;
		l_box.tag = "concrete";
		return l_box.gameObject.AddComponent<VisualEffectCustomizer>();
	}

	/// <summary>A kit of the resupply station: its animation with those clips.</summary>
	private static void Kit(Transform p_station, string p_name, params string[] p_clips)
	{
		Animation l_animation = Child(p_station, p_name).gameObject.AddComponent<Animation>();
		foreach (string l_clip in p_clips)
		{
			l_animation.AddClip(Clip(l_clip, 0.5f), l_clip);
		}
	}

	/// <summary>A mode at that path, with a spawn point for each team (the MFA's west, the SMOKE's east).</summary>
	private static T MatchMode<T>(string p_path) where T : BaseGameMode
	{
		Host.Place<Transform>(p_path + "/SpawnPoints/MFA/spawn0").position = new Vector3(-50f, 0f, 0f);
		Host.Place<Transform>(p_path + "/SpawnPoints/SMOKE/spawn0").position = new Vector3(50f, 0f, 0f);
		return Host.Place<T>(p_path);
	}

	/// <summary>
	/// A capture mode with its capture zones under CaptureZones (each where its point lies, with a trigger child and its
	/// markings: a floor, a wall and an icon showing its owner), its owner textures, and its points on the minimap under p_minimap.
	/// </summary>
	private static void CaptureMode<T>(string p_path, string p_minimap) where T : CapturePointMode
	{
		for (int i = 0; i < CapturePoints.Length; i++)
		{
			string l_point = CapturePoints[i];
			// The zone's references are set here (the mode sets itself on its zones).
			CaptureZone l_zone = Host.Place<Transform>(p_path + "/CaptureZones/" + l_point).gameObject.AddComponent<CaptureZone>();
			l_zone.transform.position = CapturePointPlaces[i];
			l_zone.locationId = l_point;
			l_zone.locationName = "Point " + l_point;
			Host.Place<BoxCollider>(p_path + "/CaptureZones/" + l_point + "/trigger").size = new Vector3(10f, 4f, 10f);
			// The zone's markings (kept out of the zone: the zone takes them away when it goes).
			Transform l_marks = new GameObject(p_path.Replace('/', '_') + "_" + l_point + "_marks").transform;
			l_zone.EnvironmentIndication = l_marks.gameObject;
			foreach (string l_part in new[] { "zone_floor", "zone_wall", "icon" })
			{
				Child(l_marks, l_part).gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			}
			CapturePointIcon l_icon = l_marks.Find("icon").gameObject.AddComponent<CapturePointIcon>();
			l_icon.NeutralTexture = ModeTexture("icon_neutral");
			l_icon.MfaTexture = ModeTexture("icon_mfa");
			l_icon.SmokesTexture = ModeTexture("icon_smokes");
			// Where the minimap marks the point (east of the map's centre).
			Host.Place<Transform>("_minimap/" + p_minimap + "/" + l_point).position = new Vector3(l_point[0] * 10f, 0f, 0f);
		}
		T l_mode = MatchMode<T>(p_path);
		l_mode.MFAFloor = ModeTexture("mfa_floor");
		l_mode.MFAWall = ModeTexture("mfa_wall");
		l_mode.SMKFloor = ModeTexture("smk_floor");
		l_mode.SMKWall = ModeTexture("smk_wall");
		l_mode.NeutralFloor = ModeTexture("neutral_floor");
		l_mode.NeutralWall = ModeTexture("neutral_wall");
	}

	/// <summary>
	/// The minimap's floor tiles: a 200 by 200 tile at each floor's height, its texture (art missing: a blank one) named
	/// "floor" and its index.
	/// </summary>
	private static void MinimapFloors()
	{
		Mesh l_tile = new Mesh();
		l_tile.vertices = new[] { new Vector3(-100f, 0f, -100f), new Vector3(100f, 0f, 100f) };
		for (int i = 0; i < Floors.Length; i++)
		{
			MeshFilter l_floor = Host.Place<MeshFilter>("_minimap/" + i);
			l_floor.transform.position = new Vector3(0f, Floors[i], 0f);
			l_floor.sharedMesh = l_tile;
			l_floor.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"))
			{
				mainTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = "floor" + i }
			};
		}
	}

	/// <summary>
	/// Master Audio with a sound group per score notice (art missing: no variations), and the sound manager with the
	/// notices' priorities (a double kill or a headshot outranks a kill in the same frame).
	/// </summary>
	private static void ScoreSounds()
	{
		MasterAudio l_audio = Host.Place<MasterAudio>("MasterAudio");
		foreach (ScoreSystem.Event l_event in System.Enum.GetValues(typeof(ScoreSystem.Event)))
		{
			if (l_event != ScoreSystem.Event.None)
			{
				Child(l_audio.transform, "score_notification_" + l_event.ToString().ToLower());
			}
		}
		GameObject l_sounds = new GameObject("SoundManager");
		l_sounds.SetActive(false);
		l_sounds.AddComponent<MasterAudioSoundManager>().NotificationPriorities = new List<SoundManager.ScoreNotificationSoundEntry>
		{
			new SoundManager.ScoreNotificationSoundEntry(ScoreSystem.Event.Kill, 1),
			new SoundManager.ScoreNotificationSoundEntry(ScoreSystem.Event.DoubleKill, 2),
			new SoundManager.ScoreNotificationSoundEntry(ScoreSystem.Event.HeadShot, 2)
		};
		l_sounds.SetActive(true);
	}

	/// <summary>A blank texture of that name (the art is missing).</summary>
	private static Texture ModeTexture(string p_name)
	{
		return new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = p_name };
	}
	#endregion
}
