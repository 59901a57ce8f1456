using System;
using UnityEngine;

/// <summary>
/// Placed on an object to change how hit effects (decals, particles) are made on it and its
/// children: one EffectOptions per effect type, the default options for the others.
/// </summary>
public class VisualEffectCustomizer : MonoBehaviour
{
	/// <summary>
	/// How one effect type is made on the object.
	/// </summary>
	[Serializable]
	public class EffectOptions
	{
		public FXSystem.EffectType EffectType;

		/// <summary>
		/// No effect of this type is made.
		/// </summary>
		public bool DoNotCreate;

		/// <summary>
		/// The effect is parented to ParentTarget (decals) or to the object hit (particles), so it
		/// moves with it.
		/// </summary>
		public bool ParentToObject;
		public Transform ParentTarget;
	}

	/// <summary>
	/// The options of objects without a customizer: every effect made, nothing parented.
	/// </summary>
	public static readonly EffectOptions DefaultOptions = new EffectOptions();

	public EffectOptions[] Options;

	public EffectOptions GetForEffectType(FXSystem.EffectType p_type)
	{
		for (int i = 0; i < Options.Length; i++)
		{
			if (Options[i].EffectType == p_type)
			{
				return Options[i];
			}
		}
		return DefaultOptions;
	}
}
