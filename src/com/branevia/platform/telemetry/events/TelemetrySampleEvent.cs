/*
 * Sample session event whose fields carry preset values, except the first-session flag and session
 * XP, which stay false and 0. Serializing it yields one JSON member per public field. Some names
 * differ from TelemetryFunnelEvent only in case, such as Rumplayer_Gukey and RumPlayer_Gukey; they
 * match once the builder lower-cases the JSON.
 */
namespace com.branevia.platform.telemetry.events
{
	public class TelemetrySampleEvent
	{
		//Server and client info
		public string Server_ID = "sample's server";
		public string Client_Browser_Name = "osxeditor";
		public string Client_Browser_Version = "3.5.7f6";
		public string Client_Channel = "rb";
		public string Client_Type = "unity editor";
		public string Client_Device = "macbookpro8,2";
		public string Client_Graphics_Driver = "ati radeon hd 6750m opengl engine - opengl 2.1 [2.1 ati-1.0.29]";
		public string Client_IP = "192.168.0.232";
		public string Client_OS = "mac os x 10.8.2";
		public int Client_Screen_Height = 1080;
		public int Client_Screen_Width = 1920;
		public string Client_System_Language = "en";
		public string Client_Unity_Type = "debug";	
		public string Client_Unity_Version = "3.5.7f6";
		
		//Game and Player info
		public string Gameplayer_Gukey = "SAMPLE_GAMEPLAYER_GUKEY";
		public bool Gameplayer_Is_First_Session;
		public int Gameplayer_Level = 9;
		public int Gameplayer_Num_Sessions = 100;
		public long Gameplayer_Total_Time_S = 39854;
		public int Gameplayer_XP = 38844;
		public string Game_Language = "en";
		public string Game_Version = "6695";
		public double Client_Latency_Server = -1;
		public string Rumplayer_Gukey = "SAMPLE_RUMPLAYER_GUKEY";
		
		//Specific data - This is the example data for a session reference it in rube goldberg dashboard
		public string Session_ID = "5b32653bff047c3eb3143b5d792b44c3";
		public int Gameplayer_Num_Wins = 18;
		public int Gameplayer_Num_Losses = 14;
		public double Gameplayer_Kill_Death_Ratio_Lifetime = 0.9771987;
		public int Session_XP_Gained;
		public int Gameplayer_Gold_Earned = 7316;
		public int Gameplayer_Gold_Used = 223775;
		public int Gameplayer_Gold_Balance = 781945;
		public int Session_Duration_S = 8;
		public string Session_End_Reason = "notimplemented";
		
		public TelemetrySampleEvent()
		{
			
		}

		/// <summary>
		/// The event name sent alongside this sample's data.
		/// </summary>
		public string GetId()
		{
			return "event_sent_from_client";
		}
	}
}
