/*
 * On Awake, swaps the WeaponRoot placeholder for a clone of TestingWeapon with the same position,
 * rotation and parent, and removes the clone's _3rd child; nothing happens without WeaponRoot.
 */
using UnityEngine;

public class PlayerOfflineTesting : MonoBehaviour
{
    public GameObject TestingWeapon;
    public Transform WeaponRoot;

    void Awake()
    {
        if (WeaponRoot == null)
        {
            return;
        }
        GameObject testingWeapon = (GameObject)Instantiate(TestingWeapon, WeaponRoot.position, WeaponRoot.rotation);
        testingWeapon.transform.name = TestingWeapon.name + "_root";
        testingWeapon.transform.parent = WeaponRoot.parent;
        Destroy(testingWeapon.transform.FindChild(TestingWeapon.name + "_3rd").gameObject);
        Destroy(WeaponRoot.gameObject);
    }
}
