// Stand-in for the game engine's scripting API (UnityEngine): Application (levels, platform, hosting page bridge).
namespace UnityEngine
{
	/// <summary>
	/// The running player. It plays a web player in a hosting page: ExternalCall/ExternalEval go to the host's
	/// handlers, levels are the scenes the host registered (Host.RegisterScene).
	/// </summary>
	public static class Application
	{
		private static bool s_runInBackground;

		#region Player

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.WindowsWebPlayer; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string unityVersion
		{
			get { return "4.6.9f1"; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static bool runInBackground
		{
			get { return s_runInBackground; }
			set { s_runInBackground = value; }
		}

		/// <summary>The folder the player's data is under (Host.DataPath).</summary>
		public static string dataPath
		{
			get { return Host.DataPath; }
		}

		/// <summary>The URL of the player's data file: Host.DataPath + "/player.unity3d" (no query).</summary>
		public static string absoluteURL
		{
			get { return Host.DataPath + "/player.unity3d"; }
		}

		/// <summary>Renders nothing, so no screenshot is written.</summary>
		public static void CaptureScreenshot(string p_fileName, int p_superSize)
		{
		}

		#endregion

		#region Levels

		public static string loadedLevelName
		{
			get { return Runtime.s_loadedLevelName; }
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the level, at the end of this frame.</summary>
		public static void LoadLevel(string p_name)
		{
			Runtime.RequestLoad(p_name, false);
		}

		/// <summary>Builds the level beside the loaded objects, at the end of this frame.</summary>
		public static void LoadLevelAdditive(string p_name)
		{
			Runtime.RequestLoad(p_name, true);
		}

		public static AsyncOperation LoadLevelAsync(string p_name)
		{
			return Runtime.RequestLoad(p_name, false);
		}

		/// <summary>True for the levels the host registered.</summary>
		public static bool CanStreamedLevelBeLoaded(string p_name)
		{
			return Runtime.HasScene(p_name);
		}

		/// <summary>1 for the levels the host registered (all there is), 0 for others.</summary>
		public static float GetStreamProgressForLevel(string p_name)
		{
			return Runtime.HasScene(p_name) ? 1f : 0f;
		}

		#endregion

		#region Hosting page

		/// <summary>Calls a function of the hosting page (Host.ExternalCall); nothing when no page is there.</summary>
		public static void ExternalCall(string p_functionName, params object[] p_args)
		{
			if (Host.ExternalCall != null)
			{
				Host.ExternalCall(p_functionName, p_args);
			}
		}

		/// <summary>Runs script in the hosting page (Host.ExternalEval); nothing when no page is there.</summary>
		public static void ExternalEval(string p_script)
		{
			if (Host.ExternalEval != null)
			{
				Host.ExternalEval(p_script);
			}
		}

		#endregion
	}
}
