// Stand-in for the game engine's scripting API (UnityEngine): Collider and its kinds (box, sphere, capsule, mesh, character controller), ControllerColliderHit, Collision.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Base of the collider components. Physics tests the enabled colliders of active objects by their shapes
	/// (box, sphere, capsule) or world bounds; rays that start inside a collider do not hit it.
	/// </summary>
	public class Collider : Component
	{
		[SerializeField]
		private bool m_enabled = true;
		[SerializeField]
		private bool m_isTrigger;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_isTrigger; }
			set { m_isTrigger = value; }
		}

		/// <summary>The world-space box around the collider.</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>The first hit of the ray (unit direction) within p_maxDistance, when its origin is outside the collider.</summary>
		internal virtual bool IntersectRay(Vector3 p_origin, Vector3 p_direction, float p_maxDistance, out float p_distance, out Vector3 p_normal)
		{
			return PhysicsMath.RayAabb(bounds, p_origin, p_direction, p_maxDistance, out p_distance, out p_normal);
		}

		/// <summary>The box p_center/p_size in this transform's local space tested against the ray (rotation and scale respected).</summary>
		internal bool IntersectLocalBox(Vector3 p_center, Vector3 p_size, Vector3 p_origin, Vector3 p_direction, float p_maxDistance, out float p_distance, out Vector3 p_normal)
		{
			Transform l_transform = transform;
			Vector3 l_origin = l_transform.InverseTransformPoint(p_origin);
			Vector3 l_direction = l_transform.InverseTransformPoint(p_origin + p_direction) - l_origin;
			Bounds l_box = new Bounds(p_center, p_size);
			Vector3 l_normal;
			bool l_hit = PhysicsMath.RayAabb(l_box, l_origin, l_direction, p_maxDistance, out p_distance, out l_normal);
			p_normal = l_hit ? l_transform.TransformDirection(l_normal).normalized : Vector3.zero;
			return l_hit;
		}

		/// <summary>The world box around the box p_center/p_size in this transform's local space.</summary>
		internal Bounds LocalBoxBounds(Vector3 p_center, Vector3 p_size)
		{
			return PhysicsMath.TransformBounds(transform, new Bounds(p_center, p_size));
		}
	}

	/// <summary>A box-shaped collider (center and size in local space).</summary>
	public class BoxCollider : Collider
	{
		[SerializeField]
		private Vector3 m_center = Vector3.zero;
		[SerializeField]
		private Vector3 m_size = Vector3.one;

		public Vector3 center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public Vector3 size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		public override Bounds bounds
		{
			get { return LocalBoxBounds(m_center, m_size); }
		}

		internal override bool IntersectRay(Vector3 p_origin, Vector3 p_direction, float p_maxDistance, out float p_distance, out Vector3 p_normal)
		{
			return IntersectLocalBox(m_center, m_size, p_origin, p_direction, p_maxDistance, out p_distance, out p_normal);
		}
	}

	/// <summary>A sphere-shaped collider (center in local space, radius scaled by the largest world scale axis).</summary>
	public class SphereCollider : Collider
	{
		[SerializeField]
		private Vector3 m_center = Vector3.zero;
		[SerializeField]
		private float m_radius = 0.5f;

		public float radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		private float WorldRadius
		{
			get
			{
				Vector3 l_scale = transform.lossyScale;
				return m_radius * Mathf.Max(Mathf.Abs(l_scale.x), Mathf.Max(Mathf.Abs(l_scale.y), Mathf.Abs(l_scale.z)));
			}
		}

		public override Bounds bounds
		{
			get
			{
				float l_radius = WorldRadius;
				return new Bounds(transform.TransformPoint(m_center), new Vector3(2f * l_radius, 2f * l_radius, 2f * l_radius));
			}
		}

		internal override bool IntersectRay(Vector3 p_origin, Vector3 p_direction, float p_maxDistance, out float p_distance, out Vector3 p_normal)
		{
			Vector3 l_center = transform.TransformPoint(m_center);
			float l_radius = WorldRadius;
			p_normal = Vector3.zero;
			if (!PhysicsMath.RaySphere(l_center, l_radius, p_origin, p_direction, out p_distance) || p_distance > p_maxDistance)
			{
				return false;
			}
			p_normal = ((p_origin + p_direction * p_distance) - l_center).normalized;
			return true;
		}
	}

	/// <summary>A capsule-shaped collider along its local Y axis (center, radius, height in local space).</summary>
	public class CapsuleCollider : Collider
	{
		[SerializeField]
		private Vector3 m_center = Vector3.zero;
		[SerializeField]
		private float m_radius = 0.5f;
		[SerializeField]
		private float m_height = 2f;

		public Vector3 center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public float radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		public float height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		public override Bounds bounds
		{
			get { return PhysicsMath.CapsuleShape(transform, m_center, m_radius, m_height, transform.TransformDirection(Vector3.up)).Bounds; }
		}

		internal override bool IntersectRay(Vector3 p_origin, Vector3 p_direction, float p_maxDistance, out float p_distance, out Vector3 p_normal)
		{
			return PhysicsMath.CapsuleShape(transform, m_center, m_radius, m_height, transform.TransformDirection(Vector3.up)).IntersectRay(p_origin, p_direction, p_maxDistance, out p_distance, out p_normal);
		}
	}

	/// <summary>A collider shaped by a mesh; tested by the mesh's box (the renderer's bounds when it has no mesh).</summary>
	public class MeshCollider : Collider
	{
		[SerializeField]
		private Mesh m_sharedMesh;

		public Mesh sharedMesh
		{
			get { return m_sharedMesh; }
			set { m_sharedMesh = value; }
		}

		public override Bounds bounds
		{
			get
			{
				if (m_sharedMesh != null)
				{
					return LocalBoxBounds(m_sharedMesh.LocalBounds.center, m_sharedMesh.LocalBounds.size);
				}
				Renderer l_renderer = GetComponent<Renderer>();
				return l_renderer != null ? l_renderer.bounds : base.bounds;
			}
		}

		internal override bool IntersectRay(Vector3 p_origin, Vector3 p_direction, float p_maxDistance, out float p_distance, out Vector3 p_normal)
		{
			if (m_sharedMesh != null)
			{
				Bounds l_local = m_sharedMesh.LocalBounds;
				return IntersectLocalBox(l_local.center, l_local.size, p_origin, p_direction, p_maxDistance, out p_distance, out p_normal);
			}
			return base.IntersectRay(p_origin, p_direction, p_maxDistance, out p_distance, out p_normal);
		}
	}

	/// <summary>
	/// An upright capsule moved by Move: the motion is stopped by other colliders (walls sideways, ground and
	/// ceiling vertically); isGrounded comes from a short downward ray after each move.
	/// </summary>
	public class CharacterController : Collider
	{
		/// <summary>How far below the capsule's bottom the ground still counts as touched.</summary>
		private const float c_skin = 0.08f;

		[SerializeField]
		private Vector3 m_center = Vector3.zero;
		[SerializeField]
		private float m_radius = 0.5f;
		[SerializeField]
		private float m_height = 2f;
		[SerializeField]
		private bool m_isGrounded;

		public Vector3 center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public float radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		public float height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		/// <summary>Whether the capsule stood on something after the last Move.</summary>
		public bool isGrounded
		{
			get { return m_isGrounded; }
		}

		private PhysicsMath.Capsule Shape
		{
			get { return PhysicsMath.CapsuleShape(transform, m_center, m_radius, m_height, Vector3.up); }
		}

		public override Bounds bounds
		{
			get { return Shape.Bounds; }
		}

		internal override bool IntersectRay(Vector3 p_origin, Vector3 p_direction, float p_maxDistance, out float p_distance, out Vector3 p_normal)
		{
			return Shape.IntersectRay(p_origin, p_direction, p_maxDistance, out p_distance, out p_normal);
		}

		/// <summary>
		/// Moves by p_motion: sideways until a wall (radius away from it, sliding along it), then up or down until
		/// a ceiling or the ground; sends OnControllerColliderHit for what stopped it.
		/// </summary>
		public void Move(Vector3 p_motion)
		{
			Transform l_transform = transform;
			PhysicsMath.Capsule l_shape = Shape;
			float l_halfHeight = l_shape.HalfHeight;
			float l_radius = l_shape.Radius;
			Vector3 l_center = l_shape.Center;
			Vector3 l_start = l_center;
			RaycastHit l_hit;
			bool l_touched = false;
			Vector3 l_touchPoint = Vector3.zero;

			// sideways: stop at walls, then slide the rest along the wall
			Vector3 l_side = new Vector3(p_motion.x, 0f, p_motion.z);
			for (int i = 0; i < 2 && l_side.sqrMagnitude > 1e-10f; i++)
			{
				float l_length = l_side.magnitude;
				Vector3 l_direction = l_side / l_length;
				if (!Cast(l_center, l_direction, l_length + l_radius, out l_hit))
				{
					l_center += l_side;
					break;
				}
				Vector3 l_wallNormal = new Vector3(l_hit.normal.x, 0f, l_hit.normal.z);
				float l_facing = -Vector3.Dot(l_direction, l_wallNormal.normalized);
				if (l_wallNormal.sqrMagnitude < 1e-6f || l_facing < 1e-3f)
				{
					l_center += l_side;
					break;
				}
				l_wallNormal = l_wallNormal.normalized;
				// go on until the wall is a radius away, then slide the rest along it
				float l_allowed = Mathf.Clamp(l_hit.distance - l_radius / l_facing, 0f, l_length);
				l_center += l_direction * l_allowed;
				if (l_allowed >= l_length)
				{
					break;
				}
				l_touched = true;
				l_touchPoint = l_hit.point;
				Vector3 l_rest = l_direction * (l_length - l_allowed);
				l_side = l_rest - l_wallNormal * Vector3.Dot(l_rest, l_wallNormal);
			}

			// up or down: stop at the ceiling or the ground
			if (p_motion.y < 0f)
			{
				if (Cast(l_center, Vector3.down, l_halfHeight - p_motion.y, out l_hit))
				{
					l_touched = true;
					l_touchPoint = l_hit.point;
					l_center.y = l_hit.point.y + l_halfHeight;
				}
				else
				{
					l_center.y += p_motion.y;
				}
			}
			else if (p_motion.y > 0f)
			{
				if (Cast(l_center, Vector3.up, l_halfHeight + p_motion.y, out l_hit))
				{
					l_touched = true;
					l_touchPoint = l_hit.point;
					l_center.y += Mathf.Max(0f, l_hit.distance - l_halfHeight);
				}
				else
				{
					l_center.y += p_motion.y;
				}
			}

			l_transform.position = l_transform.position + (l_center - l_start);
			m_isGrounded = Cast(l_center, Vector3.down, l_halfHeight + c_skin, out l_hit);
			if (l_touched)
			{
				ControllerColliderHit l_controllerHit = new ControllerColliderHit();
				l_controllerHit.m_point = l_touchPoint;
				gameObject.SendMessage("OnControllerColliderHit", l_controllerHit, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>A ray against the solid colliders that are not part of this controller's own hierarchy.</summary>
		private bool Cast(Vector3 p_origin, Vector3 p_direction, float p_maxDistance, out RaycastHit p_hit)
		{
			Transform l_own = transform;
			return Physics.Cast(p_origin, p_direction, p_maxDistance, Physics.AllLayers, p_collider => p_collider.isTrigger || PhysicsMath.IsInHierarchy(p_collider.transform, l_own), out p_hit);
		}
	}

	/// <summary>What a CharacterController touched during Move (sent with OnControllerColliderHit).</summary>
	public class ControllerColliderHit
	{
		internal Vector3 m_point;

		/// <summary>The touched point in world space.</summary>
		public Vector3 point
		{
			get { return m_point; }
		}
	}

	/// <summary>A contact between two colliders, as sent with OnCollisionEnter.</summary>
	public class Collision
	{
		internal GameObject m_gameObject = null;

		/// <summary>The other object of the contact.</summary>
		public GameObject gameObject
		{
			get { return m_gameObject; }
		}
	}
}
