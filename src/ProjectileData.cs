/*
 * ScriptableObject asset holding projectile throw and explosion settings, plus a damage curve.
 */
using UnityEngine;

public class ProjectileData : ScriptableObject
{
    public float throwForce;
    public float explosionForce;
    public float explosionTime;
    public GrenadeType grenadeType;
    public AnimationCurve damageCurve;
}
