/*
 * Serializable decal settings: material, UV tiling and offset, and quad size.
 */
using UnityEngine;
using System;

[ Serializable ]
public class DecalInfo
{
    public Material DecalMaterial;
    public Vector2 Tiling;
    public Vector2 Offset;
    public Vector2 Size;
}
