using UnityEngine;
using Electrotank.Electroserver5.Api;

/// <summary>
/// Weapon pick-up request and its answer.
/// </summary>
public class WeaponPickEvent : GameClientNetworkEvent
{
	/// <summary>
	/// Gets the weapon slot.
	/// </summary>
	public const string WEAPON_SLOT = "w";

	/// <summary>
	/// Gets the weapon dropped identifier.
	/// </summary>
	public const string UNIQUE_WEAPON_ID = "wu";

	/// <summary>
	/// Gets ammo remaining.
	/// </summary>
	public const string AMMO_REMAINING = "r";

	/// <summary>
	/// Gets the weapon identifier.
	/// </summary>
	public const string WEAPON_ID = "wi";

	/// <summary>
	/// The weapon name.
	/// </summary>
	public string weaponName;

	/// <summary>
	/// The remaining ammo.
	/// </summary>
	public int remainingAmmo;

	/// <summary>
	/// The weapon dropped identifier.
	/// </summary>
	public int droppedWeaponId;

	/// <summary>
	/// Determine if the event was succesful or not.
	/// </summary>
	public bool succeed;
	
	/// <summary>
	/// weapon's unique identifier in the catalog. Only relevant if they client dropped this weapon
	/// </summary>
	public string weaponId;

	public WeaponPickEvent() : base()
	{
	}

	public WeaponPickEvent(EsObject data) : base(data)
	{
		// No default is given here, unlike the other readers.
		weaponName =  data.getString(WeaponPickEvent.WEAPON_SLOT);
		droppedWeaponId = data.getInteger(WeaponPickEvent.UNIQUE_WEAPON_ID);
		remainingAmmo = data.getInteger(WeaponPickEvent.AMMO_REMAINING);
		// An empty slot name means the pick-up failed; other values, including null, count as
		// success.
		succeed = weaponName != string.Empty;
		weaponId = data.getString(WeaponPickEvent.WEAPON_ID, string.Empty);
	}

	override public EsObject ToEsObject()
	{
		EsObject obj = base.ToEsObject();
		// Action code 9; only the unique dropped identifier and catalog identifier are sent.
		obj.setByte("a", 9);
		obj.setInteger(WeaponPickEvent.UNIQUE_WEAPON_ID, droppedWeaponId);
		obj.setString(WeaponPickEvent.WEAPON_ID, weaponId);
		return obj;
	}
}
