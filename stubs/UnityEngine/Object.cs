// Stand-in for the game engine's scripting API (UnityEngine): Object, the base of every engine object.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Base class of every engine object. A destroyed object compares equal to null and converts to false.
	/// </summary>
	public class Object
	{
		#region State

		private static int s_nextId = 1;

		private string m_name = "";
		internal int m_instanceId;
		internal bool m_destroyed;

		public Object()
		{
			m_instanceId = s_nextId++;
			Runtime.RegisterObject(this);
		}

		/// <summary>The object's name (a component shares its GameObject's name).</summary>
		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_name;
		}

		internal virtual void SetName(string p_name)
		{
			m_name = p_name;
		}

		/// <summary>Makes a copy of this object for Instantiate (assets: a member-wise copy; overridden where internals must not be shared).</summary>
		internal virtual Object CloneObject()
		{
			Object l_copy = (Object)MemberwiseClone();
			l_copy.m_instanceId = s_nextId++;
			l_copy.m_destroyed = false;
			Runtime.RegisterObject(l_copy);
			return l_copy;
		}

		/// <summary>Called when the object is destroyed (after it is marked destroyed for scene objects).</summary>
		internal virtual void DestroyNow()
		{
			m_destroyed = true;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		#endregion

		#region Null semantics

		internal static bool IsNull(Object p_object)
		{
			return ReferenceEquals(p_object, null) || p_object.m_destroyed;
		}

		public static bool operator ==(Object p_a, Object p_b)
		{
			bool l_aNull = IsNull(p_a);
			bool l_bNull = IsNull(p_b);
			if (l_aNull || l_bNull)
			{
				return l_aNull && l_bNull;
			}
			return ReferenceEquals(p_a, p_b);
		}

		public static bool operator !=(Object p_a, Object p_b)
		{
			return !(p_a == p_b);
		}

		public static implicit operator bool(Object p_object)
		{
			return !IsNull(p_object);
		}

		public override bool Equals(object p_other)
		{
			Object l_other = p_other as Object;
			if (l_other == null && p_other != null)
			{
				return false;
			}
			return this == l_other;
		}

		public override int GetHashCode()
		{
			return m_instanceId;
		}

		#endregion

		#region Static API

		/// <summary>Clones the object (a GameObject or a component's GameObject: the whole hierarchy).</summary>
		public static Object Instantiate(Object p_original)
		{
			return Runtime.Instantiate(p_original);
		}

		public static Object Instantiate(Object p_original, Vector3 p_position, Quaternion p_rotation)
		{
			return Runtime.Instantiate(p_original, p_position, p_rotation);
		}

		/// <summary>Destroys the object at the end of the frame (at once outside a frame).</summary>
		public static void Destroy(Object p_object)
		{
			Runtime.Destroy(p_object, 0f);
		}

		/// <summary>Destroys the object once p_delay seconds of game time have passed.</summary>
		public static void Destroy(Object p_object, float p_delay)
		{
			Runtime.Destroy(p_object, p_delay);
		}

		public static void DestroyImmediate(Object p_object)
		{
			Runtime.DestroyImmediate(p_object);
		}

		public static void DestroyImmediate(Object p_object, bool p_allowDestroyingAssets)
		{
			Runtime.DestroyImmediate(p_object);
		}

		/// <summary>Keeps the object (a GameObject or a component's GameObject, with its root) alive across LoadLevel.</summary>
		public static void DontDestroyOnLoad(Object p_target)
		{
			Runtime.DontDestroyOnLoad(p_target);
		}

		/// <summary>The first live object of the type (components and GameObjects: active ones only).</summary>
		public static Object FindObjectOfType(Type p_type)
		{
			Object[] l_found = Runtime.FindObjectsOfType(p_type, true);
			return l_found.Length > 0 ? l_found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>All live objects of the type (components and GameObjects: active ones only); the array's element type is p_type.</summary>
		public static Object[] FindObjectsOfType(Type p_type)
		{
			return Runtime.FindObjectsOfType(p_type, false);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])Runtime.FindObjectsOfType(typeof(T), false);
		}

		#endregion
	}
}
