/*
 * Moves the client between scenes. Each public entry point stops every coroutine on this component
 * and starts one routine. The routine passes through the map-loading scene, waits until the needed
 * scenes can stream, loads the target scene, and additively loads its UI scene. It then points
 * BallisticScreenController.Root at the new UI root and initializes the matching screen. UI roots
 * that must outlive a LoadLevel are marked DontDestroyOnLoad and destroyed explicitly later.
 * m_loadingProfile lets routines wait for UserProfileReceived.
 */
using UnityEngine;
using System.Collections;
using com.branevia.fps.maps;
using System.Collections.Generic;
using com.branevia.platform;
using Ballistic.Asset.Utils;
using Branevia.Asset.Utils;

public class MapLoader : MonoBehaviour
{
	private const string LOADING_SCENE = "0_loading";
	public const string MENU_SCENE = "1_menu";
	private const string MAP_LOAD_SCENE = "2_map_loading";
	public const string END_MATCH_SCENE = "3_end_game";
	public const string MENU_UI_SCENE = "UIWork";
	private const string GAME_UI_SCENE = "UIWork_ingame";
	private const string END_MATCH_UI_SCENE = "UIWork_endgame";
	private const string GAMEPLAY_ASSETS_SCENE = "GameplayAssets";

	
	#region Instance
	
	/// <summary>
	/// Assigned in Start, so Instance is null before this component's Start runs.
	/// </summary>
	private static MapLoader m_instance;
	
	public static MapLoader Instance
	{
		get
		{
			return MapLoader.m_instance;
		}
	}
	
	#endregion

	private float m_mapStartLoadingTime;
	public float MapStartLoadingTime 
	{ get { return this.m_mapStartLoadingTime; } }
	

	private MapInfo currentMap;
	private bool m_loadingProfile;
	/// <summary>
	/// Static and never reset here, so the gameplay assets scene is added only on the first map
	/// load of the process.
	/// </summary>
	private static bool m_gameplayAssetsWereLoaded;

	#region Unity Events
	
	// Use this for initialization
	private void Start () 
	{
		m_instance = this;
	}
	
	private WWWBundleLoader _menuBundleLoader = null;

	/// <summary>
	/// Searches for the loader whose AssetName matches the current map's bundle path and caches it.
	/// When several match, the last one found wins. While none is found, every call searches again.
	/// </summary>
	private WWWBundleLoader m_mapBundleLoader 
	{
		get
		{
			if (this.currentMap != null && this._menuBundleLoader == null)
			{
				var allBs = FindObjectsOfType(typeof(WWWBundleLoader)) as WWWBundleLoader[];
				foreach (var b in allBs)
				{
					if(b.AssetName == AssetLoader.GetInnerPathToAsset(this.currentMap.Scene))
					{
						this._menuBundleLoader = b;
					}
				}
			}
			return _menuBundleLoader;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Completion callback for AssetLoader.LoadMap. The profile refresh here does not set
	/// m_loadingProfile, so nothing waits on it.
	/// </summary>
	void MapWasLoadedByAssetLoader (string p_sceneName) {
		// updates the user profile information echoed from the server.
		PlatformManager.Instance.UpdateUserInfo();
		StartCoroutine(LoadMapRoutine());
	}
	
	
	private IEnumerator LoadMapRoutine ()
	{
		Application.LoadLevel(this.currentMap.Scene);
		// LoadLevel takes effect at the next frame. So the bundle unload and the root lookup come
		// after the yield, finding the game UI root that PrepareInGameUI kept across the load.
		yield return null;
		CacheLayer.Instance.UnloadBundle(AssetLoader.GetInnerPathToAsset(this.currentMap.Scene), false);

		var root = ComponentFactory<BallisticUIGameContainer>.Get(null);
		if (root != null)
		{
			BallisticScreenController.Root = root.gameObject.GetComponent<UIRoot>();
		}

		QCApplication.Instance.InitializeGameScreen();
	}

	private IEnumerator PrepareGameplayAssets()
	{
		// Polls once per frame until the scene's data has streamed in.
		while(!Application.CanStreamedLevelBeLoaded(GAMEPLAY_ASSETS_SCENE))
			yield return null;

		Application.LoadLevelAdditive(GAMEPLAY_ASSETS_SCENE);

		yield return null;

		m_gameplayAssetsWereLoaded = true;
	}

	private IEnumerator PrepareInGameUI()
	{
		while(!Application.CanStreamedLevelBeLoaded(GAME_UI_SCENE))
			yield return null;
		
		Application.LoadLevelAdditive(GAME_UI_SCENE);
		
		yield return null;
		
		QCApplication.Instance.InitializeMapLoadingScreen();

		yield return null;

		// Marked here so the in-game UI survives the map's LoadLevel in LoadMapRoutine.
		SetupGameUINGUIRoot();
	}
	
	private IEnumerator PrepareMapDownload()
	{
		// The order matters. The map-loading scene replaces the current one and destroys any old
		// game UI. The loading screen is filled in and caches are cleared, then gameplay assets
		// and the in-game UI are added. Only then is the map requested.
		yield return StartCoroutine(LoadMapLoadScene(true));
		yield return null;
		
		QCApplication.Instance.InitializeMapLoadingScreen();

		yield return null;

		// Kept across loads so the loading screen stays visible through the scene changes that
		// follow.
		BallisticScreenController.Root = ComponentFactory<BallisticUIMapLoadingContainer>.Get(null).GetComponent<UIRoot>();
		if(BallisticScreenController.Root != null)
			DontDestroyOnLoad(BallisticScreenController.Root.gameObject);
		
		RoomInfo roomInfo = NetworkManager.networkManager.roomController.CurrentRoomInfo;
		
		QCApplication.Instance.UI.MapLoading.Show();
		QCApplication.Instance.UI.MapLoading.SetMap(this.currentMap, roomInfo);
		QCApplication.Instance.UI.MapLoading.SetMode(GameController.gameModeType, roomInfo);
		QCApplication.Instance.UI.MapLoading.SetTip();

		ClearCache();
		
		// Dropped so GetCurrentMapLoadProgress looks up the new map's loader rather than a stale
		// one.
		this._menuBundleLoader = null;
		yield return new WaitForSeconds(1.0f);

		if(!m_gameplayAssetsWereLoaded)
		{
			yield return StartCoroutine(PrepareGameplayAssets());
		}

		yield return StartCoroutine(PrepareInGameUI());

		yield return null;

		AssetLoader.Instance.LoadMap(this.currentMap.Scene, this.MapWasLoadedByAssetLoader);
	}

	private IEnumerator LoadEndGameRoutine()
	{
		if (Application.loadedLevelName == END_MATCH_SCENE) 
		{
			yield break;
		}

		yield return new WaitForSeconds (6);

		// Passes false so the game UI root, which holds the scoreboard, survives until that view
		// is moved below.
		yield return StartCoroutine (LoadMapLoadScene (false));
		
		QCApplication.Instance.InitializeMapLoadingScreen();
		
		LoadProfile();
		
		float loadProgress = 0;
		
		while (!Application.CanStreamedLevelBeLoaded(END_MATCH_SCENE)
		       || !Application.CanStreamedLevelBeLoaded(END_MATCH_UI_SCENE)
		       || (loadProgress < 1f || this.m_loadingProfile))
		{
			// The fake term grows 0.5 per second, so the loop lasts at least two seconds. After 1
			// s with both scenes streamed, progress is (0.5 + 1 + 1) / 3 ≈ 0.83. The loop also
			// waits for the profile.
			loadProgress += Time.deltaTime * 0.5f;
			
			float overallProgress = (loadProgress + 
			                         Application.GetStreamProgressForLevel(END_MATCH_SCENE) +
			                         Application.GetStreamProgressForLevel(END_MATCH_UI_SCENE))/3f;
			
			QCApplication.Instance.UI.EndScores.SetProgress(overallProgress);
			
			yield return null;
		}

		Application.LoadLevel (END_MATCH_SCENE);
		
		yield return null;

		Application.LoadLevelAdditive(END_MATCH_UI_SCENE);
		
		yield return null;

		var gameUIRoot = ComponentFactory<BallisticUIGameContainer>.Get(null);
		
		var matchOverUIRoot = ComponentFactory<BallisticUIEndGameContainer>.Get(null);
		
		if(matchOverUIRoot != null)
		{
			BallisticScreenController.Root = matchOverUIRoot.gameObject.GetComponent<UIRoot>();

			var endboardScoreboardView = gameUIRoot.transform.FindChild("endboard_scoreboards");

			if(endboardScoreboardView != null)
			{
				var screen = endboardScoreboardView.GetComponent<BallisticScreen>();
				if(screen != null)
				{
					// The scoreboard must move before DestroyGameUINGUIRoot runs, or it would be
					// destroyed with the game UI root.
					screen.SwitchParent(matchOverUIRoot.transform);
				}
			}
		}

		DestroyGameUINGUIRoot();

		QCApplication.Instance.InitializeEndMatchScreen();
		
		QCApplication.Instance.UI.EndScores.EnableContinueButton();
	}
	
	private IEnumerator LoadMenuRoutine(bool p_leavingGame)
	{
		if(Application.loadedLevelName == MENU_SCENE)
		{
			yield break;
		}

		SetupGameLoadUINGUIRoot();

		yield return StartCoroutine(LoadMapLoadScene(true));

        com.branevia.platform.telemetry.TelemetryController.SendFunnelEvent
            (
                com.branevia.platform.telemetry.events.TelemetryFunnelEvent.FunnelStep.Game_Load_50_CleanUp_Scene_Loaded
            );

		yield return null;

		// The profile is refreshed only when leaving a game. Otherwise the flag is cleared so a
		// request left pending by a stopped routine cannot hold the wait loop.
		if(p_leavingGame)
		{
			LoadProfile();
		}
		else
		{
			this.m_loadingProfile = false;
		}
		
		while(!Application.CanStreamedLevelBeLoaded(MENU_SCENE)
		      || !Application.CanStreamedLevelBeLoaded(MENU_UI_SCENE)
		      || this.m_loadingProfile)
		{
			yield return null;
		}
		yield return null;

		Application.LoadLevel(MENU_SCENE);
        com.branevia.platform.telemetry.TelemetryController.SendFunnelEvent
            (
                com.branevia.platform.telemetry.events.TelemetryFunnelEvent.FunnelStep.Game_Load_60_Menu_Scene_Loaded
            );
		
		yield return null;
		
		Application.LoadLevelAdditive(MENU_UI_SCENE);

        com.branevia.platform.telemetry.TelemetryController.SendFunnelEvent
            (
                com.branevia.platform.telemetry.events.TelemetryFunnelEvent.FunnelStep.Game_Load_70_Menu_UI_Loaded
            );
		
		yield return null;
		
		var root = ComponentFactory<BallisticUIMenuContainer>.Get(null);
		if (root != null)
		{
			BallisticScreenController.Root = root.gameObject.GetComponent<UIRoot>();
		}

		QCApplication.Instance.InitializeMainMenuScreen();
		// Reopens LoadMenu, which refuses calls while this flag is set.
		MatchmakingController.LeavingGame = false;
	}
	
	private void SetupGameLoadUINGUIRoot()
	{
		var root = ComponentFactory<BallisticUIGameLoadContainer>.Get(null);
		if(root != null)
			DontDestroyOnLoad(root.gameObject);
	}
	
	private IEnumerator LoadMapLoadScene(bool p_destroyNGUIRoot)
	{
		// When this scene is already loaded, the routine exits early, and the root destruction,
		// cache clearing and asset unload below are skipped.
		if (Application.loadedLevelName == MAP_LOAD_SCENE) 
		{ 
			yield break;
		} 
		
		while(!Application.CanStreamedLevelBeLoaded(MAP_LOAD_SCENE))
		{
			yield return null;
		}
      
		Application.LoadLevel (MAP_LOAD_SCENE);

		if (p_destroyNGUIRoot) 
		{
			DestroyGameUINGUIRoot();
		}
		
		yield return null;
		this._menuBundleLoader = null;

		ClearCache();

		Resources.UnloadUnusedAssets();
	}
	
	private void SetupGameUINGUIRoot()
	{
		var root = ComponentFactory<BallisticUIGameContainer>.Get(null);
		if(root != null)
			DontDestroyOnLoad(root.gameObject);
	}
	
	private void DestroyGameUINGUIRoot()
	{
		var gUIRoot = ComponentFactory<BallisticUIGameContainer>.Get(null);
		if(gUIRoot != null)
			Destroy(gUIRoot.gameObject);
	}
	
	// Requests the user profile from the platform
	private void LoadProfile () 
	{
		// While a request is pending, repeat calls do nothing. UserProfileReceived ends the wait.
		if (m_loadingProfile) {
			return;
		}
		
		m_loadingProfile = true;	
		PlatformManager.Instance.UpdateUserInfo();
	}
	
	public void UserProfileReceived()
	{
		if(!m_loadingProfile)
			return;

		m_loadingProfile = false;
	}

	public void LoadMenu(bool p_leavingGame)
	{
		// After LoadMenu(true), further calls are ignored until LoadMenuRoutine finishes.
		// LoadMenu(false) leaves the gate open.
		if(MatchmakingController.LeavingGame)
		{
			return;
		}
		MatchmakingController.LeavingGame = p_leavingGame;

		// Cancels whatever routine was running, including a pending DelayedCleanupAssets.
		this.StopAllCoroutines();
		this.StartCoroutine(this.LoadMenuRoutine(p_leavingGame));
	}
	
	public void LoadEndGame()
	{
		this.StopAllCoroutines();
		this.StartCoroutine(this.LoadEndGameRoutine());
	}
	
	public void LoadMap(MapInfo map)
	{
		this.m_mapStartLoadingTime = Time.realtimeSinceStartup;
		this.currentMap = map;
		this.StopAllCoroutines();
		this.StartCoroutine(this.PrepareMapDownload());
	}
	
	/// <summary>
	/// The map bundle weighs 90% and the in-game UI stream 10%. A bundle at 0.5 with the UI
	/// streamed gives 0.45 + 0.1 = 0.55. With no loader found, progress tops out at 0.1.
	/// </summary>
	public float GetCurrentMapLoadProgress()
	{
		var mapBundleLoader = this.m_mapBundleLoader;
		float totalProgress = 0;
		if (mapBundleLoader != null)
		{
			totalProgress = 0.9f * mapBundleLoader.CurrentProgress;
		}
		
		totalProgress += 0.1f * Application.GetStreamProgressForLevel(GAME_UI_SCENE);
		
		return totalProgress;
	}

	/// <summary>
	/// Unload unnused assets from the previous loaded level. 
	/// </summary>
	internal void NotifyMapLoaderDestroyed()
	{
		this.StartCoroutine(this.DelayedCleanupAssets());
	}

	/// <summary>
	/// Waits two frames so objects passed to Destroy are gone before unused assets are unloaded.
	/// </summary>
	private IEnumerator DelayedCleanupAssets()
	{
		yield return null;
		yield return null;
		Resources.UnloadUnusedAssets();
	}

	private static void ClearCache()
	{
		CacheLayer.Instance.ClearBundles();
		AssetLoader.Instance.ClearAssetLoader();
	}

}
