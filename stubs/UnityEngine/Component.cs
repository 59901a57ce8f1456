// Stand-in for the game engine's scripting API (UnityEngine): Component, the base of everything attached to a GameObject.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Base class of everything attached to a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_gameObject;

		#region Object and shortcuts

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject == null ? null : m_gameObject.transform; }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			// Any string is taken as the tag in this stub, unlike Unity, which throws a
			// UnityException when the tag is not defined in the project.
			set { m_gameObject.tag = value; }
		}

		public bool CompareTag(string p_tag)
		{
			return m_gameObject.tag == p_tag;
		}

		internal override string GetName()
		{
			return m_gameObject == null ? base.GetName() : m_gameObject.name;
		}

		internal override void SetName(string p_name)
		{
			if (m_gameObject == null)
			{
				base.SetName(p_name);
			}
			else
			{
				m_gameObject.name = p_name;
			}
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		#endregion

		#region Components

		public Component GetComponent(Type p_type)
		{
			return m_gameObject.GetComponent(p_type);
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool p_includeInactive) where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(p_includeInactive);
		}

		#endregion

		#region Messages

		public void SendMessage(string p_methodName)
		{
			m_gameObject.SendMessage(p_methodName);
		}

		public void SendMessage(string p_methodName, object p_value)
		{
			m_gameObject.SendMessage(p_methodName, p_value);
		}

		public void SendMessage(string p_methodName, SendMessageOptions p_options)
		{
			m_gameObject.SendMessage(p_methodName, p_options);
		}

		public void BroadcastMessage(string p_methodName, SendMessageOptions p_options)
		{
			m_gameObject.BroadcastMessage(p_methodName, p_options);
		}

		#endregion
	}
}
