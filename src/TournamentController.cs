/*
 * Sorts tournament time ranges for the current region into past, current and upcoming by server
 * time. The lists are rebuilt lazily: each public accessor calls CheckValidity, which rebuilds
 * when the data is stale, and Update marks it stale about once a second. Until the clock is
 * synced, either because the server was connected at Start or once the clock-ready event fires,
 * accessors log an error and nothing is built, so the lists stay empty.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ballistic.model.settings.eventInfo;
using com.branevia.ballistic.model.settings.eventInfo.tournament;
using com.branevia.platform;
using com.branevia.ballistic.model.settings;
using Branevia.Integration.Rumble;

public class TournamentController : MonoBehaviour
{
	/// <summary>
	/// Keyed by UniqueIdentifier; a duplicate identifier in one rebuild makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<int, TournamentEvent> m_tournamentDictionary;
	private List<TimeRangeEntry> m_upcomingEvents;
	private List<TimeRangeEntry> m_pastEvents;
	private List<TimeRangeEntry> m_currentEvents;
	
	private bool m_started;
	private bool m_synced;
	private bool m_isValid;
	
	private float m_counter;
	
	public List<TimeRangeEntry> PastEvents {
		get 
		{
			CheckValidity();
			return m_pastEvents;
		}
	}
	
	public List<TimeRangeEntry> CurrentEvents {
		get {
			CheckValidity();
			return m_currentEvents;
		}
	}
	
	public List<TimeRangeEntry> UpcomingEvents {
		get {
			CheckValidity();
			return m_upcomingEvents;
		}
	}
	
	void Start()
	{
		// Guarded because CheckValidity may run Start before Unity does.
		if(m_started)
		{
			return;
		}
		
		m_tournamentDictionary = new Dictionary<int, TournamentEvent>();
		m_upcomingEvents = new List<TimeRangeEntry>();
		m_currentEvents = new List<TimeRangeEntry>();
		m_pastEvents = new List<TimeRangeEntry>();
		
		if(NetworkManager.networkManager.serverController.isConnected)
		{
			m_synced = true;
		} 
		else 
		{
			m_synced = false;
			NetworkManager.networkManager.clock.onClockReady += HandleonClockReady;
		}
	
		m_started = true;
	}
	
	void OnDestroy()
	{
		// Only unsubscribes while still waiting, since the handler removes itself once the clock
		// is ready.
		if(!m_synced) 
		{
			NetworkManager.networkManager.clock.onClockReady -= HandleonClockReady;
		}
	}

	void HandleonClockReady (ClockReadyEvent clockReadyEvent)
	{
		NetworkManager.networkManager.clock.onClockReady -= HandleonClockReady;
		m_synced = true;
	}

	
	private void ClearAll()
	{
		m_tournamentDictionary.Clear();
		m_upcomingEvents.Clear();
		m_pastEvents.Clear();
		m_currentEvents.Clear();
	}
	

	/// <summary>
	/// Calls Start if needed, stops if not synced, and rebuilds all collections from scratch when
	/// stale.
	/// </summary>
	private void CheckValidity()
	{
		if(!m_started) 
		{
			Start();
		}

		if(!m_synced) 
		{
			Debug.LogError("TournamentController::CheckValidity Client not synced. No tournaments will be displayed." );
			return;
		}

		if(!m_isValid)
		{
			ClearAll();
			Validate();
		}
	}
	
	private void Validate()
	{
		GetTournaments();
		CheckTournaments();
		SortLists();
		
		m_isValid = true;
	}
	
	void Update() 
	{
		if(m_isValid)
		{
			m_counter += Time.deltaTime;
			// Subtracting 1 keeps the remainder: a counter of 1.02 goes to 0.02, so rebuilds stay
			// about one second apart.
			if(m_counter > 1.0f) 
			{
				m_counter -= 1.0f;
				m_isValid = false;
			}
		}

	}
	
	private void SortLists()
	{
	}
	
	/// <summary>
	/// Only the first EventSettings entry's promotion list is read, keeping just its
	/// TournamentEvent items.
	/// </summary>
	private void GetTournaments()
	{
		List<EventSettings> settingsList = SettingsContainer.Instance.GetSettingsOfType<EventSettings>();
		if(settingsList != null && settingsList.Count > 0)
		{
			List<EventInfo> list = settingsList[0].PromotionList;
			if(list != null)
			{
				for(int i=0;i<list.Count;i++)
				{
					if(list[i] is TournamentEvent)
					{
						TournamentEvent te = list[i] as TournamentEvent;
						m_tournamentDictionary.Add(te.UniqueIdentifier, te);
					}
				}
			}
		}
	}
	
	private void CheckTournaments()
	{
		foreach(TournamentEvent te in m_tournamentDictionary.Values)
		{
			List<TimeRangeEntry> timeRangeList = te.TimeRangeList;
			for( int i=0;i<timeRangeList.Count;i++)
			{
				// Ranges for any other server region are skipped.
				if(timeRangeList[i].ServerRegion != Singleton<PlatformCanvas>.Instance.RAPI.Localization.CurrentRegion) 
				{
					continue;
				}
				AddEventToList(timeRangeList[i]);
			}
		}
	}
	
	/// <summary>
	/// Ranges ending before now are past, starting after now upcoming, the rest current, boundaries
	/// included: with server time 100, a range 50 to 100 is current and 101 to 200 upcoming.
	/// </summary>
	private void AddEventToList(TimeRangeEntry p_time)
	{
		long currentTime = NetworkManager.networkManager.clock.ServerTime;
		if(p_time.EndTime < currentTime)
		{
			m_pastEvents.Add(p_time);
		} 
		else if(p_time.StartTime > currentTime) 
		{
			m_upcomingEvents.Add(p_time);
		} 
		else 
		{
			m_currentEvents.Add(p_time);
		}
	}
	
	public TournamentEvent GetTournament(int p_key)
	{
		CheckValidity();
		// Throws KeyNotFoundException when no tournament has that identifier.
		return m_tournamentDictionary[p_key];
	}
	
	public bool HasCurrentEvent()
	{
		CheckValidity();
		return m_currentEvents.Count > 0;
	}
}
