using UnityEngine;
using Electrotank.Electroserver5.Api;

/// <summary>
/// Tells others the sender switched weapon, with its skin, level and shot count.
/// </summary>
public class WeaponChangeEvent : GameClientNetworkEvent
{
	/// <summary>
	/// Gets the weapon slot.
	/// </summary>
	private const string WEAPON_SLOT = "w";

	/// <summary>
	/// Gets the weapon skin.
	/// </summary>
	private const string WEAPON_SKIN = "ws";

	/// <summary>
	/// Gets the weapon level.
	/// </summary>
	private const string WEAPON_LEVEL = "wl";

	/// <summary>
	/// Gets the weapon identifier.
	/// </summary>
	private const string WEAPON_ID = "wi";

	/// <summary>
	/// Gets the shots fired.
	/// </summary>
	private const string SHOTS_FIRED = "sf";
	
	/// <summary>
	/// Gets the time stamp.
	/// </summary>
	private const string TIME_STAMP = "t";

	/// <summary>
	/// The name of the weapon slot.
	/// </summary>
	public string weaponName;

	/// <summary>
	/// The identifier of the weapon from the server catalog.
	/// </summary>
	public string weaponId;

	/// <summary>
	/// The name of the skin used by the weapon.
	/// </summary>
	public string weaponSkin;

	/// <summary>
	/// The level of the weapon.
	/// </summary>
	public float weaponLevel;

	/// <summary>
	/// The total shots fired by the player.
	/// </summary>
	private int _lastWeaponShotsFired;
	/// <summary>
	/// The timestamp of the weapon change.
	/// </summary>
	public int timestamp;
	
	/// <summary>
	/// Empty constructor used for all events.
	/// </summary>
	public WeaponChangeEvent() : base()
	{
	}

	/// <summary>
	/// Constructor used when receiving an event.
	/// </summary>
	/// <param name="data"></param>
	public WeaponChangeEvent(EsObject data) : base(data)
	{
		weaponName = data.getString(WeaponChangeEvent.WEAPON_SLOT, string.Empty);
		weaponId = data.getString(WeaponChangeEvent.WEAPON_ID, string.Empty);
		weaponSkin = data.getString(WeaponChangeEvent.WEAPON_SKIN, string.Empty);
		weaponLevel = data.getFloat(WeaponChangeEvent.WEAPON_LEVEL, 0.0f);
		// Goes through the property, which only stores the value.
		this.lastWeaponShotsFired = data.getInteger(WeaponChangeEvent.SHOTS_FIRED, 0);
		timestamp = data.getInteger(WeaponChangeEvent.TIME_STAMP, 0);

		// Copies name, skin and level onto the sender; the catalog identifier and shot count are
		// not copied.
		if (Sender != null)
		{
			Sender.weaponName = weaponName;
			Sender.weaponSkin = weaponSkin;
			Sender.weaponLevel = weaponLevel;
		}
	}

	/// <summary>
	/// The last weapon shot fired..
	/// </summary>
	public int lastWeaponShotsFired
	{
		get
		{
			return _lastWeaponShotsFired;
		}
		set
		{
			_lastWeaponShotsFired = value;
		}
	}

	override public EsObject ToEsObject()
	{
		EsObject obj = base.ToEsObject();
		// Action code 0; every field read by the receiving constructor is also written here.
		obj.setByte("a", 0);
		obj.setString(WeaponChangeEvent.WEAPON_SLOT, weaponName);
		obj.setString(WeaponChangeEvent.WEAPON_SKIN, weaponSkin);
		obj.setFloat(WeaponChangeEvent.WEAPON_LEVEL, weaponLevel);
		obj.setString(WeaponChangeEvent.WEAPON_ID, weaponId);
		obj.setInteger(WeaponChangeEvent.SHOTS_FIRED, lastWeaponShotsFired);
		// The timestamp is an int taken as given; nothing here checks it.
		obj.setInteger(WeaponChangeEvent.TIME_STAMP, timestamp);
		return obj;
	}
}
