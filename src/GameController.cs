/*
 * Runs one match on the client. Awake starts a map-performance record timed from when map loading
 * began. Start finds the map and general settings and launches SetupGame, which waits for gameMode
 * to be assigned, hooks the spawn, user-list, client-list and game-end events, and then asks the
 * server for the clients in the room. Spawns fill activePlayers and the spawn system's loading
 * list, and departures remove players. Update reports FPS and lag each frame, and the performance
 * record is sent at most once, on game end or on return to menu.
 */
using com.branevia.ballistic;
using Electrotank.Electroserver5.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before Awake and after OnDestroy.
    /// </summary>
    public static GameController gameController;

    /// <summary>
    /// Players keyed by ownerID; created in Start, so it is null before then.
    /// </summary>
    public Dictionary<int, FPSCharacter> activePlayers;
    public BaseGameMode gameMode;
    public static GameModeType gameModeType;
    public Map currentMap;
    public static GameClient localGameClient;

    public bool IsFirstMatchSpawn;

    private bool _returningToMenu = false;
    private com.branevia.platform.MapPerformance m_mapPerformance;
    private GameObject[] m_SmokeSpawnBlock;
    private GameObject[] m_MfaSpawnBlock;
    /// <summary>
    /// True only while ClientListReceived replays spawns, so those remote spawners also join the
    /// loading list.
    /// </summary>
    private bool m_IsInitialSpawnList = false;
    /// <summary>
    /// Marks an ongoing stretch of high ping so that each stretch counts as one lag.
    /// </summary>
    private bool m_countingLaggedFrames = false;
    private com.branevia.ballistic.model.settings.GeneralSettings m_settings;

    void Awake()
    {
        if (MapLoader.Instance != null)
        {
            // Loading time in whole seconds, truncated: loading started at 10.4 s and Awake at
            // 25.9 s gives 15.
            m_mapPerformance = new com.branevia.platform.MapPerformance((int)(Time.realtimeSinceStartup - MapLoader.Instance.MapStartLoadingTime));
            m_mapPerformance.StartPlaying();
        }

        _returningToMenu = false;
        gameController = this;
    }

    void Start()
    {
        activePlayers = new Dictionary<int, FPSCharacter>();

        currentMap = (Map)FindObjectOfType(typeof(Map));
        
        IsFirstMatchSpawn = true;

        if (m_settings == null)
        {
            m_settings = com.branevia.platform.SettingsContainer.Instance.GetSettingsOfType<com.branevia.ballistic.model.settings.GeneralSettings>()[0];
        }

        StartCoroutine(SetupGame());
    }

    void OnDestroy()
    {
        gameController = null;
    }

    IEnumerator SetupGame()
    {
        // Polls once per frame, because nothing in this class assigns gameMode.
        while (gameMode == null)
        {
            yield return null;
        }

        QCApplication.Instance.StartAFKCheck();

        gameMode.onClientListReceived += ClientListReceived;
        gameMode.onGameEnd += GameEnd;

        NetworkManager.networkManager.gameController.onSpawn += UserSpawn;
        NetworkManager.networkManager.gameController.onUserListChanged += UserListChanged;

        // Handlers are attached before this request, so events caused by its reply are not missed.
        NetworkManager.networkManager.gameController.RequestGameClientsInRoom();

        EnvironmentAwarenessSystem.Init();
    }

    void Update()
    {
        HandleMapPerformance();

        OptionControls.UpdateInputState();
    }

    void HandleMapPerformance()
    {
        if (m_mapPerformance == null || NetworkStats.Instance == null)
        {
            return;
        }

        m_mapPerformance.SetFPS(NetworkStats.Instance.FPS);
        if (m_settings == null)
        {
            return;
        }

        // A ping above the limit counts one lag when the stretch starts and one lagged frame on
        // every frame of it: 5 frames over, 1 under, then 2 over gives 2 lags and 7 lagged frames.
        if (NetworkManager.networkManager.serverController.Clock.Ping > m_settings.PingLimit)
        {
            if (m_countingLaggedFrames == false)
            {
                m_mapPerformance.IterateLagCounts();
                m_countingLaggedFrames = true;
            }

            m_mapPerformance.IterateLaggedFramesCount();
        }
        else
        {
            if (m_countingLaggedFrames == true)
            {
                m_countingLaggedFrames = false;
            }
        }
    }

    void GameEnd(GameModeEndEvent p_evt)
    {
        SendMapPerformanceData();

        UnityEngine.Debug.Log("GameController::GameEnd(p_evt=" + p_evt.ToString());
        QCApplication.Instance.OnBoarding.NotifyFirstMatchEnd();

        QCApplication.Instance.UI.EndScores.Show();

        NetworkCharacterList.Instance.Terminate();
        MapLoader.Instance.LoadEndGame();
    }

    public void ReturnToMenu()
    {
        // Only the first call acts; later calls return at once.
        if (_returningToMenu)
        {
            return;
        }

        _returningToMenu = true;

        NetworkCharacterList.Instance.Terminate();
        XmppConferenceManager.Instance.LeaveGameRoomChat("exited_game");

        if (LocalCharacter.Instance != null)
        {
            LocalCharacter.Instance.ReturnToMenu();
        }

        QCApplication.Instance.EndAFKCheck();
        SoundSystem.Instance.PlayMatchAboutToEndTrack(false);

        SendMapPerformanceData();
    }

    private void SendMapPerformanceData()
    {
        if (m_mapPerformance == null)
        {
            return;
        }

        m_mapPerformance.StopPlaying();
        NetworkManager.networkManager.gameController.RaiseNetworkEvent(new MapPerformanceEvent(m_mapPerformance));
        // Clearing the record makes the later of GameEnd and ReturnToMenu send nothing, and
        // HandleMapPerformance stops updating it.
        m_mapPerformance = null;
    }

    public void IncludeOnActivePlayersTable(FPSCharacter player)
    {
        // A player already present keeps its first entry.
        if (activePlayers.ContainsKey(player.ownerID))
        {
            return;
        }
        activePlayers.Add(player.ownerID, player);
    }


    void UserSpawn(SpawnEvent spawnEvent)
    {
        PlayerSpawner spawner;
        if (spawnEvent.Sender.isMe) {
            // Tagged blocks are looked up again only while none have been found. Smoke-tagged
            // blocks are enabled for an MFA local player and mfa-tagged blocks for a SMOKE one;
            // the others are disabled.
            if (m_SmokeSpawnBlock == null || m_SmokeSpawnBlock.Length <= 0) {
                m_SmokeSpawnBlock = GameObject.FindGameObjectsWithTag("smokeSpawnBlock");
            }
            if (m_MfaSpawnBlock == null || m_MfaSpawnBlock.Length <= 0) {
                m_MfaSpawnBlock = GameObject.FindGameObjectsWithTag("mfaSpawnBlock");
            }
            if (m_SmokeSpawnBlock != null) {
                foreach (GameObject smokeSpawnBlock in m_SmokeSpawnBlock) {
                    smokeSpawnBlock.SetActive(spawnEvent.Sender.team == Team.MFA);
                }
            }
            if (m_MfaSpawnBlock != null) {
                foreach (GameObject smokeSpawnBlock in m_MfaSpawnBlock) {
                    smokeSpawnBlock.SetActive(spawnEvent.Sender.team == Team.SMOKE);
                }
            }

            spawner = SpawnSystem.Instance.SpawnPlayer(spawnEvent);

            if (activePlayers != null)
            {
                foreach (FPSCharacter player in activePlayers.Values)
                {
                    var enemy = player as NetworkCharacter;
                    if (enemy == null)
                    {
                        continue;
                    }
                }
            }
        } else {
            spawner = SpawnSystem.Instance.SpawnPlayer(spawnEvent);
        }

        // The local player's spawner always joins the loading list; remote spawners join only
        // during the initial client-list replay.
        if (m_IsInitialSpawnList || spawnEvent.Sender.isMe)
        {
            SpawnSystem.Instance.AddPlayerSpawnerToLoadingList(spawner);
        }
    }
	
	void ClientListReceived(ClientListReceivedEvent p_evt)
	{
		// Unsubscribes at once, so only the first client list is handled.
		gameMode.onClientListReceived -= ClientListReceived;
		
		if (p_evt.GameClientList != null)
		{
            m_IsInitialSpawnList = true;

			for (int i = 0; i < p_evt.GameClientList.Count; i++)
			{
				GameClient client = p_evt.GameClientList[i];
				
				// The local client and unspawned clients are skipped; each remaining client is
				// spawned as if it had sent a spawn event for the default location.
				if (client.spawned && !client.isMe)
				{
					SpawnEvent spawnEvent = new SpawnEvent();
					spawnEvent.SenderId = client.gameClientId;
					spawnEvent.SpawnLocationId = "default";
                    spawnEvent.weaponInUse = client.weaponName;
					spawnEvent.ManuallySetMaxHealth(client.maxHealth);
	                UserSpawn(spawnEvent);
				}
			}

            m_IsInitialSpawnList = false;
		}
	}
	
	void UserListChanged(UserListChangedEvent listChangedEvent)
	{
		// Events for clients not in activePlayers are ignored.
		if (activePlayers == null || !activePlayers.ContainsKey(listChangedEvent.gameClient.gameClientId))
		{
			return;
		}
        
        if (listChangedEvent.updateType == UserUpdateType.UserLeftRoom) 
        {
            // The entry is read for removal and destruction before it is dropped from the table.
            NetworkCharacterList.Instance.RemovePlayer(activePlayers[listChangedEvent.gameClient.gameClientId]);
            Destroy(activePlayers[listChangedEvent.gameClient.gameClientId].gameObject);
            activePlayers.Remove(listChangedEvent.gameClient.gameClientId);
        }
	}
}
