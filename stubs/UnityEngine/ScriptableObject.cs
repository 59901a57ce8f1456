// Stand-in for the game engine's scripting API (UnityEngine): ScriptableObject, a data object that is not in the scene.
namespace UnityEngine
{
	/// <summary>A data object outside the scene; CreateInstance sends it Awake and OnEnable.</summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T l_instance = (T)System.Activator.CreateInstance(typeof(T), true);
			SendCreated(l_instance);
			return l_instance;
		}

		internal static void SendCreated(ScriptableObject p_instance)
		{
			foreach (string l_message in new string[] { "Awake", "OnEnable" })
			{
				System.Reflection.MethodInfo l_method = Runtime.FindMethod(p_instance.GetType(), l_message, 0);
				if (l_method != null)
				{
					Runtime.Call(l_method, p_instance, null);
				}
			}
		}
	}
}
