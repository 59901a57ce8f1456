using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.gameplay.spawn;

/// <summary>
/// BaseGameMode: asking the server to spawn the local player.
/// </summary>
public partial class BaseGameMode
{
	/// <summary>
	/// Runs every frame while the local player is not spawned, and at once when the player's choice
	/// changes (EnableSpawn, DisableSpawn, UpdateSpawn). The ReadyToSpawnRequestEvent goes out when
	/// the choice changed, and again every GameModeConstants.SERVER_THREAD_TIME seconds while the
	/// player waits to spawn; it carries the chosen loadout and the team's spawn points, safest first.
	/// </summary>
	protected void CheckSpawn()
	{
		serverSchedulerTimer -= Time.deltaTime;
		if (!updateReadySpawn && (!readyToSpawn || serverSchedulerTimer > 0f))
		{
			return;
		}

		updateReadySpawn = false;
		serverSchedulerTimer = GameModeConstants.SERVER_THREAD_TIME;

		_readyToSpawnEvent.readyToSpawn = readyToSpawn;
		_readyToSpawnEvent.loadout = selectedLoadout;
		_readyToSpawnEvent.PreferredSpawnPoints = new List<string>();
		List<SpawnLocation> l_locations = GetSpawnLocationPriorityList(localClient.team);
		if (l_locations != null)
		{
			foreach (SpawnLocation l_location in l_locations)
			{
				_readyToSpawnEvent.PreferredSpawnPoints.Add(l_location.LocationId);
			}
		}

		NetworkManager.networkManager.gameController.RaiseNetworkEvent(_readyToSpawnEvent);
		spawning = readyToSpawn;
	}
}
