/*
 * Pairs an asset name with its named dependencies. Each lookup is a linear scan comparing names
 * exactly.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DependencyTracker
{
	public string AssetName;
	public List<AssetDependency> Dependencies;

	public bool ContainsDependency(string p_name)
	{
		// Dependencies must be assigned before any call, since every method iterates it directly.
		foreach(AssetDependency dependency in Dependencies)
		{
			if(dependency.DependencyName == p_name)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Every entry with a matching name receives the hash, not just the first. An unknown name
	/// changes nothing.
	/// </summary>
	public void SetDependencyHash(string p_DependencyName, string p_Hash)
	{
		foreach(AssetDependency dependency in Dependencies)
		{
			if(dependency.DependencyName == p_DependencyName)
			{
				dependency.DependencyHash = p_Hash;
			}
		}
	}

	public string GetDependencyHash(string p_DependencyName)
	{
		foreach(AssetDependency dependency in Dependencies)
		{
			if(dependency.DependencyName == p_DependencyName)
			{
				return dependency.DependencyHash;
			}
		}

		// A name not in the list yields the marker "---" rather than null.
		return "---";
	}
}
