// Stand-in for the ElectroServer 5 client API (Electrotank.Electroserver5.Api): the requests the client sends.
using System.Collections.Generic;

namespace Electrotank.Electroserver5.Api
{
	/// <summary>Logs the connected client in.</summary>
	public class LoginRequest : EsRequest
	{
		public string UserName { get; set; }
		public string Password { get; set; }
		/// <summary>Free-form login data for the server.</summary>
		public EsObject EsObject { get; set; }
		/// <summary>User variables to set at login, by name.</summary>
		public Dictionary<string, EsObject> UserVariables { get; set; }

		internal override EsMessage Copy()
		{
			LoginRequest l_copy = (LoginRequest)base.Copy();
			l_copy.EsObject = CopyOf(EsObject);
			if (UserVariables != null)
			{
				l_copy.UserVariables = new Dictionary<string, EsObject>();
				foreach (KeyValuePair<string, EsObject> l_pair in UserVariables)
				{
					l_copy.UserVariables[l_pair.Key] = CopyOf(l_pair.Value);
				}
			}
			return l_copy;
		}
	}

	/// <summary>
	/// A message to a server plugin. RoomId and ZoneId name the room of a room-level plugin; both are -1
	/// (the default) for a server-level plugin.
	/// </summary>
	public class PluginRequest : EsRequest
	{
		public string PluginName { get; set; }
		public EsObject Parameters { get; set; }
		public int RoomId { get; set; } = -1;
		public int ZoneId { get; set; } = -1;

		internal override EsMessage Copy()
		{
			PluginRequest l_copy = (PluginRequest)base.Copy();
			l_copy.Parameters = CopyOf(Parameters);
			return l_copy;
		}
	}

	/// <summary>A chat message to everyone in a room.</summary>
	public class PublicMessageRequest : EsRequest
	{
		public string Message { get; set; }
		public int RoomId { get; set; }
		public int ZoneId { get; set; }
	}

	/// <summary>A private chat message.</summary>
	public class PrivateMessageRequest : EsRequest
	{
		public string Message { get; set; }
	}

	/// <summary>Leaves a room.</summary>
	public class LeaveRoomRequest : EsRequest
	{
		public int RoomId { get; set; }
		public int ZoneId { get; set; }
	}
}
