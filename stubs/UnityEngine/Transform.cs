// Stand-in for the game engine's scripting API (UnityEngine): Transform, position/rotation/scale and the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Position, rotation and scale of a GameObject, relative to its parent; enumerating it yields its children.
	/// </summary>
	public sealed class Transform : Component, IEnumerable
	{
		#region State

		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		internal Transform()
		{
		}

		#endregion

		#region Hierarchy

		/// <summary>The parent; setting it keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return m_parent; }
			set { Runtime.SetParent(this, value); }
		}

		public Transform root
		{
			get { return m_parent == null ? this : m_parent.root; }
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int p_index)
		{
			return m_children[p_index];
		}

		/// <summary>The descendant along a '/'-separated path of child names (inactive ones too), or null.</summary>
		public Transform Find(string p_path)
		{
			Transform l_current = this;
			foreach (string l_part in p_path.Split('/'))
			{
				Transform l_next = null;
				foreach (Transform l_child in l_current.m_children)
				{
					if (l_child.name == l_part)
					{
						l_next = l_child;
						break;
					}
				}
				if (l_next == null)
				{
					return null;
				}
				l_current = l_next;
			}
			return l_current;
		}

		public Transform FindChild(string p_path)
		{
			return Find(p_path);
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_children).GetEnumerator();
		}

		#endregion

		#region Local values

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		#endregion

		#region World values

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>The world scale (the product of the local scales up the hierarchy).</summary>
		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Multiply(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		#endregion

		#region Conversions and moves

		/// <summary>A point from this transform's local space to world space.</summary>
		public Vector3 TransformPoint(Vector3 p_point)
		{
			Vector3 l_inParent = m_localPosition + m_localRotation * Multiply(m_localScale, p_point);
			return m_parent == null ? l_inParent : m_parent.TransformPoint(l_inParent);
		}

		/// <summary>A point from world space to this transform's local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 p_point)
		{
			Vector3 l_inParent = m_parent == null ? p_point : m_parent.InverseTransformPoint(p_point);
			return Divide(Quaternion.Inverse(m_localRotation) * (l_inParent - m_localPosition), m_localScale);
		}

		/// <summary>A direction from local space to world space (rotation only).</summary>
		public Vector3 TransformDirection(Vector3 p_direction)
		{
			return rotation * p_direction;
		}

		public Vector3 InverseTransformDirection(Vector3 p_direction)
		{
			return Quaternion.Inverse(rotation) * p_direction;
		}

		/// <summary>Moves along this transform's own axes.</summary>
		public void Translate(Vector3 p_translation)
		{
			position = position + TransformDirection(p_translation);
		}

		/// <summary>Moves along p_relativeTo's axes (world axes when null).</summary>
		public void Translate(Vector3 p_translation, Transform p_relativeTo)
		{
			position = position + (p_relativeTo == null ? p_translation : p_relativeTo.TransformDirection(p_translation));
		}

		/// <summary>Rotates by Euler angles (degrees) about this transform's own axes.</summary>
		public void Rotate(Vector3 p_eulerAngles)
		{
			m_localRotation = m_localRotation * Quaternion.Euler(p_eulerAngles);
		}

		private static Vector3 Multiply(Vector3 p_a, Vector3 p_b)
		{
			return new Vector3(p_a.x * p_b.x, p_a.y * p_b.y, p_a.z * p_b.z);
		}

		private static Vector3 Divide(Vector3 p_a, Vector3 p_b)
		{
			return new Vector3(p_b.x == 0f ? 0f : p_a.x / p_b.x, p_b.y == 0f ? 0f : p_a.y / p_b.y, p_b.z == 0f ? 0f : p_a.z / p_b.z);
		}

		#endregion
	}
}
