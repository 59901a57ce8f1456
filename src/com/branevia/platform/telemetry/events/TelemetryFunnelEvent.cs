/*
 * Data for one game-load funnel step. Its public fields are serialized by name, lower-cased, as
 * the event data, and it is sent under the id "Funnel".
 */
namespace com.branevia.platform.telemetry.events
{
	public class TelemetryFunnelEvent : ITelemetryEvent
	{
		/// <summary>
		/// Load steps in ascending order; SendFunnelEvent sends each at most once per run and puts
		/// its name in Funnel_Step.
		/// </summary>
		public enum FunnelStep {
			Game_Load_10_JS_Enabled, Game_Load_20_Unity_Found, Game_Load_30_Game_Embedded, Game_Load_40_Game_Loaded, Game_Load_50_CleanUp_Scene_Loaded, 
			Game_Load_60_Menu_Scene_Loaded, Game_Load_70_Menu_UI_Loaded, Game_Load_80_Policy_File_Received, Game_Load_90_Server_Connected,
			Game_Load_100_Server_Authenticated_User, Game_Load_110_User_Profile_Loaded, Game_Load_120_Show_Alias_Screen, Game_Load_130_Show_Home_Screen
		}
		
		//Game information
		public string Game_Version;
		public string Game_Language;
		
		//Client Info
		public string Client_IP;
		public string RumPlayer_Gukey;
		
		//Client Software Details
		public string Client_Browser_Name;
		public string Client_Browser_Version;
		public string Client_Channel;
		
		//Client Hardware Details
		public string Client_Device;
		public string Client_Graphics_Driver;
		public string Client_OS;
		public int Client_Screen_Height;
		public int Client_Screen_Width;
		public string Client_System_Language;
		public string Client_Unity_Version;
		public string Client_Unity_Type;
		/// <summary>
		/// Average ping from the network clock, or 0 when there is none.
		/// </summary>
		public double Client_Latency_Server;
		
		//Event information
		public string Funnel_Type;
		public string Funnel_Step;
		public string Page_Request_Id;
		/// <summary>
		/// Seconds since the previous funnel step, computed from whole-second UTC times.
		/// </summary>
		public int GamePlayer_Time_Since_Last_Step_S;
		
		public TelemetryFunnelEvent()
		{
			
		}

		public string GetId()
		{
			return "Funnel";
		}
	}
}
