/*
 * Serializable pairing of a surface tag type with its candidate bullet decals.
 */
using UnityEngine;
using System;

[Serializable]
public class DecalData
{
    public GameSystem.TagType TagName;
    public DecalInfo[] Info;
}
