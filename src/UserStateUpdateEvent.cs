/*
 * Decodes a received player state, stores it on the sending client, and keeps that client's
 * checksum trust counter, reporting it back at each multiple of ten.
 */
using Electrotank.Electroserver5.Api;
using UnityEngine;

public class UserStateUpdateEvent : GameClientNetworkEvent
{
	/// <summary>
	/// Gets the player state data key.
	/// </summary>
	public const string PLAYER_STATE_DATA = "p";

	/// <summary>
	/// The new State of the player
	/// </summary>
    public PlayerState newState;   

	public UserStateUpdateEvent(EsObject data)
	{
		// Without a running game controller and a loaded map the state can't be decoded, so
		// newState stays null and SenderId is not set.
		if (GameController.gameController == null || GameController.gameController.currentMap == null)
			return;

        newState = new PlayerState(data.getByteArray(UserStateUpdateEvent.PLAYER_STATE_DATA, null), GameController.gameController.currentMap.bounds);

        // The sender id comes from the decoded state, so Sender is checked only after this
        // assignment.
        this.SenderId = newState.gameClientId;
        if(Sender != null)
		{
            Sender.lastStateReceived = newState;
            if (newState.validChecksum)
            {
                Sender.StateChecksumTrustCounter++;
            }
            else
            {
                Sender.StateChecksumTrustCounter--;
            }
            // Keeps the counter within -101..101; a valid checksum at 101 gives 102, which is
            // clamped back to 101.
            Sender.StateChecksumTrustCounter = Mathf.Clamp(Sender.StateChecksumTrustCounter, -101, 101);
            // Fires at 0, ±10, ±20 and so on; for example, 19 plus a valid checksum gives 20 and
            // sends an UpdateChecksumCount.
            if (Mathf.Abs(Sender.StateChecksumTrustCounter) % 10 == 0)
            {//Update counter upon every number ending in 0.
                NetworkManager.networkManager.gameController.RaiseNetworkEvent(new UpdateChecksumCount(this.SenderId, (byte)Sender.StateChecksumTrustCounter));
            }
		}
	}

}
