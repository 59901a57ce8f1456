/*
 * Describes one place to spawn: an id, a position and a rotation, with setters private to the
 * class.
 */
using System;
using UnityEngine;

#region com.branevia.ballistic.gameplay.spawn

namespace com.branevia.ballistic.gameplay.spawn
{
    public class SpawnLocation
    {
        public string LocationId { get; private set; }
        public Vector3 SpawnPosition { get; private set; }
        internal Quaternion SpawnRotation { get; private set; }
        internal Transform SpawnTransform { get; private set; }

        internal SpawnLocation(Team p_team, Transform p_transform)
        {
            // The id is a team prefix plus the transform name, lower-cased: an MFA transform named
            // Alpha_1 gives m-alpha_1. Any team other than MFA gets the s prefix.
            this.LocationId = ((p_team == Team.MFA ? "m" : "s") + "-" + p_transform.name).ToLower();
            this.SpawnPosition = p_transform.position;
            this.SpawnRotation = p_transform.rotation;
            this.SpawnTransform = p_transform;
        }

        /// <summary>
        /// This form takes the id as given and leaves SpawnTransform null.
        /// </summary>
        internal SpawnLocation(string p_spawnnId, Vector3 p_spawnPosition, Quaternion p_spawnRotation)
        {
            this.LocationId = p_spawnnId;
            this.SpawnPosition = p_spawnPosition;
            this.SpawnRotation = p_spawnRotation;
        }
    }
}

#endregion
