/*
 * Free-for-all deathmatch in which every other client is an enemy, team checks never block a shot,
 * and all spawns come from the MFA team data. The countdown uses an end time in server
 * milliseconds, which arrives with a RequestGameModeInfo action.
 */
using UnityEngine;

using Electrotank.Electroserver5.Api;
using System.Collections.Generic;
using com.branevia.ballistic.gameplay.spawn;

public class FreeForAllMode : DeathMatchMode {
	public long endGameTime;

	public override GameModeType gameMode {
		get { return GameModeType.FreeForAll; }
	}

	protected override int currentTime {
		get {
			// Remaining milliseconds are scaled to seconds and truncated. For example, 95,400 ms
			// left gives 95. The value is clamped to 0 once the end time has passed.
			var timeRemaining = (int)((endGameTime - NetworkManager.networkManager.clock.ServerTime) * 0.001f);
			if (timeRemaining < 0)
				timeRemaining = 0;

			return timeRemaining;
		}
	}

	protected override bool ShootCheck(Team p_shooterTeam, Team p_victimTeam) {
		return true;
	}

	/// <summary>
	/// Two clients are enemies whenever their ids differ.
	/// </summary>
	public override bool IsEnemy(GameClient p_client1, GameClient p_client2) {
		if (p_client1.gameClientId == p_client2.gameClientId)
			return false;
		return true;
	}

	internal override SpawnLocation GetSpawnLocationById(Team p_team, string p_locationId) {
		// The team argument is ignored because everyone shares the MFA spawn set.
		return mfaData.GetSpawnLocationById(p_locationId);
	}

	protected override void GameModeActionReceived(GameModeEvent p_evt) {
		base.GameModeActionReceived(p_evt);

		var evtParams = p_evt.parameters;

		if (evtParams == null)
			return;

		var action = p_evt.action;

		switch (action) {
			case GameModeAction.RequestGameModeInfo:
				if (evtParams.variableExists("e"))
					endGameTime = evtParams.getLong("e");
				break;
		}
	}

	internal override List<SpawnLocation> GetSpawnLocationPriorityList(Team p_team) {
		return mfaData.GetSpawnLocationPriorityList(localClient);
	}
}
