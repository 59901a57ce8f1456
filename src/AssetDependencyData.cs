/*
 * Holds a serializable list of dependency trackers and answers name lookups against it by scanning
 * the list in order, comparing each tracker's AssetName by ordinal string equality.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class AssetDependency
{
    public string DependencyName;

    public string DependencyHash;
}

public class AssetDependencyData : ScriptableObject
{
    public List<DependencyTracker> Dependencies;

    public bool ContainsAsset(string p_assetName)
    {
        foreach (var node in Dependencies)
        {
            if (p_assetName == node.AssetName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first tracker whose AssetName equals the argument, or null when none matches.
    /// </summary>
    public DependencyTracker GetTracker(string p)
    {
        foreach(var n in Dependencies)
        {
            if(p == n.AssetName)
                return n;
        }

        return null;
    }
}
