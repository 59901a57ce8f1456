// Stand-in for the game engine's scripting API (UnityEngine): Renderer and its kinds, MeshFilter, Light and TextMesh (kept, nothing is drawn).
namespace UnityEngine
{
	/// <summary>
	/// Base of the components that would draw an object. It keeps its materials: sharedMaterial(s) are the
	/// assets as assigned; material(s) give this renderer's own copies, made on first use.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField]
		private bool m_enabled = true;
		[SerializeField]
		private Material[] m_sharedMaterials = new Material[0];
		[SerializeField]
		private bool m_castShadows = true;
		[SerializeField]
		private bool m_receiveShadows = true;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public bool castShadows
		{
			get { return m_castShadows; }
			set { m_castShadows = value; }
		}

		public bool receiveShadows
		{
			get { return m_receiveShadows; }
			set { m_receiveShadows = value; }
		}

		#region Materials

		/// <summary>The first material as assigned (shared with whatever else uses it).</summary>
		public Material sharedMaterial
		{
			get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
			set { SetFirst(value); }
		}

		/// <summary>A copy of the material array as assigned; assign an array to change it.</summary>
		public Material[] sharedMaterials
		{
			get { return (Material[])m_sharedMaterials.Clone(); }
			set { m_sharedMaterials = (Material[])value.Clone(); }
		}

		/// <summary>This renderer's own copy of the first material (made from the assigned one on first use).</summary>
		public Material material
		{
			get { return m_sharedMaterials.Length > 0 ? OwnCopy(0) : null; }
			set { SetFirst(value); }
		}

		/// <summary>This renderer's own copies of all its materials.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_sharedMaterials.Length; i++)
				{
					OwnCopy(i);
				}
				return (Material[])m_sharedMaterials.Clone();
			}
			set { sharedMaterials = value; }
		}

		/// <summary>The material in the slot, first replaced by a copy owned by this renderer unless it already is one.</summary>
		private Material OwnCopy(int p_index)
		{
			Material l_material = m_sharedMaterials[p_index];
			if (l_material != null && l_material.m_owner != this)
			{
				Material l_copy = l_material.Copy();
				l_copy.name = l_material.name + " (Instance)";
				l_copy.m_owner = this;
				m_sharedMaterials[p_index] = l_copy;
				return l_copy;
			}
			return l_material;
		}

		private void SetFirst(Material p_material)
		{
			if (m_sharedMaterials.Length == 0)
			{
				m_sharedMaterials = new Material[1];
			}
			m_sharedMaterials[0] = p_material;
		}

		#endregion

		#region Bounds and visibility

		/// <summary>The world box around what is drawn: the MeshFilter's mesh, else a point at the object.</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter l_filter = GetComponent<MeshFilter>();
				if (l_filter != null && l_filter.sharedMesh != null)
				{
					return PhysicsMath.TransformBounds(transform, l_filter.sharedMesh.LocalBounds);
				}
				return new Bounds(transform.position, Vector3.zero);
			}
		}

		/// <summary>Enabled, on an active object, and inside the view of an enabled camera.</summary>
		public bool isVisible
		{
			get
			{
				if (!m_enabled || gameObject == null || !gameObject.activeInHierarchy)
				{
					return false;
				}
				Bounds l_bounds = bounds;
				foreach (Camera l_camera in Runtime.AllLive<Camera>())
				{
					if (l_camera.enabled && (l_camera.cullingMask & (1 << gameObject.layer)) != 0 && InView(l_camera, l_bounds))
					{
						return true;
					}
				}
				return false;
			}
		}

		private static bool InView(Camera p_camera, Bounds p_bounds)
		{
			Vector3 l_min = p_bounds.min;
			Vector3 l_max = p_bounds.max;
			for (int i = 0; i < 9; i++)
			{
				Vector3 l_point = i == 8 ? p_bounds.center : new Vector3((i & 1) != 0 ? l_max.x : l_min.x, (i & 2) != 0 ? l_max.y : l_min.y, (i & 4) != 0 ? l_max.z : l_min.z);
				Vector3 l_viewport = p_camera.WorldToViewportPoint(l_point);
				if (l_viewport.z >= p_camera.nearClipPlane && l_viewport.z <= p_camera.farClipPlane
					&& l_viewport.x >= 0f && l_viewport.x <= 1f && l_viewport.y >= 0f && l_viewport.y <= 1f)
				{
					return true;
				}
			}
			return false;
		}

		#endregion
	}

	/// <summary>Draws the mesh of the MeshFilter on the same object (nothing is drawn).</summary>
	public class MeshRenderer : Renderer
	{
	}

	/// <summary>Draws a mesh deformed by bones (nothing is drawn).</summary>
	public class SkinnedMeshRenderer : Renderer
	{
	}

	/// <summary>Draws a trail behind a moving object (nothing is drawn).</summary>
	public class TrailRenderer : Renderer
	{
	}

	/// <summary>Holds the mesh a MeshRenderer draws; mesh gives this filter's own copy, made on first use.</summary>
	public class MeshFilter : Component
	{
		[SerializeField]
		private Mesh m_sharedMesh;

		public Mesh sharedMesh
		{
			get { return m_sharedMesh; }
			set { m_sharedMesh = value; }
		}

		/// <summary>This filter's own mesh: a copy of the shared one made on first use (a new empty mesh when there is none).</summary>
		public Mesh mesh
		{
			get
			{
				if (m_sharedMesh == null || m_sharedMesh.m_owner != this)
				{
					Mesh l_copy = m_sharedMesh == null ? new Mesh() : m_sharedMesh.Copy();
					if (m_sharedMesh != null)
					{
						l_copy.name = m_sharedMesh.name + " Instance";
					}
					l_copy.m_owner = this;
					m_sharedMesh = l_copy;
				}
				return m_sharedMesh;
			}
			set
			{
				m_sharedMesh = value;
				if (value != null)
				{
					value.m_owner = this;
				}
			}
		}
	}

	/// <summary>A light (kept, nothing is lit).</summary>
	public class Light : Behaviour
	{
		[SerializeField]
		private Color m_color = Color.white;
		[SerializeField]
		private float m_intensity = 1f;

		public Color color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		public float intensity
		{
			get { return m_intensity; }
			set { m_intensity = value; }
		}
	}

	/// <summary>Text placed in the 3D world (kept, nothing is drawn).</summary>
	public class TextMesh : Component
	{
		[SerializeField]
		private string m_text = "";
		[SerializeField]
		private Color m_color = Color.white;

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public Color color
		{
			get { return m_color; }
			set { m_color = value; }
		}
	}
}
