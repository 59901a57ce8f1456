/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using com.branevia.platform;
using UnityEngine;

public class BuyWeaponButton : MonoBehaviour
{
}
