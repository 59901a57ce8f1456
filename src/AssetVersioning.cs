using System;
using System.Collections.Generic;
using System.IO;
using Branevia.Utils;

/// <summary>
/// Version table read from version.txt; each CSV row maps an asset to a version used for the bundle
/// cache.
/// </summary>
public class AssetVersioning 
{
	public AssetVersioning()
	{
		Bundles = new List<AssetVersioningData>();
	}

	/// <summary>
	/// Each row needs six columns: name, version, checksum, priority, file size, file size version.
	/// A short row or non-numeric field throws, and the reader is closed only when parsing
	/// succeeds.
	/// </summary>
	public AssetVersioning( StreamReader p_csvReader ) : this()
	{
		// format is name, version, hash and priority
		while ( ! p_csvReader.EndOfStream)
		{
			string[] columns = CSVUtils.SplitCSVFields(p_csvReader, false);
			
			AssetVersioningData asset = new AssetVersioningData();
			asset.AssetName = columns[0];
			asset.Version = Int32.Parse(columns[1]);
			asset.Checksum = columns[2];
			asset.Priority = Int32.Parse(columns[3]);
			asset.FileSize = Int32.Parse(columns[4]);
			asset.FileSizeVersion = Int32.Parse(columns[5]);
			Bundles.Add(asset);
		}
		
		p_csvReader.Close();
	}

	public List<AssetVersioningData> Bundles;

	// will check to see if we have this version in the table - if not is equal to 0 for requested a new bundle without a hash
	public int RetrieveVersion(string p_assetName)
	{
		// The table is rebuilt whenever its size differs from the bundle count, so bundles added
		// by UpdateVersion become visible. Two entries with the same key make Add throw.
		if(m_NameToVersionTable == null || m_NameToVersionTable.Count != Bundles.Count)
		{
			m_NameToVersionTable = new Dictionary<string, int>();

			// add all versions to the dictionary
			foreach (AssetVersioningData asset in Bundles)
			{
				// Lookups are by hashed path, so rows with no checksum are keyed by the hash of
				// their name instead.
				if (string.IsNullOrEmpty(asset.Checksum))
				{
					m_NameToVersionTable.Add (Ballistic.Asset.Utils.AssetLoader.GetInnerPathToAsset(asset.AssetName), asset.Version);
				}
				else
				{
					m_NameToVersionTable.Add (asset.Checksum, asset.Version);
				}
			}
		}

		// fetch in the dictionary - it it's already up to date
		if(m_NameToVersionTable != null && m_NameToVersionTable.Count > 0)
		{
			if(m_NameToVersionTable.ContainsKey(p_assetName))
			{
				return m_NameToVersionTable[p_assetName];
			}
			else
			{
				return 0;
			}
		}
		// asset database could be empty
		else
		{
			return 0;
		}
	}

	// used only when publishing new assets - in-game option
	public int UpdateVersion(string p_assetName)
	{
		if(Bundles == null)
		{
			Bundles = new List<AssetVersioningData>();
		}
		for(int i = 0; i < Bundles.Count; i++)
		{
			if(Bundles[i].AssetName.CompareTo(p_assetName) == 0)
			{
				Bundles[i].Version++;
				return Bundles[i].Version;
			}
		}

		Bundles.Add(new AssetVersioningData(p_assetName, Ballistic.Asset.Utils.AssetLoader.GetInnerPathToAsset(p_assetName)));
		return 0;
	}

	public void Serialize (StreamWriter p_writer)
	{
		foreach (AssetVersioningData asset in Bundles)
		{
			p_writer.WriteLine("{0},{1},{2},{3},{4},{5}", asset.AssetName, asset.Version, asset.Checksum, asset.Priority, asset.FileSize, asset.FileSizeVersion) ;
		}
	}

	private Dictionary<string, int> m_NameToVersionTable;
}
