/*
 * String key-value preferences stored in the user profile's ClientPrefs as Base64 of a binary
 * record: an Int32 count followed by each key and value written by BinaryWriter. The dictionary is
 * loaded once, on first use, and SetString only changes it in memory, so Save must be called to
 * send it on through PlatformManager and copy it into the profile.
 */
namespace com.branevia.platform
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using com.branevia.ballistic.platform;
	using UnityEngine;

	public class PersistentPlayerPrefs
	{
		private Dictionary<string, string> m_preferences;

		/// <summary>
		/// The one shared instance, built on first use.
		/// </summary>
		public static PersistentPlayerPrefs Instance
		{
			get { return Singleton<PersistentPlayerPrefs>.Instance; }
		}

		private PersistentPlayerPrefs() {}

		private Dictionary<String, String> Preferences
		{
			get
			{
				if (this.m_preferences == null)
				{
					Dictionary<String, String> loaded = this.Load();
					// Null means there is no profile or no stored string, which starts an empty
					// set.
					if (loaded == null)
					{
						this.m_preferences = new Dictionary<string, string>();
					}
					else
					{
						this.m_preferences = loaded;
					}
				}
				return this.m_preferences;
			}
		}

		private Dictionary<String, String> Load()
		{
			if (UserProfile.Instance != null)
			{
				String persitentPlayerPrefs = UserProfile.Instance.UserData.Preferences.ClientPrefs;
				if (!string.IsNullOrEmpty(persitentPlayerPrefs)) {
					Dictionary<String, String> result = new Dictionary<String, String> ();
					MemoryStream inputMemoryStream = new MemoryStream (Convert.FromBase64String(persitentPlayerPrefs));
					BinaryReader br = new BinaryReader (inputMemoryStream);
					Int32 dicLenght = br.ReadInt32 ();
					for (Int32 i = 0; i < dicLenght; i++) {
						String key = br.ReadString ();
						String value = br.ReadString ();
						// Add throws if the stored data repeats a key.
						result.Add (key, value);
					}
					return result;
				}
			}
			return null;
		}

		public void Save()
		{
			MemoryStream outputMemStream = new MemoryStream();
			BinaryWriter binWriter = new BinaryWriter(outputMemStream);

			binWriter.Write(Preferences.Count);
			foreach (KeyValuePair<string, string> keyValue in Preferences)
			{
				binWriter.Write(keyValue.Key);
				binWriter.Write(keyValue.Value);
			}

			String st = Convert.ToBase64String(outputMemStream.GetBuffer());
			binWriter.Flush ();
			Singleton<PlatformManager>.Instance.SavePlayerPrefs(st);
			// Copying the string into the profile keeps later reads of ClientPrefs in line with
			// what was just saved.
			UserProfile.Instance.UserData.Preferences.ClientPrefs = st;
		}


		public bool HasKey(string key)
		{
			if (Preferences == null)
			{
				return false;
			}

			return Preferences.ContainsKey(key);
		}

		public string GetString(string key)
		{
			if (Preferences == null)
			{
				return null;
			}
			if (Preferences.ContainsKey(key))
			{
				return Preferences[key];
			}
			return null;
		}

		public bool SetString(string key, string value)
		{
			if (Preferences == null)
			{
				return false;
			}

			// Adds or overwrites the key; nothing is stored remotely until Save.
			Preferences[key] = value;

			return true;
		}
	}
}
