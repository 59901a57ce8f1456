/*
 * Keeps this object only in the game modes listed in AvailableForModes. At Start it checks the
 * current mode against that list, and on no match it destroys or deactivates the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameModeDependentObject : MonoBehaviour
{
	public List<GameModeType> AvailableForModes;
	public bool DestroyObjectForInvalidMode = true;

#region MONO
	private void Start()
	{
		GameModeType currentMode = GameController.gameModeType;
		// An empty list matches no mode, so the object is always removed or deactivated.
		for (int i = 0; i < AvailableForModes.Count; i++)
		{
			if (currentMode == AvailableForModes[i])
			{
				return;
			}
		}

		UnavailableModeDetected();
	}
#endregion
	private void UnavailableModeDetected()
	{
		if (DestroyObjectForInvalidMode)
		{
			Destroy(this.gameObject);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
}
