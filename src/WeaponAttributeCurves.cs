/*
 * Maps a weapon factor, per attribute name, to the weight GetAttributeValue blends with. The table
 * is static: it is loaded from the Resources asset named WeaponAttributeCurves on the first
 * Evaluate and then kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponAttributeCurves : ScriptableObject
{
    [System.Serializable]
    public class WeaponAttributeCurveEntry
    {
        public string AttributeName = "newAttribute";
        public AnimationCurve Curve = AnimationCurve.Linear(0, 0, 1, 1);
    }

    [SerializeField]
    private List<WeaponAttributeCurveEntry> Curves;
    private static Dictionary<string, AnimationCurve> CurvesDictionary;

    private static void ReloadCurves()
    {
        WeaponAttributeCurves curves = Resources.Load<WeaponAttributeCurves>("WeaponAttributeCurves");

        CurvesDictionary = new Dictionary<string, AnimationCurve>();
        foreach (WeaponAttributeCurveEntry entry in curves.Curves)
        {
            CurvesDictionary[entry.AttributeName] = entry.Curve;
        }
    }

    public static float Evaluate(string p_attributeName, float p_factor)
    {
        if (CurvesDictionary == null)
            ReloadCurves();

        // An attribute without a curve passes the factor through unchanged, so 0.25 yields 0.25;
        // with duplicate names the last entry wins.
        if (CurvesDictionary.ContainsKey(p_attributeName))
            return CurvesDictionary[p_attributeName].Evaluate(p_factor);
        else
            return p_factor;
    }
}
