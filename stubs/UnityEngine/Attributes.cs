// Stand-in for the game engine's scripting API (UnityEngine): the attributes scripts put on classes and fields.
using System;

namespace UnityEngine
{
	/// <summary>Serializes a non-public field (Instantiate copies it, Host.Place fills it). The engine lets it stand on any member; it counts on fields.</summary>
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>Hides a field in the editor's inspector (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>An inspector heading above a field (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string p_header)
		{
		}
	}

	/// <summary>An inspector tooltip for a field (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string p_tooltip)
		{
		}
	}

	/// <summary>AddComponent of the class first adds the required component when the object lacks it.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_type;

		public RequireComponent(Type p_type)
		{
			m_type = p_type;
		}
	}

	/// <summary>Where the class shows in the editor's component menu (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string p_menuName)
		{
		}
	}

	/// <summary>Runs the script in the editor too (no effect here).</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
