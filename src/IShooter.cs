/*
 * Anything that can shoot; Shoot returns a Vector3 to the caller.
 */
using UnityEngine;

public interface IShooter
{
	Vector3 Shoot();
}
