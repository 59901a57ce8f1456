// Stand-in for the game engine's scripting API (UnityEngine): PlayerPrefs, key/value preferences kept in memory and in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Preferences by key (int, float or string). Values live in memory and are written through to the file
	/// "PlayerPrefs.txt" in Host.PrefsFolder: one line per key, "type tag (i, f or s) TAB Base64 of the key TAB
	/// Base64 of the value's UTF-8 text". A key read as another type than it was set gives the default.
	/// </summary>
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.txt";

		private static Dictionary<string, object> s_values;

		#region Get

		public static int GetInt(string p_key, int p_defaultValue)
		{
			object l_value;
			return Values.TryGetValue(p_key, out l_value) && l_value is int ? (int)l_value : p_defaultValue;
		}

		/// <summary>The int at the key, 0 when none.</summary>
		public static int GetInt(string p_key)
		{
			return GetInt(p_key, 0);
		}

		/// <summary>The float at the key, 0 when none.</summary>
		public static float GetFloat(string p_key)
		{
			object l_value;
			return Values.TryGetValue(p_key, out l_value) && l_value is float ? (float)l_value : 0f;
		}

		/// <summary>The string at the key, "" when none.</summary>
		public static string GetString(string p_key)
		{
			object l_value;
			return Values.TryGetValue(p_key, out l_value) && l_value is string ? (string)l_value : "";
		}

		public static bool HasKey(string p_key)
		{
			return Values.ContainsKey(p_key);
		}

		#endregion

		#region Set

		public static void SetInt(string p_key, int p_value)
		{
			Values[p_key] = p_value;
			Write();
		}

		public static void SetFloat(string p_key, float p_value)
		{
			Values[p_key] = p_value;
			Write();
		}

		public static void SetString(string p_key, string p_value)
		{
			Values[p_key] = p_value ?? "";
			Write();
		}

		public static void DeleteKey(string p_key)
		{
			Values.Remove(p_key);
			Write();
		}

		/// <summary>Writes the preferences to their file (every change is also written at once).</summary>
		public static void Save()
		{
			Write();
		}

		#endregion

		#region File

		/// <summary>Reloads the preferences from the file in Host.PrefsFolder (none when there is no file): Host.Reset calls it.</summary>
		internal static void ResetForHost()
		{
			s_values = Read();
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = Read();
				}
				return s_values;
			}
		}

		private static string FilePath
		{
			get { return Path.Combine(Host.PrefsFolder, FileName); }
		}

		private static Dictionary<string, object> Read()
		{
			Dictionary<string, object> l_values = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
			{
				return l_values;
			}
			foreach (string l_line in File.ReadAllLines(FilePath))
			{
				string[] l_parts = l_line.Split('\t');
				if (l_parts.Length != 3)
				{
					continue;
				}
				string l_key = Decode(l_parts[1]);
				string l_text = Decode(l_parts[2]);
				switch (l_parts[0])
				{
					case "i":
						l_values[l_key] = int.Parse(l_text, CultureInfo.InvariantCulture);
						break;
					case "f":
						l_values[l_key] = float.Parse(l_text, CultureInfo.InvariantCulture);
						break;
					case "s":
						l_values[l_key] = l_text;
						break;
				}
			}
			return l_values;
		}

		private static void Write()
		{
			StringBuilder l_lines = new StringBuilder();
			foreach (KeyValuePair<string, object> l_entry in Values)
			{
				string l_tag;
				string l_text;
				if (l_entry.Value is int)
				{
					l_tag = "i";
					l_text = ((int)l_entry.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (l_entry.Value is float)
				{
					l_tag = "f";
					l_text = ((float)l_entry.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					l_tag = "s";
					l_text = (string)l_entry.Value;
				}
				l_lines.Append(l_tag).Append('\t').Append(Encode(l_entry.Key)).Append('\t').Append(Encode(l_text)).Append('\n');
			}
			Directory.CreateDirectory(Host.PrefsFolder);
			File.WriteAllText(FilePath, l_lines.ToString());
		}

		private static string Encode(string p_text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(p_text));
		}

		private static string Decode(string p_base64)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(p_base64));
		}

		#endregion
	}
}
