// Stand-in for the game engine's scripting API (UnityEngine): Physics queries (Raycast, RaycastAll, OverlapSphere) and RaycastHit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Scene queries over the enabled colliders of active, live objects, filtered by layer mask (1 &lt;&lt; layer).
	/// Rays do not hit colliders they start inside; OverlapSphere tests the colliders' world bounds.
	/// </summary>
	public static class Physics
	{
		internal const int AllLayers = ~0;
		/// <summary>Every layer but "Ignore Raycast" (layer 2): the engine's default mask for rays.</summary>
		internal const int DefaultRaycastLayers = ~(1 << 2);

		#region Raycast

		public static bool Raycast(Vector3 p_origin, Vector3 p_direction, float p_distance)
		{
			RaycastHit l_hit;
			return Raycast(p_origin, p_direction, out l_hit, p_distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 p_origin, Vector3 p_direction, float p_distance, int p_layerMask)
		{
			RaycastHit l_hit;
			return Raycast(p_origin, p_direction, out l_hit, p_distance, p_layerMask);
		}

		public static bool Raycast(Ray p_ray, float p_distance)
		{
			RaycastHit l_hit;
			return Raycast(p_ray.origin, p_ray.direction, out l_hit, p_distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray p_ray, float p_distance, int p_layerMask)
		{
			RaycastHit l_hit;
			return Raycast(p_ray.origin, p_ray.direction, out l_hit, p_distance, p_layerMask);
		}

		/// <summary>The nearest hit along the ray within p_distance on the layers of p_layerMask.</summary>
		public static bool Raycast(Vector3 p_origin, Vector3 p_direction, out RaycastHit p_hitInfo, float p_distance, int p_layerMask)
		{
			return Cast(p_origin, p_direction, p_distance, p_layerMask, null, out p_hitInfo);
		}

		#endregion

		#region RaycastAll and OverlapSphere

		/// <summary>Every collider the ray hits within p_distance (in no particular order).</summary>
		public static RaycastHit[] RaycastAll(Vector3 p_origin, Vector3 p_direction, float p_distance, int p_layerMask)
		{
			List<RaycastHit> l_hits = new List<RaycastHit>();
			Vector3 l_direction = p_direction.normalized;
			if (l_direction.sqrMagnitude == 0f)
			{
				return l_hits.ToArray();
			}
			foreach (Collider l_collider in Runtime.AllLive<Collider>())
			{
				RaycastHit l_hit;
				if (Test(l_collider, p_origin, l_direction, p_distance, p_layerMask, out l_hit))
				{
					l_hits.Add(l_hit);
				}
			}
			return l_hits.ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 p_position, float p_radius)
		{
			return OverlapSphere(p_position, p_radius, AllLayers);
		}

		/// <summary>The colliders whose world bounds come within p_radius of p_position.</summary>
		public static Collider[] OverlapSphere(Vector3 p_position, float p_radius, int p_layerMask)
		{
			List<Collider> l_found = new List<Collider>();
			foreach (Collider l_collider in Runtime.AllLive<Collider>())
			{
				if (!l_collider.enabled || (p_layerMask & (1 << l_collider.gameObject.layer)) == 0)
				{
					continue;
				}
				if (PhysicsMath.SqrDistance(l_collider.bounds, p_position) <= p_radius * p_radius)
				{
					l_found.Add(l_collider);
				}
			}
			return l_found.ToArray();
		}

		#endregion

		#region Shared

		/// <summary>The nearest hit, skipping colliders p_skip accepts (CharacterController uses this for its own moves).</summary>
		internal static bool Cast(Vector3 p_origin, Vector3 p_direction, float p_distance, int p_layerMask, Func<Collider, bool> p_skip, out RaycastHit p_hit)
		{
			p_hit = new RaycastHit();
			Vector3 l_direction = p_direction.normalized;
			if (l_direction.sqrMagnitude == 0f)
			{
				return false;
			}
			bool l_any = false;
			foreach (Collider l_collider in Runtime.AllLive<Collider>())
			{
				RaycastHit l_hit;
				if ((p_skip == null || !p_skip(l_collider)) && Test(l_collider, p_origin, l_direction, p_distance, p_layerMask, out l_hit) && (!l_any || l_hit.m_distance < p_hit.m_distance))
				{
					p_hit = l_hit;
					l_any = true;
				}
			}
			return l_any;
		}

		private static bool Test(Collider p_collider, Vector3 p_origin, Vector3 p_direction, float p_distance, int p_layerMask, out RaycastHit p_hit)
		{
			p_hit = new RaycastHit();
			if (!p_collider.enabled || (p_layerMask & (1 << p_collider.gameObject.layer)) == 0)
			{
				return false;
			}
			float l_distance;
			Vector3 l_normal;
			if (!p_collider.IntersectRay(p_origin, p_direction, p_distance, out l_distance, out l_normal))
			{
				return false;
			}
			p_hit.m_point = p_origin + p_direction * l_distance;
			p_hit.m_normal = l_normal;
			p_hit.m_distance = l_distance;
			p_hit.m_collider = p_collider;
			return true;
		}

		#endregion
	}

	/// <summary>What a ray hit: the point, the surface normal there, the distance from the ray's origin and the collider.</summary>
	public struct RaycastHit
	{
		internal Vector3 m_point;
		internal Vector3 m_normal;
		internal float m_distance;
		internal Collider m_collider;

		public Vector3 point
		{
			get { return m_point; }
		}

		public Vector3 normal
		{
			get { return m_normal; }
		}

		public float distance
		{
			get { return m_distance; }
		}

		public Collider collider
		{
			get { return m_collider; }
		}

		/// <summary>The hit collider's transform.</summary>
		public Transform transform
		{
			get { return m_collider == null ? null : m_collider.transform; }
		}
	}

	/// <summary>The geometry behind the physics queries (rays against boxes, spheres and capsules).</summary>
	internal static class PhysicsMath
	{
		/// <summary>An upright (or rotated) capsule in world space: a segment A-B swept by Radius.</summary>
		internal struct Capsule
		{
			public Vector3 Center;
			public Vector3 A;
			public Vector3 B;
			public float Radius;
			public float HalfHeight;

			public Bounds Bounds
			{
				get
				{
					Bounds l_bounds = new Bounds(A, new Vector3(2f * Radius, 2f * Radius, 2f * Radius));
					l_bounds.Encapsulate(new Bounds(B, new Vector3(2f * Radius, 2f * Radius, 2f * Radius)));
					return l_bounds;
				}
			}

			/// <summary>The first entry of the ray into the capsule (none when it starts inside).</summary>
			public bool IntersectRay(Vector3 p_origin, Vector3 p_direction, float p_maxDistance, out float p_distance, out Vector3 p_normal)
			{
				p_distance = 0f;
				p_normal = Vector3.zero;
				if ((p_origin - ClosestOnSegment(A, B, p_origin)).sqrMagnitude < Radius * Radius)
				{
					return false;
				}
				float l_best = float.PositiveInfinity;
				float l_distance;
				if (RaySphere(A, Radius, p_origin, p_direction, out l_distance))
				{
					l_best = Mathf.Min(l_best, l_distance);
				}
				if (RaySphere(B, Radius, p_origin, p_direction, out l_distance))
				{
					l_best = Mathf.Min(l_best, l_distance);
				}
				if (RayCylinder(p_origin, p_direction, out l_distance))
				{
					l_best = Mathf.Min(l_best, l_distance);
				}
				if (float.IsPositiveInfinity(l_best) || l_best > p_maxDistance)
				{
					return false;
				}
				p_distance = l_best;
				Vector3 l_point = p_origin + p_direction * l_best;
				p_normal = (l_point - ClosestOnSegment(A, B, l_point)).normalized;
				return true;
			}

			/// <summary>The entry into the side of the capsule between its end caps.</summary>
			private bool RayCylinder(Vector3 p_origin, Vector3 p_direction, out float p_distance)
			{
				p_distance = 0f;
				Vector3 l_axis = B - A;
				float l_axisLength = l_axis.magnitude;
				if (l_axisLength < 1e-6f)
				{
					return false;
				}
				l_axis = l_axis / l_axisLength;
				Vector3 l_offset = p_origin - A;
				Vector3 l_direction = p_direction - l_axis * Vector3.Dot(p_direction, l_axis);
				Vector3 l_perp = l_offset - l_axis * Vector3.Dot(l_offset, l_axis);
				float l_a = Vector3.Dot(l_direction, l_direction);
				if (l_a < 1e-10f)
				{
					return false;
				}
				float l_b = Vector3.Dot(l_perp, l_direction);
				float l_c = Vector3.Dot(l_perp, l_perp) - Radius * Radius;
				float l_discriminant = l_b * l_b - l_a * l_c;
				if (l_discriminant < 0f)
				{
					return false;
				}
				float l_t = (-l_b - Mathf.Sqrt(l_discriminant)) / l_a;
				if (l_t < 0f)
				{
					return false;
				}
				float l_along = Vector3.Dot(l_offset + p_direction * l_t, l_axis);
				if (l_along < 0f || l_along > l_axisLength)
				{
					return false;
				}
				p_distance = l_t;
				return true;
			}
		}

		internal static Capsule CapsuleShape(Transform p_transform, Vector3 p_center, float p_radius, float p_height, Vector3 p_axis)
		{
			Vector3 l_scale = p_transform.lossyScale;
			Capsule l_capsule = new Capsule();
			l_capsule.Center = p_transform.TransformPoint(p_center);
			l_capsule.Radius = p_radius * Mathf.Max(Mathf.Abs(l_scale.x), Mathf.Abs(l_scale.z));
			l_capsule.HalfHeight = Mathf.Max(0.5f * p_height * Mathf.Abs(l_scale.y), l_capsule.Radius);
			Vector3 l_axis = p_axis.normalized * (l_capsule.HalfHeight - l_capsule.Radius);
			l_capsule.A = l_capsule.Center - l_axis;
			l_capsule.B = l_capsule.Center + l_axis;
			return l_capsule;
		}

		/// <summary>The ray (origin outside) against an axis-aligned box: slab test, entry distance and face normal.</summary>
		internal static bool RayAabb(Bounds p_box, Vector3 p_origin, Vector3 p_direction, float p_maxDistance, out float p_distance, out Vector3 p_normal)
		{
			p_distance = 0f;
			p_normal = Vector3.zero;
			Vector3 l_min = p_box.min;
			Vector3 l_max = p_box.max;
			float[] l_origin = { p_origin.x, p_origin.y, p_origin.z };
			float[] l_direction = { p_direction.x, p_direction.y, p_direction.z };
			float[] l_lower = { l_min.x, l_min.y, l_min.z };
			float[] l_upper = { l_max.x, l_max.y, l_max.z };
			bool l_inside = true;
			float l_near = float.NegativeInfinity;
			float l_far = float.PositiveInfinity;
			int l_axis = -1;
			float l_sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (l_origin[i] <= l_lower[i] || l_origin[i] >= l_upper[i])
				{
					l_inside = false;
				}
				if (Mathf.Abs(l_direction[i]) < 1e-9f)
				{
					if (l_origin[i] < l_lower[i] || l_origin[i] > l_upper[i])
					{
						return false;
					}
					continue;
				}
				float l_t1 = (l_lower[i] - l_origin[i]) / l_direction[i];
				float l_t2 = (l_upper[i] - l_origin[i]) / l_direction[i];
				float l_enter = Mathf.Min(l_t1, l_t2);
				float l_exit = Mathf.Max(l_t1, l_t2);
				if (l_enter > l_near)
				{
					l_near = l_enter;
					l_axis = i;
					l_sign = l_direction[i] > 0f ? -1f : 1f;
				}
				l_far = Mathf.Min(l_far, l_exit);
			}
			if (l_inside || l_axis < 0 || l_near > l_far || l_near < 0f || l_near > p_maxDistance)
			{
				return false;
			}
			p_distance = l_near;
			p_normal = new Vector3(l_axis == 0 ? l_sign : 0f, l_axis == 1 ? l_sign : 0f, l_axis == 2 ? l_sign : 0f);
			return true;
		}

		/// <summary>The ray's entry into the sphere (none when it starts inside or the sphere is behind).</summary>
		internal static bool RaySphere(Vector3 p_center, float p_radius, Vector3 p_origin, Vector3 p_direction, out float p_distance)
		{
			p_distance = 0f;
			Vector3 l_offset = p_origin - p_center;
			float l_b = Vector3.Dot(l_offset, p_direction);
			float l_c = Vector3.Dot(l_offset, l_offset) - p_radius * p_radius;
			if (l_c < 0f)
			{
				return false;
			}
			float l_discriminant = l_b * l_b - l_c;
			if (l_discriminant < 0f)
			{
				return false;
			}
			float l_t = -l_b - Mathf.Sqrt(l_discriminant);
			if (l_t < 0f)
			{
				return false;
			}
			p_distance = l_t;
			return true;
		}

		internal static Vector3 ClosestOnSegment(Vector3 p_a, Vector3 p_b, Vector3 p_point)
		{
			Vector3 l_segment = p_b - p_a;
			float l_lengthSquared = Vector3.Dot(l_segment, l_segment);
			if (l_lengthSquared < 1e-12f)
			{
				return p_a;
			}
			float l_t = Mathf.Clamp01(Vector3.Dot(p_point - p_a, l_segment) / l_lengthSquared);
			return p_a + l_segment * l_t;
		}

		/// <summary>The squared distance from the point to the box (0 inside).</summary>
		internal static float SqrDistance(Bounds p_box, Vector3 p_point)
		{
			Vector3 l_min = p_box.min;
			Vector3 l_max = p_box.max;
			float l_dx = Mathf.Max(0f, Mathf.Max(l_min.x - p_point.x, p_point.x - l_max.x));
			float l_dy = Mathf.Max(0f, Mathf.Max(l_min.y - p_point.y, p_point.y - l_max.y));
			float l_dz = Mathf.Max(0f, Mathf.Max(l_min.z - p_point.z, p_point.z - l_max.z));
			return l_dx * l_dx + l_dy * l_dy + l_dz * l_dz;
		}

		/// <summary>The world box around a box given in the transform's local space (its eight corners transformed).</summary>
		internal static Bounds TransformBounds(Transform p_transform, Bounds p_local)
		{
			Vector3 l_min = p_local.min;
			Vector3 l_max = p_local.max;
			Bounds l_world = new Bounds(p_transform.TransformPoint(l_min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 l_corner = new Vector3((i & 1) != 0 ? l_max.x : l_min.x, (i & 2) != 0 ? l_max.y : l_min.y, (i & 4) != 0 ? l_max.z : l_min.z);
				l_world.Encapsulate(p_transform.TransformPoint(l_corner));
			}
			return l_world;
		}

		/// <summary>Whether p_transform is p_root or one of its descendants.</summary>
		internal static bool IsInHierarchy(Transform p_transform, Transform p_root)
		{
			for (Transform l_current = p_transform; l_current != null; l_current = l_current.parent)
			{
				if (l_current == p_root)
				{
					return true;
				}
			}
			return false;
		}
	}
}
