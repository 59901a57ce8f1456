namespace com.branevia.platform
{
	using Electrotank.Electroserver5.Api;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Class that represents the map_performance CLIENT_VARIABLE
	/// </summary>
	public class MapPerformance
	{
		//EsObject keys for the serialization of the MapPerformance
		public const string CLIENT_MAP_PERFORMANCE = "m";
		/// <summary>
		/// Wire keys; the EsObject constructor must read back what ToEsObject writes.
		/// </summary>
		public const string LOAD_TIME = "a";
		public const string FPS_MAX = "b";
		public const string FPS_MIN = "c";
		public const string FPS_AVERAGE = "d";
		public const string TOTAL_PLAY_TIME = "e";
		public const string CLIENT_QUALITY = "f";
		public const string CLIENT_PING_LAG_COUNT = "pl";
		public const string CLIENT_FRAME_LAG_COUNT = "pf";
	
		// class properties
		private int m_loadTime;
		private int m_totalPlayTime;
		private float m_fpsMax;
		private float m_fpsMin;
		private float m_fpsAverage;
		private float m_startTime;
		private string m_qualitySetting;
		private Dictionary<OptionPresetLevel, float> m_qualityTime;
		private int m_clientPingLagCount;
		private int m_clientFrameLagCount;

		/// <summary>
		/// Creates a new instance of MapPerformance
		/// </summary>
		/// <param name="p_loadTime">map loading time</param>
		public MapPerformance(int p_loadTime)
		{
			m_loadTime = p_loadTime;

			// magic numbers for the fps calculation that will occur in the gameplay
			m_fpsMax = 0;
			m_fpsMin = int.MaxValue;

			m_fpsAverage = 0;
			
			// -1 marks that StopPlaying has not run.
			m_totalPlayTime = -1;
			m_clientPingLagCount = 0;
			m_clientFrameLagCount = 0;
		}

		/// <summary>
		/// Creates a new instance of MapPerformance with the data in the sent EsObject. EsObject must be serialized with the ToEsObject method
		/// of this class
		/// </summary>
		/// <param name="data">EsObject with serialized data for this class</param>
		public MapPerformance(EsObject data)
		{
			m_loadTime = data.getInteger(LOAD_TIME);
			m_fpsMax = data.getFloat(FPS_MAX);
			m_fpsMin = data.getFloat(FPS_MIN);
			m_fpsAverage = data.getFloat(FPS_AVERAGE);
			m_totalPlayTime = data.getInteger(TOTAL_PLAY_TIME);
			m_qualitySetting = data.getString(CLIENT_QUALITY);
			m_clientPingLagCount = data.getInteger(CLIENT_PING_LAG_COUNT);
			m_clientFrameLagCount = data.getInteger(CLIENT_FRAME_LAG_COUNT);
		}

		/// <summary>
		/// Call this to start the playing counter
		/// </summary>
		public void StartPlaying()
		{
			// Must run before SetFPS, which uses the dictionary created here.
			m_qualitySetting = OptionController.CurrentQualityLevel.ToString();
			m_qualityTime = new Dictionary<OptionPresetLevel, float>();
			m_startTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Call this to stop the playing counter 
		/// </summary>
		public void StopPlaying()
		{
			// Whole seconds of real time, truncated. Example: 95.8 s becomes 95.
			m_totalPlayTime = (int)(Time.realtimeSinceStartup - m_startTime);

			// Reports the quality level used longest; on equal times the later entry wins because
			// of the >= comparison.
			float maxQualityTime = 0;

			foreach (KeyValuePair<OptionPresetLevel, float> pair in m_qualityTime)
			{
				if (pair.Value < maxQualityTime)
				{
					continue;
				}
				maxQualityTime = pair.Value;
				m_qualitySetting = pair.Key.ToString();
			}
		}

		public void IterateLagCounts()
		{
			m_clientPingLagCount += 1;
		}

		public void IterateLaggedFramesCount()
		{
			m_clientFrameLagCount += 1;
		}

		/// <summary>
		/// Sets the FPS register criteria. Call this for every frame of the map
		/// </summary>
		/// <param name="p_currentFPS">current FPS</param>
		public void SetFPS(float p_currentFPS)
		{
			OptionPresetLevel currentLevel = OptionController.CurrentQualityLevel;

			if (m_qualityTime.ContainsKey(currentLevel))
			{
				// Counts time per quality level with Time.deltaTime, even for frames with no valid
				// FPS.
				m_qualityTime[currentLevel] = m_qualityTime[currentLevel] + Time.deltaTime;
			}
			else
			{
				m_qualityTime.Add(currentLevel, Time.deltaTime);
			}

			// Samples of zero or below are ignored for min, max and average.
			if (p_currentFPS <= 0)
			{
				return;
			}

			if (p_currentFPS < m_fpsMin)
			{
				m_fpsMin = p_currentFPS;
			}

			if (p_currentFPS > m_fpsMax)
			{
				m_fpsMax = p_currentFPS;
			}

			// Not a true mean: each sample is averaged with the running value, so recent frames
			// weigh most. Example: 60 then 30 gives 45, then 30 gives 37.5.
			if (m_fpsAverage > 0)
			{
				m_fpsAverage += p_currentFPS;
				m_fpsAverage *= 0.5f;
			}
			else
			{
				m_fpsAverage = p_currentFPS;
			}
		}

		/// <summary>
		/// Serializes this instance to an EsObject. The EsObject can be sent as part of the client_variables of a match leave request
		/// </summary>
		public EsObject ToEsObject()
		{
			EsObject result = new EsObject();
			result.setInteger(LOAD_TIME, m_loadTime);
			result.setFloat(FPS_MAX, m_fpsMax);
			result.setFloat(FPS_MIN, m_fpsMin);
			result.setFloat(FPS_AVERAGE, m_fpsAverage);
			result.setInteger(TOTAL_PLAY_TIME, m_totalPlayTime);
			result.setString(CLIENT_QUALITY, m_qualitySetting);
			result.setInteger(CLIENT_FRAME_LAG_COUNT, m_clientFrameLagCount);
			result.setInteger(CLIENT_PING_LAG_COUNT, m_clientPingLagCount);
			return result;
		}
	}
}
