/*
 * Two serialized per-object flags, IgnoreDecal and ParentParticles, for bullet hit handling.
 */
using UnityEngine;

public class BulletHitCustomizer : MonoBehaviour
{
    public bool IgnoreDecal;
    public bool ParentParticles;
}
