// Stand-in for the NGUI UI toolkit: NGUITools, helpers for activating, finding and layering objects.
using UnityEngine;

/// <summary>Helpers over GameObjects: activation, parent search, layers, cameras, names; the UI sound volume.</summary>
public static class NGUITools
{
	private const string c_soundKey = "Sound";
	private static bool s_soundLoaded;
	private static float s_soundVolume = 1f;

	#region Sound

	/// <summary>The volume of UI sounds, 0 to 1; kept in PlayerPrefs under "Sound" (1 until set).</summary>
	public static float soundVolume
	{
		get
		{
			if (!s_soundLoaded)
			{
				s_soundLoaded = true;
				s_soundVolume = PlayerPrefs.HasKey(c_soundKey) ? PlayerPrefs.GetFloat(c_soundKey) : 1f;
			}
			return s_soundVolume;
		}
		set
		{
			s_soundLoaded = true;
			if (s_soundVolume != value)
			{
				s_soundVolume = value;
				PlayerPrefs.SetFloat(c_soundKey, value);
			}
		}
	}

	#endregion

	#region Objects

	/// <summary>
	/// Activates or deactivates the object. Activating also activates its children, recursively, where all the
	/// children of an object are inactive (a hierarchy switched off child by child comes back whole); where a
	/// child is already active, the children keep their states.
	/// </summary>
	public static void SetActive(GameObject p_go, bool p_state)
	{
		if (p_state)
		{
			Activate(p_go.transform);
		}
		else
		{
			p_go.SetActive(false);
		}
	}

	private static void Activate(Transform p_transform)
	{
		p_transform.gameObject.SetActive(true);
		for (int i = 0; i < p_transform.childCount; i++)
		{
			if (p_transform.GetChild(i).gameObject.activeSelf)
			{
				return;
			}
		}
		for (int i = 0; i < p_transform.childCount; i++)
		{
			Activate(p_transform.GetChild(i));
		}
	}

	/// <summary>The first component of type T on the object or the nearest of its ancestors that has one (null when none).</summary>
	public static T FindInParents<T>(GameObject p_go) where T : Component
	{
		if (p_go == null)
		{
			return null;
		}
		for (Transform l_transform = p_go.transform; l_transform != null; l_transform = l_transform.parent)
		{
			T l_component = l_transform.GetComponent<T>();
			if (l_component != null)
			{
				return l_component;
			}
		}
		return null;
	}

	/// <summary>Puts the object and all its descendants on the layer.</summary>
	public static void SetLayer(GameObject p_go, int p_layer)
	{
		p_go.layer = p_layer;
		for (int i = 0; i < p_go.transform.childCount; i++)
		{
			SetLayer(p_go.transform.GetChild(i).gameObject, p_layer);
		}
	}

	/// <summary>The first active, enabled camera whose culling mask includes the layer (null when none).</summary>
	public static Camera FindCameraForLayer(int p_layer)
	{
		int l_mask = 1 << p_layer;
		foreach (Camera l_camera in Object.FindObjectsOfType<Camera>())
		{
			if (l_camera.enabled && (l_camera.cullingMask & l_mask) != 0)
			{
				return l_camera;
			}
		}
		return null;
	}

	/// <summary>The object's path from its root, names joined by '/', in double quotes: "root/child/object".</summary>
	public static string GetHierarchy(GameObject p_go)
	{
		string l_path = p_go.name;
		for (Transform l_parent = p_go.transform.parent; l_parent != null; l_parent = l_parent.parent)
		{
			l_path = l_parent.name + "/" + l_path;
		}
		return "\"" + l_path + "\"";
	}

	#endregion
}
