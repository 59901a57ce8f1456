using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Branevia.Ballistic.Party;
using Branevia.Integration.Rumble;
using com.branevia.platform;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.settings.eventInfo;
using com.branevia.ballistic.model.settings.eventInfo.tournament;
using com.branevia.platform.telemetry;
using com.branevia.platform.telemetry.events;

/// <summary>
/// Drives the client side of matchmaking: it keeps a shared queue of map and mode choices, checks
/// clock sync and ping, asks the server for a game, and hands over to map loading once the game
/// starts.
/// </summary>
public class MatchmakingController : MonoBehaviour
{
	public class GameSelection
	{
		private GameMap m_map;
		public GameMap Map 
		{
			get { return m_map; }
		}
		
		private GameModeType m_mode;
		public GameModeType Mode 
		{
			get { return m_mode; }
		}
		
		public GameSelection(GameMap pMap, GameModeType pMode)
		{
			m_map = pMap;
			m_mode = pMode;
		}
	}
	
	public static int LastSelectedEvent { get; private set; }	
	
	/// <summary>
	/// Static, so the queue outlives any one controller instance; it stays null until AddToQueue is
	/// first called.
	/// </summary>
	private static Queue<GameSelection> m_mapQueue;
	public static bool LeavingGame = false;
	/// <summary>
	/// Set only for a new player's forced match; while it is set, JoinGameRoutine ignores
	/// LastSelectedEvent and sends a plain map request.
	/// </summary>
	public static bool m_onBoardingMatch = false;
	
	/// <summary>
	/// Guards against overlapping requests; it is cleared on cancel, on a failed server reply, or
	/// once the room is entered.
	/// </summary>
	private bool m_joiningGame = false;
	private bool m_loadingMap;
	private bool m_isEvent = false;
	
	// Used for start/stop network events
	private bool m_attachedListeners;
	
	// Use this for initialization
	private void Start() 
	{
		// In offline mode no server hooks are attached, so JoinMatchmaking is never triggered from
		// the server.
		if(!LocalCharacter.OFFLINE_MODE)
		{
			PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleProfileUpdated;
			
			NetworkManager.networkManager.serverController.onJoinMatchmaking += JoinMatchmaking;
		}
	}
	
	private void OnDestroy()
	{
		// The network manager outlives the level: a destroyed controller must not join matchmaking again.
		if(!LocalCharacter.OFFLINE_MODE && NetworkManager.networkManager != null)
		{
			PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleProfileUpdated;
			NetworkManager.networkManager.serverController.onJoinMatchmaking -= JoinMatchmaking;
		}
	}
	
	private void HandleProfileUpdated()
	{
		//  Nothing to do here...
	}
	
	public void JoinEvent(int p_eventIdentifier)
	{
		// A positive id sends JoinGameRoutine down the tournament request path instead of the map
		// and mode path.
		LastSelectedEvent = p_eventIdentifier;
		if(m_mapQueue != null)
		{
			m_mapQueue.Clear();
		}
		
		// Request the most suitable game from the server
		RequestGame(GameMap.ANY, GameModeType.Any, -1);
	}
	
	public void ProcessNextQueuedGame()
	{
		// Resets the event id so a later request falls back to map and mode matchmaking.
		LastSelectedEvent = 0;
		
		int loadedBrackets = 0;
		int idxBracket = -1;
		
		LevelBracketSettings l_levelBracketSettings = SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>()[0];		
		// Counts the brackets that have heroes and remembers the last one found; with a single
		// bracket the level select screen can be skipped.
		for (int idx = 0; idx < l_levelBracketSettings.GetBracketCount(); idx++)
		{
			if (PlayerItemUtils.HasHeroesAtBracket(idx))
			{
				loadedBrackets++;
				idxBracket = idx;
			}
		}
		
		//Invites Friends is discarded to the HUD through a two step popup.
		if (UserProfile.Instance.IsNoob)
		{
			// New players skip every selection screen; the overload below forces the onboarding
			// map.
			ProcessNextQueuedGame(0, false);
		}
		else if (SeasonManager.Instance.EventActive())
		{
			string l_currentEventName = SeasonManager.Instance.GetCurrentEventName();
			if (string.IsNullOrEmpty(l_currentEventName) == false)
			{
				if (QCApplication.Instance.OnBoarding.HasCompletedCustomStep( l_currentEventName ))
				{
					QCApplication.Instance.UI.Modal.EventLevelSelect.Show();
				}
				else	
				{
					QCApplication.Instance.UI.OnBoarding.Event.Show( QCApplication.Instance.UI.Modal.EventLevelSelect );
				}
			}
			else
			{
				Debug.LogError( "MatchmakingController::ProcessNextQueuedGame Event is active but event name is null or empty." );
				// Emergency escape, so you don't get stuck.
				ProcessNextQueuedGame( idxBracket, false );
			}
		}
		else if (loadedBrackets > 1 || idxBracket < 0 || HasTournament())
		{
			QCApplication.Instance.UI.Modal.LevelSelect.Show();
		}
		else
		{
			QCApplication.Instance.UI.Modal.InviteFriends.Show(null, idxBracket, false);
		}
	}
	
	/// <summary>
	/// True when any tournament in the first EventSettings has a time range in the player's region
	/// that contains the current server time; both ends of the range count.
	/// </summary>
	private bool HasTournament()
	{
		List<EventSettings> list = SettingsContainer.Instance.GetSettingsOfType<EventSettings>();
		
		if (list != null && list.Count > 0)
		{
			List<EventInfo> l_promotions = list[0].PromotionList;
			if(l_promotions != null)
			{
				List<TournamentEvent> l_tournaments = new List<TournamentEvent>();
				for(int l_iterator = 0; l_iterator < l_promotions.Count; l_iterator++)
				{
	                if(l_promotions[l_iterator] is TournamentEvent)
	                {
	                    l_tournaments.Add(l_promotions[l_iterator] as TournamentEvent);
	                }
				}
				
				for(int l_iterator = 0; l_iterator < l_tournaments.Count; l_iterator++)
				{
					List<TimeRangeEntry> l_schedule = l_tournaments[l_iterator].TimeRangeList;
					for(int l_scheduleIterator = 0; l_scheduleIterator < l_schedule.Count; l_scheduleIterator++)
					{
						// Only ranges for the player's own region count.
						if(l_schedule[l_scheduleIterator].ServerRegion != PlatformCanvas.Instance.RAPI.Localization.CurrentRegion)
						{
							continue;
						}
						
						long l_serverTime = NetworkManager.networkManager.clock.ServerTime;
						if(l_schedule[l_scheduleIterator].EndTime >= l_serverTime && l_schedule[l_scheduleIterator].StartTime <= l_serverTime)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	public void SetEvent(bool p_value)
	{
		m_isEvent = p_value;
	}
	
	/// <summary>
	/// Does nothing while a request is in flight or the queue is empty; it only peeks, and the head
	/// is rotated in GameStarting.
	/// </summary>
	public void ProcessNextQueuedGame(int p_selectedBracket, bool p_isEvent = false)
	{
		LastSelectedEvent = 0;
		
		m_isEvent = p_isEvent;
		
		if(m_joiningGame)
		{
			Debug.LogWarning("Matchmaking will not process another request before the current one returns or is cancelled. Please cancel the current matchmaking request before trying again.");
			return;
		}
		
		if(m_mapQueue == null || m_mapQueue.Count <= 0)
		{
			Debug.LogError("Map queue is empty. Matchmaking won't run.");
			return;
		}
		
		if (UserProfile.Instance.IsNoob)
		{
			m_onBoardingMatch = true;
			// Replaces the whole queue, so a new player always gets this one map and mode;
			// ResetOnBoardingMatch restores an ANY/Any entry afterwards.
			m_mapQueue.Clear();
			m_mapQueue.Enqueue(new GameSelection(GameMap.SUNNSQUARE_MALL, GameModeType.TeamDeathMatch));
		}
		
		// Request the most suitable game from the server
		RequestGame(m_mapQueue.Peek().Map, m_mapQueue.Peek().Mode, p_selectedBracket);
	}
	
	private void RequestGame(GameMap p_map, GameModeType p_gameMode, int p_selectedBracket)
	{
		if(!m_joiningGame)
		{
			m_joiningGame = true;
			
			// The modal is shown before the coroutine starts because the coroutine may wait
			// several frames before sending anything.
			QCApplication.Instance.UI.Modal.Matchmaking.Show();
			
			StartCoroutine(JoinGameRoutine(p_map, p_gameMode, NetworkGameController.overrideBracket == true ? NetworkGameController.bracketOverride : p_selectedBracket));
		}
	}
	
	public void ResetOnBoardingMatch()
	{
		if (m_onBoardingMatch)
		{
			m_onBoardingMatch = false;
			if(m_mapQueue != null)
			{
				m_mapQueue.Clear();
				m_mapQueue.Enqueue(new GameSelection(GameMap.ANY, GameModeType.Any));
			}
		}
	}
	
	public void ClearQueue()
	{
		if(m_mapQueue != null)
		{
			m_mapQueue.Clear();
		}
	}
	
	public void AddToQueue(GameMap pMap, GameModeType pMode)
	{
		if(m_mapQueue == null)
		{
			m_mapQueue = new Queue<GameSelection>();
		}
		
		m_mapQueue.Enqueue(new GameSelection(pMap, pMode));
	}
	
	public void CancelMatchmaking()
	{
		// Stops JoinGameRoutine as well, so a request that is still waiting on disconnect or clock
		// sync is never sent.
		StopAllCoroutines();
		
		// Flag as not trying to join game.
		m_joiningGame = false;
		
		// Remove network listeners.
		RemoveNetworkListeners();
		
		// Cancel the matchmaking lobby init.
		NetworkManager.networkManager.serverController.CancelMatchMaking();
	}
	
	public void DisconnectFromGame(bool p_leaveParty = false)
	{
		NetworkManager.networkManager.roomController.LeaveRoom(p_leaveParty);
	}
	
	private void OnJoinGame(EnterRoomEvent enterRoomEvent)
	{
		// Ignores room entries that do not come from a pending request.
		if(!m_joiningGame)
		{
			return;
		}

		// The client is not trying to join the game anymore since he was able to join it
		m_joiningGame = false;
	}
	
	private void GameStarting(GameStartEvent p_evt)
	{
		// the client is still waiting for all players to connect and may not be ready.
		if(com.branevia.platform.UserProfile.LocalGameClient == null || !com.branevia.platform.UserProfile.LocalGameClient.ready || m_loadingMap || LeavingGame)
		{
			Debug.LogError("UserProfile.LocalGameClient == null " + (com.branevia.platform.UserProfile.LocalGameClient == null));
			if(com.branevia.platform.UserProfile.LocalGameClient != null)
			{
				Debug.LogError("!UserProfile.LocalGameClient.ready " + !com.branevia.platform.UserProfile.LocalGameClient.ready);
			}
			Debug.LogError("m_loadingMap " + m_loadingMap);
			Debug.LogError("LeavingGame " + LeavingGame);
			QCApplication.Instance.UI.Modal.Matchmaking.Hide();
			
			return;
		}
		
		// move current map to the back of the queue
		if(m_mapQueue != null && m_mapQueue.Count > 0)
		{
			// Rotates the head to the back, so repeated matchmaking cycles through the queued
			// maps.
			m_mapQueue.Enqueue(m_mapQueue.Dequeue());
		}
		
		// Flag as loading new map
		m_loadingMap = true;
		
		// Remove network listeners.
		RemoveNetworkListeners();
		
		// Start the game
		GameController.gameModeType = NetworkManager.networkManager.roomController.CurrentRoomInfo.RoomGameMode;
		MapLoader.Instance.LoadMap(NetworkManager.networkManager.roomController.CurrentRoomInfo.map);
	}
	
	private void ClientListReceived(ClientListReceivedEvent p_evt)
	{
		// Tells the game server this client is ready; the second flag carries whether this is an
		// event match.
		NetworkManager.networkManager.gameController.RaiseNetworkEvent(new GameClientReadyEvent(true, m_isEvent)); //event bool reveice and set at the player game client
	}

	private IEnumerator JoinGameRoutine(GameMap p_map, GameModeType p_mode, int p_bracket)
	{
		// Attempt to disconnect from the current game.
		DisconnectFromGame();
		
		// ESClient sometimes take quite a few frames to clean it. Wait until we are sure it's fully disconnected.
		while(NetworkManager.networkManager.roomController.IsConnectedToRoom)
		{
			yield return null;
		}
		
		// Sync the time one more time to make sure we can detect a 
		// scenario where the player's clock is vastly out of sync.
		NetworkManager.networkManager.serverController.Clock.Sync();
		while(!NetworkManager.networkManager.serverController.Clock.LockedInServerTime)
		{
			yield return null;
		}
		
		GeneralSettings l_generalSettings = SettingsContainer.Instance.GetSettingsOfType<GeneralSettings>()[0];		
		// Ping is measured by the sync above, so this check runs only after the clock is locked.
		if (NetworkManager.networkManager.serverController.Clock.Ping > l_generalSettings.PingLimit)
		{
			// The pause lets the matchmaking modal show briefly before the error replaces it.
			yield return new WaitForSeconds(1.5f);
			QCApplication.Instance.Error.HandlePingTooHigh((int)NetworkManager.networkManager.serverController.Clock.Ping, l_generalSettings.PingLimit);
			QCApplication.Instance.UI.Modal.Matchmaking.Hide();
			CancelMatchmaking();
		}
		else
		{
			// Add matchmaking network listeners.
			AppendNetworkListeners();
			
			// Request the game to the game server.
			if (!m_onBoardingMatch && LastSelectedEvent > 0)
			{
				NetworkManager.networkManager.serverController.RequestTournamentGame(LastSelectedEvent);
			}
			else
			{
				NetworkManager.networkManager.serverController.RequestGame(p_map, p_mode, p_bracket);
			}
		}
	}
	
	/// <summary>
	/// Called by the server when matchmaking starts for this client, for example through a party;
	/// it resets the flags left over from the last game.
	/// </summary>
	private void JoinMatchmaking()
	{
		//reset statics
		LeavingGame = false;
		m_loadingMap = false;
		
		// Make sure we aren't connected to any room.
		DisconnectFromGame();
		
		// Add matchmaking network listeners.
		AppendNetworkListeners();
		
		if(PartyServices.Instance.HasParty)
		{
			PartyServices.Instance.SetReady(false);
		}
		
		QCApplication.Instance.UI.Modal.InviteFriends.Hide();
		QCApplication.Instance.UI.Modal.Matchmaking.Show(QCApplication.Instance.UI.Modal.InviteFriends);
	}
	
	private void GameReceivedFromMatchmakingServer(bool p_success, string p_ipAddress, int p_port)
	{
		// Only failure is handled here; a success goes on through the onEnterRoom and onGameStart
		// events.
		if(!p_success)
		{
			m_joiningGame = false;
			
			//Get Rid of the Listeners
			RemoveNetworkListeners();
			
			//No game was found. Please try again later.
			QCApplication.Instance.UI.Modal.Matchmaking.Hide();
			QCApplication.Instance.UI.Modal.InviteFriends.Show();
		}
	}

	private void AppendNetworkListeners()
	{
		if(!m_attachedListeners)
		{
			m_attachedListeners = true;
			NetworkManager.networkManager.serverController.onGameReceived += GameReceivedFromMatchmakingServer;

			NetworkManager.networkManager.roomController.onEnterRoom += OnJoinGame;
			
			NetworkManager.networkManager.gameController.onClientListReceived += ClientListReceived;
			NetworkManager.networkManager.gameController.onGameStart += GameStarting;
		}
	}
	
	private void RemoveNetworkListeners()
	{
		if(m_attachedListeners)
		{
			m_attachedListeners = false;
			NetworkManager.networkManager.serverController.onGameReceived -= GameReceivedFromMatchmakingServer;

			NetworkManager.networkManager.roomController.onEnterRoom -= OnJoinGame;
			
			NetworkManager.networkManager.gameController.onClientListReceived -= ClientListReceived;
			NetworkManager.networkManager.gameController.onGameStart -= GameStarting;
		}
	}
}
