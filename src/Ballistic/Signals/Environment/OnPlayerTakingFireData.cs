/*
 * Pairs a bullet position with the team of its shooter.
 */
using UnityEngine;

namespace Ballistic.Signals.Environment
{
    internal struct OnPlayerTakingFireData
    {
        internal Vector3 BulletPoint;
        internal Team ShooterTeam;
    }
}
