using Electrotank.Electroserver5.Api;
using UnityEngine;

/// <summary>
/// Talks to the game plugin of the current room: the local player's state.
/// </summary>
public partial class NetworkGameController
{
	/// <summary>
	/// Seconds between two state packets: the state goes out at a steady rate, whatever the frame
	/// rate, so receivers can count on it.
	/// </summary>
	private const float STATE_SEND_INTERVAL = 0.05f;

	private float m_nextStateTime;

	/// <summary>
	/// Sends the local player's state, packed against the map's bounds, to the game plugin, which
	/// relays it to the others in the room. Called every frame; a packet goes out at most every
	/// STATE_SEND_INTERVAL, or at once when p_force is set.
	/// </summary>
	public void UpdateState(PlayerState p_state, MapBounds p_bounds, bool p_force)
	{
		if (!p_force && Time.time < m_nextStateTime)
		{
			return;
		}
		m_nextStateTime = Time.time + STATE_SEND_INTERVAL;

		EsObject l_data = new EsObject();
		l_data.setByte(ElectroServerConstants.Action, (byte)NetworkGameAction.UPDATE_STATE);
		l_data.setByteArray(UserStateUpdateEvent.PLAYER_STATE_DATA, p_state.ToByteArray(p_bounds));
		SendToGamePlugin(l_data);
	}
}
