// The tests' other players: clients of the game server stand-in of their own.
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.Core;
using GameServer;
using UnityEngine;

/// <summary>
/// Another player of the game server stand-in: an ElectroServer engine of its own, logged in as that player; it sends
/// the game's requests as EsObjects and keeps every message it receives (delivered as they arrive).
/// </summary>
public sealed class OtherPlayer
{
	private readonly ElectroServer m_client = new ElectroServer();

	/// <summary>Its platform id.</summary>
	public readonly string Name;
	public readonly List<PluginMessageEvent> Messages = new List<PluginMessageEvent>();

	/// <summary>Called with each plugin message as it arrives (after it was kept).</summary>
	public System.Action<PluginMessageEvent> OnMessage;

	/// <summary>The game room it is in (-1: none), the plugin of the room's game, and its party's room (-1: none).</summary>
	public int RoomId = -1;
	public string GamePlugin;
	public int PartyRoomId = -1;

	/// <summary>Connects to the server's address and logs in as p_name, login plugin included.</summary>
	public OtherPlayer(EsGameServer p_server, string p_name)
	{
		Name = p_name;
		Server l_address = new Server(p_name);
		l_address.AddAvailableConnection(new AvailableConnection(p_server.Host, p_server.Port, AvailableConnection.TransportType.BinaryTCP));
		m_client.Engine.AddServer(l_address);
		m_client.Engine.PluginMessageEvent += p_message =>
		{
			Messages.Add(p_message);
			if (OnMessage != null)
			{
				OnMessage(p_message);
			}
		};
		m_client.Engine.JoinRoomEvent += p_join =>
		{
			if (p_join.PluginHandles.Contains("PartyController"))
			{
				PartyRoomId = p_join.RoomId;
				return;
			}
			RoomId = p_join.RoomId;
			GamePlugin = p_join.PluginHandles[0];
		};
		m_client.Engine.Connect();
		m_client.Engine.Send(new LoginRequest { UserName = p_name });
		EsObject l_login = new EsObject();
		l_login.setString("a", p_name);
		l_login.setString("c", "token-" + p_name);
		Send("LoginPlugin", l_login);
	}

	/// <summary>Closes its connection: it leaves the server.</summary>
	public void Leave()
	{
		m_client.Engine.Close();
	}

	/// <summary>Sends to a plugin: a server-level one, or the one of the room with that id.</summary>
	public void Send(string p_plugin, EsObject p_data, int p_roomId = -1)
	{
		m_client.Engine.Send(new PluginRequest { PluginName = p_plugin, Parameters = p_data, RoomId = p_roomId });
	}

	/// <summary>Sends to the game plugin of its room.</summary>
	public void SendToGame(EsObject p_data)
	{
		Send(GamePlugin, p_data, RoomId);
	}

	/// <summary>Sends its state (UPDATE_STATE), packed in the map's bounds, as its client does.</summary>
	public void SendState(PlayerState p_state)
	{
		EsObject l_packet = new EsObject();
		l_packet.setByte("a", (byte)NetworkGameAction.UPDATE_STATE);
		l_packet.setByteArray(UserStateUpdateEvent.PLAYER_STATE_DATA, p_state.ToByteArray(GameController.gameController.currentMap.bounds));
		SendToGame(l_packet);
	}

	/// <summary>
	/// A state of the player with that id, at that time and place, on the ground at full life, as its client sends it
	/// (what else the player does is set on it).
	/// </summary>
	public static PlayerState State(int p_player, uint p_time, Vector3 p_position)
	{
		PlayerState l_state = new PlayerState();
		l_state.gameClientId = p_player;
		l_state.timeStamp = p_time;
		l_state.position = p_position;
		l_state.currentLife = 1f;
		l_state.SetState(PlayerState.State.IsGrounded, true);
		return l_state;
	}

	/// <summary>Asks to spawn with its first loadout (READY_TO_SPAWN), as its spawn screen does.</summary>
	public void Spawn()
	{
		EsObject l_ready = new EsObject();
		l_ready.setByte("a", (byte)NetworkGameAction.READY_TO_SPAWN);
		l_ready.setBoolean("rts", true);
		l_ready.setString("l", "loadout-1");
		SendToGame(l_ready);
	}

	/// <summary>Asks the node controller for a game of that map, mode and level bracket.</summary>
	public void RequestGame(GameMap p_map, GameModeType p_mode, int p_bracket = 0)
	{
		EsObject l_request = new EsObject();
		l_request.setByte("a", 0);
		l_request.setByte("c", (byte)p_map);
		l_request.setByte("b", (byte)p_mode);
		l_request.setInteger("d", p_bracket);
		Send("BNC", l_request);
	}

	/// <summary>The messages of a plugin with that action under "a", oldest first.</summary>
	public List<EsObject> Of(string p_plugin, byte p_action)
	{
		List<EsObject> l_found = new List<EsObject>();
		foreach (PluginMessageEvent l_message in Messages)
		{
			if (l_message.PluginName == p_plugin && l_message.Parameters.getByte("a") == p_action)
			{
				l_found.Add(l_message.Parameters);
			}
		}
		return l_found;
	}
}
