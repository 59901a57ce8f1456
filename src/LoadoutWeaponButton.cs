/*
 * Forwards a click on this object to the loadout view, along with the weapon type set on the
 * component.
 */
using System;
using UnityEngine;
using com.branevia.ballistic.model.item.game;
public class LoadoutWeaponButton : MonoBehaviour
{
	public LoadoutScreenView View = null;
	public WeaponType Type;

	private void OnClick()
	{
		View.OnWeaponClick( Type );
	}

}
