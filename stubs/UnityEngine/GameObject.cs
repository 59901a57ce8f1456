// Stand-in for the game engine's scripting API (UnityEngine): GameObject, the holder of components in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An object in the scene: a Transform plus components. Made with new, it joins the live scene at once.
	/// </summary>
	public sealed class GameObject : Object
	{
		#region State

		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		private string m_tag = "Untagged";
		private int m_layer;
		private bool m_isStatic;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string p_name)
		{
			name = p_name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Runtime.RegisterGameObject(this);
		}

		#endregion

		#region Properties

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		public int layer
		{
			get { return m_layer; }
			set { m_layer = value; }
		}

		/// <summary>Marked as static scene geometry (kept, no effect here).</summary>
		public bool isStatic
		{
			get { return m_isStatic; }
			set { m_isStatic = value; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		/// <summary>Active itself and all its parents active.</summary>
		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf)
				{
					return false;
				}
				Transform l_parent = m_transform.m_parent;
				return l_parent == null || l_parent.m_gameObject.activeInHierarchy;
			}
		}

		/// <summary>Activates or deactivates the object; components get Awake/OnEnable or OnDisable as they change.</summary>
		public void SetActive(bool p_value)
		{
			Runtime.SetActive(this, p_value);
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		#endregion

		#region Components

		/// <summary>Adds a new component of the type; on an active object it gets Awake and OnEnable at once.</summary>
		public T AddComponent<T>() where T : Component
		{
			return (T)Runtime.AddComponent(this, typeof(T));
		}

		internal Component GetComponent(Type p_type)
		{
			foreach (Component l_component in m_components)
			{
				if (p_type.IsInstanceOfType(l_component) && !l_component.m_destroyed)
				{
					return l_component;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> l_found = new List<T>();
			foreach (Component l_component in m_components)
			{
				if (l_component is T && !l_component.m_destroyed)
				{
					l_found.Add((T)l_component);
				}
			}
			return l_found.ToArray();
		}

		/// <summary>The first component of the type on this object or its descendants (depth first, active objects only).</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			List<T> l_found = new List<T>();
			CollectInChildren(l_found, false, true);
			return l_found.Count > 0 ? l_found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		/// <summary>Components of the type on this object and its descendants (depth first); inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool p_includeInactive) where T : Component
		{
			List<T> l_found = new List<T>();
			CollectInChildren(l_found, p_includeInactive, false);
			return l_found.ToArray();
		}

		private bool CollectInChildren<T>(List<T> p_found, bool p_includeInactive, bool p_firstOnly) where T : Component
		{
			if (!p_includeInactive && !activeInHierarchy)
			{
				return false;
			}
			foreach (Component l_component in m_components)
			{
				if (l_component is T && !l_component.m_destroyed)
				{
					p_found.Add((T)l_component);
					if (p_firstOnly)
					{
						return true;
					}
				}
			}
			foreach (Transform l_child in m_transform.m_children)
			{
				if (l_child.m_gameObject.CollectInChildren(p_found, p_includeInactive, p_firstOnly) && p_firstOnly)
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Messages

		/// <summary>Calls the method of that name (any access) on every component of this object.</summary>
		public void SendMessage(string p_methodName)
		{
			Runtime.SendMessage(this, p_methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string p_methodName, object p_value)
		{
			Runtime.SendMessage(this, p_methodName, p_value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string p_methodName, object p_value, SendMessageOptions p_options)
		{
			Runtime.SendMessage(this, p_methodName, p_value, true, p_options);
		}

		public void SendMessage(string p_methodName, SendMessageOptions p_options)
		{
			Runtime.SendMessage(this, p_methodName, null, false, p_options);
		}

		/// <summary>Calls the method of that name (any access) on every component of this object and its active descendants.</summary>
		public void BroadcastMessage(string p_methodName, SendMessageOptions p_options)
		{
			Runtime.BroadcastMessage(this, p_methodName, null, false, p_options);
		}

		#endregion

		#region Static search

		/// <summary>
		/// The active object of that name; a path "a/b/c" finds an active object named a whose descendants
		/// along the path exist (a leading '/' asks for a root object).
		/// </summary>
		public static GameObject Find(string p_name)
		{
			return Runtime.FindGameObject(p_name);
		}

		public static GameObject FindGameObjectWithTag(string p_tag)
		{
			GameObject[] l_found = FindGameObjectsWithTag(p_tag);
			return l_found.Length > 0 ? l_found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string p_tag)
		{
			List<GameObject> l_found = new List<GameObject>();
			foreach (GameObject l_object in Runtime.LiveGameObjects())
			{
				if (l_object.m_tag == p_tag && l_object.activeInHierarchy)
				{
					l_found.Add(l_object);
				}
			}
			return l_found.ToArray();
		}

		#endregion
	}
}
