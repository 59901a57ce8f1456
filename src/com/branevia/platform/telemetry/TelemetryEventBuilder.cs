/*
 * Turns a telemetry event into form data: the game key, the event's id and, when the event
 * serializes to non-empty JSON, that JSON lower-cased and Base64-encoded over ASCII bytes.
 */
using System;
using System.Text;
using LitJson;
using UnityEngine;
using com.branevia.platform.rapi;

namespace com.branevia.platform.telemetry
{
	public class TelemetryEventBuilder
	{
		public TelemetryEventBuilder()
		{
			
		}

		/**
		 * Serializes the event.
		 * */
		public static RapiExecutorData BuildEvent(ITelemetryEvent p_evt){
			
			string data = BuildDataString(p_evt);
			
			RapiExecutorData executorData = new RapiExecutorData();
			executorData.AddField("game", "YOUR_GAME_KEY");
			executorData.AddField("event", p_evt.GetId());
			// Data is omitted when the event is null or serializes to an empty string.
			if(!string.IsNullOrEmpty(data)){
				executorData.AddField("data", data);
			}

			return executorData;
		}
		
		/**
		 * Serializes the event. 
		 * */
		private static string BuildDataString(object p_event)
		{
			if(p_event == null){
				return null;
			}

			string json = JsonMapper.ToJson(p_event);
			if(string.IsNullOrEmpty(json)){
				return null;
			}

			//Force a low case because rube goldberg is case insensitive
			json = json.ToLower();

			// Lower-casing changes values as well as field names; Game_Load_10_JS_Enabled arrives
			// as game_load_10_js_enabled.
			return EncodeTo64(json);
		}
		
		/**
		 * Encode a string to a base 64 string.
		 **/		
		private static string EncodeTo64(string p_data)
	    {
			if(string.IsNullOrEmpty(p_data)) return null;
			
		    byte[] textAsBytes = System.Text.Encoding.ASCII.GetBytes(p_data);
		    string parsedString = Convert.ToBase64String(textAsBytes);
		
		    return parsedString;
	    }
	}
}
