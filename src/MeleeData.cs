/*
 * Stab tuning asset holding the damage curve, back-stab threshold, and strike timing, radius and
 * angle.
 */
using UnityEngine;

public class MeleeData : ScriptableObject
{
    public AnimationCurve BackStabDamageCurve;
    public float FrontStabDamage;
    public float BackStabLimit;
    public float strikeTime;
    public float strikeRadius;
    public float strikeAngle;
    public float strikeDuration;
}
