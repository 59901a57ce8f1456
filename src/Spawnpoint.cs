/*
 * Inspector data for a spawn marker: a radius, the game modes and teams it serves, and two
 * ground-distance limits.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public const float MIN_DISTANCE_TO_GROUND = 1f;
    public const float MAX_DISTANCE_TO_GROUND = 1.5f;

    public float Radius;
    public List<GameModeType> GameModes;
    public List<Team> Teams;

    public SpawnPoint()
    {
    }
}
