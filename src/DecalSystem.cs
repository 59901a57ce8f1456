/*
 * Builds flat quad decals at raycast hit points. Every Create overload funnels into the full
 * Create. That method evicts the oldest tracked decals when the cap is reached, makes a GameObject
 * slightly in front of the surface facing along the hit normal, then builds its mesh. ComputeDecal
 * asks ComputeCliping to probe with short raycasts behind each quad edge, and ComputeDirection
 * searches in halving steps for edges that overhang empty space, so the quad is trimmed toward
 * where surface was found. Non-permanent decals are kept oldest-first in a static list shared by
 * all calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DecalSystem
{
    /// <summary>
    /// Number of raycast probes ComputeDirection makes for each clipped edge.
    /// </summary>
    private const int MaxSearchSteps = 3;
    /// <summary>
    /// Offset along the hit normal so the quad sits just in front of the surface instead of lying
    /// exactly on it.
    /// </summary>
    private const float DistanceFromSurface = 0.005f;

    private static Transform __decalContainer;

    /// <summary>
    /// Incremented on every Create call that passes the maxDecalCount check and never decremented;
    /// here it gives each decal object a distinct name.
    /// </summary>
    public static int decalCount = 0;

    /// <summary>
    /// Non-permanent marks in creation order; index 0 is the oldest and is evicted first. The list
    /// is created lazily with the first decal.
    /// </summary>
    private static List<BulletMark> _decalList;

    /// <summary>
    /// Size used by the overload that takes neither a DecalInfo nor a size.
    /// </summary>
    private static Vector2 DecalSize = new Vector2(0.2f, 0.2f);

    /// <summary>
    /// Cap on tracked non-permanent decals; at zero or less Create returns at once, so no decal at
    /// all is made, permanent ones included.
    /// </summary>
    public static int maxDecalCount = 150;

    private static Transform _decalContainer
    {
        // Lazily creates a root at the world origin with identity rotation and unit scale. Unity's
        // null check on a destroyed object, for example after a scene unload, makes it be rebuilt
        // on next use.
        get
        {
            if (__decalContainer == null)
            {
                GameObject obj = new GameObject("_DecalContainer");
                __decalContainer = obj.transform;
                __decalContainer.position = Vector3.zero;
                __decalContainer.rotation = Quaternion.identity;
                __decalContainer.localScale = Vector3.one;
            }

            return __decalContainer;
        }
    } 

    /// <summary>
    /// The DecalInfo overloads unpack material, tiling, offset and size; those without a permanent
    /// flag pass false and those without a hit transform pass null.
    /// </summary>
    public static void Create(Vector3 p_hitPoint, Vector3 p_hitNormal, DecalInfo p_info, bool p_permanent)
    {
        DecalSystem.Create(p_hitPoint, p_hitNormal, p_info.DecalMaterial, p_info.Tiling, p_info.Offset, p_info.Size, null, p_permanent);
    }

    public static void Create(Vector3 p_hitPoint, Vector3 p_hitNormal, DecalInfo p_info, Transform p_hitTransform, bool p_permanent)
    {
        DecalSystem.Create(p_hitPoint, p_hitNormal, p_info.DecalMaterial, p_info.Tiling, p_info.Offset, p_info.Size, p_hitTransform, p_permanent);
    }

    public static void Create(Vector3 p_hitPoint, Vector3 p_hitNormal, DecalInfo p_info, Transform p_hitTransform, bool p_permanent, Transform p_parent)
    {
        DecalSystem.Create(p_hitPoint, p_hitNormal, p_info.DecalMaterial, p_info.Tiling, p_info.Offset, p_info.Size, p_hitTransform, p_permanent, p_parent);
    }

    public static void Create(Vector3 p_hitPoint, Vector3 p_hitNormal, DecalInfo p_info, Transform p_hitTransform)
    {
        DecalSystem.Create(p_hitPoint, p_hitNormal, p_info.DecalMaterial, p_info.Tiling, p_info.Offset, p_info.Size, p_hitTransform, false);
    }

    /// <summary>
    /// Uses the default 0.2 x 0.2 size, no hit transform and a non-permanent mark.
    /// </summary>
    public static void Create(Vector3 p_hitPoint, Vector3 p_hitNormal, Material p_decalMaterial, Vector2 p_tiling, Vector2 p_offset)
    {
        DecalSystem.Create(p_hitPoint, p_hitNormal, p_decalMaterial, p_tiling, p_offset, DecalSize, null, false);
    }

    public static void Create(Vector3 p_hitPoint, Vector3 p_hitNormal, Material p_decalMaterial, Vector2 p_tiling, Vector2 p_offset, Vector2 p_size, Transform p_hitTransform, bool p_permanent, Transform p_parent = null)
    {
        if (maxDecalCount <= 0)
            return;

        decalCount++;

        // Eviction runs before the new decal is added, so the tracked list never grows past
        // maxDecalCount.
        RemoveExtraDecals();

        if (_decalList != null && _decalList.Count >= maxDecalCount)
            return;

        // The object gets its transform, renderer, MeshFilter and BulletMark first; ComputeDecal
        // then raycasts from that transform and fills that MeshFilter.
        GameObject _decalObj = CreateDecalObject(p_hitPoint, p_hitNormal, p_decalMaterial, p_hitTransform, p_permanent, p_parent);

        ComputeDecal(_decalObj, p_tiling, p_offset, p_size);
    }

    /// <summary>
    /// Drops the oldest tracked marks until fewer than maxDecalCount remain, leaving room for one
    /// more. Example with a cap of 150 and 150 tracked: index 0 is destroyed and removed, leaving
    /// 149. Entries whose marks were already destroyed compare equal to null, so they are only
    /// removed from the list.
    /// </summary>
    private static void RemoveExtraDecals()
    {
        if (_decalList == null)
            return;

        if (_decalList.Count < maxDecalCount)
            return;

        while (_decalList.Count >= maxDecalCount && _decalList.Count > 0)
        {
            if (_decalList[0] != null)
            {
                _decalList[0].DestroyMark();
            }

            _decalList.RemoveAt(0);
        }
    }

    /// <summary>
    /// With p_parent, the decal goes under a '_decals' child of it, made on first use and aligned
    /// to the parent. Otherwise it goes under the shared container and, if something was hit, is
    /// registered with that object's DestroyTheseWithMe component, which is added when missing.
    /// </summary>
    private static GameObject CreateDecalObject(Vector3 p_hitPoint, Vector3 p_hitNormal, Material p_decalMaterial, Transform p_hitTransform, bool p_permanent, Transform p_parent)
    {
        GameObject _decalObj = new GameObject("decal_" + decalCount);

        if (p_parent)
        {
            Transform _decalsParentT = p_parent.FindChild("_decals");
            if (_decalsParentT == null)
            {
                GameObject obj = new GameObject();
                _decalsParentT = obj.transform;
                _decalsParentT.name = "_decals";
                _decalsParentT.parent = p_parent;
                _decalsParentT.position = p_parent.position;
                _decalsParentT.rotation = p_parent.rotation;
            }
            _decalObj.transform.parent = _decalsParentT;
        }
        else
        {
            _decalObj.transform.parent = _decalContainer;

            if (p_hitTransform != null)
            {
                var _dpd = p_hitTransform.GetComponent<DestroyTheseWithMe>();

                if (_dpd == null)
                {
                    _dpd = p_hitTransform.gameObject.AddComponent<DestroyTheseWithMe>();
                }

                _dpd.AddDependency(_decalObj);
            }
        }

        // Setting forward to the normal makes local +Z the surface normal, so the quad that
        // ComputeDecal builds in local XY lies flat on the surface.
        _decalObj.transform.position = p_hitPoint + p_hitNormal * DistanceFromSurface;
        _decalObj.transform.forward = p_hitNormal;

        _decalObj.AddComponent<MeshFilter>();

        MeshRenderer _renderer = _decalObj.AddComponent<MeshRenderer>();
        _renderer.castShadows = false;
        _renderer.receiveShadows = false;
        _renderer.material = p_decalMaterial;

        if (_decalList == null)
        {
            _decalList = new List<BulletMark>();
        }

        // Permanent marks are never added to _decalList, so RemoveExtraDecals never evicts them
        // and they do not count toward the cap.
        BulletMark _mark = _decalObj.AddComponent<BulletMark>();
        _mark.Permanent = p_permanent;
        if (!_mark.Permanent)
        {
            _decalList.Add(_mark);
        }

        return _decalObj;
    }

    /// <summary>
    /// Builds a four-vertex quad in the decal's local XY plane and pulls its edges in to the
    /// clipping result. It maps UVs so that the unclipped quad spans 0 to 1 before tiling and
    /// offset are applied.
    /// </summary>
    private static void ComputeDecal(GameObject p_decal, Vector2 p_tiling, Vector2 p_offset, Vector2 p_decalSize)
    {
        Transform _decalT = p_decal.transform;
        // Converting the object's own axes into its local space yields the unit X, Y and Z axes,
        // so the dot products below just pick out a vertex's x and y.
        Vector3 _forward = _decalT.InverseTransformDirection(_decalT.forward);
        Vector3 _up = _decalT.InverseTransformDirection(_decalT.up);
        Vector3 _right = _decalT.InverseTransformDirection(_decalT.right);
        Vector3 _worldCenter = _decalT.position;

        Vector2 _halfDecalSize = p_decalSize * 0.5f;

        Vector3[] _vertices = new Vector3[4];
        Vector3[] _normals = new Vector3[4];
        Color[] _colors = new Color[4];
        // Two triangles sharing the diagonal from vertex 1 to vertex 2 cover the quad.
        int[] _indices = new int[6] { 0, 2, 1, 1, 2, 3 };
        Vector2[] _uv = new Vector2[4];

        float _sizeX;
        float _sizeY;
        float _rightOrLeft;
        float _topOrBottom;
        float _u;
        float _v;

        // Reciprocals that turn a local offset into a fraction of the decal size.
        float _uMap = 1.0f / p_decalSize.x;
        float _vMap = 1.0f / p_decalSize.y;

        Vector3 _localPos;

        // The Rect fields carry edge coordinates here: x is the left edge, y the bottom, width the
        // right and height the top, all in local units from the center.
        Rect _clipRect = ComputeCliping(_worldCenter, _decalT.forward, _decalT.up, _decalT.right, _halfDecalSize);

        for (int i = 0; i < _vertices.Length; ++i)
        {
            // i / 2 and i % 2 enumerate the corners: 0 is bottom-left, 1 top-left, 2 bottom-right
            // and 3 top-right.
            _sizeX = i / 2;
            _sizeY = i % 2;
            _vertices[i] = new Vector3(_sizeX * p_decalSize.x - _halfDecalSize.x, _sizeY * p_decalSize.y - _halfDecalSize.y, 0.0f);

            // Only the sign of the unclipped corner is used; the coordinate itself is replaced by
            // the matching clipped edge.
            if (_vertices[i].x < 0)
            {
                _vertices[i].x = _clipRect.x;
            }
            else
            {
                _vertices[i].x = _clipRect.width;
            }

            if (_vertices[i].y < 0)
            {
                _vertices[i].y = _clipRect.y;
            }
            else
            {
                _vertices[i].y = _clipRect.height;
            }

            _localPos = _vertices[i];
            _rightOrLeft = Vector3.Dot(_localPos, _right) * _uMap;  //Horizontal
            _topOrBottom = Vector3.Dot(_localPos, _up) * _vMap;     //Vertical

            // Example with size 0.2, tiling (1,1) and offset 0: a corner at x = -0.1 gives u =
            // -0.1 * 5 + 0.5 = 0, and a right edge clipped to 0.05 gives u = 0.75, so clipping
            // crops the texture instead of squeezing it.
            _u = _rightOrLeft + 0.5f;
            _v = _topOrBottom + 0.5f;

            _u *= p_tiling.x;
            _v *= p_tiling.y;

            _u += p_offset.x;
            _v += p_offset.y;

            _uv[i] = new Vector2(_u, _v);
            _colors[i] = Color.white;
            // All normals point along local +Z, the hit normal.
            _normals[i] = _forward;
        }

        Mesh _mesh = new Mesh();
        _mesh.vertices = _vertices;
        _mesh.normals = _normals;
        _mesh.colors = _colors;
        _mesh.triangles = _indices;
        _mesh.uv = _uv;

        MeshFilter _meshFilter = p_decal.GetComponent<MeshFilter>();
        _meshFilter.mesh = _mesh;
    }

    /// <summary>
    /// Casts a 0.1-unit ray toward the surface from the midpoint of each unclipped edge, on the
    /// default raycast layers. Edges whose ray hits keep their full half size. For each miss,
    /// ComputeDirection searches from half of the half size for a position that still hits.
    /// </summary>
    private static Rect ComputeCliping(Vector3 p_center, Vector3 p_normal, Vector3 p_binormal, Vector3 p_tangent, Vector2 p_halfSize)
    {
        Rect _clipRect = new Rect(-p_halfSize.x, -p_halfSize.y, p_halfSize.x, p_halfSize.y);

        // build vectors to move from center of decal to each (clip*) decal vertex
        Vector3 _distVec = p_tangent * p_halfSize.x;
        Vector3 _clipRight = p_center + _distVec;
        Vector3 _clipLeft = p_center - _distVec;
        _distVec = p_binormal * p_halfSize.y;
        Vector3 _clipBot = p_center - _distVec;
        Vector3 _clipTop = p_center + _distVec;

        Vector3 _rayDir = -p_normal;

        if (!Physics.Raycast(_clipLeft, -p_normal, 0.1f)) // no surface behind the left edge, look for a new left clipping vertex
        {
            _clipRect.x = ComputeDirection(-p_halfSize.x * 0.5f, p_center, p_tangent, _rayDir);
        }

        if (!Physics.Raycast(_clipRight, -p_normal, 0.1f)) // no surface behind the right edge, look for a new right clipping vertex
        {
            _clipRect.width = ComputeDirection(p_halfSize.x * 0.5f, p_center, p_tangent, _rayDir);
        }

        if (!Physics.Raycast(_clipBot, -p_normal, 0.1f)) // no surface behind the bottom edge, look for a new bottom clipping vertex
        {
            _clipRect.y = ComputeDirection(-p_halfSize.y * 0.5f, p_center, p_binormal, _rayDir);
        }

        if (!Physics.Raycast(_clipTop, -p_normal, 0.1f)) // no surface behind the top edge, look for a new top clipping vertex
        {
            _clipRect.height = ComputeDirection(p_halfSize.y * 0.5f, p_center, p_binormal, _rayDir);
        }

        return _clipRect;
    }

    /// <summary>
    /// Samples up to MaxSearchSteps points at signed distance _size along p_direction and returns
    /// the last distance whose ray hit, or p_size when none hit. The step starts at half of p_size;
    /// each hit halves it and flips between moving outward and inward, while a miss keeps the
    /// current direction. A negative p_size makes the steps negative too, so left and bottom edges
    /// search the same way on the negative side.
    /// </summary>
    private static float ComputeDirection(float p_size, Vector3 p_center, Vector3 p_direction, Vector3 p_raycastDirection)
    {
        float _size = p_size;
        float _sizeBackup = _size;

        int i = 0;
        float _stepDist = _size * 0.5f;
        Vector3 _castOrigin = p_center + p_direction * _size;
        bool _addDist = false;
        // Example with p_size 0.05: a miss at 0.05 moves in to 0.025; a hit there records 0.025,
        // halves the step to 0.0125 and moves out to 0.0375; a miss there moves on to 0.05, and
        // 0.025 is returned.
        while (i < DecalSystem.MaxSearchSteps)
        {
            if (Physics.Raycast(_castOrigin, p_raycastDirection, 0.1f)) // We found a clipping vertex, backup and do a smaller step forward
            {
                _addDist = !_addDist;
                _sizeBackup = _size;
                _stepDist *= 0.5f;
            }

            if (_addDist) // The step will depend on what we do next
            {
                _size += _stepDist;
            }
            else
            {
                _size -= _stepDist;
            }

            _castOrigin = p_center + p_direction * _size;
            ++i;
        }

        return _sizeBackup;
    }
}
