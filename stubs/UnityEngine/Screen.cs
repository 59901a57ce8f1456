// Stand-in for the game engine's scripting API (UnityEngine): Screen, Resolution, QualitySettings, SystemInfo and SystemLanguage.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>A display mode: size in pixels and refresh rate (settable, as the game's JSON mapping fills it).</summary>
	public struct Resolution
	{
		private int m_width;
		private int m_height;
		private int m_refreshRate;

		public int width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public int height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		public int refreshRate
		{
			get { return m_refreshRate; }
			set { m_refreshRate = value; }
		}

		internal static Resolution Of(int p_width, int p_height, int p_refreshRate)
		{
			Resolution l_resolution = new Resolution();
			l_resolution.m_width = p_width;
			l_resolution.m_height = p_height;
			l_resolution.m_refreshRate = p_refreshRate;
			return l_resolution;
		}
	}

	/// <summary>
	/// The player's window. Nothing is shown: it keeps the size, full-screen state and cursor flags it is given
	/// (1280x720 windowed at first; the monitor is 1920x1080 at 60 Hz).
	/// </summary>
	public static class Screen
	{
		private static readonly Resolution s_monitor = Resolution.Of(1920, 1080, 60);
		private static readonly Resolution[] s_resolutions =
		{
			Resolution.Of(800, 600, 60),
			Resolution.Of(1024, 768, 60),
			Resolution.Of(1280, 720, 60),
			Resolution.Of(1280, 1024, 60),
			Resolution.Of(1366, 768, 60),
			Resolution.Of(1600, 900, 60),
			Resolution.Of(1920, 1080, 60)
		};

		private static int s_width = 1280;
		private static int s_height = 720;
		private static bool s_fullScreen;
		private static bool s_lockCursor;
		private static bool s_showCursor = true;

		/// <summary>Width of the player's window in pixels.</summary>
		public static int width
		{
			get { return s_width; }
		}

		/// <summary>Height of the player's window in pixels.</summary>
		public static int height
		{
			get { return s_height; }
		}

		public static bool fullScreen
		{
			get { return s_fullScreen; }
			set { s_fullScreen = value; }
		}

		/// <summary>The monitor's current mode (the window size while full screen).</summary>
		public static Resolution currentResolution
		{
			get { return s_fullScreen ? Resolution.Of(s_width, s_height, s_monitor.refreshRate) : s_monitor; }
		}

		/// <summary>The full-screen modes the monitor offers, smallest first.</summary>
		public static Resolution[] resolutions
		{
			get { return (Resolution[])s_resolutions.Clone(); }
		}

		public static bool lockCursor
		{
			get { return s_lockCursor; }
			set { s_lockCursor = value; }
		}

		public static bool showCursor
		{
			get { return s_showCursor; }
			set { s_showCursor = value; }
		}

		/// <summary>Sets the window size and full-screen state.</summary>
		public static void SetResolution(int p_width, int p_height, bool p_fullScreen)
		{
			s_width = p_width;
			s_height = p_height;
			s_fullScreen = p_fullScreen;
		}

		internal static void Reset()
		{
			SetResolution(1280, 720, false);
			s_lockCursor = false;
			s_showCursor = true;
		}
	}

	/// <summary>Rendering quality settings (kept, nothing is drawn).</summary>
	public static class QualitySettings
	{
		private static float s_shadowDistance = 150f;
		private static int s_vSyncCount = 1;
		private static int s_qualityLevel = 3;

		public static float shadowDistance
		{
			get { return s_shadowDistance; }
			set { s_shadowDistance = value; }
		}

		/// <summary>Frames to wait for the display's vertical sync (0 = none).</summary>
		public static int vSyncCount
		{
			get { return s_vSyncCount; }
			set { s_vSyncCount = value; }
		}

		/// <summary>Picks the quality level by index.</summary>
		public static void SetQualityLevel(int p_index)
		{
			s_qualityLevel = p_index;
		}

		internal static void Reset()
		{
			s_shadowDistance = 150f;
			s_vSyncCount = 1;
			s_qualityLevel = 3;
		}
	}

	/// <summary>Puts the device settings (Screen, QualitySettings, AudioListener.volume) back as at start; Host.Reset calls it.</summary>
	internal static class DeviceSettings
	{
		internal static void Reset()
		{
			Screen.Reset();
			QualitySettings.Reset();
			AudioListener.Reset();
		}
	}

	/// <summary>What the machine is: the operating system from .NET, a fixed stand-in graphics device.</summary>
	public static class SystemInfo
	{
		public static string operatingSystem
		{
			get { return Environment.OSVersion.VersionString; }
		}

		public static string graphicsDeviceName
		{
			get { return "Stand-in graphics device"; }
		}

		public static string graphicsDeviceVersion
		{
			get { return "None (nothing is rendered)"; }
		}

		public static string deviceModel
		{
			get { return "PC"; }
		}

		/// <summary>A stable identifier of this machine and user (a hash of their names).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] l_hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(l_hash).ToLowerInvariant();
			}
		}
	}

	/// <summary>The language of the operating system.</summary>
	public enum SystemLanguage
	{
		Afrikaans,
		Arabic,
		Basque,
		Belarusian,
		Bulgarian,
		Catalan,
		Chinese,
		Czech,
		Danish,
		Dutch,
		English,
		Estonian,
		Faroese,
		Finnish,
		French,
		German,
		Greek,
		Hebrew,
		Hungarian,
		Icelandic,
		Indonesian,
		Italian,
		Japanese,
		Korean,
		Latvian,
		Lithuanian,
		Norwegian,
		Polish,
		Portuguese,
		Romanian,
		Russian,
		SerboCroatian,
		Slovak,
		Slovenian,
		Spanish,
		Swedish,
		Thai,
		Turkish,
		Ukrainian,
		Vietnamese
	}
}
