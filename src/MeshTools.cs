/*
 * Builds a new mesh with the source's vertex attributes and one triangle list made by appending
 * every submesh's indices in submesh order, so the result draws as a single submesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshTools : MonoBehaviour
{
	// Merge all SubMeshes in One SubMesh for Batching
	public static Mesh MergeMeshToOneID(Mesh p_mesh)
	{
		Mesh l_newMesh = new Mesh();
		
		l_newMesh.vertices = p_mesh.vertices;
		l_newMesh.uv = p_mesh.uv;
		l_newMesh.uv2 = p_mesh.uv2;
		l_newMesh.normals = p_mesh.normals;
		l_newMesh.tangents = p_mesh.tangents;
		l_newMesh.colors = p_mesh.colors;
		l_newMesh.boneWeights = p_mesh.boneWeights;
		l_newMesh.bindposes = p_mesh.bindposes;
		
		List<int> l_faces = new List<int>();
		
		// Vertices are set above before triangles, as Unity rejects indices beyond the vertex
		// count.
		for (int i = 0; i < p_mesh.subMeshCount; i++) {
			l_faces.AddRange(p_mesh.GetTriangles(i));
		}
		
		l_newMesh.triangles = l_faces.ToArray();
		
		return l_newMesh;
	}
}
