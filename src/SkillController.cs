/*
 * Holds the skill state of one FPSCharacter and passes skill actions between PlayMaker state
 * machines and that character. InitiateSkills must run before any other method, because it builds
 * the modifier, bonus and ability arrays and the FSM and checker tables that the other methods
 * read. Skill prefabs are instantiated under this object. Each one's FSM gets this GameObject in
 * its "controller" variable and is indexed by the PlayerEvent names it declares, so FireEvent can
 * later send that event by name. Modifiers are stored as offsets and read back as 1 plus the
 * offset, and cumulative modifiers step such an offset toward a cap. Notifications are shown only
 * when fpsChar is the local character.
 */
using System;
using System.Collections.Generic;
using Ballistic.Signals.Environment;
using Ballistic.Signalling;
using UnityEngine;

public class SkillController : MonoBehaviour
{
    /// <summary>
    /// Character these skills act on. Its runtime type sets isNetworked, and several actions cast
    /// it to LocalCharacter.
    /// </summary>
    public FPSCharacter fpsChar;
    /// <summary>
    /// Every FSM passed to RegisterFsm, in the order it was registered.
    /// </summary>
    private List<PlayMakerFSM> m_controlledFsm;
    /// <summary>
    /// For each PlayerEvent, the FSMs that declare an event with that name. FireEvent sends to
    /// these lists.
    /// </summary>
    private Dictionary<SkillEnums.PlayerEvent, List<PlayMakerFSM>> m_controlledFsmEvents;
    /// <summary>
    /// Keyed by the skill name and the modifier name joined with a dot, the same id that
    /// CumulativeModifier builds for itself.
    /// </summary>
    private Dictionary<string, CumulativeModifier> m_cumulativeModifiers;
    /// <summary>
    /// At most one nearby checker per skill. A second registration for the same skill is ignored.
    /// </summary>
    private Dictionary<com.branevia.ballistic.model.item.game.hero.skill.HeroSkill, NetworkCharacterList.NearbyChecker> m_nearbyCheckers;
    /// <summary>
    /// Decides which skill prefabs InstantiateSkill accepts for this character.
    /// </summary>
    private bool isNetworked;
    /// <summary>
    /// One offset per ModifierType, indexed by the enum value. An offset of 0 is neutral, because
    /// GetModifierValue adds 1.
    /// </summary>
    private float[] m_skillValues;
    /// <summary>
    /// One SkillBonus per BonusType, indexed by the enum value and filled in InitiateSkills.
    /// </summary>
    private SkillBonus[] m_skillBonus;
    /// <summary>
    /// One flag per PlayerAbility, indexed by the enum value. All flags are false after
    /// InitiateSkills.
    /// </summary>
    private bool[] m_playerAbilities;
    private SkillNotificationManager m_notificationManager;

    public SkillController()
    {
    }

    /// <summary>
    /// Subscribes to taking-fire signals. OnDestroy removes the same handler, so the two calls must
    /// stay matched.
    /// </summary>
    private void Awake()
    {
        if (m_notificationManager == null)
        {
            m_notificationManager = SkillNotificationManager.Instance;
        }

        Signal<OnPlayerTakingFireData>.AddListener(HandleOnPlayerTakingFire);
    }

    private void OnDestroy()
    {
        Signal<OnPlayerTakingFireData>.RemoveListener(HandleOnPlayerTakingFire);

        // Removes from NetworkCharacterList every checker that this controller registered there.
        UnregisterAllNearbyCheckers();
    }
    #region cumulative modifier
    /// <summary>
    /// Creates a stepping modifier for a skill and modifier pair, with an id such as "X.Y" for
    /// skill X and modifier Y. A duplicate id is logged and ignored, so the first step and max stay
    /// in force. The dictionary exists only after InitiateSkills.
    /// </summary>
    public void RegisterCumulativeModifier(float step, float maxVal, com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.ModifierType p_modifier, bool p_notify = true)
    {
        string id = p_skill.ToString() + "." + p_modifier.ToString();
        if (m_cumulativeModifiers.ContainsKey(id))
        {
            Debug.LogWarning("[RegisterCumulativeModifier] Attempted register already existing cumulative modifier with id " + id);
            return;
        }

        CumulativeModifier newModifier = new CumulativeModifier(this, step, maxVal, p_skill, p_modifier, p_notify);
        m_cumulativeModifiers.Add(id, newModifier);
    }

    /// <summary>
    /// Advances the named modifier by one step through AccumulateModifier. An unknown id only logs
    /// a warning.
    /// </summary>
    public void IterateCumulativeModifier(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.ModifierType p_modifier, bool p_notify = true)
    {
        string id = p_skill.ToString() + "." + p_modifier.ToString();
        if (m_cumulativeModifiers.ContainsKey(id))
        {
            m_cumulativeModifiers[id].AccumulateModifier();
        }
        else
        {
            Debug.LogWarning("[IterateCumulativeModifier] Attempted to iterate non-existing cumulative modifier with id " + id);
        }
    }

    /// <summary>
    /// Takes the accumulated amount back out of the modifier array and zeroes it, but keeps the
    /// entry registered so it can accumulate again.
    /// </summary>
    public void ResetCumulativeModifier(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.ModifierType p_modifier, bool p_notify = true)
    {
        string id = p_skill.ToString() + "." + p_modifier.ToString();
        if (m_cumulativeModifiers.ContainsKey(id))
        {
            m_cumulativeModifiers[id].RemoveAccumulatedModifier();
        }
        else
        {
            Debug.LogWarning("[ResetCumulativeModifier] Attempted to reset non-existing cumulative modifier with id " + id);
        }
    }

    /// <summary>
    /// Works like ResetCumulativeModifier and then drops the entry, so the same pair can be
    /// registered again with a new step and max.
    /// </summary>
    public void RemoveCumulativeModifier(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.ModifierType p_modifier, bool p_notify = true)
    {
        string id = p_skill.ToString() + "." + p_modifier.ToString();

        if (m_cumulativeModifiers.ContainsKey(id))
        {
            m_cumulativeModifiers[id].RemoveAccumulatedModifier();
            m_cumulativeModifiers.Remove(id);
        }
        else
        {
            Debug.LogWarning("[RemoveCumulativeModifier] Attempted to remove non-existing cumulative modifier with id " + id);
        }
    }
    #endregion

    /// <summary>
    /// Builds all per-character storage. Each array's size comes from its enum's member count, so
    /// every enum value casts directly to an index. Calling this again replaces every container,
    /// which discards all modifiers, bonuses, abilities, FSM registrations and checker entries.
    /// </summary>
    public void InitiateSkills()
    {
        m_controlledFsmEvents = new Dictionary<SkillEnums.PlayerEvent, List<PlayMakerFSM>>();
        m_controlledFsm = new List<PlayMakerFSM>();
        m_skillValues = new float[Enum.GetNames(typeof(SkillEnums.ModifierType)).Length];
        m_skillBonus = new SkillBonus[Enum.GetNames(typeof(SkillEnums.BonusType)).Length];
        m_playerAbilities = new bool[Enum.GetNames(typeof(SkillEnums.PlayerAbility)).Length];
        m_cumulativeModifiers = new Dictionary<string, CumulativeModifier>();
        m_nearbyCheckers = new Dictionary<com.branevia.ballistic.model.item.game.hero.skill.HeroSkill, NetworkCharacterList.NearbyChecker>();
        
        // Every BonusType slot gets a SkillBonus, so the add, remove and reset methods can call
        // into it directly.
        for (var i = 0; i < m_skillBonus.Length; ++i)
        {
            m_skillBonus[i] = new SkillBonus();
        }

        //networked
        if(fpsChar.GetType().Equals(typeof(NetworkCharacter)))
        {
            isNetworked = true;
        }
        else
        {
            isNetworked = false;
        }
    }

    /// <summary>
    /// A component-based definition is cloned onto a new child GameObject named after the owner
    /// plus "-dynamicSkill" and set up with this controller. An FSM-based definition goes through
    /// InstantiateSkill with its PlayMaker prefab, so it obeys the same load filtering. Any other
    /// definition type does nothing.
    /// </summary>
    public void CreateDynamicSkill(DynamicSkillDefinition p_skill, GameObject p_owner)
    {
        if (p_skill is DynamicSkillComponent)
        {
            DynamicSkillComponent skillComponent = (DynamicSkillComponent)p_skill;
            
            GameObject skillGO = new GameObject(p_owner.name + "-dynamicSkill");
            skillGO.transform.parent = this.transform;

            DynamicSkillComponent newComp = skillComponent.CloneTo(skillGO);
            newComp.Setup(this, p_owner);
        }
        else if(p_skill is DynamicSkillFsm)
        {
            InstantiateSkill(((DynamicSkillFsm)p_skill).PlaymakerFsm);
        }
    }

    /// <summary>
    /// Returns false when the prefab is filtered out for this kind of character. A LocalOnly
    /// definition is skipped on networked characters, and a NetworkOnly one on local characters. A
    /// prefab with no SkillLoadDefinition loads only on local characters.
    /// </summary>
    public bool InstantiateSkill(GameObject skillPrefab)
    {
        SkillLoadDefinition skillDefinition = skillPrefab.GetComponent<SkillLoadDefinition>();

        if (skillDefinition != null)
        {
            if(isNetworked)
            {
                if (skillDefinition.ShouldBeLoadedOn == SkillLoadDefinition.PlayerSkillDefinition.LocalOnly)
                {
                    return false;
                }
            }
            else
            {
                if (skillDefinition.ShouldBeLoadedOn == SkillLoadDefinition.PlayerSkillDefinition.NetworkOnly)
                {
                    return false;
                }
            }
        }
        else
        {
            if (isNetworked)
            {
                return false;
            }
        }



        // Restores the prefab's name, replacing the "(Clone)" suffix Unity adds, so the clone
        // keeps the prefab's name.
        GameObject newSkill = (GameObject)Instantiate(skillPrefab);
        newSkill.name = skillPrefab.name;

        if (newSkill != null)
        {
            // Parenting under the controller places the skill in this character's hierarchy, so it
            // is destroyed along with it.
            newSkill.transform.parent = this.transform;

            PlayMakerFSM psm = newSkill.GetComponent<PlayMakerFSM>();
            if (psm != null)
            {
                // The FSM reaches this controller through its GameObject variable "controller",
                // which is set here before the FSM is registered for events.
                psm.FsmVariables.GetFsmGameObject("controller").Value = gameObject;
                RegisterFsm(psm);
            }

            if (skillDefinition != null)
            {
                // Extra FSMs listed on the definition are loaded as well, and each is named after
                // this prefab.
                skillDefinition.InitiateParallelFsms(this, skillPrefab.name);
            }

            return true;
        }
        else
        {
            Debug.Log("[InstantiateSkill] Couldn't instantiate hero skill!");
        }

        return false;
    }

    /// <summary>
    /// Adds the FSM to the controlled list and subscribes it to each PlayerEvent whose name it
    /// declares. Registering the same FSM twice adds it twice, so it would receive each event
    /// twice.
    /// </summary>
    public void RegisterFsm(PlayMakerFSM p_fsm)
    {
        m_controlledFsm.Add(p_fsm);
        CheckEventRegister(p_fsm);
    }

    /// <summary>
    /// Checks each FSM event name against SkillMap. A name SkillMap contains is converted to its
    /// PlayerEvent, and the FSM joins that event's list. Other names are ignored.
    /// </summary>
    private void CheckEventRegister(PlayMakerFSM fsm)
    {
        for (var i = 0; i < fsm.FsmEvents.Length; ++i)
        {
            if (SkillMap.Instance.ContainsEvent(fsm.FsmEvents[i].Name))
            {
                RegisterToEvent(SkillMap.Instance.GetEventEnum(fsm.FsmEvents[i].Name), fsm);
            }
        }
    }

    /// <summary>
    /// Overwrites the stored offset, discarding any amounts that other skills or cumulative
    /// modifiers added.
    /// </summary>
    public void SetModifierValue(SkillEnums.ModifierType type, float val)
    {
        m_skillValues[(int)type] = val;
    }

    /// <summary>
    /// Returns a multiplier. An offset of 0.25 gives 1.25, -0.1 gives 0.9, and an untouched slot
    /// gives 1.
    /// </summary>
    public float GetModifierValue(SkillEnums.ModifierType type)
    {
        return 1.0f + m_skillValues[(int)type];
    }

    /// <summary>
    /// Zeroes the offset, so GetModifierValue returns 1 again.
    /// </summary>
    public void ResetModifier(SkillEnums.ModifierType type)
    {
        m_skillValues[(int)type] = 0.0f;
    }

    /// <summary>
    /// Offsets from different skills stack by addition. Adding 0.2 and then 0.3 gives a multiplier
    /// of 1.5.
    /// </summary>
    public void AddModifier(SkillEnums.ModifierType type, float val)
    {
        m_skillValues[(int)type] += val;
    }

    /// <summary>
    /// Adds the same way as the two-argument overload, since the skill and id do not affect the
    /// stored value. CumulativeModifier calls this overload with its own id.
    /// </summary>
    public void AddModifier(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.ModifierType type, float val, string p_id)
    {
        m_skillValues[(int)type] += val;
    }

    /// <summary>
    /// Subtracts the given value. Callers must pass exactly what they added to get the previous
    /// multiplier back.
    /// </summary>
    public void RemoveModifier(SkillEnums.ModifierType type, float val)
    {
        m_skillValues[(int)type] -= val;
    }

    /// <summary>
    /// CumulativeModifier uses this to take back its whole accumulated value in one call.
    /// </summary>
    public void RemoveCumulativeModifier(SkillEnums.ModifierType type, float val)
    {
        m_skillValues[(int)type] -= val;
    }

    /// <summary>
    /// Delegates to the slot's SkillBonus, which decides how bonuses combine.
    /// </summary>
    public void AddBonusValue(SkillEnums.BonusType type, float val)
    {
        m_skillBonus[(int)type].addBonus(val);
    }

    /// <summary>
    /// Like modifiers, returns 1 plus the SkillBonus total, so a total of 0.5 gives 1.5.
    /// </summary>
    public float GetBonusValue(SkillEnums.BonusType type)
    {
        float bonusMult = 1f;

        if (m_skillBonus[(int)type] != null)
        {
            bonusMult += m_skillBonus[(int)type].getBonus();
        }

        return bonusMult;
    }

    public void RemoveBonus(SkillEnums.BonusType type, float val)
    {
        m_skillBonus[(int)type].removeBonus(val);
    }

    public void ResetBonus(SkillEnums.BonusType type)
    {
        m_skillBonus[(int)type].resetBonus();
    }

    /// <summary>
    /// Reads the character's state flags directly; the controller keeps no copy.
    /// </summary>
    public bool CheckState(PlayerState.State state)
    {
        return fpsChar.state.GetState(state);
    }

    /// <summary>
    /// Takes its counts from the shared NetworkCharacterList. The dead flag chooses the dead or
    /// alive counters, and the enemy flag chooses the enemy or friendly side.
    /// </summary>
    public int GetNumberOfNearbyPlayers(bool dead, bool enemy)
    {
        if (dead)
        {
            return enemy ? NetworkCharacterList.Instance.EnemyDeadNearby() : NetworkCharacterList.Instance.FriendlyDeadNearby();
        }

        return enemy ? NetworkCharacterList.Instance.EnemyAliveNearby() : NetworkCharacterList.Instance.FriendlyAliveNearby();
    }

    public void SetState(PlayerState.State state, bool val)
    {
        fpsChar.state.SetState(state, val);
    }

    /// <summary>
    /// Reports health relative to the maximum, as energy divided by MaxEnergy, not as an absolute
    /// amount.
    /// </summary>
    public float GetCurrentHealth()
    {
        return (fpsChar.energy / fpsChar.MaxEnergy);
    }
   
    public void IncreaseHealth(float increment)
    {
    }

    /// <summary>
    /// Turns a PlayerAbilityEvent sent by a skill into the matching character, reveal or SmartLink
    /// call. The skill is passed on so those effects can be tracked per skill.
    /// </summary>
    public void ExecuteAction(SkillEnums.PlayerAbilityEvent ev, com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill)
    {
        switch (ev)
        {
            case SkillEnums.PlayerAbilityEvent.DropGrenade:
                {
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.EnterGoBallistic:
                {
                    fpsChar.EnterGoBallistic();
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.EnterMartyrdom:
                {
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.StartCammouflage:
                {
                    fpsChar.ActivateCamouflage();
                    break;
                }
            // With CanMoveInvisible, camouflage stays on and the FSMs listening for
            // OnStartMovingInvisible are told instead. ForceStopCammouflage below ignores this
            // ability.
            case SkillEnums.PlayerAbilityEvent.StopCammouflage:
                {
                    if (!HasAbility(SkillEnums.PlayerAbility.CanMoveInvisible))
                    {
                        fpsChar.DeactivateCamouflage();
                    }
                    else
                    {
                        FireEvent(SkillEnums.PlayerEvent.OnStartMovingInvisible);
                    }
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.ForceStopCammouflage:
                {
                    fpsChar.DeactivateCamouflage();
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.EndGoBallistic:
                {
                    fpsChar.EndGoBallistic();
                    break;
                }
            // The flag passed to RevealVisibleCharactersLocally is true only for this SmartLink
            // variant.
            case SkillEnums.PlayerAbilityEvent.RevealEnemiesOnScreenSmartLink:
                {
                    LocalCharacter.Instance.RevealVisibleCharactersLocally(p_skill, true);
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.RevealEnemiesOnScreen:
                {
                    LocalCharacter.Instance.RevealVisibleCharactersLocally(p_skill, false);
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.StopRevealingEnemiesOnScreenWithTimer:
                {
                    LocalCharacter.Instance.UnRevealCharactersLocallyWithTimer(p_skill);
                    break;
                }
            // Unlike the timer variant above, this clears reveals for all enemies at once through
            // NetworkCharacterList.
            case SkillEnums.PlayerAbilityEvent.StopRevealingEnemiesOnScreen:
                {
                    NetworkCharacterList.Instance.UnRevealAllEnemies(p_skill, false);
                    break;
                }
            // FinishLastStand, KamikazeBlow and RechargeStamina cast fpsChar to LocalCharacter, so
            // they assume this controller belongs to the local player.
            case SkillEnums.PlayerAbilityEvent.FinishLastStand:
                {
                    ((LocalCharacter)fpsChar).FinishLastStand(); 
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.KamikazeBlow:
                {
                    ((LocalCharacter)fpsChar).KamikazeFrag();
                    break;
                }
            // The flag chooses between the timed and the untimed SmartLink refresh.
            case SkillEnums.PlayerAbilityEvent.RefreshSmartLink:
                {
                    fpsChar.RefreshSmartLink(p_skill, true);
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.RefreshSmartLinkNoTimer:
                {
                    fpsChar.RefreshSmartLink(p_skill, false);
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.FinishSmartLink:
                {
                    fpsChar.FinishSmartLink(p_skill);
                    break;
                }
            case SkillEnums.PlayerAbilityEvent.RechargeStamina:
                {
                    (fpsChar as LocalCharacter).localCharacterMovement.RechargeFullStamina();
                    break;
                }
            // Only forwards the event to the registered FSMs and leaves the character untouched.
            case SkillEnums.PlayerAbilityEvent.RestoreCamouflage:
                {
                    FireEvent(SkillEnums.PlayerEvent.OnCamouflageRestore);
                    break;
                }
        }
    }

    /// <summary>
    /// Creates an event's list the first time that event is registered. An FSM registered
    /// repeatedly appears in the list more than once.
    /// </summary>
    public void RegisterToEvent(SkillEnums.PlayerEvent p_event, PlayMakerFSM p_fsm)
    {
        List<PlayMakerFSM> fsmsPerEvent;

        if (m_controlledFsmEvents.ContainsKey(p_event))
        {
            fsmsPerEvent = m_controlledFsmEvents[p_event];
            fsmsPerEvent.Add(p_fsm);
        }
        else
        {
            fsmsPerEvent = new List<PlayMakerFSM>();
            fsmsPerEvent.Add(p_fsm);
            m_controlledFsmEvents.Add(p_event, fsmsPerEvent);
        }
    }

    /// <summary>
    /// Sends the enum member's name as the PlayMaker event string, so FSM events must carry exactly
    /// the PlayerEvent member name. An event with no registered FSMs is ignored.
    /// </summary>
    public void FireEvent(SkillEnums.PlayerEvent p_event)
    {
        if (m_controlledFsmEvents.ContainsKey(p_event))
        {
            List<PlayMakerFSM> fsmsPerEvent = m_controlledFsmEvents[p_event];
            foreach (PlayMakerFSM fsm in fsmsPerEvent)
            {
                fsm.SendEvent(p_event.ToString());
            }
        }
    }

    /// <summary>
    /// Only a LocalCharacter supplies a weapon fire timer here; any other character reports 0.
    /// </summary>
    public float GetCurrentWeaponFireTime()
    {
        if (fpsChar is LocalCharacter)
        {
            return ((LocalCharacter)fpsChar).currentWeapon.shootController.LastFireRateTimer;
        }

        return 0.0f;
    }

    /// <summary>
    /// Stays false until SetAbility enables it, because InitiateSkills leaves every flag false.
    /// </summary>
    public bool HasAbility(SkillEnums.PlayerAbility ability)
    {
        return m_playerAbilities[(int)ability];
    }

    /// <summary>
    /// Asks the character's loadout rather than any state kept in this controller.
    /// </summary>
    public bool HasSkill(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill skill)
    {
        return fpsChar.currentLoadout.HasSkill(skill);
    }

    public void SetAbility(SkillEnums.PlayerAbility ability, bool hasAbility = true)
    {
        m_playerAbilities[(int)ability] = hasAbility;
    }

    /// <summary>
    /// Applies another player's skill to the local player. The local character is marked by fpsChar
    /// with marking type Both or Map, and fpsChar records that it marked the local character.
    /// StopBeingMarked ends the SmartLink on fpsChar for that skill.
    /// </summary>
    public void ExecuteActionOnLocalPlayer(SkillEnums.ForeignAbilityEvent abEvent, com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill)
    {
        switch (abEvent)
        {
            case SkillEnums.ForeignAbilityEvent.BecomeMarked:
                LocalCharacter.Instance.SetMarkedBySmartLink(p_skill, fpsChar, true, false, AimSmartLinkMarkComponent.MarkingType.Both);
                fpsChar.SetMarkedLocalChar();
                break;
            case SkillEnums.ForeignAbilityEvent.BecomeMarkedOnlyOnMap:
                LocalCharacter.Instance.SetMarkedBySmartLink(p_skill, fpsChar, true, false, AimSmartLinkMarkComponent.MarkingType.Map);
                fpsChar.SetMarkedLocalChar();
                break;
            case SkillEnums.ForeignAbilityEvent.StopBeingMarked:
                fpsChar.FinishSmartLink(p_skill);
                break;
        }
    }

    /// <summary>
    /// Casts to LocalCharacter, so it assumes this controller belongs to the local player.
    /// </summary>
    public com.branevia.ballistic.model.item.game.weapon.WeaponCategory GetCurrentWeaponClass()
    {
        return ((LocalCharacter)fpsChar).currentWeapon.generalWeaponData.weaponCategory;
    }

    /// <summary>
    /// Does nothing unless fpsChar is the local character. The other Show and Remove notification
    /// methods use the same check.
    /// </summary>
    public void ShowStickyNotification(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.ModifierType p_modifier)
    {
        if (this.fpsChar != LocalCharacter.Instance)
        {
            return;
        }

        this.m_notificationManager.ShowStickyNotification(p_skill, p_modifier);
    }

    public void ShowNotification(SkillNotificationManager.NotificationType p_type, com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.ModifierType p_modifier, float p_value, float p_maxValue = -1)
    {
        if (fpsChar != LocalCharacter.Instance)
        {
            return;
        }

        // The Sticky type goes to the sticky display, and every other type goes to
        // ShowSkillNotification with the given maximum, which defaults to -1.
        if (p_type == SkillNotificationManager.NotificationType.Sticky)
        {
            ShowStickyNotification(p_skill, p_modifier);
        }
        else
        {
            this.m_notificationManager.ShowSkillNotification(p_type, p_skill, p_modifier, p_value, -1, p_maxValue);
        }
    }

    public void ShowTimedNotification(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.ModifierType p_modifier, float p_value, float p_duration)
    {
        if(this.fpsChar != LocalCharacter.Instance)
        {
            return;
        }

        this.m_notificationManager.ShowSkillNotification(SkillNotificationManager.NotificationType.Timer, p_skill, p_modifier, p_value, p_duration, -1);
    }

    public void RemoveNotification(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.ModifierType p_modifier)
    {
        if (this.fpsChar != LocalCharacter.Instance)
        {
            return;
        }

        this.m_notificationManager.RemoveNotification(p_skill, p_modifier);
    }

    /// <summary>
    /// Passes the id and the new time straight to the manager.
    /// </summary>
    public void UpdateTimedNotification(string p_id, float p_time)
    {
        m_notificationManager.UpdateNotificationTime(p_id, p_time);
    }

    /// <summary>
    /// The bonus overloads mirror the modifier ones but identify notifications by BonusType.
    /// </summary>
    public void ShowNotification(SkillNotificationManager.NotificationType p_type, com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.BonusType p_bonus, float p_value)
    {
        if (this.fpsChar != LocalCharacter.Instance)
        {
            return;
        }

        this.m_notificationManager.ShowSkillNotification(p_type, p_skill, p_bonus, p_value, -1);
    }

    public void RemoveNotification(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.BonusType p_bonus)
    {
        if (this.fpsChar != LocalCharacter.Instance)
        {
            return;
        }

        this.m_notificationManager.RemoveNotification(p_skill, p_bonus);
    }

    public void ShowTimedNotification(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.BonusType p_bonus, float p_val, float p_time)
    {
        if (this.fpsChar != LocalCharacter.Instance)
        {
            return;
        }

        this.m_notificationManager.ShowSkillNotification(SkillNotificationManager.NotificationType.Timer, p_skill, p_bonus, p_val, p_time);
    }


    /// <summary>
    /// Every controller receives the signal, but only one whose fpsChar is a LocalCharacter acts.
    /// It then fires OnTakingFire on the local singleton's controller, and shots from the player's
    /// own team are ignored.
    /// </summary>
    private void HandleOnPlayerTakingFire(OnPlayerTakingFireData p_data)
    {
        if (fpsChar is LocalCharacter && p_data.ShooterTeam != LocalCharacter.Instance.team)
        {
            LocalCharacter.Instance.Skills.FireEvent(SkillEnums.PlayerEvent.OnTakingFire);
        }
    }

    /// <summary>
    /// Stores, registers and activates the checker in NetworkCharacterList. If the skill already
    /// has a checker, the new one is neither stored nor registered.
    /// </summary>
    public void RegisterNearbyChecker(NetworkCharacterList.NearbyChecker p_nearbyChecker, com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill )
    {
        if (!m_nearbyCheckers.ContainsKey(p_skill))
        {
            m_nearbyCheckers.Add(p_skill, p_nearbyChecker);
            NetworkCharacterList.Instance.RegisterNearbyChecker(p_nearbyChecker);
            NetworkCharacterList.Instance.ActivateNearbyChecker(p_nearbyChecker, true);
        }

    }

    /// <summary>
    /// Returns null and logs a warning when the skill has no checker, so callers must check for
    /// null.
    /// </summary>
    public NetworkCharacterList.NearbyChecker GetNearbyChecker(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill)
    {
        if(m_nearbyCheckers.ContainsKey(p_skill))
        {
            return m_nearbyCheckers[p_skill];
        }
        else
        {
            Debug.LogWarning("[SkillController.GetNearbyChecker] No nearby checker registered for skill " + p_skill.ToString());

            return null;
        }
    }

    /// <summary>
    /// Removes the checker from NetworkCharacterList and from this table. An unknown skill only
    /// logs a warning.
    /// </summary>
    public void RemoveNearbyChecker(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill)
    {
        if (m_nearbyCheckers.ContainsKey(p_skill))
        {
            NetworkCharacterList.Instance.RemoveNearbyChecker(m_nearbyCheckers[p_skill]);
            m_nearbyCheckers.Remove(p_skill);
        }
        else
        {
            Debug.LogWarning("[SkillController.RemoveNearbyChecker] No nearby checker registered for skill " + p_skill.ToString());
        }
    }

    public void UnregisterAllNearbyCheckers()
    {
        foreach(KeyValuePair<com.branevia.ballistic.model.item.game.hero.skill.HeroSkill, NetworkCharacterList.NearbyChecker> pair in m_nearbyCheckers)
        {
            NetworkCharacterList.Instance.RemoveNearbyChecker(pair.Value);
        }
    }

    /// <summary>
    /// Builds a readable list of each modifier offset and bonus total that is not zero, one per
    /// line, as the enum name and its value. For example, a modifier slot holding 0.2 prints its
    /// ModifierType name followed by ": 0.2".
    /// </summary>
    public string GetNonZeroModifiers()
    {
        string modifiers = "Modifiers:\n";
        for (int i = 0; i < m_skillValues.Length; ++i)
        {
            if (m_skillValues[i] != 0)
            {
                modifiers += (SkillEnums.ModifierType)i + ": " + m_skillValues[i] + "\n";
            }
        }

        modifiers += "\nBonus:\n";
        for (int i = 0; i < m_skillBonus.Length; ++i)
        {
            if (m_skillBonus[i].getBonus() != 0)
            {
                modifiers += (SkillEnums.BonusType)i + ": " + m_skillBonus[i].getBonus() + "\n";
            }
        }

        return modifiers;
    }

    /// <summary>
    /// Lists the names of the enabled abilities, one per line, and returns an empty string when
    /// none are enabled.
    /// </summary>
    public string GetActiveAbilities()
    {
        string abilities = string.Empty;
        for (int i = 0; i < m_playerAbilities.Length; ++i )
        {
            if(m_playerAbilities[i])
            {
                abilities += "" + (SkillEnums.PlayerAbility)i + "\n";
            }
        }

        return abilities;
    }

    /// <summary>
    /// Steps one modifier offset toward maxVal each time AccumulateModifier runs and adds only the
    /// change to the controller. The controller's slot therefore grows by the same amount this
    /// object accumulates.
    /// </summary>
    [Serializable]
    public class CumulativeModifier
    {
        /// <summary>
        /// Amount added per step. Its sign also sets the direction of the change passed to the
        /// controller.
        /// </summary>
        public float step;
        /// <summary>
        /// Cap on the accumulated magnitude; 0 means there is no cap.
        /// </summary>
        public float maxVal;
        public float accumulatedValue;
        /// <summary>
        /// Value before the latest step, used to work out the change.
        /// </summary>
        public float previousVal;
        public com.branevia.ballistic.model.item.game.hero.skill.HeroSkill skill;
        public SkillEnums.ModifierType modifierType;
        public SkillController skillController;
        public bool shouldNotify;
        public string id;

        public CumulativeModifier(SkillController p_controller, float p_step, float p_maxVal, com.branevia.ballistic.model.item.game.hero.skill.HeroSkill p_skill, SkillEnums.ModifierType p_modifier, bool p_notify = true)
        {
            step = p_step;
            skill = p_skill;
            modifierType = p_modifier;
            skillController = p_controller;
            maxVal = p_maxVal;
            id = p_skill.ToString() + "." + p_modifier.ToString();
            shouldNotify = p_notify;
        }

        /// <summary>
        /// With step 0.1 and maxVal 0.25, the values go 0.1, then 0.2, then clamp to 0.25 because
        /// 0.3 reaches the cap, which adds 0.05. A further call stays at 0.25 and returns early
        /// without notifying. With maxVal 0, every call adds the full step.
        /// </summary>
        public void AccumulateModifier()
        {
            previousVal = accumulatedValue;
            if (Mathf.Abs(accumulatedValue + step) >= Mathf.Abs(maxVal) && maxVal != 0)
            {
                accumulatedValue = maxVal;
            }
            else
            {
                accumulatedValue += step;
            }

            if(previousVal == accumulatedValue)
            {
                return;
            }
            // The controller receives the size of the change, signed by step. With step -0.1 and
            // maxVal -0.3, the first call moves 0 to -0.1 and adds -0.1.
            if (previousVal > accumulatedValue)
            {
                skillController.AddModifier(skill, modifierType, Mathf.Abs(previousVal - accumulatedValue) * Mathf.Sign(step), id);
            }
            else
            {
                skillController.AddModifier(skill, modifierType, Mathf.Abs(accumulatedValue - previousVal) * Mathf.Sign(step), id);
            }

            if(shouldNotify)
            {
                // The notification shows the new total against maxVal, not the step.
                skillController.ShowNotification(SkillNotificationManager.NotificationType.Cumulative, skill, modifierType, accumulatedValue, maxVal);
            }
        }

        /// <summary>
        /// Subtracts the whole accumulated total from the controller and starts again from zero, so
        /// any notification then shows 0.
        /// </summary>
        public void RemoveAccumulatedModifier()
        {
            skillController.RemoveCumulativeModifier(modifierType, accumulatedValue);
            accumulatedValue = 0;
            previousVal = 0;

            if (shouldNotify)
            {
                skillController.ShowNotification(SkillNotificationManager.NotificationType.Cumulative, skill, modifierType, accumulatedValue, maxVal);
            }
        }
    }
}
