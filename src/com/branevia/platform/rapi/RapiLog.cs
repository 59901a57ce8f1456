/*
 * Reports a known error code to the platform's log endpoint, sending the sender's type name as
 * data; unknown codes return without any request.
 */
using System;
using System.Collections.Generic;
using com.branevia.platform.rapi;
using com.branevia.ballistic;

namespace com.branevia.platform.rapi
{
	public class RapiLog
	{
		private RapiLog()
		{
			
		}

		public void Log(int p_errorCode, UnityEngine.Object p_sender)
		{
			GameErrors.GameError gameError = Singleton<GameErrors>.Instance.GetError(p_errorCode);	
			if(gameError == null) return;
			
			Dictionary<string, string> data = new Dictionary<string, string>();
			// A null sender throws here.
			data.Add("sender", p_sender.GetType().ToString());
			
            Singleton<PlatformManager>.Instance.ExecutePlatformCall("/rapiLog/noteLog", gameError.CreateRequest(data));	
		}
	}
}
