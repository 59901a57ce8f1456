/*
 * Shared static rotation, main cube and time scale; timeScale is 0 until something sets it.
 */
using UnityEngine;

public static class SENBDLGlobal
{
	public static Quaternion sphereOfCubesRotation;

	public static SENBDLMainCube mainCube;

	public static float timeScale;
}
