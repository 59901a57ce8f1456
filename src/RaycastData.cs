/*
 * ScriptableObject asset holding the maximum range used by weapon raycasts.
 */
using UnityEngine;

public class RaycastData : ScriptableObject
{
    public float maxRange;
}
