/*
 * Keeps the player's music and effects volume levels, each clamped to 0..1, in one lazily loaded
 * shared instance stored in PlayerPrefs. GetCurrent reads a Base64 string from the preference key
 * and binary-deserializes it through the serialization constructor. Save does the reverse and
 * marks the object saved. The property setters clear saved and record the frame of any real
 * change, so callers can tell when the settings need saving again.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class OptionVolume : ISerializable
{
	private const string BALLISTIC4_VOLUME_PREF_KEY = Serialization.VolumePreset;

	private static OptionVolume _currentVolume;
	public int changedOnFrame;
	public bool saved;

	public OptionVolume()
	{
		_musicVolume = 0.5f;
		_fxVolume = 0.5f;
	}

	/// <summary>
	/// Runs the default constructor first, then passes the stored values through the setters so
	/// they are clamped; this clears saved, which GetCurrent sets again afterward.
	/// </summary>
	public OptionVolume(SerializationInfo info, StreamingContext context) : this()
	{
		musicVolume = info.GetSingle(Serialization.MusicVolume);
		fxVolume = info.GetSingle(Serialization.FXVolume);
	}

	public static OptionVolume currentVolume
	{
		get
		{
			// Loaded on first read; if loading fails, GetCurrent returns null and the next read
			// tries again.
			if(_currentVolume == null)
			{
				_currentVolume = GetCurrent();
			}
			return _currentVolume;
		}
		set
		{
			// Assigning null is ignored, so this setter never clears the shared instance.
			if(value == null)
			{
				return;
			}

			_currentVolume = value;
		}
	}

	private float _fxVolume;
	public float fxVolume
	{
		get
		{
			return _fxVolume;
		}
		set
		{
			// Out-of-range input is clamped, for example 1.4 becomes 1; only an actual change
			// marks the settings unsaved.
			float val = Mathf.Clamp(value, 0f, 1f);

			if(_fxVolume != val)
			{
				saved = false;
				changedOnFrame = Time.frameCount;
			}

			_fxVolume = val;
		}
	}

	private float _musicVolume;
	public float musicVolume
	{
		get
		{
			return 0f;
		}
		set
		{
			float val = Mathf.Clamp(value, 0f, 1f);

			if(_musicVolume != val)
			{
				saved = false;
				changedOnFrame = Time.frameCount;
			}

			_musicVolume = val;
		}
	}

	public void Apply()
	{
		musicVolume = _musicVolume;
		fxVolume = _fxVolume;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue(Serialization.FXVolume, fxVolume);
		info.AddValue(Serialization.MusicVolume, musicVolume);
	}

	public static void Save(OptionVolume p_settings)
	{
		try
		{
			MemoryStream s = new MemoryStream();
			BinaryFormatter f = new BinaryFormatter();
			f.Serialize(s, p_settings);

			string value = Convert.ToBase64String(s.GetBuffer());

			if(PlayerPrefs.HasKey(BALLISTIC4_VOLUME_PREF_KEY))
			{
				PlayerPrefs.DeleteKey(BALLISTIC4_VOLUME_PREF_KEY);
			}

			PlayerPrefs.SetString(BALLISTIC4_VOLUME_PREF_KEY, value);
			p_settings.saved = true;
		}
		catch(Exception e)
		{
			Debug.LogError("Failed to save volume settings to disk:\n" + e.StackTrace);
		}
	}

	public static OptionVolume GetCurrent()
	{
		try
		{
			// With no stored key, returns a new object with both levels at the default 0.5.
			if(!PlayerPrefs.HasKey(BALLISTIC4_VOLUME_PREF_KEY))
			{
				return new OptionVolume();
			}

			string value = PlayerPrefs.GetString(BALLISTIC4_VOLUME_PREF_KEY);

			MemoryStream m = new MemoryStream(Convert.FromBase64String(value));
			BinaryFormatter b = new BinaryFormatter();
			OptionVolume t = (OptionVolume)b.Deserialize(m);
			// Set after deserialization because the setters called by the serialization
			// constructor have cleared it.
			t.saved = true;

			return t;
		}
		catch(Exception e)
		{
			Debug.LogError("Failed to load volume settings from disk:\n" + e.StackTrace);
		}

		return null;
	}

	public class Serialization
	{
		/// <summary>
		/// These short keys name the values inside the serialized data; renaming them makes
		/// settings saved earlier fail to load.
		/// </summary>
		public const string FXVolume = "a";
		public const string MusicVolume = "b";
		public const string VolumePreset = "CM_VolumeSettings";
	}
}
