// Stand-in for the game engine's scripting API (UnityEngine): the runtime behind it (object registry, messages by name, life cycle, Destroy); RuntimeCloning.cs and RuntimeFrames.cs hold the rest.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine's part: keeps the live objects, sends the life-cycle messages, runs coroutines and Invoke
	/// timers, plays frames and loads the scenes the host registered. Host is its public face.
	/// </summary>
	internal static partial class Runtime
	{
		internal enum WaitKind
		{
			Frame,
			Seconds,
			EndOfFrame,
			Coroutine,
			Operation
		}

		private sealed class PendingDestroy
		{
			public Object Target;
			public float DueTime;
		}

		private sealed class PendingInvoke
		{
			public MonoBehaviour Owner;
			public string MethodName;
			public float DueTime;
		}

		private sealed class PendingLoad
		{
			public string Name;
			public bool Additive;
			public AsyncOperation Operation;
		}

		private const BindingFlags c_instanceFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		#region State

		private static readonly List<Object> s_objects = new List<Object>();
		private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
		private static readonly List<PendingDestroy> s_destroys = new List<PendingDestroy>();
		private static readonly List<PendingLoad> s_loads = new List<PendingLoad>();
		private static readonly List<string> s_sceneNames = new List<string>();
		private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

		private static int s_batchDepth;
		private static readonly List<Component> s_batchPending = new List<Component>();
		private static bool s_inFrame;
		private static bool s_loading;
		private static int s_tick;
		private static int s_removedSinceCompact;
		private static float s_fixedAccumulator;

		internal static string s_loadedLevelName = "";
		internal static int s_loadedLevel;
		internal static float s_levelLoadTime;

		#endregion

		#region Registry

		internal static void RegisterObject(Object p_object)
		{
			s_objects.Add(p_object);
		}

		internal static void RegisterGameObject(GameObject p_object)
		{
			s_gameObjects.Add(p_object);
		}

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			for (int i = 0; i < s_gameObjects.Count; i++)
			{
				if (!s_gameObjects[i].m_destroyed)
				{
					yield return s_gameObjects[i];
				}
			}
		}

		/// <summary>The live components of the type on active GameObjects, in creation order (Physics enumerates colliders with it).</summary>
		internal static IEnumerable<T> AllLive<T>() where T : Component
		{
			for (int i = 0; i < s_objects.Count; i++)
			{
				T l_component = s_objects[i] as T;
				if (l_component != null && !l_component.m_destroyed && l_component.m_gameObject != null && l_component.m_gameObject.activeInHierarchy)
				{
					yield return l_component;
				}
			}
		}

		/// <summary>Live objects of the type (components and GameObjects on active objects only), as an array of that element type.</summary>
		internal static Object[] FindObjectsOfType(Type p_type, bool p_firstOnly)
		{
			List<Object> l_found = new List<Object>();
			for (int i = 0; i < s_objects.Count; i++)
			{
				Object l_object = s_objects[i];
				if (l_object.m_destroyed || !p_type.IsInstanceOfType(l_object))
				{
					continue;
				}
				GameObject l_gameObject = l_object is Component ? ((Component)l_object).m_gameObject : l_object as GameObject;
				if (l_object is Component && l_gameObject == null)
				{
					continue;
				}
				if (l_gameObject != null && !l_gameObject.activeInHierarchy)
				{
					continue;
				}
				l_found.Add(l_object);
				if (p_firstOnly)
				{
					break;
				}
			}
			Object[] l_result = (Object[])Array.CreateInstance(p_type, l_found.Count);
			l_found.CopyTo(l_result);
			return l_result;
		}

		internal static GameObject FindGameObject(string p_name)
		{
			if (p_name.IndexOf('/') < 0)
			{
				foreach (GameObject l_object in LiveGameObjects())
				{
					if (l_object.name == p_name && l_object.activeInHierarchy)
					{
						return l_object;
					}
				}
				return null;
			}
			bool l_rootOnly = p_name.StartsWith("/");
			string l_path = l_rootOnly ? p_name.Substring(1) : p_name;
			int l_slash = l_path.IndexOf('/');
			string l_first = l_path.Substring(0, l_slash);
			string l_rest = l_path.Substring(l_slash + 1);
			foreach (GameObject l_object in LiveGameObjects())
			{
				if (l_object.name != l_first || (l_rootOnly && l_object.m_transform.m_parent != null))
				{
					continue;
				}
				Transform l_found = l_object.m_transform.Find(l_rest);
				if (l_found != null && l_found.m_gameObject.activeInHierarchy)
				{
					return l_found.m_gameObject;
				}
			}
			return null;
		}

		private static void Compact()
		{
			s_objects.RemoveAll(p_object => p_object.m_destroyed);
			s_gameObjects.RemoveAll(p_object => p_object.m_destroyed);
			s_behaviours.RemoveAll(p_behaviour => p_behaviour.m_destroyed);
			s_coroutines.RemoveAll(p_routine => p_routine.m_done);
			s_removedSinceCompact = 0;
		}

		#endregion

		#region Messages by name

		/// <summary>The instance method of that name (any access, declared on the type or a base) taking p_parameterCount parameters; -1: 0 or 1. Cached.</summary>
		internal static MethodInfo FindMethod(Type p_type, string p_name, int p_parameterCount)
		{
			(Type, string, int) l_key = (p_type, p_name, p_parameterCount);
			MethodInfo l_method;
			if (s_methods.TryGetValue(l_key, out l_method))
			{
				return l_method;
			}
			for (Type l_type = p_type; l_type != null && l_method == null; l_type = l_type.BaseType)
			{
				foreach (MethodInfo l_candidate in l_type.GetMethods(c_instanceFlags | BindingFlags.DeclaredOnly))
				{
					if (l_candidate.Name != p_name || l_candidate.IsGenericMethodDefinition)
					{
						continue;
					}
					int l_count = l_candidate.GetParameters().Length;
					if (l_count == p_parameterCount || (p_parameterCount < 0 && l_count <= 1))
					{
						if (l_method == null || l_count < l_method.GetParameters().Length)
						{
							l_method = l_candidate;
						}
					}
				}
			}
			s_methods[l_key] = l_method;
			return l_method;
		}

		/// <summary>Calls the method; an exception it throws is logged (as the engine does) and the caller goes on.</summary>
		internal static object Call(MethodInfo p_method, object p_target, object[] p_arguments)
		{
			try
			{
				return p_method.Invoke(p_target, BindingFlags.DoNotWrapExceptions, null, p_arguments, null);
			}
			catch (Exception l_exception)
			{
				Debug.LogError(l_exception.ToString());
				return null;
			}
		}

		/// <summary>Sends a parameterless life-cycle message if the object's type has it.</summary>
		private static object Message(Object p_target, string p_name)
		{
			MethodInfo l_method = FindMethod(p_target.GetType(), p_name, 0);
			return l_method == null ? null : Call(l_method, p_target, null);
		}

		internal static void SendMessage(GameObject p_object, string p_name, object p_value, bool p_hasValue, SendMessageOptions p_options)
		{
			if (!Deliver(p_object, p_name, p_value, p_hasValue) && p_options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + p_name + " has no receiver!");
			}
		}

		internal static void BroadcastMessage(GameObject p_object, string p_name, object p_value, bool p_hasValue, SendMessageOptions p_options)
		{
			if (!Broadcast(p_object, p_name, p_value, p_hasValue) && p_options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + p_name + " has no receiver!");
			}
		}

		private static bool Broadcast(GameObject p_object, string p_name, object p_value, bool p_hasValue)
		{
			bool l_received = Deliver(p_object, p_name, p_value, p_hasValue);
			foreach (Transform l_child in new List<Transform>(p_object.m_transform.m_children))
			{
				l_received |= Broadcast(l_child.m_gameObject, p_name, p_value, p_hasValue);
			}
			return l_received;
		}

		/// <summary>Calls the named method on every component of an active object; a method with one parameter gets the value (or its default).</summary>
		private static bool Deliver(GameObject p_object, string p_name, object p_value, bool p_hasValue)
		{
			if (!p_object.activeInHierarchy)
			{
				return false;
			}
			bool l_received = false;
			foreach (Component l_component in new List<Component>(p_object.m_components))
			{
				if (l_component.m_destroyed)
				{
					continue;
				}
				MethodInfo l_method = FindMethod(l_component.GetType(), p_name, p_hasValue ? 1 : 0) ?? FindMethod(l_component.GetType(), p_name, -1);
				if (l_method == null)
				{
					continue;
				}
				l_received = true;
				ParameterInfo[] l_parameters = l_method.GetParameters();
				object[] l_arguments = null;
				if (l_parameters.Length == 1)
				{
					Type l_parameterType = l_parameters[0].ParameterType;
					object l_argument = p_value;
					if (l_argument == null && l_parameterType.IsValueType)
					{
						l_argument = Activator.CreateInstance(l_parameterType);
					}
					l_arguments = new object[] { l_argument };
				}
				Call(l_method, l_component, l_arguments);
			}
			return l_received;
		}

		#endregion

		#region Components and life cycle

		internal static Component AddComponent(GameObject p_object, Type p_type)
		{
			foreach (RequireComponent l_require in p_type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type l_required = l_require.m_type;
				if (l_required != null && !l_required.IsAbstract && p_object.GetComponent(l_required) == null)
				{
					AddComponent(p_object, l_required);
				}
			}
			Component l_component = (Component)Activator.CreateInstance(p_type, true);
			Attach(p_object, l_component);
			return l_component;
		}

		/// <summary>Attaches a freshly made component; outside a batch it is awoken at once when the object is active.</summary>
		private static void Attach(GameObject p_object, Component p_component)
		{
			p_component.m_gameObject = p_object;
			p_object.m_components.Add(p_component);
			MonoBehaviour l_behaviour = p_component as MonoBehaviour;
			if (l_behaviour == null)
			{
				return;
			}
			s_behaviours.Add(l_behaviour);
			if (s_batchDepth > 0)
			{
				s_batchPending.Add(l_behaviour);
			}
			else if (p_object.activeInHierarchy)
			{
				Activate(l_behaviour);
			}
		}

		/// <summary>Holds back Awake/OnEnable of components added until EndBatch (used while cloning and placing, so fields are set first).</summary>
		private static void BeginBatch()
		{
			s_batchDepth++;
		}

		private static void EndBatch(List<Component> p_order)
		{
			s_batchDepth--;
			if (s_batchDepth > 0)
			{
				return;
			}
			List<Component> l_pending = p_order ?? new List<Component>(s_batchPending);
			s_batchPending.Clear();
			foreach (Component l_component in l_pending)
			{
				MonoBehaviour l_behaviour = l_component as MonoBehaviour;
				if (l_behaviour != null && !l_behaviour.m_destroyed && l_behaviour.m_gameObject.activeInHierarchy)
				{
					Activate(l_behaviour);
				}
			}
		}

		/// <summary>Awake (once), then OnEnable when enabled; the object is known to be active.</summary>
		private static void Activate(MonoBehaviour p_behaviour)
		{
			if (!p_behaviour.m_awoken)
			{
				p_behaviour.m_awoken = true;
				Message(p_behaviour, "Awake");
			}
			if (p_behaviour.m_enabled && !p_behaviour.m_live && !p_behaviour.m_destroyed && p_behaviour.m_gameObject.activeInHierarchy)
			{
				p_behaviour.m_live = true;
				Message(p_behaviour, "OnEnable");
			}
		}

		private static void Deactivate(MonoBehaviour p_behaviour, bool p_stopCoroutines)
		{
			if (p_behaviour.m_live)
			{
				p_behaviour.m_live = false;
				Message(p_behaviour, "OnDisable");
			}
			if (p_stopCoroutines)
			{
				StopCoroutines(p_behaviour, null);
			}
		}

		internal static void SetEnabled(Behaviour p_behaviour, bool p_value)
		{
			p_behaviour.m_enabled = p_value;
			MonoBehaviour l_behaviour = p_behaviour as MonoBehaviour;
			if (l_behaviour == null || l_behaviour.m_destroyed || l_behaviour.m_gameObject == null || !l_behaviour.m_awoken || !l_behaviour.m_gameObject.activeInHierarchy)
			{
				return;
			}
			if (p_value)
			{
				Activate(l_behaviour);
			}
			else
			{
				Deactivate(l_behaviour, false);
			}
		}

		internal static void SetActive(GameObject p_object, bool p_value)
		{
			if (p_object.m_activeSelf == p_value)
			{
				return;
			}
			bool l_wasActive = p_object.activeInHierarchy;
			p_object.m_activeSelf = p_value;
			HierarchyActivityChanged(p_object, l_wasActive);
		}

		/// <summary>
		/// After an object's activity may have changed: sends Awake/OnEnable or OnDisable through its subtree; the
		/// Animations of a subtree become active play their default clip when they play automatically.
		/// </summary>
		private static void HierarchyActivityChanged(GameObject p_object, bool p_wasActive)
		{
			bool l_isActive = p_object.activeInHierarchy;
			if (l_isActive == p_wasActive)
			{
				return;
			}
			if (l_isActive)
			{
				foreach (Animation l_animation in p_object.GetComponentsInChildren<Animation>())
				{
					l_animation.BecameActive();
				}
			}
			List<MonoBehaviour> l_behaviours = new List<MonoBehaviour>();
			CollectBehaviours(p_object, l_behaviours, !l_isActive);
			foreach (MonoBehaviour l_behaviour in l_behaviours)
			{
				if (l_behaviour.m_destroyed)
				{
					continue;
				}
				if (l_isActive)
				{
					if (l_behaviour.m_gameObject.activeInHierarchy)
					{
						Activate(l_behaviour);
					}
				}
				else
				{
					Deactivate(l_behaviour, true);
				}
			}
		}

		/// <summary>The behaviours of the object and of its descendants that are (or were, when p_all) active themselves.</summary>
		private static void CollectBehaviours(GameObject p_object, List<MonoBehaviour> p_behaviours, bool p_all)
		{
			if (!p_all && !p_object.m_activeSelf)
			{
				return;
			}
			foreach (Component l_component in p_object.m_components)
			{
				if (l_component is MonoBehaviour)
				{
					p_behaviours.Add((MonoBehaviour)l_component);
				}
			}
			foreach (Transform l_child in p_object.m_transform.m_children)
			{
				CollectBehaviours(l_child.m_gameObject, p_behaviours, p_all);
			}
		}

		/// <summary>Reparents, keeping the world position, rotation and scale.</summary>
		internal static void SetParent(Transform p_transform, Transform p_parent)
		{
			if (p_transform.m_parent == p_parent)
			{
				return;
			}
			bool l_wasActive = p_transform.m_gameObject.activeInHierarchy;
			Vector3 l_position = p_transform.position;
			Quaternion l_rotation = p_transform.rotation;
			Vector3 l_scale = p_transform.lossyScale;
			if (p_transform.m_parent != null)
			{
				p_transform.m_parent.m_children.Remove(p_transform);
			}
			p_transform.m_parent = p_parent;
			if (p_parent != null)
			{
				p_parent.m_children.Add(p_transform);
			}
			p_transform.position = l_position;
			p_transform.rotation = l_rotation;
			Vector3 l_parentScale = p_parent == null ? Vector3.one : p_parent.lossyScale;
			p_transform.m_localScale = new Vector3(
				l_parentScale.x == 0f ? l_scale.x : l_scale.x / l_parentScale.x,
				l_parentScale.y == 0f ? l_scale.y : l_scale.y / l_parentScale.y,
				l_parentScale.z == 0f ? l_scale.z : l_scale.z / l_parentScale.z);
			HierarchyActivityChanged(p_transform.m_gameObject, l_wasActive);
		}

		internal static void DontDestroyOnLoad(Object p_target)
		{
			GameObject l_object = p_target as GameObject ?? (p_target is Component ? ((Component)p_target).m_gameObject : null);
			if (l_object != null)
			{
				l_object.m_transform.root.m_gameObject.m_dontDestroyOnLoad = true;
			}
		}

		#endregion

		#region Destroy

		internal static void Destroy(Object p_object, float p_delay)
		{
			if (Object.IsNull(p_object))
			{
				return;
			}
			// A zero delay destroys the object at once here when no frame is running. Unity's
			// Object.Destroy never destroys at once: it waits until after the current Update loop.
			if (p_delay <= 0f && !s_inFrame)
			{
				DestroyImmediate(p_object);
				return;
			}
			PendingDestroy l_pending = new PendingDestroy();
			l_pending.Target = p_object;
			l_pending.DueTime = Time.s_time + p_delay;
			s_destroys.Add(l_pending);
		}

		/// <summary>Destroys at once: OnDisable and OnDestroy go out, then the objects count as null.</summary>
		internal static void DestroyImmediate(Object p_object)
		{
			if (Object.IsNull(p_object))
			{
				return;
			}
			if (p_object is GameObject)
			{
				DestroyGameObject((GameObject)p_object);
			}
			else if (p_object is Transform)
			{
				Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
				return;
			}
			else if (p_object is Component)
			{
				Component l_component = (Component)p_object;
				MonoBehaviour l_behaviour = l_component as MonoBehaviour;
				if (l_behaviour != null)
				{
					Deactivate(l_behaviour, true);
					CancelInvoke(l_behaviour, null);
					if (l_behaviour.m_awoken)
					{
						Message(l_behaviour, "OnDestroy");
					}
				}
				if (l_component.m_gameObject != null)
				{
					l_component.m_gameObject.m_components.Remove(l_component);
				}
				l_component.DestroyNow();
			}
			else
			{
				p_object.DestroyNow();
			}
			s_removedSinceCompact++;
			if (s_removedSinceCompact > 1000 && !s_inFrame)
			{
				Compact();
			}
		}

		private static void DestroyGameObject(GameObject p_object)
		{
			List<MonoBehaviour> l_behaviours = new List<MonoBehaviour>();
			CollectBehaviours(p_object, l_behaviours, true);
			foreach (MonoBehaviour l_behaviour in l_behaviours)
			{
				Deactivate(l_behaviour, true);
				CancelInvoke(l_behaviour, null);
			}
			foreach (MonoBehaviour l_behaviour in l_behaviours)
			{
				if (l_behaviour.m_awoken && !l_behaviour.m_destroyed)
				{
					Message(l_behaviour, "OnDestroy");
				}
			}
			if (p_object.m_destroyed)
			{
				return;
			}
			Transform l_parent = p_object.m_transform.m_parent;
			if (l_parent != null)
			{
				l_parent.m_children.Remove(p_object.m_transform);
			}
			MarkDestroyed(p_object);
		}

		private static void MarkDestroyed(GameObject p_object)
		{
			foreach (Transform l_child in p_object.m_transform.m_children)
			{
				MarkDestroyed(l_child.m_gameObject);
			}
			foreach (Component l_component in p_object.m_components)
			{
				l_component.DestroyNow();
			}
			p_object.DestroyNow();
		}

		#endregion
	}
}
