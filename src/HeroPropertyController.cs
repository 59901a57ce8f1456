using UnityEngine;
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.platform;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game;

using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.hero.modifiers;
using com.branevia.ballistic.model.item.game.weapon;

[Serializable]
public class HeroPropertyController: IPropertyController
{

	private const int MIN_LEVEL = 1;
	private const int MAX_LEVEL = 30;

	BaseHeroData m_baseData;
	HeroData m_heroData;
	FPSCharacter m_character;
	
    SkillController m_skillController = null;


    int m_currentLevel;
    float m_levelRatio;

    SpecialGearController m_gearController = null;



    public HeroPropertyController(FPSCharacter p_character, BaseHeroData p_baseHero, HeroData p_heroData,int currentLevel,int maxLevel)
	{
		m_baseData = p_baseHero;
		m_heroData = p_heroData;
		m_character = p_character;

	    m_currentLevel = currentLevel;

        // Maps the level onto 0..1 for LevelBasedProperty.GetValue: level 1 gives 0, level 30
        // gives 1, and level 16 gives 15/29, about 0.517. MAX_LEVEL is used, not the maxLevel
        // argument. Mathf.Lerp clamps the ratio, so levels above 30 behave like 30 and levels
        // below 1 behave like 1.
        m_levelRatio = (m_currentLevel - 1) / (MAX_LEVEL - 1f);

    }

    /// <summary>
    /// Boosts are never applied in offline mode, whatever the player owns.
    /// </summary>
    bool StaminaBoostActive()
    {
        return !LocalCharacter.OFFLINE_MODE && isItemActive<StaminaBoost>();
    }

    /// <summary>
    /// With the stamina boost active, each jump costs half. For example, a base cost of 10 with a
    /// skill modifier of 1 costs 5 instead of 10.
    /// </summary>
    float m_staminaCostPerJump
    {
        get {
            if (StaminaBoostActive())
            {
                return this.m_baseData.JumpStaminaCost * 0.5f * m_skillController.GetModifierValue(SkillEnums.ModifierType.JumpStaminaCost);
            }
            return this.m_baseData.JumpStaminaCost * m_skillController.GetModifierValue(SkillEnums.ModifierType.JumpStaminaCost); 
        }
    }

    /// <summary>
    /// Multiplier used by GetStamina: the stamina boost doubles the maximum sprint duration, and
    /// otherwise the value is 1.
    /// </summary>
    float m_staminaBoost
    {
        get { 
            if (StaminaBoostActive())
            {
                return 2;
            }
            return 1;
        }
    }

    #region public API

    public GameObject GetSkillControllerObject()
    {
        if (m_skillController != null)
            return m_skillController.gameObject;
        else
            return null;
    }
	/// <summary>
	/// True once SetController has been called, which is the point from which the stat getters can
	/// be used.
	/// </summary>
	public bool HasStarted()
	{
		if(m_skillController != null)
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// Must run before any getter that reads m_skillController, since those getters do not check it
    /// for null. The skills are initiated as soon as the controller is attached.
    /// </summary>
    public void SetController(SkillController p_controller)
    {
		m_skillController = p_controller;
		m_skillController.InitiateSkills();
	}

	public void AddDynamicSkill(DynamicSkillDefinition p_skill, GameObject p_owner)
	{
		m_skillController.CreateDynamicSkill(p_skill,p_owner);
	}

	/// <summary>
	/// In local offline testing no special gear is created. The gear controller is added to the
	/// skill controller's GameObject only once, and later calls re-initialize the existing
	/// component.
	/// </summary>
	public void StartSpecialGear()
	{
        // This is an exact type match, so subclasses of LocalCharacter do not take this early
        // return.
        if (m_character.GetType().Equals(typeof(LocalCharacter)) && ((LocalCharacter)m_character).OFFLINE_TESTING)
        {

            return;
        }

        if(m_gearController == null)
            m_gearController = this.m_skillController.gameObject.AddComponent<SpecialGearController>();

        m_gearController.InitializeSpecialGear(this.m_character.currentLoadout.GetHero(), m_skillController);
    }



    public int GetCurrentLevel()
    {
        return m_currentLevel;
    }

	public void InstantiateSkill(HeroSkill skill)
	{
		m_skillController.InstantiateSkill(SkillMap.Instance.GetHeroSkill(skill));
	}

    /// <summary>
    /// Instantiates every preset skill of the class in list order. An empty list does nothing.
    /// </summary>
    public void InstantiateClassSkills(HeroClass p_class)
    {
        List<HeroSkill> classSkills = HeroPreset.Instance.GetHeroClassSkills(p_class);
        for (int i = 0; i < classSkills.Count; i++)
        {
            this.InstantiateSkill(classSkills[i]);
        }
    }

	/// <summary>
	/// Destroying the GameObject also removes the special gear controller, which lives on the same
	/// object. m_skillController is not cleared afterwards.
	/// </summary>
	public void DestroySkillController()
	{
		if(m_skillController != null)
		{
			UnityEngine.Object.Destroy(m_skillController.gameObject);
		}
	}

	public void SetDamageReduction(SkillEnums.ModifierType p_type, float p_val)
	{
		// Only the five damage-reduction modifier types may be written here. Any other type is
		// logged and ignored, so this cannot change unrelated stats.
		if(p_type != SkillEnums.ModifierType.DamageReduction && 
		   p_type != SkillEnums.ModifierType.ExplosiveDamageReduction && 
		   p_type != SkillEnums.ModifierType.FrontalDamageReduction && 
		   p_type != SkillEnums.ModifierType.HeadDamageReduction &&
		   p_type != SkillEnums.ModifierType.ChestDamageReduction)
		{
			Debug.LogWarning("[SetDamageReduction] Attempted to set a non-damage reduction modifier!");
			return;
		}
		// The stored modifier is the given multiplier minus 1. For example, passing 0.8 stores
		// -0.2. This suggests the skill controller keeps modifiers as offsets from 1 and returns 1
		// plus the sum.
		m_skillController.SetModifierValue(p_type, p_val-1.0f);
	}

    /// <summary>
    /// Returns the hero's melee damage multiplier.
    /// </summary>
    /// <returns>The hero melee damage multiplier.</returns>
    public float GetHeroMeleeDamageMultiplier()
    {
        return this.m_baseData.MeleeDamage * this.m_heroData.MeleeDamageMultiplier.GetValue(m_levelRatio) * this.m_skillController.GetModifierValue(SkillEnums.ModifierType.MeleeDamage);
    }

    /// <summary>
    /// Returns the hero's explosive damage multiplier.
    /// </summary>
    /// <returns>The hero explosive damage multiplier.</returns>
    public float GetHeroExplosiveDamageMultiplier()
    {
        return this.m_baseData.ExplosiveDamage * this.m_heroData.ExplosiveDamageMultiplier.GetValue(m_levelRatio);
    }

    /// <summary>
    /// Returns the moving speed of the FPSCharacter
    /// </summary>
    public float GetMoveSpeed()
	{
	    // Walking, crouching and aiming speeds share the same MovementSpeed bonus and modifier.
	    // Sprint speed instead uses only the SprintSpeed modifier.
	    return this.m_baseData.MoveSpeed * m_heroData.MoveSpeedMultiplier.GetValue(m_levelRatio) * this.m_skillController.GetBonusValue(SkillEnums.BonusType.MovementSpeed) * m_skillController.GetModifierValue(SkillEnums.ModifierType.MovementSpeed);
	}

	/// <summary>
	/// Returns the crouching moving speed of the default FPSCharacter
	/// </summary>
	public float GetCrouchMoveSpeed()
	{
	    return this.m_baseData.CrouchMoveSpeed * m_heroData.CrouchSpeedMultiplier.GetValue(m_levelRatio) * this.m_skillController.GetBonusValue(SkillEnums.BonusType.MovementSpeed) * this.m_skillController.GetModifierValue(SkillEnums.ModifierType.MovementSpeed);
    }	

	/// <summary>
	/// Returns the moving speed of the default FPSCharacter while aiming
	/// </summary>
	public float GetAimMoveSpeed()
	{
        return this.m_baseData.AimMoveSpeed * m_heroData.AimMoveSpeedMultiplier.GetValue(m_levelRatio) * this.m_skillController.GetBonusValue(SkillEnums.BonusType.MovementSpeed) * this.m_skillController.GetModifierValue(SkillEnums.ModifierType.MovementSpeed);
	}

	/// <summary>
	/// Returns the crouching moving speed of the default FPSCharacter while aiming
	/// </summary>
	public float GetCrouchAimMoveSpeed()
	{
		return this.m_baseData.CrouchAimMoveSpeed * m_heroData.CrouchAimMoveSpeedMultiplier.GetValue(m_levelRatio) * this.m_skillController.GetBonusValue(SkillEnums.BonusType.MovementSpeed) * this.m_skillController.GetModifierValue(SkillEnums.ModifierType.MovementSpeed);
	}

	/// <summary>
	/// The sprinting speed
	/// </summary>
	public float GetSprintMoveSpeed()
	{
        return this.m_baseData.SprintMoveSpeed * m_heroData.SprintSpeedMultiplier.GetValue(m_levelRatio) * this.m_skillController.GetModifierValue(SkillEnums.ModifierType.SprintSpeed);
	}

	/// <summary>
	/// Maximum sprint duration
	/// </summary>
	public float GetStamina()
	{
        return this.m_baseData.SprintDuration * m_heroData.SprintDurationMultiplier.GetValue(m_levelRatio) * this.m_skillController.GetModifierValue(SkillEnums.ModifierType.Stamina) * m_staminaBoost;
	}

    /// <summary>
    /// How much stamina to lose when jumping
    /// </summary>
    public float GetStaminaCostPerJump()
    {
        return m_staminaCostPerJump;
    }

    public float GetJumpCooldownTime()
    {
        return this.m_baseData.JumpCooldownTime;
    }

    public float GetPenaltyJumpHeightModifier()
    {
        return this.m_baseData.PenaltyJumpHeightModifier;
    }

    public float GetPenaltyJumpAirDirectionModifier()
    {
        return this.m_baseData.PenaltyJumpAirDirectionModifier;
    }

    public int GetConsecutiveJumpsWithoutPenalty()
    {
        // The base value is stored as a float and rounded to the nearest integer here. For
        // example, 2.5 rounds to 2, because Unity uses banker's rounding.
        return Mathf.RoundToInt(this.m_baseData.ConsecutiveJumpsWithoutPenalty);
    }


    /// <summary>
    /// Returns the time in seconds that takes for the stamina to recover.
    /// </summary>
    public float GetStaminaRecoverDuration()
	{
        return this.m_baseData.SprintRecoverDuration * m_heroData.SprintRecoverDurationMultiplier.GetValue(m_levelRatio) * m_skillController.GetModifierValue(SkillEnums.ModifierType.StaminaRecovery);
	}

	/// <summary>
	/// The jumping height
	/// </summary>
	public float GetJumpHeight()
	{
        return this.m_baseData.JumpHeight * m_heroData.JumpHeightMultiplier.GetValue(m_levelRatio);
	}

	/// <summary>
	/// The standing height
	/// </summary>
	public float GetStandingHeight()
	{
		return this.m_baseData.StandingHeight * m_heroData.StandingHeightMultiplier.GetValue(m_levelRatio);
	}

	/// <summary>
	/// The crouching height
	/// </summary>
	public float GetCrouchHeight()
	{
		return this.m_baseData.CrouchHeight * m_heroData.CrouchHeightMultiplier.GetValue(m_levelRatio);
	}

	/// <summary>
	/// The air crouch height
	/// </summary>
	public float GetAirCrouchHeight()
	{
		return this.m_baseData.AirCrouchHeight* m_heroData.AirCrouchHeightMultiplier.GetValue(m_levelRatio);
	}

	/// <summary>
	/// Gets the armor type of the character.
	/// </summary>
	/// <returns>The armor type of the character.</returns>
	public ArmorType GetArmorType()
	{
		return m_heroData.Armor;
	}

	public HeroData GetHeroData()
	{
		return m_heroData;
	}

    public float GetFootstepSound()
    {
        return this.m_skillController.GetModifierValue(SkillEnums.ModifierType.FootstepSound);
    }

	/// <returns>The ammo recovery quantity for the scavenger.</returns>
	public float GetScavengerAmmoRecoverQuantity()
	{
		return this.m_skillController.GetModifierValue(SkillEnums.ModifierType.AmmoQuantity)*
			m_skillController.GetModifierValue(SkillEnums.ModifierType.ScavengerAmmunitionRecovery);
	}

	public float GetExtraAmmoQuantity()
	{
		// we assume the bonus value is the amount of ammunition is awarded
		return this.m_skillController.GetModifierValue(SkillEnums.ModifierType.AmmoQuantity)
				* this.m_skillController.GetBonusValue(SkillEnums.BonusType.AmmoQuantity);
	}

	/// <summary>
	/// The chance of the hero to get a new incendiary grenade after each kill
	/// </summary>
	/// <returns>The scavenger grenade recovery.</returns>
	public float GetScavengerGrenadeRecoveryChance()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.ScavengerGrenadeReplenishChance);
	}

    public bool HasAbility(SkillEnums.PlayerAbility ability)
    {
        return this.m_skillController.HasAbility(ability);
    }

    public void FireEvent(SkillEnums.PlayerEvent ev)
    {
        this.m_skillController.FireEvent(ev);
    }

    /// <returns>The maximum damage reduction of the character after falling for 500ms.</returns>
    public float GetFallingDamageReduction()
	{
		return m_skillController.GetBonusValue(SkillEnums.BonusType.FallingDamageReduction)*
				m_skillController.GetModifierValue(SkillEnums.ModifierType.FallingDamageReduction);
	}

	/// <returns>The current vulnerability multiplier for shots coming from the front.</returns>
	public float GetFrontalDamageReduction()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.FrontalDamageReduction)*
				m_skillController.GetBonusValue(SkillEnums.BonusType.FrontalDamageReduction);
	}

	/// <returns>The damage reduction provided by your armor.</returns>
	public float GetDamageReduction()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.DamageReduction)*
				m_skillController.GetBonusValue(SkillEnums.BonusType.DamageReduction);
	}

	/// <summary>
	/// Gets the damage reduction that only applies to specific body parts.
	/// </summary>
	/// <returns>The reduction.</returns>
	/// <param name="p_part">Body part.</param>
	public float GetBodypartDamageReduction(BodyElement p_part)
	{
		switch(p_part )
		{
		case BodyElement.HEAD:
			return m_skillController.GetModifierValue(SkillEnums.ModifierType.HeadDamageReduction);
		case BodyElement.CHEST:
			return m_skillController.GetModifierValue(SkillEnums.ModifierType.ChestDamageReduction);
		// Body parts other than head and chest get a neutral multiplier of 1.
		default:
			return 1;
		}
	}

	/// <returns>The additional explosive damage reduction for the character.</returns>
	public float GetExplosiveDamageReduction()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.ExplosiveDamageReduction);
	}

	/// <returns>The firerate multiplier for the character.</returns>
	public float GetFireRate()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.FireRate);
	}

	/// <returns>The fire rate multiplier for grenade throwing.</returns>
	public float GetGrenadeFireRate()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.GrenadeFireRate);
	}

	/// <returns>The accuracy multiplier for the character (full capacity when the weapon is shot on its original caliber).</returns>
	public float GetAccuracy()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.Accuracy);
	}

	/// <returns>The recoil reduction mutiplier for the character.</returns>
	public float GetRecoilReduction()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.RecoilReduction);
	}

	/// <param name="p_activateHeroModifier">If set to <c>true</c>, the weapon handling will be taken into account.</param>
	/// <returns>The sandbag weapon unsheathing speed.</returns>
	public float GetDrawSpeed(bool p_activateHeroModifier)
	{
		// When the hero modifier is off, the weapon handling factor is 1, so only the skill
		// modifier applies. The same pattern is used for reload and swap speed.
		float _mod = 1;
		if(p_activateHeroModifier)
		{
			_mod = GetWeaponHandling();
		}
		
		return _mod * m_skillController.GetModifierValue(SkillEnums.ModifierType.DrawSpeed);
	}

	/// <returns>The current weapon handling modifier which takes the character level into account.</returns>
	public float GetWeaponHandling()
	{
        return this.m_baseData.WeaponHandling * m_heroData.WeaponHandlingMultiplier.GetValue(m_levelRatio);
	}

	/// <returns>The reload speed multiplier for the hero</returns>
	/// <param name="p_activateHeroModifier">If set to <c>true</c>, the weapon handling will be taken into account.</param>
	public float GetReloadSpeed(bool p_activateHeroModifier)
	{
		float _mod = 1;
		if(p_activateHeroModifier)
		{
			_mod = GetWeaponHandling();
		}
		
		return _mod * m_skillController.GetModifierValue(SkillEnums.ModifierType.ReloadSpeed);
	}

	/// <returns>The value of the melee skill for the current level.</returns>
	public float GetMeleeSkill()
	{
        return this.m_baseData.MeleeSkill * m_heroData.MeleeSkillMultiplier.GetValue(m_levelRatio);        
    }

	/// <summary>
	/// The damage multiplier for front stabs.
	/// </summary>
	/// <returns>The front stab damage.</returns>
	/// <param name="p_activateHeroModifier">If set to <c>true</c>, the melee skill will be taken into account.</param>
	public float GetFrontStabDamage(bool p_activateHeroModifier)
	{
		// Only the melee skill scales front stab damage. No skill modifier is applied here.
		float _mod = 1;
		if(p_activateHeroModifier)
		{
			_mod = GetMeleeSkill();
		}
		
		return _mod;
	}

	/// <summary>
	/// The area around the character where melee attacks can hit.
	/// </summary>
	/// <returns>The melee strike radius.</returns>
	/// <param name="p_activateHeroModifier">If set to <c>true</c>, the melee skill will be taken into account.</param>
	public float GetMeleeStrikeRadius(bool p_activateHeroModifier)
	{
		float _mod = 1;
		if(p_activateHeroModifier)
		{
			_mod = GetMeleeSkill();
		}
		
		return _mod * m_skillController.GetModifierValue(SkillEnums.ModifierType.MeleeReach);
	}

	/// <summary>
	/// The angle in degrees around the character where melee attacks can hit.
	/// </summary>
	/// <returns>The melee strike angle.</returns>
	/// <param name="p_activateHeroModifier">If set to <c>true</c>, the melee skill will be taken into account.</param>
	public float GetMeleeStrikeAngle(bool p_activateHeroModifier)
	{
		float _mod = 1;
		if(p_activateHeroModifier)
		{
			_mod = GetMeleeSkill();
		}
		
		return _mod * m_skillController.GetModifierValue(SkillEnums.ModifierType.MeleeAngle);
	}

	/// <summary>
	/// The minimum duration between two melee attacks.
	/// </summary>
	/// <returns>The melee interval.</returns>
	public float GetMeleeInterval()
	{
		return m_baseData.MeleeInterval;
	}

	/// <summary>
	/// The multiplier for the number of grenades thrown per shot.
	/// </summary>
	/// <returns>The grenade number per shot.</returns>
	public int GetGrenadeNumberPerShot()
	{
        // The cast truncates toward zero, so a modifier of 1.9 gives 1 grenade.
        return (int)m_skillController.GetModifierValue(SkillEnums.ModifierType.GrenadeNumberPerShot);
	}

	/// <summary>
	/// The number of extra grenades distributed to friendlies.
	/// </summary>
	/// <returns>The number of extra grenades.</returns>
	public int GetNumberOfExtraGrenades()
	{
        // The product is truncated after multiplying. For example, 1.5 times 3 equals 4.5, which
        // gives 4.
        return (int)(m_skillController.GetModifierValue(SkillEnums.ModifierType.NumberOfExtraGrenades) * m_skillController.GetBonusValue(SkillEnums.BonusType.GrenadeQuantity));
	}

	/// <param name="p_activateHeroModifier">If set to <c>true</c>, the weapon handling will be taken into account.</param>
	/// <returns>The speed at which the hero swaps weapons.</returns>
	public float GetWeaponSwapSpeed(bool p_activateHeroModifier)
	{
		float _mod = 1;
		if(p_activateHeroModifier)
		{
			_mod = GetWeaponHandling();
		}

		return _mod * m_skillController.GetBonusValue(SkillEnums.BonusType.WeaponSwapSpeed);
	}

	/// <returns>The explosive damage.</returns>
	public float GetExplosiveDamage()
	{
		return GetHeroExplosiveDamageMultiplier()* m_skillController.GetModifierValue(SkillEnums.ModifierType.ExplosiveDamage);
	}

	/// <returns>The weapon damage multiplier.</returns>
	/// <param name="p_weaponTier">The weapon tier of the equipped weapon.</param>
	public float GetWeaponDamageMultiplier(WeaponTier p_weaponTier)
	{
        if (LocalCharacter.OFFLINE_MODE)
        {
            // The level ratio is fixed at 0 here, so weapon damage always uses the property's
            // minimum value regardless of hero level.
            return m_baseData.WeaponDamage * m_heroData.WeaponDamageMultiplier.GetValue(0f);
        }

        return m_baseData.WeaponDamage * m_heroData.WeaponDamageMultiplier.GetValue(m_levelRatio);
    }

	/// <returns>The headshot damage multiplier.</returns>
	public float GetHeadshotDamageMultiplier()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.HeadshotDamage);
	}

	/// <returns>The explosion range.</returns>
	public float GetExplosiveRange()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.ExplosiveRange);
	}

	/// <returns>The level at which the player will go ballistic.</returns>
	public float GetGoBallisticActivationLevel()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.GoBallisticActivationLevel);
	}

    /// <param name="p_distance">The current shooting target's distance</param>
    public float GetDamage(float p_distance)
	{
		float _dmg = m_skillController.GetModifierValue(SkillEnums.ModifierType.Damage);
		float _dist = this.m_skillController.GetModifierValue(SkillEnums.ModifierType.ShotDistanceForBonus);
        
		// The long-range bonus only applies when the configured threshold distance is above 1 and
		// the target is farther than that distance. Otherwise the base damage modifier is returned
		// unchanged.
		if(_dist > 1.0f && p_distance > _dist)
		{
			_dmg *= m_skillController.GetModifierValue(SkillEnums.ModifierType.DamageOnBigDistances);
		}
		
		return _dmg;
	}

	public float GetDamageFromBehind()
	{
		return m_skillController.GetModifierValue(SkillEnums.ModifierType.DamageFromBehind);
	}

    public float LastStandStanceDuration()
    {
        return this.m_skillController.GetModifierValue(SkillEnums.ModifierType.LastStandStanceDuration);
    }

    public float GetStaminaRecoveryTime()
    {
        return this.m_baseData.SprintRecoverDuration * m_heroData.SprintRecoverDurationMultiplier.GetValue(m_levelRatio) * m_skillController.GetModifierValue(SkillEnums.ModifierType.StaminaRecovery);
    }

    public float GetSpeedMultiplier()
    {
        return m_skillController.GetBonusValue(SkillEnums.BonusType.MovementSpeed) * m_skillController.GetModifierValue(SkillEnums.ModifierType.MovementSpeed);
    }

    public float GetScopeInSpeed()
    {
        return m_skillController.GetModifierValue(SkillEnums.ModifierType.ScopeInSpeed);
    }

    public float GetScopeOutSpeed()
    {
        return m_skillController.GetModifierValue(SkillEnums.ModifierType.ScopeInSpeed);
    }

    public float GetMinimapRange()
    {
        return m_skillController.GetBonusValue(SkillEnums.BonusType.MiniMapRange) * m_skillController.GetModifierValue(SkillEnums.ModifierType.MiniMapRange);
    }

    public float GetSway()
    {
        return m_skillController.GetModifierValue(SkillEnums.ModifierType.WeaponSway);
    }

    public float GetWeaponRange()
    {
        // Returns 1 minus the modifier. For example, a modifier of 0.2 gives 0.8.
        return 1f - m_skillController.GetModifierValue(SkillEnums.ModifierType.WeaponRange);
    }

    public bool IsMapBoostActive()
    {
        return !LocalCharacter.OFFLINE_MODE && isItemActive<MapUavBoost>();
    }

    public string GetNonZeroModifiers()
    {
        return m_skillController.GetNonZeroModifiers();
    }

    public string GetActiveAbilities()
    {
        return m_skillController.GetActiveAbilities();
    }

    /// <summary>
    /// A boost counts as active if any owned player item of any game item of type T is either
    /// purchased or not yet expired by server time. The first match returns true. An empty
    /// catalogue or no owned items returns false.
    /// </summary>
    public bool isItemActive<T>() where T:GameItem
    {
        List<T> tItems = GameItemContainer.Instance.GetItemsOfType<T>();

        for (int i = 0; i < tItems.Count; i++)
        {
            List<PlayerItem> tPlayerItems = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerItem>(tItems[i].ItemId);
            for (int j = 0; j < tPlayerItems.Count; j++)
            {
                // ExpireDate is compared against the server clock rather than the local clock, so
                // the result does not depend on the device time.
                if (tPlayerItems[j].Purchased || tPlayerItems[j].ExpireDate - NetworkManager.networkManager.clock.ServerTime > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    #endregion public API

}
