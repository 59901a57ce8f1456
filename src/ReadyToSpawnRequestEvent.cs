/*
 * Builds the client's request to spawn as message type 28, carrying the ready flag, the preferred
 * spawn point ids and the chosen loadout id.
 */
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.model.item.player;

public class ReadyToSpawnRequestEvent : GameClientNetworkEvent 
{
    private const string READY_TO_SPAWN       = "rts";
    private const string LOADOUT              = "l";
    private const string PREFERRED_SPAWN_POINTS = "s";
    public bool readyToSpawn;
    public PlayerLoadout loadout;
    public List<string> PreferredSpawnPoints;

    public ReadyToSpawnRequestEvent()
    {
    }

    public override EsObject ToEsObject()
    {
        // Starts from an empty object instead of the base serialization, so no base sender fields
        // are added.
        EsObject result = new EsObject();
        result.setByte("a", (byte)28 );
        if (PreferredSpawnPoints != null && PreferredSpawnPoints.Count >= 0)
        {
            result.setStringArray(PREFERRED_SPAWN_POINTS, PreferredSpawnPoints.ToArray());
        }

        if (loadout != null)
        {
            // A non-empty override loadout on the game controller replaces the chosen loadout's
            // item id, but only when a loadout is set.
            if (!string.IsNullOrEmpty(NetworkGameController.overridenLoadout))
            {
                result.setString(LOADOUT, NetworkGameController.overridenLoadout);
            }
            else
            {
                result.setString(LOADOUT, loadout.ItemId);
            }
        }
        // The ready flag is always written, even when no spawn points or loadout are included.
        result.setBoolean( READY_TO_SPAWN, readyToSpawn );
		return result;
	}

    public override string ToString()
    {
        return "UserId: " + SenderId.ToString()                          + 
            "\nWeaponInUse: " + (loadout != null?"\nLoadout: " + loadout :string.Empty);
    }
}
