/*
 * Describes the client's game version, platform, language, graphics and screen, and moves that
 * description to and from an EsObject. GetClientTechInfo fills a fresh instance from Unity's
 * SystemInfo, Application and Screen, plus the two static browser fields, and uses GetDeviceType,
 * GetSystemLanguage and GetDeviceModel for the derived values. ToEsObject writes every field under
 * a one-letter key, and the EsObject constructor reads the same keys back, so the two must stay in
 * step.
 */
namespace com.branevia.platform
{
	using System;
	using Electrotank.Electroserver5.Api;
	using com.branevia.ballistic.platform;
	using UnityEngine;

	public class ClientTechInfo
	{
		/// <summary>
		/// One-letter EsObject keys shared by ToEsObject and the EsObject constructor; changing one
		/// means data written under the old key is no longer read into that field.
		/// </summary>
		private const string GAME_VERSION = "a";
		private const string GAME_LANGUAGE = "b";
		private const string CLIENT_DEVICE_TYPE = "c";
		private const string CLIENT_OS = "d";
		private const string CLIENT_SYSTEM_LANGUAGE = "e";
		private const string CLIENT_BROWSER_NAME = "f";
		private const string CLIENT_BROWSER_VERSION = "g";
		private const string CLIENT_GRAPHICS_DRIVER = "h";
		private const string CLIENT_UNITY_VERSION = "i";
		private const string CLIENT_UNITY_TYPE = "j";
		private const string CLIENT_SCREEN_WIDTH = "k";
		private const string CLIENT_SCREEN_HEIGHT = "l";
		private const string CLIENT_DEVICE_MODEL = "m";
		/// <summary>
		/// Static fallbacks filled from outside this class; while either is null, GetClientTechInfo
		/// reports the Unity platform name or Unity version in its place.
		/// </summary>
		public static string BrowserName;
		public static string BrowserVersion;

		public string GameVersion;
		public string GameLanguage;
		public string ClientDeviceType;
		public string ClientDeviceModel;
		public string ClientOS;
		public string ClientSystemLanguage;
		public string ClientBrowserName;
		public string ClientBrowserVersion;
		public string ClientGraphicsDriver;
		public string ClientUnityVersion;
		public string ClientUnityType;
		public Int32 ClientScreenWidth;
		public Int32 ClientScreenHeight;

		/// <summary>
		/// Placeholder values for every field, with -1 marking an unknown screen size;
		/// GetClientTechInfo overwrites all of them.
		/// </summary>
		public ClientTechInfo()
		{
			GameVersion = "NotImplemented";
			GameLanguage = "en";
			ClientDeviceType = "NotImplemented";
			ClientOS = "NotImplemented";
			ClientSystemLanguage = "NotImplemented";
			ClientBrowserName = "NotImplemented";
			ClientBrowserVersion = "NotImplemented";
			ClientGraphicsDriver = "NotImplemented";
			ClientUnityVersion = "NotImplemented";
			ClientUnityType = "NotImplemented";
			ClientScreenWidth = -1;
			ClientScreenHeight = -1;
			ClientDeviceModel = "NotImplemented";
		}

		/// <summary>
		/// Expects data laid out as ToEsObject writes it, with screen width and height as integers
		/// and every other field as a string.
		/// </summary>
		public ClientTechInfo(EsObject data)
		{
			GameVersion = data.getString(GAME_VERSION);
			GameLanguage = data.getString(GAME_LANGUAGE);
			ClientDeviceType = data.getString(CLIENT_DEVICE_TYPE);
			ClientOS = data.getString(CLIENT_OS);
			ClientSystemLanguage = data.getString(CLIENT_SYSTEM_LANGUAGE);
			ClientBrowserName = data.getString(CLIENT_BROWSER_NAME);
			ClientBrowserVersion = data.getString(CLIENT_BROWSER_VERSION);
			ClientGraphicsDriver = data.getString(CLIENT_GRAPHICS_DRIVER);
			ClientUnityVersion = data.getString(CLIENT_UNITY_VERSION);
			ClientUnityType = data.getString(CLIENT_UNITY_TYPE);
			ClientScreenWidth = data.getInteger(CLIENT_SCREEN_WIDTH);
			ClientScreenHeight = data.getInteger(CLIENT_SCREEN_HEIGHT);
			ClientDeviceModel = data.getString(CLIENT_DEVICE_MODEL);
		}

		public EsObject ToEsObject()
		{
			EsObject data = new EsObject();
			data.setString(GAME_VERSION, GameVersion);
			data.setString(GAME_LANGUAGE, GameLanguage);
			data.setString(CLIENT_DEVICE_TYPE, ClientDeviceType);
			data.setString(CLIENT_OS, ClientOS);
			data.setString(CLIENT_SYSTEM_LANGUAGE, ClientSystemLanguage);
			data.setString(CLIENT_BROWSER_NAME, ClientBrowserName);
			data.setString(CLIENT_BROWSER_VERSION, ClientBrowserVersion);
			data.setString(CLIENT_GRAPHICS_DRIVER, ClientGraphicsDriver);
			data.setString(CLIENT_UNITY_VERSION, ClientUnityVersion);
			data.setString(CLIENT_UNITY_TYPE, ClientUnityType);
			data.setInteger(CLIENT_SCREEN_WIDTH, ClientScreenWidth);
			data.setInteger(CLIENT_SCREEN_HEIGHT, ClientScreenHeight);
			data.setString(CLIENT_DEVICE_MODEL, ClientDeviceModel);

			return data;
		}

		public static ClientTechInfo GetClientTechInfo()
		{
			ClientTechInfo result = new ClientTechInfo();

			// The version comes from the GameSystem singleton, while the game language is always
			// reported as "en" whatever the system language is.
			result.GameVersion = SingletonBehaviour<GameSystem>.Instance.Version.GetClientVersion();
			result.GameLanguage = "en";
			result.ClientDeviceType = ClientTechInfo.GetDeviceType();
			result.ClientOS = SystemInfo.operatingSystem;
			result.ClientSystemLanguage = ClientTechInfo.GetSystemLanguage();
			// Falls back to Application.platform as text when no browser name was set, so a build
			// outside a browser still sends a value here.
			result.ClientBrowserName = (ClientTechInfo.BrowserName != null ? ClientTechInfo.BrowserName : Application.platform.ToString());
			result.ClientBrowserVersion = (ClientTechInfo.BrowserVersion != null ? ClientTechInfo.BrowserVersion : Application.unityVersion);
			// Joins the device name and version into one string as name + " - " + version.
			result.ClientGraphicsDriver = SystemInfo.graphicsDeviceName + " - " + SystemInfo.graphicsDeviceVersion;
			result.ClientUnityVersion = Application.unityVersion;
			// Reported as "debug" or "release" from Unity's development-build flag.
			result.ClientUnityType = (Debug.isDebugBuild ? "debug" : "release");
			// Uses the display's current resolution, not the size of the game window.
			result.ClientScreenWidth = Screen.currentResolution.width;
			result.ClientScreenHeight = Screen.currentResolution.height;
			result.ClientDeviceModel = GetDeviceModel();

			return result;
		}

		public static String GetDeviceModel()
		{
			return SystemInfo.deviceModel;
		}

		public static String GetDeviceType()
		{
			// Groups Unity platforms into five labels; any platform not listed falls to the
			// default and is reported as "unity editor", the same as the two editor cases.
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
				case RuntimePlatform.IPhonePlayer:
					return "mobile";

				case RuntimePlatform.WindowsWebPlayer:
				case RuntimePlatform.OSXWebPlayer:
				case RuntimePlatform.FlashPlayer:
					return "web browser";

				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.LinuxPlayer:
					return "desktop";

				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.OSXEditor:
					return "unity editor";

				case RuntimePlatform.PS3:
				case RuntimePlatform.XBOX360:
					return "video game console";

				default: 
					return "unity editor";
			}
		}

		public static String GetSystemLanguage()
		{
			// Maps Unity's SystemLanguage to the short codes given case by case below; a value not
			// listed there falls to the default, which asks the .NET current culture instead.
			switch (Application.systemLanguage)
			{
				case SystemLanguage.Afrikaans:
					return "af";
				case SystemLanguage.Arabic:
					return "ar";
				case SystemLanguage.Basque:
					return "ba";
				case SystemLanguage.Belarusian:
					return "be";
				case SystemLanguage.Bulgarian:
					return "bg";
				case SystemLanguage.Catalan:
					return "ca";
				case SystemLanguage.Chinese:
					return "zh";
				case SystemLanguage.Czech:
					return "cs";
				case SystemLanguage.Danish:
					return "da";
				case SystemLanguage.Dutch:
					return "nl";
				case SystemLanguage.English:
					return "en";
				case SystemLanguage.Estonian:
					return "et";
				case SystemLanguage.Faroese:
					return "fo";
				case SystemLanguage.Finnish:
					return "fn";
				case SystemLanguage.French:
					return "fr";
				case SystemLanguage.German:
					return "de";
				case SystemLanguage.Greek:
					return "el";
				case SystemLanguage.Hebrew:
					return "he";
				case SystemLanguage.Hungarian:
					return "hu";
				case SystemLanguage.Icelandic:
					return "is";
				case SystemLanguage.Indonesian:
					return "id";
				case SystemLanguage.Italian:
					return "it";
				case SystemLanguage.Japanese:
					return "ja";
				case SystemLanguage.Korean:
					return "ko";
				case SystemLanguage.Latvian:
					return "lv";
				case SystemLanguage.Lithuanian:
					return "lt";
				case SystemLanguage.Norwegian:
					return "no";
				case SystemLanguage.Polish:
					return "pl";
				case SystemLanguage.Portuguese:
					return "pt";
				case SystemLanguage.Romanian:
					return "ro";
				case SystemLanguage.Russian:
					return "ru";
				case SystemLanguage.SerboCroatian:
					return "sh";
				case SystemLanguage.Slovak:
					return "sk";
				case SystemLanguage.Slovenian:
					return "sl";
				case SystemLanguage.Spanish:
					return "es";
				case SystemLanguage.Swedish:
					return "sd";
				case SystemLanguage.Thai:
					return "th";
				case SystemLanguage.Turkish:
					return "tr";
				case SystemLanguage.Ukrainian:
					return "uk";
				case SystemLanguage.Vietnamese:
					return "vi";
				default: 
					// Takes the culture's two-letter name in lower case, e.g. "pt" for a
					// Portuguese culture; only when that is empty does it try the three-letter
					// name.
					string isoLang = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();

					if (string.IsNullOrEmpty(isoLang))
					{
						isoLang =System.Globalization.CultureInfo.CurrentCulture.ThreeLetterISOLanguageName.ToLower();
					}

					// "iv" is what .NET reports for the invariant culture, so it and an empty name
					// both mean no real language was found, and the result is "unknown".
					if (isoLang.Equals("iv") || string.IsNullOrEmpty(isoLang))
					{
						return "unknown";
					}

					return isoLang;
			}
		}
	}
}
