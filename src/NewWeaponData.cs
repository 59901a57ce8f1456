/*
 * Loads weapon mobility modifiers from the "WeaponData" XML section; both start at 1, and the
 * import returns false when the section yields no entries.
 */
using System;
using System.Globalization;
using UnityEngine;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;

public class NewWeaponData : XmlBasedData
{
    [SerializeField]
    private string modelName;

    public WeaponType weaponType;
    public WeaponCategory weaponCategory;

    public bool isSupressed;

    public WeaponTier Tier;

    public float mobilityModifier = 1;
    public float aimingMobilityModifier = 1;

    public override bool ImportDataFromXml()
    {
        var table = GenerateHashtableFromXml("WeaponData");

        if (table == null || table.Count <= 0)
        {
            return false;
        }

        // float.TryParse writes 0 on failure, so a value that cannot be parsed replaces the
        // default 1 with 0; invariant culture makes "1.5" parse the same everywhere.
        float.TryParse(table["mobilityModifier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out mobilityModifier);
        float.TryParse(table["aimingMobilityModifier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out aimingMobilityModifier);

        return true;
    }
}
