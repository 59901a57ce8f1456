/*
 * Holds one set of base hero movement, jump and combat values as a Unity-serialized data asset and
 * fills them from an XML table. ImportDataFromXml calls GenerateHashtableFromXml with the key
 * "BaseHero", parses each entry with the invariant culture and writes it through the matching
 * property setter. A value that fails to parse leaves its property at whatever it held before, so
 * the serialized values act as the fallback. HeroDataFactory passes this asset, together with one
 * per-class HeroData, into each HeroPropertyController it builds.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class BaseHeroData : XmlBasedData
{
	#region Speed Properties
	
	/// <summary>
	/// Every backing field in this class is serialized by Unity but hidden from the Inspector, so
	/// its value is stored with the asset yet changed only through the properties or by
	/// ImportDataFromXml. The setters add no checks or clamping, so any float, negatives included,
	/// passes straight through.
	/// </summary>
	[SerializeField, HideInInspector]
	private float m_moveSpeed;	
	public float MoveSpeed
	{
		get
		{ 			
			return m_moveSpeed;		
		}
		set
		{ 			
			m_moveSpeed = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_crouchMoveSpeed;	
	public float CrouchMoveSpeed
	{
		get
		{ 			
			return m_crouchMoveSpeed;		
		}
		set
		{ 			
			m_crouchMoveSpeed = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_aimMoveSpeed;	
	public float AimMoveSpeed
	{
		get
		{ 			
			return m_aimMoveSpeed;		
		}
		set
		{ 			
			m_aimMoveSpeed = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_crouchAimMoveSpeed;	
	public float CrouchAimMoveSpeed
	{
		get
		{ 			
			return m_crouchAimMoveSpeed;		
		}
		set
		{ 			
			m_crouchAimMoveSpeed = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_sprintMoveSpeed;	
	public float SprintMoveSpeed
	{
		get
		{ 			
			return m_sprintMoveSpeed;		
		}
		set
		{ 			
			m_sprintMoveSpeed = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_sprintDuration;	
	public float SprintDuration
	{
		get
		{ 			
			return m_sprintDuration;		
		}
		set
		{ 			
			m_sprintDuration = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_sprintRecoverDuration;	
	public float SprintRecoverDuration
	{
		get
		{ 			
			return m_sprintRecoverDuration;		
		}
		set
		{ 			
			m_sprintRecoverDuration = value;		
		}
	}
	
	#endregion

	#region Jump Properties
	
	[SerializeField, HideInInspector]
	private float m_jumpHeight;	
	public float JumpHeight
	{
		get
		{ 			
			return m_jumpHeight;		
		}
		set
		{ 			
			m_jumpHeight = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_standingHeight;	
	public float StandingHeight
	{
		get
		{ 			
			return m_standingHeight;		
		}
		set
		{ 			
			m_standingHeight = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_crouchHeight;	
	public float CrouchHeight
	{
		get
		{ 			
			return m_crouchHeight;		
		}
		set
		{ 			
			m_crouchHeight = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_airCrouchHeight;	
	public float AirCrouchHeight
	{
		get
		{ 			
			return m_airCrouchHeight;		
		}
		set
		{ 			
			m_airCrouchHeight = value;		
		}
	}
	#endregion

	#region Stats Properties

	/// <summary>
	/// Armor has no XML key in ImportDataFromXml, so its value comes from the serialized asset or
	/// from callers of the setter.
	/// </summary>
	[SerializeField, HideInInspector]
	private com.branevia.ballistic.model.item.game.hero.ArmorType m_armor;	
	public com.branevia.ballistic.model.item.game.hero.ArmorType Armor
	{
		get
		{ 			
			return m_armor;		
		}
		set
		{ 			
			m_armor = value;		
		}
	}
	
	/// <summary>
	/// The explicit 0.0f equals the float default, so the starting value is the same as for the
	/// fields without an initializer until serialization or the import overwrites it.
	/// </summary>
	[SerializeField, HideInInspector]
	private float m_meleeSkill = 0.0f;
	public float MeleeSkill
	{
		get
		{ 			
			return m_meleeSkill;		
		}
		set
		{ 			
			m_meleeSkill = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_weaponHandling;	
	public float WeaponHandling
	{
		get
		{ 			
			return m_weaponHandling;		
		}
		set
		{ 			
			m_weaponHandling = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_meleeDamage;	
	public float MeleeDamage
	{
		get
		{ 			
			return m_meleeDamage;		
		}
		set
		{ 			
			m_meleeDamage = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_explosiveDamage = 0.0f;
	public float ExplosiveDamage
	{
		get
		{ 			
			return m_explosiveDamage;		
		}
		set
		{ 			
			m_explosiveDamage = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_weaponDamage;	
	public float WeaponDamage
	{
		get
		{ 			
			return m_weaponDamage;		
		}
		set
		{ 			
			m_weaponDamage = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_jumpStaminaCost;
	public float JumpStaminaCost
	{
		get
		{ 			
			return m_jumpStaminaCost;		
		}
		set
		{ 			
			m_jumpStaminaCost = value;		
		}
	}

	[SerializeField, HideInInspector]
	private float m_jumpCooldownTime = 0.0f;
	public float JumpCooldownTime
	{
		get
		{ 			
			return m_jumpCooldownTime;		
		}
		set
		{ 			
			m_jumpCooldownTime = value;		
		}
	}
	
	/// <summary>
	/// The two penalty properties are declared in swapped order relative to their fields, but each
	/// reads and writes the field of its own name: PenaltyJumpHeightModifier uses
	/// m_penaltyJumpHeightModifier and PenaltyJumpAirDirectionModifier uses
	/// m_penaltyJumpAirDirectionModifier. Only the height modifier has a key in ImportDataFromXml;
	/// the air-direction one keeps its serialized value.
	/// </summary>
	[SerializeField, HideInInspector]
	private float m_penaltyJumpHeightModifier;
	public float PenaltyJumpAirDirectionModifier
	{
		get
		{ 			
			return m_penaltyJumpAirDirectionModifier;		
		}
		set
		{ 			
			m_penaltyJumpAirDirectionModifier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private float m_penaltyJumpAirDirectionModifier;
	public float PenaltyJumpHeightModifier
	{
		get
		{ 			
			return m_penaltyJumpHeightModifier;		
		}
		set
		{ 			
			m_penaltyJumpHeightModifier = value;		
		}
	}
	
	/// <summary>
	/// Stored as a float even though it counts jumps, because the import parses every entry as a
	/// float; a table value such as "2.5" is accepted as is.
	/// </summary>
	[SerializeField, HideInInspector]
	private float m_consecutiveJumpsWithoutPenalty;
	public float ConsecutiveJumpsWithoutPenalty
	{
		get
		{ 			
			return m_consecutiveJumpsWithoutPenalty;		
		}
		set
		{ 			
			m_consecutiveJumpsWithoutPenalty = value;		
		}
	}
	[SerializeField, HideInInspector]
	private float m_meleeInterval;	
	public float MeleeInterval
	{
		get
		{ 			
			return m_meleeInterval;		
		}
		set
		{ 			
			m_meleeInterval = value;		
		}
	}
	#endregion
	
	/// <summary>
	/// Imports the base hero data from XML.
	/// </summary>
	/// <returns>True if hero data was found.</returns>
	public override bool ImportDataFromXml ()
	{
		// The returned table maps XML entry names such as "moveSpeed" to values that are turned
		// back into text with ToString before parsing.
		System.Collections.Hashtable heroDataTable = GenerateHashtableFromXml("BaseHero");
		
		// A null or empty table means there is nothing to import, so the method reports false and
		// leaves every field at its current value.
		if(heroDataTable == null || heroDataTable.Count <= 0)
			return false;
	
		// One scratch variable serves every entry; it is copied into a property only inside that
		// entry's own successful TryParse, so a value from an earlier key never reaches a later
		// property.
		float parsedValue;
		
		// Parsing uses the invariant culture and allows sign, decimal point, exponent, surrounding
		// whitespace and thousands separators: "1,250.5" gives 1250.5 and "1.5e2" gives 150
		// whatever the machine locale, while text such as "fast" fails and MoveSpeed is left
		// unchanged. The key itself must be present, because ToString is called on the looked-up
		// value, and a missing key yields null, which throws before any later entry is read.
		if(float.TryParse(heroDataTable["moveSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			MoveSpeed = parsedValue;
		
		if(float.TryParse(heroDataTable["crouchMoveSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			CrouchMoveSpeed = parsedValue;
		
		if(float.TryParse(heroDataTable["aimMoveSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			AimMoveSpeed = parsedValue;
		
		if(float.TryParse(heroDataTable["crouchAimMoveSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			CrouchAimMoveSpeed = parsedValue;
		
		if(float.TryParse(heroDataTable["sprintMoveSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			SprintMoveSpeed = parsedValue;
		
		if(float.TryParse(heroDataTable["sprintDuration"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			SprintDuration = parsedValue;
		
		if(float.TryParse(heroDataTable["sprintRecoverDuration"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			SprintRecoverDuration = parsedValue;
		
		if(float.TryParse(heroDataTable["jumpHeight"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			JumpHeight = parsedValue;
		
		if(float.TryParse(heroDataTable["standingHeight"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			StandingHeight = parsedValue;
		
		if(float.TryParse(heroDataTable["crouchHeight"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			CrouchHeight = parsedValue;
		
		if(float.TryParse(heroDataTable["airCrouchHeight"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			AirCrouchHeight = parsedValue;
		
		if(float.TryParse(heroDataTable["meleeSkill"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			MeleeSkill = parsedValue;
		
		if(float.TryParse(heroDataTable["weaponHandling"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			WeaponHandling = parsedValue;
		
		// The XML names ending in Multiplier feed properties without that suffix:
		// meleeDamageMultiplier sets MeleeDamage, and the next two entries do the same for
		// ExplosiveDamage and WeaponDamage.
		if(float.TryParse(heroDataTable["meleeDamageMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			MeleeDamage = parsedValue;
		
		if(float.TryParse(heroDataTable["explosiveDamageMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			ExplosiveDamage = parsedValue;
		
		if(float.TryParse(heroDataTable["weaponDamageMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			WeaponDamage = parsedValue;
		
		if(float.TryParse(heroDataTable["jumpStaminaCost"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			JumpStaminaCost = parsedValue;
		
		if(float.TryParse(heroDataTable["jumpCooldownTime"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			JumpCooldownTime = parsedValue;
		
		if(float.TryParse(heroDataTable["penaltyJumpHeightModifier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			PenaltyJumpHeightModifier = parsedValue;
		
		if(float.TryParse(heroDataTable["consecutiveJumpsWithoutPenalty"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			ConsecutiveJumpsWithoutPenalty = parsedValue;	
		
		if(float.TryParse(heroDataTable["meleeInterval"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			MeleeInterval = parsedValue;	
		
		// True is returned once the table had entries, even if every parse failed, so callers
		// learn only that the section existed.
		return true;
	}
}
