// Stand-in for the game engine's scripting API (UnityEngine): Mesh and BoneWeight.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The bone influences of one skinned vertex (carried along, never evaluated).</summary>
	public struct BoneWeight
	{
	}

	/// <summary>
	/// Geometry: vertex arrays and triangle lists (one per sub-mesh). Arrays are copied in and out, as the engine
	/// does. RecalculateNormals computes real normals; the box around the vertices serves the physics queries.
	/// </summary>
	public class Mesh : Object
	{
		#region State

		/// <summary>The MeshFilter whose own copy this is (MeshFilter.mesh), or null.</summary>
		internal MeshFilter m_owner;
		private Vector3[] m_vertices = new Vector3[0];
		private Vector3[] m_normals = new Vector3[0];
		private Vector2[] m_uv = new Vector2[0];
		private Vector2[] m_uv2 = new Vector2[0];
		private Vector4[] m_tangents = new Vector4[0];
		private Color[] m_colors = new Color[0];
		private BoneWeight[] m_boneWeights = new BoneWeight[0];
		private Matrix4x4[] m_bindposes = new Matrix4x4[0];
		private List<int[]> m_subMeshes = new List<int[]>();

		#endregion

		#region Arrays

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = (Vector3[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_normals.Clone(); }
			set { m_normals = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = (Vector2[])value.Clone(); }
		}

		public Vector2[] uv2
		{
			get { return (Vector2[])m_uv2.Clone(); }
			set { m_uv2 = (Vector2[])value.Clone(); }
		}

		public Vector4[] tangents
		{
			get { return (Vector4[])m_tangents.Clone(); }
			set { m_tangents = (Vector4[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])m_colors.Clone(); }
			set { m_colors = (Color[])value.Clone(); }
		}

		public BoneWeight[] boneWeights
		{
			get { return (BoneWeight[])m_boneWeights.Clone(); }
			set { m_boneWeights = (BoneWeight[])value.Clone(); }
		}

		public Matrix4x4[] bindposes
		{
			get { return (Matrix4x4[])m_bindposes.Clone(); }
			set { m_bindposes = (Matrix4x4[])value.Clone(); }
		}

		#endregion

		#region Triangles

		/// <summary>All triangles (vertex index triples) of all sub-meshes; setting makes it one sub-mesh.</summary>
		public int[] triangles
		{
			get
			{
				List<int> l_all = new List<int>();
				foreach (int[] l_subMesh in m_subMeshes)
				{
					l_all.AddRange(l_subMesh);
				}
				return l_all.ToArray();
			}
			set
			{
				m_subMeshes.Clear();
				m_subMeshes.Add((int[])value.Clone());
			}
		}

		public int subMeshCount
		{
			get { return m_subMeshes.Count; }
		}

		public int[] GetTriangles(int p_subMesh)
		{
			return (int[])m_subMeshes[p_subMesh].Clone();
		}

		#endregion

		#region Processing

		/// <summary>Normals from the triangles: each vertex gets the normalized sum of its faces' area-weighted normals.</summary>
		public void RecalculateNormals()
		{
			Vector3[] l_normals = new Vector3[m_vertices.Length];
			foreach (int[] l_subMesh in m_subMeshes)
			{
				for (int i = 0; i + 2 < l_subMesh.Length; i += 3)
				{
					Vector3 l_a = m_vertices[l_subMesh[i]];
					Vector3 l_face = Vector3.Cross(m_vertices[l_subMesh[i + 1]] - l_a, m_vertices[l_subMesh[i + 2]] - l_a);
					l_normals[l_subMesh[i]] += l_face;
					l_normals[l_subMesh[i + 1]] += l_face;
					l_normals[l_subMesh[i + 2]] += l_face;
				}
			}
			for (int i = 0; i < l_normals.Length; i++)
			{
				l_normals[i] = l_normals[i].normalized;
			}
			m_normals = l_normals;
		}

		/// <summary>Reorders the data for drawing: nothing to do, as nothing is drawn.</summary>
		public void Optimize()
		{
		}

		/// <summary>The box around the vertices in the mesh's own space.</summary>
		internal Bounds LocalBounds
		{
			get
			{
				if (m_vertices.Length == 0)
				{
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				Bounds l_bounds = new Bounds(m_vertices[0], Vector3.zero);
				for (int i = 1; i < m_vertices.Length; i++)
				{
					l_bounds.Encapsulate(m_vertices[i]);
				}
				return l_bounds;
			}
		}

		#endregion

		#region Copies

		/// <summary>A new mesh with copies of this one's arrays (MeshFilter.mesh and Instantiate use it).</summary>
		internal Mesh Copy()
		{
			return (Mesh)CloneObject();
		}

		internal override Object CloneObject()
		{
			Mesh l_copy = (Mesh)base.CloneObject();
			l_copy.m_owner = null;
			l_copy.m_subMeshes = new List<int[]>(m_subMeshes);
			return l_copy;
		}

		#endregion
	}
}
