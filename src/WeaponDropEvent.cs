using UnityEngine;
using Electrotank.Electroserver5.Api;

/// <summary>
/// Weapon drop: the client sends slot, ammo and catalog identifier; the server's reply also carries
/// the dropped item's unique identifier.
/// </summary>
public class WeaponDropEvent : GameClientNetworkEvent
{
	/// <summary>
	/// Gets the weapon slot.
	/// </summary>
	public const string WEAPON_SLOT = "w";

	/// <summary>
	/// Gets the ammo remaining.
	/// </summary>
	public const string AMMO_REMAINING = "r";

	/// <summary>
	/// Gets the unique weapon identifier.
	/// </summary>
	public const string UNIQUE_WEAPON_ID = "wu";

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
	/// weapon's unique identifier in the catalog. Only relevant if they client dropped this weapon
	/// </summary>
	public string weaponId;

	public WeaponDropEvent() : base()
	{
	}

	public WeaponDropEvent(EsObject data) : base(data)
	{
		weaponName = data.getString(WeaponDropEvent.WEAPON_SLOT, string.Empty);
		// Zero when the server sent no unique identifier.
		droppedWeaponId = data.getInteger(WeaponDropEvent.UNIQUE_WEAPON_ID, 0);
		remainingAmmo = data.getInteger(WeaponDropEvent.AMMO_REMAINING, 0);
		weaponId = data.getString(WeaponDropEvent.WEAPON_ID, string.Empty);
	}

	override public EsObject ToEsObject()
	{
		EsObject obj = base.ToEsObject();
		// Action code 2. The unique identifier is not sent; it comes from the server.
		obj.setByte("a", 2);
		obj.setString(WeaponDropEvent.WEAPON_SLOT, weaponName);
		obj.setInteger(WeaponDropEvent.AMMO_REMAINING, remainingAmmo);
		obj.setString(WeaponDropEvent.WEAPON_ID, weaponId);
		return obj;
	}
}
