/*
 * Hit target: receives the shooting FPSCharacter, the RaycastHit and the shot direction.
 */
using UnityEngine;

public interface IShootable
{
	void GotHit(FPSCharacter shooter, RaycastHit hit, Vector3 shootDirection);
}
