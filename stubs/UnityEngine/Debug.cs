// Stand-in for the game engine's scripting API (UnityEngine): Debug, logging to the console.
using System;

namespace UnityEngine
{
	/// <summary>Logs to the console: Log and LogWarning to standard output, LogError to standard error.</summary>
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return true; }
		}

		public static void Log(object p_message)
		{
			Console.Out.WriteLine(Text(p_message));
		}

		public static void LogWarning(object p_message)
		{
			Console.Out.WriteLine("Warning: " + Text(p_message));
		}

		public static void LogWarning(object p_message, Object p_context)
		{
			LogWarning(p_message);
		}

		public static void LogError(object p_message)
		{
			Console.Error.WriteLine("Error: " + Text(p_message));
		}

		public static void LogError(object p_message, Object p_context)
		{
			LogError(p_message);
		}

		/// <summary>Draws nothing.</summary>
		public static void DrawRay(Vector3 p_start, Vector3 p_direction)
		{
		}

		private static string Text(object p_message)
		{
			return p_message == null ? "Null" : p_message.ToString();
		}
	}
}
