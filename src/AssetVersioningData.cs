/*
 * Holds one row of the version table. AssetVersioning parses the name, version, checksum, priority
 * and both size fields from its CSV and writes them back in that order. The NonSerialized flags
 * are never saved.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetVersioningData
{
	/// <summary>
	/// Used when an asset is first published. Its version stays 0 because the parameterless
	/// constructor runs first.
	/// </summary>
	public AssetVersioningData(string p_name, string p_hash) : this()
	{
		AssetName = p_name;
		Checksum = p_hash;
	}

	public AssetVersioningData()
	{
		Version = 0;
	}

	public string AssetName;
	public int Version;
	public string Checksum;
	public int Priority;
	public int FileSize;

	[HideInInspector]
	public int FileSizeVersion = -1;
	
	[NonSerialized]
	public bool AssetTypeChecked = false;
	
	[NonSerialized]
	public bool IsLevel = false;

	[NonSerialized]
	public bool IsHero = false;

	[NonSerialized]
	public bool IsWeapon = false;

	[NonSerialized]
	public bool IsWeaponSkin = false;

	[NonSerialized]
	public bool IsVanityItem = false;

	[NonSerialized]
	public bool IsOther = false;

	[System.NonSerialized]
	public bool IsDeprecated = false;
}
