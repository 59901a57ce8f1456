/*
 * Tells a client whether it may spawn, the delay until the next spawn wave and the chosen spawn
 * point, read from "rts", "nwst" and "is".
 */
using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.model.item.player;

public class ReadyToSpawnEvent : GameClientNetworkEvent 
{
    private const string NEXT_WAVE_SPAWN_TIME    = "nwst";
    private const string READY_TO_SPAWN          = "rts";
    private const string SPAWN_POINT_ID          = "is";

    public bool readyToSpawn;
    public long nextWaveSpawnDelay;
    internal string SpawnPointId;

	#region constructors

	public ReadyToSpawnEvent()
	{
	}

	public ReadyToSpawnEvent( EsObject data) : base(data)
	{
        // These reads pass no default, so each key is expected to be present in the data.
        nextWaveSpawnDelay = data.getLong(NEXT_WAVE_SPAWN_TIME);
        readyToSpawn = data.getBoolean(READY_TO_SPAWN);
        SpawnPointId = data.getString(SPAWN_POINT_ID);
	}

	#endregion

    #region Generated INetworkEvent impl
    public override bool IsValid()
    {
        // Valid regardless of the data or the sender.
        return true;
    }
    #endregion
}
