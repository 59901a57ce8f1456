/*
 * Sends telemetry events directly to the telemetry server, outside BasicLoader's queue, and builds
 * game-load funnel events. Each funnel step is sent at most once per run, tracked in a static set,
 * and carries the seconds since the previous step. The first step measures from a time supplied by
 * PlatformCanvas; later steps measure from the previous step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.platform.telemetry.events;

namespace com.branevia.platform.telemetry
{
	public class TelemetryController
	{
		/// <summary>
		/// Null until InitializeTelemetryData runs.
		/// </summary>
		private static string m_deviceUniqueIdentifier;
		private static int m_lastFunnelEventTimeS = 0;
		private static HashSet<TelemetryFunnelEvent.FunnelStep> m_funnelEventsSent;

		public TelemetryController(){}

		public static string DeviceUniqueIdentifier{ 
			get { return m_deviceUniqueIdentifier; } 
		}

		public static void InitializeTelemetryData()
		{
			m_deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
		}

		/**
		 * Sends an event to rapi. 
		 * */
		public static void SendTelemetryEvent(ITelemetryEvent p_evt)
		{			
			// A new executor per event, started immediately.
			RapiExecutor exec = RapiExecutor.GetExecutor();
			//The event goes to the telemetry server, not to the platform server.
			exec.Prepare(Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.General.TelemetryUrl + "/rapiEvent/noteEvent", 
			             TelemetryEventBuilder.BuildEvent(p_evt));
			exec.Execute();
		}

		public static void SendFunnelEvent(TelemetryFunnelEvent.FunnelStep p_step)
		{
			if(m_funnelEventsSent == null){
				m_funnelEventsSent = new HashSet<TelemetryFunnelEvent.FunnelStep>();
			}

			// Repeated steps return before the clock is read, so they do not reset the step timer.
			if(m_funnelEventsSent.Contains(p_step)){
				return;
			}
			
			m_funnelEventsSent.Add(p_step);

			// Seeded only while the stored time is zero or less. Example: seed 1000 and now 1012
			// give 12 seconds; a next step at 1030 gives 18.
			if(m_lastFunnelEventTimeS <= 0){
				m_lastFunnelEventTimeS = Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.LastFunnelEventTimeS;
			}

			int timeNowS = PlatformUtils.GetUTCNowS();

			int timeSinceLastStepS = timeNowS - m_lastFunnelEventTimeS;

			m_lastFunnelEventTimeS = timeNowS;

			// Browser name and version fall back to the platform name and Unity version when
			// unknown, and latency is 0 when no network clock exists.
			SendTelemetryEvent(new TelemetryFunnelEvent(){
				Game_Version = SingletonBehaviour<GameSystem>.Instance.Version.GetClientVersion(),
				Game_Language = "en",
				Client_IP = Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.ClientIPAddress,
				RumPlayer_Gukey = Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Player.PlayerGukey,
				Client_Browser_Name = (ClientTechInfo.BrowserName == null) ? Application.platform.ToString() : ClientTechInfo.BrowserName,
				Client_Browser_Version = (ClientTechInfo.BrowserVersion == null) ? Application.unityVersion : ClientTechInfo.BrowserVersion,
				Client_Channel = Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.General.Channel,
				Client_Device = ClientTechInfo.GetDeviceModel(),
				Client_Graphics_Driver = SystemInfo.graphicsDeviceName + " - " + SystemInfo.graphicsDeviceVersion,
				Client_OS = SystemInfo.operatingSystem,
				Client_Screen_Height = Screen.currentResolution.height,
				Client_Screen_Width = Screen.currentResolution.width,
				Client_System_Language = ClientTechInfo.GetSystemLanguage(),
				Client_Unity_Version = Application.unityVersion,
				Client_Unity_Type = (Debug.isDebugBuild) ? "debug" : "release",		
				Client_Latency_Server = (NetworkManager.networkManager==null || NetworkManager.networkManager.clock==null) ? 0 : NetworkManager.networkManager.clock.averagePing,
				Funnel_Type = "game_load",
				Funnel_Step = p_step.ToString(),
				Page_Request_Id = Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.General.RequestId,
				GamePlayer_Time_Since_Last_Step_S = timeSinceLastStepS
			});
		}
	}
}
