// Stand-in for the ElectroServer 5 client API (Electrotank.Electroserver5.Api): the responses and events the client receives.
using System.Collections.Generic;

namespace Electrotank.Electroserver5.Api
{
	#region Connection and login
	/// <summary>First answer to EsEngine.Connect: whether the server could be reached.</summary>
	public class ConnectionAttemptResponse : EsMessage
	{
		public bool Successful { get; set; }
		/// <summary>The engine's id of the connection; the engine holds one connection, id 0.</summary>
		public int ConnectionId { get; set; }
		/// <summary>Why the attempt failed; null when it succeeded.</summary>
		public string Error { get; set; }
	}

	/// <summary>Second answer to EsEngine.Connect: the connection is ready for requests.</summary>
	public class ConnectionResponse : EsMessage
	{
		public bool Successful { get; set; }
	}

	/// <summary>Answer to a LoginRequest.</summary>
	public class LoginResponse : EsMessage
	{
		public bool Successful { get; set; }
	}

	/// <summary>The server closed the connection.</summary>
	public class ConnectionClosedEvent : EsMessage
	{
		public int ConnectionId { get; set; }
	}

	/// <summary>A request failed; ErrorType says why.</summary>
	public class GenericErrorResponse : EsMessage
	{
		public ErrorType? ErrorType { get; set; }
	}
	#endregion

	#region Plugins and chat
	/// <summary>A message from a server plugin.</summary>
	public class PluginMessageEvent : EsMessage
	{
		public string PluginName { get; set; }
		public EsObject Parameters { get; set; }

		internal override EsMessage Copy()
		{
			PluginMessageEvent l_copy = (PluginMessageEvent)base.Copy();
			l_copy.Parameters = CopyOf(Parameters);
			return l_copy;
		}
	}

	/// <summary>A chat message to the room; UserName is the sender.</summary>
	public class PublicMessageEvent : EsMessage
	{
		public string Message { get; set; }
		public string UserName { get; set; }
	}

	/// <summary>A private chat message; UserName is the sender (empty for a message from the server).</summary>
	public class PrivateMessageEvent : EsMessage
	{
		public string Message { get; set; }
		public string UserName { get; set; }
	}

	/// <summary>A user variable of the client changed.</summary>
	public class UserVariableUpdateEvent : EsMessage
	{
	}
	#endregion

	#region Rooms
	/// <summary>The client joined a room; PluginHandles names the room's plugins.</summary>
	public class JoinRoomEvent : EsMessage
	{
		public int ZoneId { get; set; }
		public int RoomId { get; set; }
		public string RoomName { get; set; }
		public List<string> PluginHandles { get; set; } = new List<string>();

		internal override EsMessage Copy()
		{
			JoinRoomEvent l_copy = (JoinRoomEvent)base.Copy();
			l_copy.PluginHandles = (PluginHandles == null) ? null : new List<string>(PluginHandles);
			return l_copy;
		}
	}

	/// <summary>The client left a room.</summary>
	public class LeaveRoomEvent : EsMessage
	{
		public int ZoneId { get; set; }
		public int RoomId { get; set; }
	}

	/// <summary>The client was put out of a room.</summary>
	public class UserEvictedFromRoomEvent : EsMessage
	{
		public int ZoneId { get; set; }
		public int RoomId { get; set; }
		public string Reason { get; set; }
	}
	#endregion
}
