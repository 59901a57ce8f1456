/*
 * Component that destroys itself in Awake, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OfflineWeaponLevelApplier : MonoBehaviour
{
    public float WeaponLevel;

    void Awake()
    {
        Destroy(this);
    }
}
