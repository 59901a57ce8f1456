using System.Collections.Generic;
using UnityEngine;

public class SabotageMode : BaseGameMode
{
#region MONO
	/// <summary>
	/// Override function called by the controller on Start.
	/// Meant to initialize game mode based values.
	/// </summary>
	protected override void Start ()
	{
		// Base start-up runs in every mode. Objectives are collected only when Sabotage is the
		// active mode.
		base.Start ();
		if (GameController.gameModeType != gameMode)
		{
			return;
		}

		InitializeMapObjectives ();
	}

	public override GameModeType gameMode { get { return GameModeType.Sabotage; } }
#endregion

#region INTERNAL
	/// <summary>
	/// This will read the transform hierarchy to find all the objectives available in the map and store that information
	/// so it can be use later without having to look around the transform structure.
	/// </summary> 
	private void InitializeMapObjectives ()
	{
		// Only direct children of "ObjectiveZone" are scanned. Without that child,
		// availableObjectives stays null.
		Transform root = transform.Find ("ObjectiveZone");
		if (root == null)
		{
			return;
		}
		// The dictionary is rebuilt from scratch on each call.
		availableObjectives = new  Dictionary<string, ObjectiveZone> ();
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild (i);
			ObjectiveZone zone = child.GetComponent<ObjectiveZone> ();
			if (zone == null)
			{
				continue;
			}

			// With duplicate names, the first child in hierarchy order wins and later ones are
			// ignored.
			if (!availableObjectives.ContainsKey (zone.objectiveName))
			{
				availableObjectives.Add (zone.objectiveName, zone);
			}
		}
	}

#endregion

#region VARIABLES (SERIALIZABLE)
	/// <summary>
	/// The available objectives in the map. It uses the name of the objective for a key.
	/// Use this key to quickly find a specific objective
	/// </summary>
	public Dictionary<string, ObjectiveZone> availableObjectives;
	
	/// <summary>
	/// The team that is currently attacking
	/// </summary>
	public Team attackingTeam;
	
	/// <summary>
	/// The team that is currently defending
	/// </summary>
	public Team defendingTeam;
#endregion
}
