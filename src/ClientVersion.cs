/*
 * Stores build identifiers and formats them as "version.number", or that followed by " rev " and
 * the revision.
 */
using UnityEngine;

public class ClientVersion : ScriptableObject
{
	public string BuildVersion = null;
	public string BuildNumber = "0";
	public string BuildRevision = "0";
	public double BuildDate = 0;
	public string FullBuildName = null;
	
	public string GetClientVersion()
	{
		return BuildVersion + "." + BuildNumber;
	}
	
	public string GetClientVersionAndRevision()
	{
		return GetClientVersion() + " rev " + BuildRevision;
	}
}
