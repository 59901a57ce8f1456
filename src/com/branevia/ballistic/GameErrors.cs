/*
 * Keeps a table of known client errors keyed by numeric code, each with a name, title, message and
 * severity, and builds the form data used to report one. The constructor fills the table with code
 * 1000 only. GetError returns null for any other code.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.branevia.ballistic
{
	public class GameErrors
	{
		public class GameError
		{
			public enum ErrorSeverity {
				WARN, ERROR
			}
			
			private int m_code;
			public int Code { get { return m_code; } }
			
			private string m_uniqueName;
			/// <summary>
			/// The prefix is added only on read; CreateRequest sends the bare stored name.
			/// </summary>
			public string UniqueName { get { return "ballistic.gameclient."+m_uniqueName; } }
			
			private string m_title;
			public string Title { get { return m_title; } }
			
			private string m_message;	
			public string Message { get { return m_message; } }	
			
			private ErrorSeverity m_severity;		
			public ErrorSeverity Severity { get { return m_severity; } }	
			
			public GameError(int p_code, string p_uniqueName, string p_title, string p_message, ErrorSeverity p_severity)
			{
				m_code = p_code;
				m_uniqueName = p_uniqueName;
				m_title = p_title;
				m_message = p_message;
				m_severity = p_severity;
			}
			
		    /// <summary>
		    /// Sends the game key, the client version, the severity as "WARN" or "ERROR", and the
		    /// bare name. Extra data is converted to JSON, then Base64 over ASCII bytes, so
		    /// non-ASCII characters become '?'; it is left out when null or empty.
		    /// </summary>
		    public RapiExecutorData CreateRequest(Dictionary<string, string> data)
		    {
		        RapiExecutorData retorno = new RapiExecutorData();
				retorno.AddField("game", "YOUR_GAME_KEY");
				retorno.AddField("gameVersion", SingletonBehaviour<GameSystem>.Instance.Version.GetClientVersion());
				retorno.AddField("level", m_severity.ToString());
				retorno.AddField("name", m_uniqueName);

				if (data != null && data.Count > 0)
		        {
		            string dataString = LitJson.JsonMapper.ToJson(data);
                    dataString = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(dataString));
		            retorno.AddField("data", dataString);
		        }

		        return retorno;
		    }
   		}
		
		private Dictionary<int, GameError> m_errors;
		
		private GameErrors()
		{
			m_errors = new Dictionary<int, GameError>();
			// The dictionary key equals the error's own Code, so lookup and Code agree.
			m_errors.Add(1000, new GameError(
				1000,
				"ServerNotFound",
				"Server Not Found",
				"Game was unable to connect to the account server at this time. Try again later.",
				GameError.ErrorSeverity.ERROR
				));
		}
		
		public GameError GetError(int p_code)
		{
			if(m_errors == null || !m_errors.ContainsKey(p_code)){
				return null;
			}
			
			return m_errors[p_code];
		}
	}
}
