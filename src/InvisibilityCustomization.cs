/*
 * Marker component holding one flag, DisableHierarchy, and no behaviour of its own.
 */
using UnityEngine;

public class InvisibilityCustomization : MonoBehaviour
{

	public bool DisableHierarchy;

}
