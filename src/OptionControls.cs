/*
 * Stores the player's control settings (a KeyCode per KeyType, mouse sensitivity, invert and
 * toggle flags, chat time) and routes Unity input queries through them. A static instance,
 * currentControls, is loaded lazily by GetCurrent from a base64 BinaryFormatter string, and the
 * ISerializable constructor rebuilds it. Save writes that same instance back. The static GetKey,
 * GetKeyDown, GetKeyUp and GetAxis methods map a KeyType to its KeyCode through currentControls
 * and gate it in ValidateInput. ValidateInput combines textbox focus, ControlEnabled and the
 * cached m_checkInputState, which only UpdateInputState refreshes. Binding changes raise
 * onKeyBindingChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class OptionControls : ISerializable, ICloneable
{
	public const float MIN_MOUSE_SENSITIVITY = 1f;
	public const float MAX_MOUSE_SENSITIVITY = 20f;
	public const float MOUSE_SENSITIVITY_EXP = 1.5f;

	public const float MIN_GAME_CHAT_TIME = 1f;
	public const float MAX_GAME_CHAT_TIME = 10f;

	/// <summary>
	/// GetCurrent prefers this key when it exists, and Save deletes it so later loads read the
	/// persistent store under PLAYERPREF_CONTROLS_KEY instead.
	/// </summary>
	private const string BALLISTIC4_CONTROL_PREF_KEY = Serialization.ControlPreset;
	private const string PLAYERPREF_CONTROLS_KEY = "OptionControls";

	private static OptionControls _currentControls;
	public bool saved;

	public static event Action onKeyBindingChanged;

	/// <summary>
	/// Frame number up to which Grenade and Suicide are rejected by ValidateInput; the
	/// ControlEnabled setter moves it 15 frames ahead on every assignment, true or false.
	/// </summary>
	private static int m_EnableFrame;
	private static bool m_controlEnabled;

	public static bool ChatHasFocus;

	/// <summary>
	/// Unlisted KeyType values log a warning and return KeyCode.None. Jump and SpaceBar share
	/// Space, which duplicate checks allow because SpaceBar counts as a special key.
	/// </summary>
	public static KeyCode GetDefaultKeyCode(KeyType p_type)
	{
		switch(p_type)
		{
			case KeyType.Action: return KeyCode.E;
			case KeyType.Aim: return KeyCode.Mouse1;
			case KeyType.Backward: return KeyCode.S;
			case KeyType.Crouch: return KeyCode.LeftControl;
			case KeyType.Escape: return KeyCode.Escape;
			case KeyType.Forward: return KeyCode.W;
			case KeyType.GetPrimaryWeapon: return KeyCode.Alpha1;
			case KeyType.GetSecondaryWeapon: return KeyCode.Alpha2;
			case KeyType.Grenade: return KeyCode.G;
			case KeyType.Left: return KeyCode.A;
			case KeyType.Jump: return KeyCode.Space;
			case KeyType.Melee: return KeyCode.F;
			case KeyType.QuickChangeWeapon: return KeyCode.Q;
			case KeyType.Reload: return KeyCode.R;
			case KeyType.Return: return KeyCode.Return;
			case KeyType.Right: return KeyCode.D;
			case KeyType.Scores: return KeyCode.Tab;
			case KeyType.Shoot: return KeyCode.Mouse0;
			case KeyType.Sprint: return KeyCode.LeftShift;
			case KeyType.Suicide: return KeyCode.K;
			case KeyType.ChatAll: return KeyCode.Y;
			case KeyType.ChatTeam: return KeyCode.T;
			case KeyType.WeaponSecondFunction: return KeyCode.V;
			case KeyType.Menu: return KeyCode.M;
			case KeyType.ToggleFullscreen: return KeyCode.P;
			case KeyType.SpaceBar: return KeyCode.Space;
			case KeyType.None: return KeyCode.None;
			case KeyType.VoteKickYes: return KeyCode.Alpha9;
			case KeyType.VoteKickNo : return KeyCode.Alpha0;
		}

		Debug.LogWarning("[OptionControls] No default key assigment for " + p_type);
		return KeyCode.None;
	}

	/// <summary>
	/// SetDefaultSettings also raises onKeyBindingChanged, so every new instance notifies
	/// subscribers.
	/// </summary>
	public OptionControls()
	{
		InitArrays();

		SetDefaultSettings(this);
	}

	/// <summary>
	/// The chained constructor has already applied full defaults, so gameChatTime, which is not
	/// stored, keeps its default. mouseSensitivityNew stays -1, so the 0..1 value is recomputed
	/// from the stored old-scale number on first read. InitArrays runs again and replaces the array
	/// with all-None entries before each key is read back.
	/// </summary>
	public OptionControls(SerializationInfo info, StreamingContext context) : this()
	{
                InitArrays();

		_mouseSensitivity = info.GetSingle(Serialization.MouseSensitivity);
		invertMouse = info.GetBoolean(Serialization.InvertMouseAxis);
		toggleAim = info.GetBoolean(Serialization.ToggleAimButton);
		toggleCrouch = info.GetBoolean(Serialization.ToggleCrouchButton);

		foreach(KeyType t in Enum.GetValues(typeof(KeyType)))
		{
			try
			{
				// Each KeyType is stored under its enum name. A name missing from the data makes
				// SerializationInfo throw SerializationException, and that one binding falls back
				// to its default.
				this[t] = (KeyCode)info.GetInt32(t.ToString());
			}
			catch(SerializationException)
			{
				this[t] = GetDefaultKeyCode(t);
			}
		}
	}

	public static OptionControls currentControls
	{
		get
		{
			if(_currentControls == null)
			{
				OptionControls res = GetCurrent();
				_currentControls = res;
				return res;
			}
			else return _currentControls;
		}
	}
        
	/// <summary>
	/// Set true only after a stored string was deserialized successfully; stays false when nothing
	/// was stored or loading failed.
	/// </summary>
	public static bool LoadedPlayerControls
	{
		get;
		private set;
	}

        public static bool ControlEnabled
        {
                get { return m_controlEnabled; }
                private set 
                {
			m_controlEnabled = value;

			// There seems to be a bug in Unity, where the input buffer will not be clear as it should when setting ControlEnabled false
			// This problem occurs on build only and will result in players firing right after respawn.
			// Work around: delay input check every time ControlEnabled is set to true.
			m_EnableFrame = Time.frameCount + 15;
                }
        }

	/// <summary>
	/// Kept on the old scale and serialized as is; mouseSensitivityNew caches the 0..1 value, with
	/// -1 meaning it has not been computed yet.
	/// </summary>
	private float _mouseSensitivity;
	private float mouseSensitivityNew = -1f;

	//https://www.wolframalpha.com/input/?i=y+%3D+(((20*x%5E(1.5))-1)%2F19)
	private static float OldSensitivityToNew(float p_old)
	{
		// Inverts NewSensitivityToOld: new = ((1 + 19*old) / 20)^(2/3). For the default old value
		// 0.05263158 (about 1/19), (1 + 1) / 20 = 0.1, 0.1^(2/3) ≈ 0.2154, which rounds to 0.22.
		// An old value of 1 gives exactly 1.
		float val = Mathf.Pow((1f + p_old * 19f) / MAX_MOUSE_SENSITIVITY, 2f / 3f);

		// clamp to 2 decimals
		
		val = Mathf.Round(val / 0.01f) * 0.01f;
		
		return Mathf.Clamp(val, 0.01f, 1f);
	}

	//https://www.wolframalpha.com/input/?i=y%5E(2%2F3)+*+19+%3D+(20*x%5E(1.5)+-+1)
	private static float NewSensitivityToOld(float p_new)
	{
		// Maps the 0..1 value back to the old scale: new 1 gives (20 - 1) / 19 = 1; new 0.22 gives
		// (20 * 0.1032 - 1) / 19 ≈ 0.056.
		float val = ((MAX_MOUSE_SENSITIVITY * Mathf.Pow(p_new, MOUSE_SENSITIVITY_EXP)) - 1f) / 19f;

		return val;
	}

	public float mouseSensitivity
	{
		get 
		{ 
			if(mouseSensitivityNew < 0f)
			{
				mouseSensitivityNew = OldSensitivityToNew(_mouseSensitivity);
			}

			return mouseSensitivityNew;
		}
		set
		{
			// Values are clamped to 0.01..1, the same range OldSensitivityToNew produces, and both
			// the old-scale and the cached values are updated together.
			float val = Mathf.Clamp(value, 0.01f, 1f);
			
			if(_mouseSensitivity == val)
			{
				return;
			}

            _mouseSensitivity = NewSensitivityToOld(val);

			mouseSensitivityNew = val;
    	}
	}

	/// <summary>
	/// Always reads currentControls, not any other instance. Example: sensitivity 0.22 gives t =
	/// 0.22^1.5 ≈ 0.103, so the mouse multiplier is about 2.06; 1 gives the full 20.
	/// </summary>
	private static float RawSensitivity
	{
		get
		{
			// converting the 0..1 units to actual controls sensitivity
			float t = Mathf.Pow( currentControls.mouseSensitivity, MOUSE_SENSITIVITY_EXP);
			return Mathf.Lerp(0f, MAX_MOUSE_SENSITIVITY, t);
		}
	} 

	public bool invertMouse;
	public bool toggleAim;
	public bool toggleCrouch;

	private float _gameChatTime;
	public float gameChatTime
	{
		get 
		{ 
			return _gameChatTime;
		}
		set
		{
			// Stored as a 0..1 fraction, with a default of 4/9.
			float val = Mathf.Clamp(value, 0f, 1f);
			
			if(_gameChatTime == val)
			{
					return;
			}

			_gameChatTime = val;
    	}
	}

	/// <summary>
	/// Last direction returned by ComputeAxis for each movement axis, kept so that holding both
	/// opposite keys keeps the earlier direction.
	/// </summary>
	private float _horizontalAxis;
	private float _verticalAxis;

	private KeyCode[] m_keyCodes = null;

	/// <summary>
	/// Sizes the array to the largest KeyType value plus one, so any member can index it directly
	/// by its integer value. New entries are KeyCode.None.
	/// </summary>
	private void InitArrays()
	{
		int maxID = 0;

		//Finding out maxID for KeyType
		foreach(KeyType t in Enum.GetValues(typeof(KeyType)))
		{
			if((int)t > maxID)
			{
				maxID = (int)t;
			}
		}

		m_keyCodes = new KeyCode[maxID + 1];
	}

	public static void ClearEvent()
	{
		onKeyBindingChanged = null;
	}

	private static void OnKeyBindingChanged()
	{
		if(onKeyBindingChanged != null)
		{
			onKeyBindingChanged();
		}
	}

	/// <summary>
	/// Copies only the bindings from p_controls, not sensitivity or flags, and raises the event
	/// once after all are copied.
	/// </summary>
	public void SetKeys(OptionControls p_controls)
	{
		foreach(KeyType t in Enum.GetValues(typeof(KeyType)))
		{
			this[t] = p_controls[t];
		}

		OnKeyBindingChanged();
	}

	/// <summary>
	/// These types are skipped by RemoveKeys and by duplicate checks, so their keys can also be
	/// bound to other actions.
	/// </summary>
	private static bool IsSpecialKey(KeyType p_type)
	{
		return p_type == KeyType.SpaceBar || p_type == KeyType.Return || p_type == KeyType.Escape || p_type == KeyType.VoteKickYes || p_type == KeyType.VoteKickNo;
	}

	/// <summary>
	/// Unbinds key from every non-special action. The event fires even when nothing was bound to
	/// it.
	/// </summary>
	public void RemoveKeys(KeyCode key)
	{
		//key code none is not allowed, special keys are not allowed
		if(key == KeyCode.None)
		{
			return;
		}
		
		foreach(KeyType t in Enum.GetValues(typeof(KeyType)))
		{
			if(IsSpecialKey(t) == true)
			{
				continue;
			}

			if(this[t] == key)
			{
				this[t] = KeyCode.None;
			}
		}

		OnKeyBindingChanged();
	}

	/// <summary>
	/// Writes an int per KeyType under its enum name, so renaming a KeyType member resets that
	/// binding to its default on the next load. gameChatTime is not written.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue(Serialization.InvertMouseAxis, invertMouse);
		info.AddValue(Serialization.ToggleAimButton, toggleAim);
		info.AddValue(Serialization.ToggleCrouchButton, toggleCrouch);
		info.AddValue(Serialization.MouseSensitivity, _mouseSensitivity);

		foreach(KeyType t in Enum.GetValues(typeof(KeyType)))
		{
			info.AddValue(t.ToString(), (int)this[t]);
		}
	}

	public KeyCode this[KeyType p_type]
	{
		get
		{
			return m_keyCodes[(int)p_type];
		}
		set
		{
			m_keyCodes[(int)p_type] = value;
		}
	}

	public static bool CheckExisting(KeyCode p_code)
	{
		return currentControls.CheckExistingInInstance(p_code);
	}
	
	public bool CheckExistingInInstance(KeyCode p_code)
	{
		foreach( KeyType t in Enum.GetValues( typeof(KeyType) ))
		{
			if(IsSpecialKey(t) == true)
			{
				continue;
			}

			if(this[t] == p_code)
			{
				return true;
			}
		}

		return false;
	}
	
	public static bool m_checkInputState;
	private static GameObject m_lastUISelectedObject;
	private static bool m_selectedObjectIsTextbox;
	private static int m_textBoxActiveLastUpdatedFrame;
	private static Queue<bool> m_wasAnyTextBoxActiveLastFrames = new Queue<bool>();
	/// <summary>
	/// Refreshes the cached gate read by CheckInput, GetAxis and ValidateInput; until this runs
	/// again, a change to ControlEnabled, screen visibility or game end has no effect on that gate.
	/// </summary>
	public static void UpdateInputState()
	{
		UpdateTextboxActiveState();

		m_checkInputState = ControlEnabled
                   && !QCApplication.Instance.UI.AnyScreenVisible
                   && !BaseGameMode.GameEnd;
		
	}

	private static bool CheckInput()
	{
		return m_checkInputState;
	}

	/// <summary>
	/// The queue holds at most the two most recent recorded states and Peek returns the older one.
	/// Once both are present, a textbox losing focus still blocks input for one more recorded
	/// frame, and a newly focused one is reported one frame late.
	/// </summary>
	public static bool IsAnyTextBoxActive
	{
		get
		{
			UpdateTextboxActiveState();
			var queue = m_wasAnyTextBoxActiveLastFrames;
			return queue.Peek();
		}
	}
	
	
	/// <summary>
	/// Runs at most once per frame. The UIInput lookup is redone only when the selected object
	/// changes, but activeInHierarchy is checked on every update.
	/// </summary>
	private static void UpdateTextboxActiveState()
	{
		if(m_textBoxActiveLastUpdatedFrame != Time.frameCount)
		{
			if(m_lastUISelectedObject != UICamera.selectedObject)
			{
				m_lastUISelectedObject = UICamera.selectedObject;
				m_selectedObjectIsTextbox = false;
				if(m_lastUISelectedObject != null && m_lastUISelectedObject.GetComponent<UIInput>() != null)
				{
					m_selectedObjectIsTextbox = true;
				}
			}
			
			bool isTextboxActive;
			if(m_lastUISelectedObject == null || m_lastUISelectedObject.gameObject == null)
			{
				isTextboxActive = false;
			}
			else
			{
				isTextboxActive = m_selectedObjectIsTextbox && m_lastUISelectedObject.gameObject.activeInHierarchy;
			}
			
			var queue = m_wasAnyTextBoxActiveLastFrames;
			queue.Enqueue(isTextboxActive);
			while(queue.Count > 2) 
				queue.Dequeue();
			
			m_textBoxActiveLastUpdatedFrame = Time.frameCount;
		}
	}

	/// <summary>
	/// The order matters. An active textbox blocks everything, chat keys included. Chat,
	/// fullscreen, and Return while control is enabled then pass without the cached gate, so Return
	/// also works while a UI screen is visible. Everything else needs the gate, and Grenade and
	/// Suicide also need the frame delay.
	/// </summary>
	private static bool ValidateInput(KeyType key)
	{
		// No inputs are allowed to fire while any textbox is active. This might cause weird behavior if one of the players have a mouse button bind.
		if(IsAnyTextBoxActive)
		{
			return false;
		}
		
		// These inputs are allowed to fire even if control is disabled.
		if(key == KeyType.ChatAll || key == KeyType.ChatTeam || key == KeyType.ToggleFullscreen || (ControlEnabled && key == KeyType.Return))
		{
			return true;
		}
        
		if(CheckInput() == false)
		{
			return false;
		}
        
		// these keys do NOT fire if there was input within the godmode-grace period
		if(key == KeyType.Grenade || key == KeyType.Suicide)
		{
			return Time.frameCount > m_EnableFrame;
		}
        
		return true;
	}

	public static bool GetKey(KeyType key)
	{
		return GetKey(key, true);
	}

	/// <summary>
	/// Passing false for p_validate skips every gate. Keypad Enter counts for any action whose code
	/// is Return.
	/// </summary>
	public static bool GetKey(KeyType key, bool p_validate)
	{
		if(!p_validate || ValidateInput(key))
		{
			KeyCode button = GetKeyCode(key);

			if(button == KeyCode.Return && Input.GetKey(KeyCode.KeypadEnter))
			{
				return true;
			}

			return Input.GetKey(button);
		}
		else
		{
			return false;
		}
	}

	public static bool GetKeyUp(KeyType key)
	{
		return GetKeyUp(key, true);
	}

	public static bool GetKeyUp(KeyType key, bool p_validate)
	{
		if(!p_validate || ValidateInput(key))
		{
			KeyCode button = GetKeyCode(key);

			if(button == KeyCode.Return && Input.GetKeyUp(KeyCode.KeypadEnter))
			{
				return true;
			}

			return Input.GetKeyUp(button);
		}
		else
		{
			return false;
		}
	}

	public static bool GetKeyDown(KeyType key)
	{
		return GetKeyDown(key, true);
	}

	public static bool GetKeyDown(KeyType key, bool p_validate)
	{
		if(!p_validate || ValidateInput(key))
		{
			KeyCode button = GetKeyCode(key);

			if(button == KeyCode.Return && Input.GetKeyDown(KeyCode.KeypadEnter))
			{
				return true;
			}

			// Keypad 0 and 9 also count for the vote keys, but only while those keys are bound to
			// Alpha0 or Alpha9.
			if(key == KeyType.VoteKickYes || key == KeyType.VoteKickNo)
			{
				if(button == KeyCode.Alpha0 && Input.GetKeyDown(KeyCode.Keypad0))
				{
					return true;
				}
				else if(button == KeyCode.Alpha9 && Input.GetKeyDown(KeyCode.Keypad9))
				{
					return true;
				}
			}

			return Input.GetKeyDown(button);
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Return and SpaceBar always map to fixed keys, whatever is stored for them.
	/// </summary>
	public static KeyCode GetKeyCode(KeyType button)
	{
		if(button == KeyType.Return)
		{
			return KeyCode.Return;
		}
		else if(button == KeyType.SpaceBar)
		{
			return KeyCode.Space;
		}

		return currentControls.m_keyCodes[(int)button];
	}

	/// <summary>
	/// Movement axes call GetKey, so they also pass through ValidateInput after this gate.
	/// </summary>
	public static float GetAxis( AxisType axis )
	{
		float value;

		//Check if player can make inputs (not paused, not inside ui)
		if(CheckInput() == false)
		{
			return 0f;
		}

		switch (axis)
		{
						case AxisType.Horizontal:
								{
										value = ComputeAxis(
												GetKey(KeyType.Left),
												GetKey(KeyType.Right),
												ref currentControls._horizontalAxis
										);
										break;
								}
						case AxisType.MouseX:
								{
					value = Input.GetAxis("Mouse X") * RawSensitivity;
										break;
								}
						case AxisType.MouseY:
								{
										value =
												(currentControls.invertMouse ? -1f : 1f) *
																		Input.GetAxis("Mouse Y") * RawSensitivity;
										break;
								}

						case AxisType.ScrollWheel:
								{
										value = Input.GetAxis("Mouse ScrollWheel");
										break;
								}

						case AxisType.Vertical:
								{
										value = ComputeAxis(
												GetKey(KeyType.Backward),
												GetKey(KeyType.Forward),
												ref currentControls._verticalAxis
										);
										break;
								}
						default:
								{
										value = 0f;
										break;
								}
		}

		return value;
	}

	/// <summary>
	/// With neither key held the result is 0. With one key held it is that direction. With both
	/// held it keeps the current direction, unless at rest, where negative wins. Example: with
	/// Right held the result is 1; pressing Left as well keeps 1; releasing Right then gives -1.
	/// </summary>
	private static float ComputeAxis(bool negative, bool positive, ref float current)
	{
		if(!negative && !positive)
			current = 0f;
		else if(current == 0f || (!negative || !positive))
			current = negative ? -1f : positive ? 1f : current;

		return current;
	}

	/// <summary>
	/// With p_overrideAlways every setting and binding is reset. Without it, a binding is filled
	/// only when it is None and its default is not bound to another non-special action. Because
	/// this is checked in enum order, an earlier fill can block a later one.
	/// </summary>
	public static void SetDefaultSettings(OptionControls p_settings, bool p_overrideAlways = true)
	{
		if(p_overrideAlways)
		{
			p_settings._mouseSensitivity = 0.05263158f;
			p_settings.mouseSensitivityNew = -1f;
			p_settings.invertMouse = false;

			p_settings.toggleAim = true;
			p_settings.toggleCrouch = false;
			p_settings.gameChatTime = 4f/9f;
		}

		foreach(KeyType t in Enum.GetValues(typeof(KeyType)))
		{
			KeyCode code = GetDefaultKeyCode(t);

			//overwrite control only if: control is NONE and the keycode isnt already used
			if( ((p_settings[t] == KeyCode.None) && !p_settings.CheckExistingInInstance(code)) || p_overrideAlways )
			{
				p_settings[t] = code;
			}
		}

		OnKeyBindingChanged();
	}

	public object Clone()
	{
		// The copy gets its own key array, so rebinding it leaves this one unchanged.
		OptionControls l_clone = (OptionControls)this.MemberwiseClone();
		l_clone.m_keyCodes = (KeyCode[])m_keyCodes.Clone();
		return l_clone;
	}

	public static void EnableInput()
	{
                ControlEnabled = true;
	}

        public static void DisableInput()
	{
                ControlEnabled = false;
	}

	/// <summary>
	/// Returns the first KeyCode in enum order that was released this frame, or None.
	/// </summary>
	public static KeyCode GetCurrentKeyUp()
	{
		foreach(KeyCode key in Enum.GetValues(typeof(KeyCode)))
		{
			if(Input.GetKeyUp(key))
			{
				return key;
			}
		}

		return KeyCode.None;
	}

	/// <summary>
	/// Always serializes currentControls, not any other instance. Failures are logged and
	/// swallowed, so the caller cannot tell whether saving succeeded.
	/// </summary>
	public static void Save()
	{
		try
		{
			MemoryStream s = new MemoryStream();
			BinaryFormatter f = new BinaryFormatter();
			f.Serialize(s, currentControls);

			string value = Convert.ToBase64String(s.GetBuffer());

			if(PlayerPrefs.HasKey(BALLISTIC4_CONTROL_PREF_KEY))
			{
				PlayerPrefs.DeleteKey(BALLISTIC4_CONTROL_PREF_KEY);
			}

			Singleton<com.branevia.platform.PersistentPlayerPrefs>.Instance.SetString(PLAYERPREF_CONTROLS_KEY, value);
			Singleton<com.branevia.platform.PersistentPlayerPrefs>.Instance.Save();
		}
		catch(Exception e)
		{
			Debug.LogError("Failed to save controls:\n" + e.StackTrace);
		}
	}

	/// <summary>
	/// Nothing stored yields a fresh default instance. After a successful load, only empty bindings
	/// are filled with defaults. Any failure, including a missing setting name, which has no
	/// per-value fallback, discards everything and returns defaults.
	/// </summary>
	private static OptionControls GetCurrent()
	{
		try
		{
			string value;

			// Convert legacy PlayerPref
			if(!PlayerPrefs.HasKey(BALLISTIC4_CONTROL_PREF_KEY))
			{
				string hybrid5PlayerPrefs = Singleton<com.branevia.platform.PersistentPlayerPrefs>.Instance.GetString(PLAYERPREF_CONTROLS_KEY);
				if(string.IsNullOrEmpty(hybrid5PlayerPrefs))
					return new OptionControls();
					
				value = hybrid5PlayerPrefs;
			}
			else
			{
				value = PlayerPrefs.GetString(BALLISTIC4_CONTROL_PREF_KEY);
			}

			MemoryStream m = new MemoryStream(Convert.FromBase64String(value));
			BinaryFormatter b = new BinaryFormatter();
			OptionControls t = (OptionControls)b.Deserialize(m);

			t.saved = true;
			SetDefaultSettings(t, false);
			LoadedPlayerControls = true;

			return t;
		}
		catch(Exception e)
		{
			if (!LocalCharacter.OFFLINE_MODE)
				Debug.LogError("Failed to load control settings from disk:\n" + e.ToString());
		}

		// Reset to defaults
		OptionControls c = new OptionControls();
		SetDefaultSettings(c);
		return c;
	}

	/// <summary>
	/// Value names used in serialized data; changing one makes existing saved data fail to load.
	/// </summary>
	public class Serialization
	{
		public const string MouseSensitivity = "a";
		public const string InvertMouseAxis = "c";
		public const string ToggleAimButton = "2";
		public const string ToggleCrouchButton = "3";
		public const string ControlPreset = "BS4";
	}
}
