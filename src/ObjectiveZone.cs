using UnityEngine;

/// <summary>
/// SabotageMode matches zones by objectiveName. When names repeat within a map, only the first zone
/// is registered.
/// </summary>
public class ObjectiveZone : MonoBehaviour
{
#region VARIABLES (SERIALIZABLE)
	/// <summary>
	/// The name of the objective. Use this to identify objectives that come from the server. The same name is used in 
	/// point information received from the server.
	/// </summary>
	public string objectiveName;

	/// <summary>
	/// The state of the objective. 
	/// </summary>
	public ObjectiveZoneState state;
#endregion
}
