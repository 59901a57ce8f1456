// Stand-in for the game engine's scripting API (UnityEngine): Behaviour, a component that can be enabled or disabled.
namespace UnityEngine
{
	/// <summary>
	/// A component that can be enabled or disabled.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		/// <summary>Disabling stops Update/LateUpdate/FixedUpdate and sends OnDisable; enabling sends OnEnable.</summary>
		public bool enabled
		{
			get { return m_enabled; }
			set { Runtime.SetEnabled(this, value); }
		}
	}
}
