// Stand-in for the game engine's scripting API (UnityEngine): Host, the stand-in's own API (not engine API) with which a host program or test plays the engine's part.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// The engine's part, for the host program and the tests: plays frames, registers scenes and prefabs, places scene
	/// objects, feeds input, answers the hosting page's calls, sets the folders and resets everything.
	/// </summary>
	public static class Host
	{
		#region Frame loop

		/// <summary>
		/// Runs frames: time advances, input edges update, Start, FixedUpdate (per fixed step), Update, coroutines,
		/// Invoke timers, LateUpdate, OnGUI, end-of-frame coroutines, then deferred Destroy and pending level loads.
		/// </summary>
		public static void Step(int p_frames = 1, float p_deltaTime = 1f / 30f)
		{
			for (int i = 0; i < p_frames; i++)
			{
				Runtime.Step(p_deltaTime);
			}
		}

		/// <summary>Steps until the condition holds (checked before each frame), at most p_maxFrames frames; returns whether it held.</summary>
		public static bool StepUntil(Func<bool> p_condition, int p_maxFrames, float p_deltaTime = 1f / 30f)
		{
			for (int i = 0; i < p_maxFrames; i++)
			{
				if (p_condition())
				{
					return true;
				}
				Runtime.Step(p_deltaTime);
			}
			return p_condition();
		}

		#endregion

		#region Scenes

		/// <summary>Makes a level of that name loadable; loading it runs the builder, which makes the level's objects.</summary>
		public static void RegisterScene(string p_name, Action p_builder)
		{
			Runtime.RegisterScene(p_name, p_builder);
		}

		/// <summary>
		/// Finds or makes the GameObjects along a '/'-separated path (root first), adds T to the last and fills its
		/// unset serialized fields as scene data would ("" strings, empty arrays/lists, new [Serializable] objects,
		/// a blank child object named after each Component/GameObject field, recursively to a small depth); the new
		/// components then get Awake/OnEnable. Returns the component.
		/// </summary>
		public static T Place<T>(string p_path) where T : Component
		{
			return Runtime.Place<T>(p_path);
		}

		/// <summary>
		/// Makes the prefab of that asset name loadable from its asset bundle (the bundle file named after the MD5 of the
		/// name, as the game's are): asking the bundle for it runs the builder, which makes the prefab out of the scene
		/// (under an inactive object kept across level loads, as an asset is).
		/// </summary>
		public static void RegisterPrefab(string p_assetName, Func<GameObject> p_builder)
		{
			AssetBundle.Register(p_assetName, p_builder);
		}

		/// <summary>A blank audio clip of that name and length in seconds, as a scene's sound asset (its art missing).</summary>
		public static AudioClip Sound(string p_name, float p_length)
		{
			return new AudioClip(p_name, p_length);
		}

		#endregion

		#region Input

		public static void PressKey(KeyCode p_key)
		{
			Input.Press(p_key);
		}

		public static void ReleaseKey(KeyCode p_key)
		{
			Input.Release(p_key);
		}

		public static void SetAxis(string p_axis, float p_value)
		{
			Input.SetAxis(p_axis, p_value);
		}

		public static void PressMouseButton(int p_button)
		{
			Input.Press(KeyCode.Mouse0 + p_button);
		}

		public static void ReleaseMouseButton(int p_button)
		{
			Input.Release(KeyCode.Mouse0 + p_button);
		}

		public static void SetMousePosition(Vector3 p_position)
		{
			Input.SetMousePosition(p_position);
		}

		#endregion

		#region Immediate-mode GUI

		/// <summary>
		/// The controls the last frame's OnGUI calls asked for, in order, each as "Kind:text" (Box, Label, Button,
		/// TextField, Toggle).
		/// </summary>
		public static IList<string> GuiControls
		{
			get { return GuiPass.LastControls.AsReadOnly(); }
		}

		/// <summary>Clicks the GUILayout button with this text: it returns true once, in the next OnGUI pass that asks for it.</summary>
		public static void ClickGuiButton(string p_text)
		{
			GuiPass.Click(p_text);
		}

		#endregion

		#region Hosting page bridge

		/// <summary>What Application.ExternalCall(function, args) calls (the hosting page).</summary>
		public static Action<string, object[]> ExternalCall { get; set; }

		/// <summary>What Application.ExternalEval(script) calls (the hosting page).</summary>
		public static Action<string> ExternalEval { get; set; }

		#endregion

		#region Folders

		/// <summary>Application.dataPath (the player plays a web player, so this is a URL; default file:// of the working folder).</summary>
		public static string DataPath { get; set; } = "file://" + Directory.GetCurrentDirectory().Replace('\\', '/');

		/// <summary>The folder Resources.Load reads &lt;name&gt;.&lt;ext&gt; from.</summary>
		public static string ResourcesFolder { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Resources");

		/// <summary>The folder the PlayerPrefs file lives in.</summary>
		public static string PrefsFolder { get; set; } = Path.Combine(Path.GetTempPath(), "engine-stand-in-prefs");

		#endregion

		#region Quitting

		/// <summary>The player quits (the page is closed): every live behaviour gets OnApplicationQuit.</summary>
		public static void Quit()
		{
			Runtime.Quit();
		}

		#endregion

		#region Reset

		/// <summary>
		/// Destroys every object (DontDestroyOnLoad ones too) without running a frame, clears scenes, prefabs, input, the page
		/// handlers, pending loads/invokes/coroutines/destroys, resets Time and the device settings (Screen, QualitySettings,
		/// AudioListener), empties the download cache and reloads PlayerPrefs from its folder.
		/// </summary>
		public static void Reset()
		{
			Runtime.Reset();
			ExternalCall = null;
			ExternalEval = null;
			PlayerPrefs.ResetForHost();
			Caching.ResetForHost();
			AssetBundle.ResetForHost();
			DeviceSettings.Reset();
		}

		#endregion
	}
}
