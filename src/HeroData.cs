/*
 * Holds one hero class's tuning as a Unity-serialized data asset: a LevelBasedProperty with a
 * minimum and a maximum for each movement, jump and damage stat, an armor type, and a set of plain
 * float UI values. ImportDataFromXml calls GenerateHashtableFromXml with the key "HeroData" and
 * parses each entry with the invariant culture, writing minimums and maximums onto the
 * LevelBasedProperty objects the fields already hold. Entries that fail to parse leave the
 * previous value in place. HeroDataFactory keys these assets by their Unity object name and pairs
 * one of them with the shared BaseHeroData when it builds a HeroPropertyController.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class HeroData : XmlBasedData
{
	#region Speed Properties
	
	/// <summary>
	/// Each LevelBasedProperty field is serialized with the asset and hidden from the Inspector.
	/// The import never replaces the object; it only sets MinValue and MaxValue on it, so anything
	/// else the object carries is kept, and the field must already hold an instance when
	/// ImportDataFromXml runs.
	/// </summary>
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_moveSpeedMultiplier;
	public LevelBasedProperty MoveSpeedMultiplier
	{
		get
		{ 			
			return m_moveSpeedMultiplier;		
		}
		set
		{ 			
			m_moveSpeedMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_crouchSpeedMultiplier;
	public LevelBasedProperty CrouchSpeedMultiplier	
	{
		get
		{ 			
			return m_crouchSpeedMultiplier;		
		}
		set
		{ 			
			m_crouchSpeedMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_aimMoveSpeedMultiplier;	
	public LevelBasedProperty AimMoveSpeedMultiplier
	{
		get
		{ 			
			return m_aimMoveSpeedMultiplier;		
		}
		set
		{ 			
			m_aimMoveSpeedMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_crouchAimMoveSpeedMultiplier;	
	public LevelBasedProperty CrouchAimMoveSpeedMultiplier	
	{
		get
		{ 			
			return m_crouchAimMoveSpeedMultiplier;		
		}
		set
		{ 			
			m_crouchAimMoveSpeedMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_sprintSpeedMultiplier;	
	public LevelBasedProperty SprintSpeedMultiplier
	{
		get
		{ 			
			return m_sprintSpeedMultiplier;		
		}
		set
		{ 			
			m_sprintSpeedMultiplier = value;		
		}
	}

	[SerializeField, HideInInspector]
	private LevelBasedProperty m_sprintDurationMultiplier;	
	public LevelBasedProperty SprintDurationMultiplier
	{
		get
		{ 			
			return m_sprintDurationMultiplier;		
		}
		set
		{ 			
			m_sprintDurationMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_sprintRecoverDurationMultiplier;	
	public LevelBasedProperty SprintRecoverDurationMultiplier
	{
		get
		{ 			
			return m_sprintRecoverDurationMultiplier;		
		}
		set
		{ 			
			m_sprintRecoverDurationMultiplier = value;		
		}
	}
	
	#endregion

	#region Jump Properties
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_jumpHeightMultiplier;	
	public LevelBasedProperty JumpHeightMultiplier
	{
		get
		{ 			
			return m_jumpHeightMultiplier;		
		}
		set
		{ 			
			m_jumpHeightMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_standingHeightMultiplier;	
	public LevelBasedProperty StandingHeightMultiplier
	{
		get
		{ 			
			return m_standingHeightMultiplier;		
		}
		set
		{ 			
			m_standingHeightMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_crouchHeightMultiplier;	
	public LevelBasedProperty CrouchHeightMultiplier
	{
		get
		{ 			
			return m_crouchHeightMultiplier;		
		}
		set
		{ 			
			m_crouchHeightMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_airCrouchHeightMultiplier;	
	public LevelBasedProperty AirCrouchHeightMultiplier
	{
		get
		{ 			
			return m_airCrouchHeightMultiplier;		
		}
		set
		{ 			
			m_airCrouchHeightMultiplier = value;		
		}
	}
	#endregion

	#region StatsProperties

	/// <summary>
	/// Armor has no entry in ImportDataFromXml, so it keeps its serialized value unless a caller
	/// sets it.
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
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_meleeSkillMultiplier;	
	public LevelBasedProperty MeleeSkillMultiplier
	{
		get
		{ 			
			return m_meleeSkillMultiplier;		
		}
		set
		{ 			
			m_meleeSkillMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_weaponHandlingMultiplier;	
	public LevelBasedProperty WeaponHandlingMultiplier
	{
		get
		{ 			
			return m_weaponHandlingMultiplier;		
		}
		set
		{ 			
			m_weaponHandlingMultiplier = value;		
		}
	}
		
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_explosiveDamageMultiplier;	
	public LevelBasedProperty ExplosiveDamageMultiplier
	{
		get
		{ 			
			return m_explosiveDamageMultiplier;		
		}
		set
		{ 			
			m_explosiveDamageMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_meleeDamageMultiplier;	
	public LevelBasedProperty MeleeDamageMultiplier
	{
		get
		{ 			
			return m_meleeDamageMultiplier;		
		}
		set
		{ 			
			m_meleeDamageMultiplier = value;		
		}
	}
	
	[SerializeField, HideInInspector]
	private LevelBasedProperty m_weaponDamageMultiplier;	
	public LevelBasedProperty WeaponDamageMultiplier
	{
		get
		{ 			
			return m_weaponDamageMultiplier;		
		}
		set
		{ 			
			m_weaponDamageMultiplier = value;		
		}
	}
	#endregion

	/// <summary>
	/// The UI values are single floats rather than min/max pairs; they are filled from optional XML
	/// keys, so an asset whose table lacks them keeps its serialized numbers.
	/// </summary>
	[SerializeField, HideInInspector]
	private float m_uiHealth;
	public float UIHealth
	{
		get
		{ 			
			return m_uiHealth;		
		}
		set
		{ 			
			m_uiHealth = value;		
		}
	}
	
	/// <summary>
	/// The two attributes written on separate lines have the same effect as the combined form used
	/// on the fields above.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private float m_uiSkill;
	public float UISkill
	{
		get
		{ 			
			return m_uiSkill;		
		}
		set
		{ 			
			m_uiSkill = value;		
		}
	}
	
	[HideInInspector]
	[SerializeField]
	private float m_uiWeaponHandling;
	public float UIWeaponHandling
	{
		get
		{ 			
			return m_uiWeaponHandling;		
		}
		set
		{ 			
			m_uiWeaponHandling = value;		
		}
	}
	
	[HideInInspector]
	[SerializeField]
	private float m_uiArmor;
	public float UIArmor
	{
		get
		{ 			
			return m_uiArmor;		
		}
		set
		{ 			
			m_uiArmor = value;		
		}
	}
	
	[HideInInspector]
	[SerializeField]
	private float m_uiMobility;
	public float UIMobility
	{
		get
		{ 			
			return m_uiMobility;		
		}
		set
		{ 			
			m_uiMobility = value;		
		}
	}
	
	[HideInInspector]
	[SerializeField]
	private float m_uiMelee;
	public float UIMelee
	{
		get
		{ 			
			return m_uiMelee;		
		}
		set
		{ 			
			m_uiMelee = value;		
		}
	}
	
	#region Interface Implementation

	/// <summary>
	/// Imports the hero data from XML.
	/// </summary>
	/// <returns>True if hero data was found.</returns>
	public override bool ImportDataFromXml ()
	{
		// The section key differs from BaseHeroData's "BaseHero"; the returned table maps entry
		// names such as "minMoveSpeedMultiplier" to values that are read back through ToString.
		System.Collections.Hashtable heroDataTable = GenerateHashtableFromXml("HeroData");
		
		// A null or empty table returns false before any property is touched, so the asset keeps
		// all its current values.
		if(heroDataTable == null || heroDataTable.Count <= 0)
			return false;
		
		// Shared by every parse below; each assignment happens only inside its own successful
		// TryParse.
		float parsedValue;
	
		// Keys come in min/max pairs and each half is written on its own: with
		// minMoveSpeedMultiplier "0.8" and maxMoveSpeedMultiplier "1,200.5", MinValue becomes 0.8
		// and MaxValue 1200.5, since thousands separators are allowed under the invariant culture.
		// If only one half parses, the other keeps its old value. These stat keys are looked up
		// without a null check, so each must exist in the table or ToString throws.
		if(float.TryParse(heroDataTable["minMoveSpeedMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			MoveSpeedMultiplier.MinValue = parsedValue;
		
		// Nothing here compares the pair, so the table alone decides whether MaxValue is at least
		// MinValue.
		if(float.TryParse(heroDataTable["maxMoveSpeedMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			MoveSpeedMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minCrouchSpeedMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			CrouchSpeedMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxCrouchSpeedMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			CrouchSpeedMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minAimMoveSpeedMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			AimMoveSpeedMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxAimMoveSpeedMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			AimMoveSpeedMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minCrouchAimMoveSpeedMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			CrouchAimMoveSpeedMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxCrouchAimMoveSpeedMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			CrouchAimMoveSpeedMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minSprintSpeedMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			SprintSpeedMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxSprintSpeedMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			SprintSpeedMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minSprintDurationMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			SprintDurationMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxSprintDurationMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			SprintDurationMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minSprintRecoverDurationMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			SprintRecoverDurationMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxSprintRecoverDurationMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			SprintRecoverDurationMultiplier.MaxValue = parsedValue;
		
		// Jump and height pairs follow the speed pairs; because the stat keys are read in this
		// order, an exception on a missing key leaves every earlier pair already written and every
		// later one, the UI values included, unread.
		if(float.TryParse(heroDataTable["minJumpHeightMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			JumpHeightMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxJumpHeightMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			JumpHeightMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minStandingHeightMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			StandingHeightMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxStandingHeightMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			StandingHeightMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minCrouchHeightMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			CrouchHeightMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxCrouchHeightMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			CrouchHeightMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minAirCrouchHeightMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			AirCrouchHeightMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxAirCrouchHeightMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			AirCrouchHeightMultiplier.MaxValue = parsedValue;
		
		// The melee skill and weapon handling keys drop the Multiplier suffix (minMeleeSkill,
		// maxMeleeSkill, minWeaponHandling, maxWeaponHandling) while still filling the
		// ...Multiplier properties; XML entries must match these exact strings.
		if(float.TryParse(heroDataTable["minMeleeSkill"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			MeleeSkillMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxMeleeSkill"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			MeleeSkillMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minWeaponHandling"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			WeaponHandlingMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxWeaponHandling"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			WeaponHandlingMultiplier.MaxValue = parsedValue;
		
		// The three damage pairs do use the Multiplier suffix. Explosive is read before melee and
		// weapon, unlike the field order, which has no effect because each key writes an
		// independent property.
		if(float.TryParse(heroDataTable["minExplosiveDamageMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			ExplosiveDamageMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxExplosiveDamageMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			ExplosiveDamageMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minMeleeDamageMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			MeleeDamageMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxMeleeDamageMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			MeleeDamageMultiplier.MaxValue = parsedValue;
		
		if(float.TryParse(heroDataTable["minWeaponDamageMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			WeaponDamageMultiplier.MinValue = parsedValue;
		
		if(float.TryParse(heroDataTable["maxWeaponDamageMultiplier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			WeaponDamageMultiplier.MaxValue = parsedValue;
				
		// The UI keys are optional: a missing key yields null, which is swapped for an empty
		// string, so TryParse fails and m_uiHealth keeps its serialized value; with "75" it
		// becomes 75. Writing the field directly matches using the setter, which only stores the
		// value.
		if(float.TryParse(heroDataTable["uiHealth"] == null ? string.Empty : heroDataTable["uiHealth"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			m_uiHealth = parsedValue;
			
		// The remaining UI keys follow the same optional pattern; their order differs from the
		// declarations, which does not matter because each key writes only its own field.
		if(float.TryParse(heroDataTable["uiArmor"] == null ? string.Empty : heroDataTable["uiArmor"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			m_uiArmor = parsedValue;
			
		if(float.TryParse(heroDataTable["uiMelee"] == null ? string.Empty : heroDataTable["uiMelee"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			m_uiMelee = parsedValue;
			
		if(float.TryParse(heroDataTable["uiSkill"] == null ? string.Empty : heroDataTable["uiSkill"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			m_uiSkill = parsedValue;
			
		if(float.TryParse(heroDataTable["uiWeaponHandling"] == null ? string.Empty : heroDataTable["uiWeaponHandling"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			m_uiWeaponHandling = parsedValue;
			
		if(float.TryParse(heroDataTable["uiMobility"] == null ? string.Empty : heroDataTable["uiMobility"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue))
			m_uiMobility = parsedValue;
		
		// Returns true as soon as the table had entries, regardless of how many parses succeeded.
		return true;
	}
	#endregion
}
