using System;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using Branevia.Ballistic.Party;

/// <summary>
/// Carries the party protocol: requests go to the party manager plugin (server wide) or to the
/// party controller plugin of the party's room; their replies and the pushed party events go to
/// PartyServices.
/// </summary>
public class NetworkPartyController : MonoBehaviour, INetworkComponent
{
	#region Constants
	/// <summary>
	/// The plugin handle that marks a party room in JoinRoomEvent (NetworkRoomController skips
	/// those rooms for the same reason).
	/// </summary>
	private const string PARTY_ROOM_PLUGIN_HANDLE = "PartyController";
	#endregion

	#region Private members
	private NetworkManager m_networkManager;
	private int m_roomId = -1;
	private int m_zoneId = -1;
	#endregion

	private void Awake()
	{
		m_networkManager = NetworkManager.networkManager;
	}

	#region INetworkComponent
	public void Enable()
	{
		m_networkManager.serverController.onConnectedToServer += ConnectedToServer;
	}

	private void ConnectedToServer(ConnectToServerEvent p_evt)
	{
		m_roomId = -1;
		m_zoneId = -1;

		ElectroServer l_esPeer = m_networkManager.serverController.GetESPeer();
		l_esPeer.Engine.PluginMessageEvent += PluginMessageEventHandler;
		l_esPeer.Engine.JoinRoomEvent += JoinRoomEventHandler;
		l_esPeer.Engine.LeaveRoomEvent += LeaveRoomEventHandler;
		l_esPeer.Engine.UserEvictedFromRoomEvent += UserEvictedFromRoomEventHandler;
	}
	#endregion

	#region CLIENT -> SERVER
	/// <summary>
	/// Create, disband, invite, accept, reject, leave and kick go to the party manager.
	/// </summary>
	public void SendToManager(PartyRequest p_request)
	{
		Send(ElectroServerConstants.PartyManager, -1, -1, p_request);
	}

	/// <summary>
	/// Ready, not ready, start and update info go to the controller of the party's room.
	/// </summary>
	public void SendToRoom(PartyRequest p_request)
	{
		Send(ElectroServerConstants.PartyController, m_roomId, m_zoneId, p_request);
	}

	private void Send(string p_pluginName, int p_roomId, int p_zoneId, PartyRequest p_request)
	{
		PluginRequest l_request = new PluginRequest();
		l_request.PluginName = p_pluginName;
		l_request.RoomId = p_roomId;
		l_request.ZoneId = p_zoneId;
		l_request.Parameters = PartyDataMapper.BuildEsObjectFromPartyRequest(p_request);
		try
		{
			m_networkManager.serverController.GetESPeer().Engine.Send(l_request);
		}
		catch (Exception ex)
		{
			Debug.LogWarning("NETWORK ERROR: " + ex.Message + "\n" + ex.StackTrace);
			m_networkManager.networkStats.LogNetworkError();
		}
	}
	#endregion

	#region SERVER -> CLIENT
	/// <summary>
	/// A message flagged as an event goes to PartyServices.HandleEvent, any other one is the reply
	/// to a request and goes to HandleResponse. Unknown action bytes map to null and are dropped.
	/// </summary>
	private void PluginMessageEventHandler(PluginMessageEvent p_evt)
	{
		if (p_evt.PluginName != ElectroServerConstants.PartyManager && p_evt.PluginName != ElectroServerConstants.PartyController)
		{
			return;
		}

		if (PartyDataMapper.IsPartyEvent(p_evt.Parameters))
		{
			PartyEvent l_event = PartyDataMapper.BuildPartyEventFromEsObject(p_evt.Parameters);
			if (l_event != null)
			{
				PartyServices.Instance.HandleEvent(l_event);
			}
		}
		else
		{
			PartyResponse l_response = PartyDataMapper.buildPartyResponseFromEsObject(p_evt.Parameters);
			if (l_response != null)
			{
				PartyServices.Instance.HandleResponse(l_response);
			}
		}
	}

	private void JoinRoomEventHandler(JoinRoomEvent p_evt)
	{
		if (p_evt.PluginHandles.Contains(PARTY_ROOM_PLUGIN_HANDLE))
		{
			m_roomId = p_evt.RoomId;
			m_zoneId = p_evt.ZoneId;
		}
	}

	private void LeaveRoomEventHandler(LeaveRoomEvent p_evt)
	{
		if (p_evt.RoomId == m_roomId && p_evt.ZoneId == m_zoneId)
		{
			m_roomId = -1;
			m_zoneId = -1;
		}
	}

	/// <summary>
	/// Put out of the party room by the server: the party is gone for this client, as if it had
	/// left.
	/// </summary>
	private void UserEvictedFromRoomEventHandler(UserEvictedFromRoomEvent p_evt)
	{
		if (p_evt.RoomId != m_roomId || p_evt.ZoneId != m_zoneId)
		{
			return;
		}

		m_roomId = -1;
		m_zoneId = -1;
		PartyServices.Instance.DroppedFromRoom();
	}
	#endregion
}
