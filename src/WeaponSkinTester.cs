/*
 * Edit-mode helper where ticking ApplySkin acts as a one-shot button: it derives child names from
 * the weapon's name and applies the skin to first- and third-person models.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using com.branevia.ballistic.model.item.game;

[ExecuteInEditMode]
public class WeaponSkinTester : MonoBehaviour
{
    public WeaponController WeaponTarget;
    public WeaponSkinDefinition SkinToTest;

    public bool ApplySkin;

    void Update()
    {
        if (!ApplySkin)
            return;

        if (WeaponTarget == null || SkinToTest == null)
            return;

        // Cleared before applying so the work runs once per tick of the checkbox.
        ApplySkin = false;

        List<Transform> targets = new List<Transform>();

        List<Transform> targets3rd = new List<Transform>();

        //cut "_prefab" off the name
        string name = WeaponTarget.name.Substring(0, WeaponTarget.name.IndexOf("_prefab"));

        // For "Rifle_prefab" this looks up "Rifle", "Rifle_A" and "Rifle_B"; missing children come
        // back null and ApplyForTesting skips them.
        targets.Add(WeaponTarget.transform.Find(name));
        targets.Add(WeaponTarget.transform.Find(name + "_A"));
        targets.Add(WeaponTarget.transform.Find(name + "_B"));

        targets3rd.Add(WeaponTarget.transform.Find(name + "_3rd"));

        SkinToTest.ApplyForTesting(targets, true);
        SkinToTest.ApplyForTesting(targets3rd,false);
    }
}
