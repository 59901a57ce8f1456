using UnityEngine;
using System;
using GameSystem;

/// <summary>
/// Pairs a surface tag with the decal variants picked at random for it.
/// </summary>
[Serializable]
public class DecalData
{
    public GameSystem.TagType TagName;
    public DecalInfo[] Info;
}
