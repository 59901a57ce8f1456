// The tests' player: clicks the scene's buttons as the UI toolkit passes a click on, and only shown, enabled ones; keys and mouse buttons.
using UnityEngine;
using Xunit;

/// <summary>
/// What a player does with the mouse on the UI: a click reaches a button only while it shows (active in the
/// hierarchy) and takes clicks (its collider, if any, enabled; a UIButtonMultiTarget, if any, enabled); the toolkit
/// then sends it OnClick, so its UIButtonMessage and UIButtonPlayAnimation both run.
/// </summary>
internal static class Player
{
	/// <summary>Clicks the button (failing if it is hidden or disabled), then steps a frame.</summary>
	public static void Click(Transform p_button)
	{
		Assert.True(p_button != null, "no such button");
		Assert.True(p_button.gameObject.activeInHierarchy, PathOf(p_button) + " is hidden");
		Collider l_collider = p_button.GetComponent<Collider>();
		Assert.True(l_collider == null || l_collider.enabled, PathOf(p_button) + " takes no clicks");
		UIButtonMultiTarget l_button = p_button.GetComponent<UIButtonMultiTarget>();
		Assert.True(l_button == null || l_button.isEnabled, PathOf(p_button) + " is disabled");
		p_button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Host.Step();
	}

	/// <summary>Clicks the button at the path under the component's object.</summary>
	public static void Click(Component p_owner, string p_path)
	{
		Transform l_button = p_owner.transform.Find(p_path);
		Assert.True(l_button != null, PathOf(p_owner.transform) + " holds no " + p_path);
		Click(l_button);
	}

	/// <summary>Types the text in the field (selected) and presses Return.</summary>
	public static void Submit(UIInput p_field, string p_text)
	{
		p_field.selected = true;
		p_field.text = p_text;
		Press(KeyCode.Return);
	}

	/// <summary>Presses the key for a frame, then lets it go for a frame.</summary>
	public static void Press(KeyCode p_key)
	{
		Host.PressKey(p_key);
		Host.Step();
		Host.ReleaseKey(p_key);
		Host.Step();
	}

	/// <summary>Presses the mouse button for a frame, then lets it go for a frame.</summary>
	public static void PressMouse(int p_button)
	{
		Host.PressMouseButton(p_button);
		Host.Step();
		Host.ReleaseMouseButton(p_button);
		Host.Step();
	}

	/// <summary>The '/'-separated path of the object from its root.</summary>
	private static string PathOf(Transform p_object)
	{
		return p_object.parent == null ? p_object.name : PathOf(p_object.parent) + "/" + p_object.name;
	}
}
