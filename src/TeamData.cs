/*
 * Per-team score state (points, remaining tickets and starting tickets) exchanged with the server
 * under short keys, together with the team's spawn locations. Every instance starts with a
 * "default" spawn at World.DEAD_POSITION. AddSpawnPoint adds scene transforms without replacing an
 * id that already exists. GetSpawnLocationPriorityList shuffles the spawns, gathers the positions
 * of other spawned players and ranks the spawns so that those farthest from their nearest player
 * come first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using com.branevia.ballistic.gameplay.spawn;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Random = System.Random;

[System.Serializable]
public class TeamData {
	public int points;
	public int remainingTickets;
	public int startTickets;
	
	private Random m_rand;
	public Dictionary<string, SpawnLocation> m_spawnLocations;
	protected List<Vector3> _positions;
	protected Team m_team;

	public TeamData(Team p_team) {
		// When a profile is loaded, the generator is seeded from the user's rating, so the same
		// rating produces the same shuffle sequence. Otherwise it is unseeded.
		if (UserProfile.Instance != null && UserProfile.Instance.UserData != null)
			m_rand = new Random(UserProfile.Instance.UserData.Rating);
		else
			m_rand = new Random();

		m_team = p_team;
		points = 0;
		remainingTickets = 0;
		startTickets = 0;
		_positions = new List<Vector3>();

		m_spawnLocations = new Dictionary<string, SpawnLocation>();
		var defaultLocation = new SpawnLocation("default", World.DEAD_POSITION, Quaternion.identity);
		m_spawnLocations.Add(defaultLocation.LocationId, defaultLocation);
	}

	/// <summary>
	/// Any server key that is missing reads as 0.
	/// </summary>
	public TeamData(Team p_team, EsObject p_serverData) : this(p_team) {
		points = p_serverData.getInteger(ServerConstants.POINTS, 0);
		remainingTickets = p_serverData.getInteger(ServerConstants.TICKETS, 0);
		startTickets = p_serverData.getInteger(ServerConstants.START_TICKETS, 0);
	}

	public int HumanReadableTickets {
		// Tickets are divided by 100 and rounded up. For example, 250 gives 3 and 0 gives 0.
		get { return Mathf.CeilToInt(remainingTickets * 0.01f); }
	}

	public float ticketRatio {
		// The ratio is 1 when startTickets is 0 or less. Otherwise, for example, 30 of 120 gives
		// 0.25.
		get { return (startTickets > 0) ? (float)remainingTickets / (float)startTickets : 1f; }
	}

	public void AddSpawnPoint(Transform p_spawnPoint) {
		if (p_spawnPoint == null)
			return;

		var newSpawn = new SpawnLocation(m_team, p_spawnPoint);
		if (m_spawnLocations.ContainsKey(newSpawn.LocationId) == false) {
			m_spawnLocations.Add(newSpawn.LocationId, newSpawn);
		}
	}

	public EsObject ToEsObject() {
		var toReturn = new EsObject();
		toReturn.setInteger(ServerConstants.POINTS, points);
		toReturn.setInteger(ServerConstants.TICKETS, remainingTickets);
		toReturn.setInteger(ServerConstants.START_TICKETS, startTickets);
		return toReturn;
	}

	public void UpdateValues(EsObject p_serverData) {
		// Parses through a temporary TeamData so that missing keys become 0 and replace the
		// current values. The temporary object's spawns are discarded.
		UpdateValues(new TeamData(m_team, p_serverData));
	}

	public void UpdateValues(TeamData p_serverData) {
		points = p_serverData.points;
		remainingTickets = p_serverData.remainingTickets;
		startTickets = p_serverData.startTickets;
	}

	internal SpawnLocation GetSpawnLocationById(string p_locationId) {
		if (m_spawnLocations != null && m_spawnLocations.ContainsKey(p_locationId)) {
			return m_spawnLocations[p_locationId];
		}

		return null;
	}

	private void ShuffleSpawnLocations() {
		// Rebuilds the dictionary in an order given by random keys. The stable descending sort
		// later keeps this order among spawns with equal scores.
		m_spawnLocations = m_spawnLocations.OrderBy(x => m_rand.Next()).ToDictionary(item => item.Key, item => item.Value);
	}

	private void UpdatePlayerPositions() {
		if (_positions == null)
			_positions = new List<Vector3>();

		_positions.Clear();
		var players = NetworkManager.networkManager.gameController.clientsList;
		// The local player is skipped, as is any player who is not spawned or has no received
		// state yet.
		for (var i = 0; i < players.Count; i++) {
			if (players[i].isMe)
				continue;

			if (players[i].spawned == false || players[i].lastStateReceived == null)
				continue;

			_positions.Add(players[i].lastStateReceived.position);
		}
	}

	internal List<SpawnLocation> GetSpawnLocationPriorityList(GameClient p_localPlayer) {
		ShuffleSpawnLocations();
		UpdatePlayerPositions();

		var orderList = new Dictionary<SpawnLocation, float>();
		var d = m_spawnLocations;

		foreach (var spawnData in d) {
			// The "default" placeholder spawn is never ranked.
			if (spawnData.Key.Equals("default")) {
				continue;
			}

			// With no other players tracked, every spawn scores infinity, so the result is just
			// the shuffled order.
			float lastMinVal = float.PositiveInfinity;

			if (_positions.Count > 0) {
				for (var i = 0; i < _positions.Count; i++) {
					float curDist = _positions[i].XZDistance(spawnData.Value.SpawnPosition);

					if (curDist < lastMinVal) {
						lastMinVal = curDist;
					}
				}
			}

			orderList.Add(spawnData.Value, lastMinVal);
		}

		// Spawns are sorted by distance to their nearest player, largest first. For example, A at
		// 12, B at 30 and C at 5 give B, A, C.
		return orderList.OrderByDescending(entry => entry.Value).Select(entry => entry.Key).ToList();
	}

	public override string ToString() {
		var toReturn = string.Empty;
		toReturn += "POINTS: " + points + "\n";
		toReturn += "TICKETS: " + remainingTickets + "\n";
		toReturn += "START TICKETS: " + startTickets + "\n";
		return toReturn;
	}

	/// <summary>
	/// Keys shared by ToEsObject and the server-data constructor.
	/// </summary>
	public class ServerConstants {
		public const string POINTS = "p";
		public const string TICKETS = "t";
		public const string START_TICKETS = "s";
	}
}
