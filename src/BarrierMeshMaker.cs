/*
 * Builds a double-sided quad, one unit wide and one unit tall, into a mesh owned by this
 * component, and assigns it to the MeshFilter. When AddCollider is set, the mesh also goes to a
 * MeshCollider. The quad stands on its bottom edge and is centred in x. Its texture coordinates
 * are scaled by UVScale times the object's local scale, so texture density stays constant as the
 * object is stretched.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class BarrierMeshMaker : MonoBehaviour
{
    public bool AddCollider;
    /// <summary>
    /// Texture repeats per local unit. The Vector3.one initializer converts to (1, 1).
    /// </summary>
    public Vector2 UVScale = Vector3.one;

    MeshFilter meshFilter { get { return GetComponent<MeshFilter>(); } }

    /// <summary>
    /// This is the mesh this instance created, checked against the filter's shared mesh.
    /// </summary>
    Mesh ownedMesh;

    void UpdateMesh()
    {
        // The shared mesh is reused only when this instance created it, so copies get their own.
        Mesh mesh = meshFilter.sharedMesh;
        if (mesh == null || mesh != ownedMesh)
        {
            mesh = new Mesh();
            mesh.name = "Barrier mesh for " + gameObject.name;
            meshFilter.sharedMesh = mesh;
            ownedMesh = mesh;
        }

        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<Vector2> uv2s = new List<Vector2>();
        List<Vector3> normals = new List<Vector3>();

        vertices.Add(new Vector3(-0.5f, 0f, 0f));
        vertices.Add(new Vector3(-0.5f, 1f, 0f));
        vertices.Add(new Vector3(0.5f, 1f, 0f));
        vertices.Add(new Vector3(0.5f, 0f, 0f));

        // Normals are in local space, like the vertices.
        normals.Add(Vector3.forward);
        normals.Add(Vector3.forward);
        normals.Add(Vector3.forward);
        normals.Add(Vector3.forward);

        // The same four corners are added again for the back face, so each side has its own
        // normals and UVs.
        vertices.Add(new Vector3(-0.5f, 0f, 0f));
        vertices.Add(new Vector3(-0.5f, 1f, 0f));
        vertices.Add(new Vector3(0.5f, 1f, 0f));
        vertices.Add(new Vector3(0.5f, 0f, 0f));
        
        normals.Add(-Vector3.forward);
        normals.Add(-Vector3.forward);
        normals.Add(-Vector3.forward);
        normals.Add(-Vector3.forward);

        // Example: UVScale (1, 1) with local scale (4, 2) gives U from -2 to 2 and V from 0 to 2
        // across the quad.
        Vector2 UVScale = this.UVScale;
        UVScale.x *= transform.localScale.x;
        UVScale.y *= transform.localScale.y;

        uvs.Add(new Vector2(UVScale.x * -0.5f, UVScale.y * 0f));
        uvs.Add(new Vector2(UVScale.x * -0.5f, UVScale.y * 1f));
        uvs.Add(new Vector2(UVScale.x * 0.5f, UVScale.y * 1f));
        uvs.Add(new Vector2(UVScale.x * 0.5f, UVScale.y * 0f));

        // Back-face U is mirrored, so the texture reads the same way from behind.
        uvs.Add(new Vector2(UVScale.x * 0.5f, UVScale.y * 0f));
        uvs.Add(new Vector2(UVScale.x * 0.5f, UVScale.y * 1f));
        uvs.Add(new Vector2(UVScale.x * -0.5f, UVScale.y * 1f));
        uvs.Add(new Vector2(UVScale.x * -0.5f, UVScale.y * 0f));

        // The second UV set spans 0 to 1 across the width with no scaling, while V follows the
        // scaled height.
        uv2s.Add(new Vector2(0f, UVScale.y * 0f));
        uv2s.Add(new Vector2(0f, UVScale.y * 1f));
        uv2s.Add(new Vector2(1f, UVScale.y * 1f));
        uv2s.Add(new Vector2(1f, UVScale.y * 0f));

        uv2s.Add(new Vector2(0f, UVScale.y * 0f));
        uv2s.Add(new Vector2(0f, UVScale.y * 1f));
        uv2s.Add(new Vector2(1f, UVScale.y * 1f));
        uv2s.Add(new Vector2(1f, UVScale.y * 0f));

        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.uv2 = uv2s.ToArray();
        // The back triangles list indices 4 to 7 in reverse order, flipping winding so that face
        // renders from the opposite side.
        mesh.triangles = new int[]{0, 1, 2, 2, 3, 0, 6, 5, 4, 4, 7, 6};
        mesh.normals = normals.ToArray();

        // With AddCollider off, no collider is touched. With it on, an existing MeshCollider is
        // reused instead of adding another.
        if (AddCollider)
        {
            MeshCollider collider = GetComponent<MeshCollider>();
            if (collider == null)
            {
                collider = gameObject.AddComponent<MeshCollider>();
            }
            collider.sharedMesh = mesh;
        }
    }
}
