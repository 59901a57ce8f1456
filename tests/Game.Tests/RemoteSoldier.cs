// The tests' other players' soldiers in a match, as this client's spawn system makes them.
using UnityEngine;

/// <summary>
/// Another player's soldier as the spawn system makes it on this client, through its own spawn: the spawner
/// loads the player's third-person gear from the asset bundles (its body, the loadout's weapons and skins), then makes
/// the soldier out of the map's enemy character container and spawns it (NetworkCharacter.Spawn, which has no integrity
/// check). It stands out of sight until its player's state packets place it.
/// </summary>
internal static class RemoteSoldier
{
	/// <summary>
	/// Another player joining the match and spawning with the first loadout; its soldier once the spawn system made it,
	/// the client's clock locked on the server's and the match a second old at least (the tests time its player's state
	/// packets up to a second back: a time before the match's start would wrap round).
	/// </summary>
	public static NetworkCharacter Join(InMatch p_match, string p_gukey, out OtherPlayer p_player)
	{
		p_player = p_match.Join(p_gukey, true);
		NetworkCharacter l_soldier = Of(p_match.Clients.GetClientByGukey(p_gukey));
		if (!Host.StepUntil(() => NetworkManager.networkManager.clock.LockedInServerTime, 60))
		{
			throw new System.TimeoutException("the clock did not lock");
		}
		while (NetworkGameController.MatchTimestamp < 1000)
		{
			LocalSoldier.RealTime(1);
		}
		return l_soldier;
	}

	/// <summary>The soldier of another player who spawned, once the spawn system made it.</summary>
	public static NetworkCharacter Of(GameClient p_client)
	{
		if (!Host.StepUntil(() => GameController.gameController.activePlayers.ContainsKey(p_client.gameClientId), 90))
		{
			throw new System.TimeoutException("no soldier for " + p_client.nickname);
		}
		return (NetworkCharacter)GameController.gameController.activePlayers[p_client.gameClientId];
	}

	/// <summary>
	/// Another player joining and spawning, its soldier put at p_position facing p_yaw (around the vertical), where the
	/// local soldier's shots, blasts and strikes reach it (its player sends no state packets: nothing moves it).
	/// </summary>
	public static NetworkCharacter JoinAt(InMatch p_match, string p_gukey, Vector3 p_position, float p_yaw)
	{
		OtherPlayer l_player;
		NetworkCharacter l_soldier = Join(p_match, p_gukey, out l_player);
		l_soldier.transform.position = p_position;
		l_soldier.transform.rotation = Quaternion.Euler(0f, p_yaw, 0f);
		Host.Step();
		return l_soldier;
	}
}
