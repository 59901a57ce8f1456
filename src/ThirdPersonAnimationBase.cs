/*
 * Drives a character's legacy Animation component each frame from the movement, look direction and
 * action state that a subclass supplies through abstract getters. Initialize finds the spine
 * bones, and the gun bone if GunIsAnimatedDifferently is set. It registers the upper-body clips on
 * layer 1, mixed from those bones, and caches the skinned meshes that Update uses to skip
 * off-screen characters. On each visible frame Update zeroes all upper-body weights and then takes
 * one path: death, last stand, or locomotion followed by actions. Middle, up and down variants are
 * blended by how far the look vector tilts. SetupDeath has to run before the character dies so
 * that Die knows when and how hard to ragdoll.
 */
using UnityEngine;

using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;

/// <summary>
/// Inspector-editable set of clips, one field per animation slot. Every public field has to be an
/// AnimationInfo, because OverrideSelected3rdAnimations walks all of them by reflection and casts
/// each value.
/// </summary>
[System.Serializable]
public class ThirdPersonAnimationsList
{
    //upper body
    [Header(" --- Upper Body ---")]
    public AnimationInfo IdleMiddle;
    public AnimationInfo IdleUp;
    public AnimationInfo IdleDown;
    public AnimationInfo ShootMiddle;
    public AnimationInfo ShootUp;
    public AnimationInfo ShootDown;
    public AnimationInfo RunMiddle;
    public AnimationInfo RunUp;
    public AnimationInfo RunDown;
    public AnimationInfo ReloadUp;
    public AnimationInfo ReloadDown;
    public AnimationInfo ReloadMiddle;
    public AnimationInfo CrouchIdleUp;
    public AnimationInfo CrouchIdleMiddle;
    public AnimationInfo CrouchIdleDown;
    public AnimationInfo CrouchRunMiddle;
    public AnimationInfo CrouchRunUp;
    public AnimationInfo CrouchRunDown;
    public AnimationInfo CrouchShootUp;
    public AnimationInfo CrouchShootDown;
    public AnimationInfo CrouchShootMiddle;
    public AnimationInfo Grenade;
    public AnimationInfo Melee;

    //lower body
    [Header(" --- Lower Body ---")]
    public AnimationInfo Idle;
    /// <summary>
    /// Lower-body look blends are optional. NotMoving uses LowerIdleUp and LowerIdleDown only when
    /// their clip is assigned; otherwise Idle plays alone.
    /// </summary>
    public AnimationInfo LowerIdleUp;
    public AnimationInfo LowerIdleDown;
    public AnimationInfo CrouchIdle;
    public AnimationInfo RunForward;
    public AnimationInfo RunLeft;
    public AnimationInfo RunLeftForward;
    public AnimationInfo RunLeftBack;
    public AnimationInfo RunRight;
    public AnimationInfo RunRightForward;
    public AnimationInfo RunRightBack;
    public AnimationInfo RunBack;
    public AnimationInfo CrouchForward;
    public AnimationInfo CrouchBack;
    public AnimationInfo CrouchLef;
    public AnimationInfo CrouchLeftForward;
    public AnimationInfo CrouchLeftBack;
    public AnimationInfo CrouchRight;
    public AnimationInfo CrouchRightForward;
    public AnimationInfo CrouchRightBack;

    //full body
    [Header(" --- Full Body ---")]
    public AnimationInfo Sprint;
    public AnimationInfo LastStandIdle;
    public AnimationInfo LastStandShooting;
    public AnimationInfo Jump;

    //unused
    [Header(" --- Unused ---")]
    public AnimationInfo Death;
    public AnimationInfo LastStandDeath;
    public AnimationInfo DeathBackwards;
    public AnimationInfo DeathLeft;
    public AnimationInfo DeathRight;
}

/// <summary>
/// Subclasses supply the character state and perform the actual animation calls. This base only
/// decides which clips play, and with what weight and speed.
/// </summary>
public abstract class ThirdPersonAnimationBase : MonoBehaviour
{
    public ThirdPersonAnimationsList ThirdPersonAnimationsList;

    /// <summary>
    /// Reference speeds that the movement magnitude is divided by to scale locomotion playback.
    /// Moving at exactly RunSpeed plays a run clip at its own AnimationInfo speed. A value of zero
    /// gives an infinite or NaN multiplier.
    /// </summary>
    public float RunSpeed;
    public float CrouchSpeed;
    public float SprintSpeed;
    public Transform LookReference;

    /// <summary>
    /// Push applied to the ragdoll in Die. ExplosionPushForce is used when killed by the
    /// GrenadeLauncher or Explosive category, NormalPushForce otherwise, and no push at all during
    /// last stand.
    /// </summary>
    public float ExplosionPushForce             = 5;
    public float NormalPushForce                = 1;

    /// <summary>
    /// Fraction of the death clip's normalized time after which Die switches to ragdoll, e.g. 0.5
    /// means halfway through.
    /// </summary>
    public float NormalRagdollPercentage        = 0.5f; //50% of death animation
    /// <summary>
    /// Used instead of NormalRagdollPercentage when the character is jumping at the moment
    /// SetupDeath is called, so an airborne death ragdolls after 10% of the clip.
    /// </summary>
    public float JumpingRagdollPercentage       = 0.1f; //10% of death animation

    /// <summary>
    /// When set, Initialize also adds the bone named "gun" as an upper-body mixing transform, so
    /// the gun follows the upper-body clips as well.
    /// </summary>
    public bool GunIsAnimatedDifferently;

    /// <summary>
    /// Bones used as mixing transforms for the layer-1 clips. Initialize fills the list and
    /// SetupAnimations reads it, so SetupAnimations needs Initialize to have run first.
    /// </summary>
    List<Transform> m_upperBodyTransforms;

    /// <summary>
    /// Per-frame values computed in Update and read by the locomotion and action methods. m_LookDot
    /// compares the look direction with transform.up (1 is up, -1 is down, 0 is level). The forward
    /// and right dots compare the movement direction with the body axes.
    /// </summary>
    float m_LookDot;
    float m_LookPercentage;
    float m_ForwardDot;
    float m_RightDot;

    Vector3 m_LastPosition; 
    /// <summary>
    /// Scratch value rebuilt on every locomotion frame from the movement magnitude and the chosen
    /// clip's speed.
    /// </summary>
    float m_MovementAnimationSpeedMultiplier;
    /// <summary>
    /// Normalized death-clip time at which Die ragdolls. SetupDeath sets it; before that it is 0,
    /// so a death without SetupDeath ragdolls on the first Die frame.
    /// </summary>
    float m_PercentageToTurnIntoRagdoll;

    WeaponCategory m_KilledByWeaponClass;

    protected abstract Vector3 GetMovementVector();
    protected abstract Vector3 GetLookVector();
    protected abstract Animation GetTarget();
    protected abstract bool GetIsJumping();
    protected abstract bool GetIsCrouching();
    protected abstract bool GetIsShooting();
    protected abstract bool GetIsAiming();
    protected abstract bool GetIsReloading();
    protected abstract bool GetIsSprinting();
    protected abstract bool GetIsLastStanding();
    protected abstract bool GetIsDead();

    protected abstract WeaponCategory GetWeaponCategory();
    protected abstract WeaponType GetWeaponType();

    protected abstract RagdollComponent GetRagdoll();
    protected abstract Rigidbody GetDeathPushRigidbody();

    /// <summary>
    /// Assigned near the end of Initialize. Update does nothing while this is null, so Update stays
    /// idle until Initialize reaches that point.
    /// </summary>
    protected SkinnedMeshRenderer[] skinnedMeshes;

    // Animation
    protected abstract void AddAnimation(AnimationInfo p_animationInfo);
    protected abstract void AddAnimation(AnimationInfo p_animationInfo, Transform p_mixingTransform, int p_layer);
    protected abstract void PlayAnimation(AnimationInfo p_animationInfo, float p_weight, float blendTime = 0.1f);
    protected abstract void PlayAnimation(AnimationInfo p_animationInfo);
    protected abstract void SetAnimationRunTimeSpeed(AnimationInfo p_animationInfo, float p_speed);

    /// <summary>
    /// Direction passed to the ragdoll push; stored by SetupDeath.
    /// </summary>
    Vector3 m_DeathDirection;

    //DEBUG
    public bool TestShoot;
    public bool TestReload;

    #region ANIMATION

    /// <summary>
    /// Registers the same clip once per mixing bone, all on the same layer, through the subclass
    /// overload.
    /// </summary>
    private void AddAnimation(AnimationInfo animationInfo, List<Transform> p_mixingTransforms, int p_layer)
    {
        foreach (Transform mixingTransform in p_mixingTransforms)
        {
            AddAnimation(animationInfo, mixingTransform, p_layer);
        }
    }

    /// <summary>
    /// A subclass must call this once its getters can answer, since it calls GetTarget straight
    /// away. The order matters: bones are collected, clips are registered, meshes and the neutral
    /// rotation are cached, and a per-model clip list applied last replaces defaults and
    /// re-registers them.
    /// </summary>
    protected virtual void Initialize()
    {
        // Includes inactive children, so bones under disabled objects are also found. Bone names
        // must match exactly.
        var transforms = GetTarget().transform.GetComponentsInChildren<Transform>(true);
        m_upperBodyTransforms = new List<Transform>();
        foreach (var t in transforms)
        {
            if (t.name == "Bip001 Spine" || t.name == "Spine")
            {
                m_upperBodyTransforms.Add(t);
            }

            if (GunIsAnimatedDifferently && t.name == "gun")
            {
                m_upperBodyTransforms.Add(t);
            }
        }

        if (m_upperBodyTransforms == null)
        {
            Debug.LogError("[ThirdPersonAnimationBase::Initialize] Could not find spine bone for character named " + GetTarget().name);
            return;
        }

        SetupAnimations();

        skinnedMeshes = GetComponentsInChildren<SkinnedMeshRenderer>(true);

        // The target's starting local rotation is the neutral pose for the sprint lean. The left
        // and right targets are that pose turned 45 degrees about the up axis.
        m_neutral = GetTarget().transform.localRotation;
        m_leftStrafe = Quaternion.AngleAxis(-45, Vector3.up) * m_neutral;
        m_rightStrafe = Quaternion.AngleAxis(45, Vector3.up) * m_neutral;

        // If the target carries its own clip list, the clips that list assigns replace the ones
        // set in the inspector.
        ThirdPersonAnimationsListContainer animationsListContainer = GetTarget().GetComponent<ThirdPersonAnimationsListContainer>();
        if (animationsListContainer)
        {
            OverrideSelected3rdAnimations(animationsListContainer.AnimationList);
        }
    }

    /// <summary>
    /// Copies each slot from p_list whose AnimationInfo has a clip into this component's list.
    /// Slots with a null entry or a null clip keep their current value. Afterwards the upper-body
    /// and death clips are registered again, and all upper-body weights are zeroed before anything
    /// is copied.
    /// </summary>
    public void OverrideSelected3rdAnimations(ThirdPersonAnimationsList p_list)
    {
        StopUpperBodyBlend();
        var fileds = typeof(ThirdPersonAnimationsList).GetFields();
        foreach (var field in fileds)
        {
            // The same FieldInfo is used to read from p_list and write to this list, so slots are
            // matched by field.
            AnimationInfo animInfo = (AnimationInfo)field.GetValue(p_list);
            if (animInfo == null)
            {
                continue;
            }

            if (animInfo.clip != null)
            {
                field.SetValue(ThirdPersonAnimationsList, field.GetValue(p_list));
            }
        }

        SetupAnimations();
    }

    /// <summary>
    /// Must be called before the death frames. It records the push direction and weapon category
    /// for Die, and chooses the ragdoll threshold from whether the character is jumping right now.
    /// </summary>
    public void SetupDeath(Vector3 p_deathDirection, WeaponCategory p_weaponCategory)
    {
        m_DeathDirection = p_deathDirection;
        m_PercentageToTurnIntoRagdoll = GetIsJumping() ? JumpingRagdollPercentage : NormalRagdollPercentage;
        m_KilledByWeaponClass = p_weaponCategory;
    }

    /// <summary>
    /// Registers only the 18 upper-body clips (on layer 1, mixed from the spine bones) plus Death.
    /// The other clips are played without being added here.
    /// </summary>
    void SetupAnimations()
    {
        // do not change order
        AddAnimation(ThirdPersonAnimationsList.IdleMiddle, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.IdleDown, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.IdleUp, m_upperBodyTransforms, 1);

        AddAnimation(ThirdPersonAnimationsList.ShootMiddle, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.ShootUp, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.ShootDown, m_upperBodyTransforms, 1);

        AddAnimation(ThirdPersonAnimationsList.RunMiddle, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.RunUp, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.RunDown, m_upperBodyTransforms, 1);

        AddAnimation(ThirdPersonAnimationsList.CrouchIdleMiddle, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.CrouchIdleUp, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.CrouchIdleDown, m_upperBodyTransforms, 1);

        AddAnimation(ThirdPersonAnimationsList.CrouchRunMiddle, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.CrouchRunUp, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.CrouchRunDown, m_upperBodyTransforms, 1);


        AddAnimation(ThirdPersonAnimationsList.ReloadMiddle, m_upperBodyTransforms, 1);

        AddAnimation(ThirdPersonAnimationsList.Melee, m_upperBodyTransforms, 1);
        AddAnimation(ThirdPersonAnimationsList.Grenade, m_upperBodyTransforms, 1);

        // Death goes through the overload that takes no mixing transform or layer.
        AddAnimation(ThirdPersonAnimationsList.Death);
    }

    #endregion

    #region UPDATE

    /// <summary>
    /// Chooses animations only for characters that have at least one visible skinned mesh and are
    /// not ragdolled.
    /// </summary>
    protected virtual void Update()
    {
        if (skinnedMeshes == null)
        {
            return;
        }

        // One visible mesh is enough. Destroyed entries in the array compare equal to null and are
        // skipped.
        bool oneOfSkinnedMeshesIsVisible = false;
        
        foreach (SkinnedMeshRenderer t in skinnedMeshes)
        {
            if (t == null) continue;

            if (t.isVisible)
            {
                oneOfSkinnedMeshesIsVisible = true;
                break;
            }
        }

        if(!oneOfSkinnedMeshesIsVisible)
            return;

        // Once the character is ragdolled, no clip is played.
        if (GetRagdoll().IsRagdoll)
        {
            return;
        }

        // Both vectors are normalized so the dot products below are cosines in -1..1. A zero
        // movement vector normalizes to zero, which makes both movement dots 0.
        Vector3 _lookDirection = GetLookVector().normalized;
        Vector3 _movementVector = GetMovementVector().normalized;
        
        m_LookDot       = Vector3.Dot(transform.up       , _lookDirection);
        m_ForwardDot    = Vector3.Dot(transform.forward  , _movementVector);
        m_RightDot      = Vector3.Dot(transform.right    , _movementVector);
                          
        // Maps the look tilt to a 0..1 blend weight that saturates at a dot of 0.96. For example,
        // a dot of 0.48 gives 48/96 = 0.5, and 0.96 or more gives 1. The sign is dropped here; the
        // sign of m_LookDot picks the up or down clip.
        m_LookPercentage = Mathf.Clamp(Mathf.Abs(m_LookDot * 100) / 96, 0.0f, 1.0f);

        // Zeroes every upper-body clip on every frame. Whichever branch runs next raises only the
        // clips it needs, so clips not played this frame fade out.
        StopUpperBodyBlend();

        // if dead, just play death animation and return
        if (GetIsDead())
        {
            // Die and LastStand return before locomotion and actions, so no lower-body or action
            // clips are chosen in those states.
            Die();
            return;
        }

        // if last standing, idle or shooting and return;
        if (GetIsLastStanding())
        {
            LastStand();
            return;
        }

        //move
        if (GetMovementVector().sqrMagnitude < 0.01f)
        {
            // A squared magnitude below 0.01 means a speed under 0.1, which counts as standing
            // still.
            NotMoving();
        }
        else
        {
            Moving();
        }

        // Sprinting sideways leans the model. A right dot below -0.3 targets the left strafe pose
        // and one above 0.3 targets the right pose. Anything else, or not sprinting, eases back to
        // neutral.
        Quaternion target = m_neutral;
        if (GetIsSprinting())
        {   
             if(m_RightDot < -0.3f)
                target = m_leftStrafe;
             else if(m_RightDot > 0.3f)
                target = m_rightStrafe;
        }

        float damping = StrafeFakeRotationDamping;
        if (GetIsShooting())
        {
            damping = StrafeFakeRotationDampingIfShooting;
        }
        // The lerp factor is damping times frame time. With damping 5 at 0.02 s per frame, the
        // rotation covers 10% of the remaining gap each frame; a factor of 1 or more snaps
        // straight to the target.
        GetTarget().transform.localRotation = Quaternion.Lerp(GetTarget().transform.localRotation, target, damping * Time.deltaTime);

        //action
        Action();
    }

    /// <summary>
    /// Rates for the strafe lean in Update. The second value replaces the first while shooting.
    /// </summary>
    public float StrafeFakeRotationDamping;
    public float StrafeFakeRotationDampingIfShooting;
    Quaternion m_neutral;
    Quaternion m_rightStrafe;
    Quaternion m_leftStrafe;

    /// <summary>
    /// Sets weight 0 on every upper-body clip that SetupAnimations registers.
    /// </summary>
    void StopUpperBodyBlend()
    {
        // faster blend out on upper body animations (e.g., stopping shooting),
        // else this could be perceived as feedback delay,
        // since upper body animations are more visible than lower ones for most of the time    
        float blendOutTime = 0.4f;

        PlayAnimation(ThirdPersonAnimationsList.CrouchIdleMiddle, 0.0f, blendOutTime);
        PlayAnimation(ThirdPersonAnimationsList.CrouchIdleUp, 0.0f, blendOutTime);
        PlayAnimation(ThirdPersonAnimationsList.CrouchIdleDown, 0.0f, blendOutTime);

        PlayAnimation(ThirdPersonAnimationsList.CrouchRunDown, 0.0f, blendOutTime);
        PlayAnimation(ThirdPersonAnimationsList.CrouchRunMiddle, 0.0f, blendOutTime);
        PlayAnimation(ThirdPersonAnimationsList.CrouchRunUp, 0.0f, blendOutTime);

        PlayAnimation(ThirdPersonAnimationsList.IdleMiddle, 0.0f, blendOutTime);
        PlayAnimation(ThirdPersonAnimationsList.IdleDown, 0.0f, blendOutTime);
        PlayAnimation(ThirdPersonAnimationsList.IdleUp, 0.0f, blendOutTime);

        PlayAnimation(ThirdPersonAnimationsList.RunMiddle, 0.0f, blendOutTime);
        PlayAnimation(ThirdPersonAnimationsList.RunDown, 0.0f, blendOutTime);
        PlayAnimation(ThirdPersonAnimationsList.RunUp, 0.0f, blendOutTime);

        PlayAnimation(ThirdPersonAnimationsList.ShootDown, 0.0f, blendOutTime);
        PlayAnimation(ThirdPersonAnimationsList.ShootMiddle, 0.0f, blendOutTime);
        PlayAnimation(ThirdPersonAnimationsList.ShootUp, 0.0f, blendOutTime);

        // The action clips are given a 0.1 second blend-out instead of blendOutTime.
        PlayAnimation(ThirdPersonAnimationsList.Grenade, 0.0f, 0.1f);
        PlayAnimation(ThirdPersonAnimationsList.Melee, 0.0f, 0.1f);
        PlayAnimation(ThirdPersonAnimationsList.ReloadMiddle, 0.0f, 0.1f);
    }

    /// <summary>
    /// Plays whole clips with no weight or layer arguments, picking the shooting or idle clip from
    /// the shooting flag.
    /// </summary>
    void LastStand()
    {
        if (GetIsShooting())
        {
            PlayAnimation(ThirdPersonAnimationsList.LastStandShooting);
        }
        else
        {
            PlayAnimation(ThirdPersonAnimationsList.LastStandIdle);
        }
    }

    /// <summary>
    /// Plays the death clip every frame while dead and switches to ragdoll once the playing death
    /// clip passes the threshold set in SetupDeath.
    /// </summary>
    void Die()
    {
        //play animation
        if (GetIsLastStanding())
        {
            PlayAnimation(ThirdPersonAnimationsList.LastStandDeath);
        }
        else
        {
            PlayAnimation(ThirdPersonAnimationsList.Death);
        }

        //turn into ragdoll according to animation time and type of death
        if (GetTarget()[(GetIsLastStanding() ? ThirdPersonAnimationsList.LastStandDeath : ThirdPersonAnimationsList.Death).clip.name].normalizedTime >= m_PercentageToTurnIntoRagdoll &&
           GetRagdoll() != null && 
           !GetRagdoll().IsRagdoll)
        {
            // This happens only once, because IsRagdoll is true afterwards and later frames skip
            // the block. The time checked belongs to the same death clip that was just played.
            GetRagdoll().TurnIntoRagdoll(true);

            // With the default values, a grenade-launcher kill pushes with force 5 and a rifle
            // kill with force 1.
            float force = m_KilledByWeaponClass == WeaponCategory.GrenadeLauncher || m_KilledByWeaponClass == WeaponCategory.Explosive
                ? ExplosionPushForce : NormalPushForce;

            // Last-stand deaths get no push, whatever the weapon.
            if (GetIsLastStanding())
            {
               force = 0.0f;
            }
           
            // The push goes to the rigidbody the subclass reports, together with the weapon
            // category.
            GetRagdoll().ApplyForce(m_DeathDirection, force, GetDeathPushRigidbody(), m_KilledByWeaponClass);
        }
    }

    void OnDisable()
    {
        // this avoids errors when game object is disabled before ragdoll is enabled
        StopAllCoroutines();
    }

    /// <summary>
    /// The sprint clip ignores the direction dots and scales by SprintSpeed; moving at SprintSpeed
    /// plays it at its own speed. Only non-sprint movement adds upper-body run blends, so while
    /// sprinting the upper layer stays at zero unless an action raises it.
    /// </summary>
    void Moving()
    {
        if (GetIsSprinting())
        {
            m_MovementAnimationSpeedMultiplier = GetMovementVector().magnitude / SprintSpeed;
            m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.Sprint.speed;
            SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.Sprint, m_MovementAnimationSpeedMultiplier);
            PlayAnimation(ThirdPersonAnimationsList.Sprint);
        }
        else
        {
            if (GetIsCrouching())
            {
                MoveCrouching();
            }
            else
            {
                MoveStanding();
            }

            
        }
    }

    /// <summary>
    /// Picks one of eight crouch directions from the movement dots, with a dead zone of ±0.1. For
    /// example, forward 0.7 with right 0.7 selects CrouchRightForward, and forward 0.05 with right
    /// -0.9 selects CrouchLef. Playback speed is the movement magnitude divided by CrouchSpeed,
    /// times the clip's speed: 1.5 / 3 × 1.2 = 0.6. When both dots fall inside the dead zone, no
    /// lower-body clip is started.
    /// </summary>
    void MoveCrouching()
    {
        // crouch

        m_MovementAnimationSpeedMultiplier = GetMovementVector().magnitude / CrouchSpeed;

        if (m_ForwardDot > 0.1f)
        {
            if (m_RightDot > 0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.CrouchRightForward.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.CrouchRightForward, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.CrouchRightForward);
            }
            else if (m_RightDot < -0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.CrouchLeftForward.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.CrouchLeftForward, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.CrouchLeftForward);
            }
            else
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.CrouchForward.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.CrouchForward, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.CrouchForward);
            }
        }
        else if (m_ForwardDot < -0.1f)
        {
            if (m_RightDot > 0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.CrouchRightBack.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.CrouchRightBack, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.CrouchRightBack);
            }
            else if (m_RightDot < -0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.CrouchLeftBack.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.CrouchLeftBack, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.CrouchLeftBack);
            }
            else
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.CrouchBack.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.CrouchBack, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.CrouchBack);
            }
        }
        else
        {
            if (m_RightDot > 0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.CrouchRight.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.CrouchRight, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.CrouchRight);
            }
            else if (m_RightDot < -0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.CrouchLef.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.CrouchLef, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.CrouchLef);
            }
        }

        // The middle clip and the up or down clip share the upper-body weight. A look percentage
        // of 0.25 gives middle 0.75 and up 0.25.
        if (m_LookDot >= 0)
        {
            PlayAnimation(ThirdPersonAnimationsList.CrouchRunMiddle, 1.0f - m_LookPercentage, 0.1f);
            PlayAnimation(ThirdPersonAnimationsList.CrouchRunUp    , m_LookPercentage, 0.1f);
        }
        else
        {
            PlayAnimation(ThirdPersonAnimationsList.CrouchRunMiddle, 1.0f - m_LookPercentage, 0.1f);
            PlayAnimation(ThirdPersonAnimationsList.CrouchRunDown  , m_LookPercentage, 0.1f);
        }
    }

    /// <summary>
    /// Same direction choice, dead zone and speed scaling as MoveCrouching, but with the run clips
    /// and RunSpeed.
    /// </summary>
    void MoveStanding()
    {
        m_MovementAnimationSpeedMultiplier = GetMovementVector().magnitude / RunSpeed;

        // run standing

        if (m_ForwardDot > 0.1f)
        {
            if (m_RightDot > 0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.RunRightForward.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.RunRightForward, m_MovementAnimationSpeedMultiplier);

                PlayAnimation(ThirdPersonAnimationsList.RunRightForward);

            }
            else if (m_RightDot < -0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.RunLeftForward.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.RunLeftForward, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.RunLeftForward);
            }
            else
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.RunForward.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.RunForward, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.RunForward);
            }
        }
        else if (m_ForwardDot < -0.1f)
        {
            if (m_RightDot > 0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.RunRightBack.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.RunRightBack, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.RunRightBack);
            }
            else if (m_RightDot < -0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.RunLeftBack.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.RunLeftBack, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.RunLeftBack);
            }
            else
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.RunBack.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.RunBack, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.RunBack);
            }
        }
        else
        {
            if (m_RightDot > 0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.RunRight.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.RunRight, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.RunRight);
            }
            else if (m_RightDot < -0.1f)
            {
                m_MovementAnimationSpeedMultiplier *= ThirdPersonAnimationsList.RunLeft.speed;
                SetAnimationRunTimeSpeed(ThirdPersonAnimationsList.RunLeft, m_MovementAnimationSpeedMultiplier);
                PlayAnimation(ThirdPersonAnimationsList.RunLeft);
            }
        }

        if (m_LookDot >= 0)
        {
            PlayAnimation(ThirdPersonAnimationsList.RunMiddle, 1.0f - m_LookPercentage, 0.1f);
            PlayAnimation(ThirdPersonAnimationsList.RunUp, m_LookPercentage, 0.1f);
        }
        else
        {
            PlayAnimation(ThirdPersonAnimationsList.RunMiddle, 1.0f - m_LookPercentage, 0.1f);
            PlayAnimation(ThirdPersonAnimationsList.RunDown, m_LookPercentage, 0.1f);
        }
    }

    /// <summary>
    /// Standing still plays the full lower-body idle (crouched or standing), then blends the
    /// matching upper-body idle clips by look tilt.
    /// </summary>
    void NotMoving()
    {
        if (GetIsCrouching())
        {
            // idle crouch 
            PlayAnimation(ThirdPersonAnimationsList.CrouchIdle);
            
            if (m_LookDot >= 0)
            {
                PlayAnimation(ThirdPersonAnimationsList.CrouchIdleMiddle, 1.0f - m_LookPercentage, 0.1f);
                PlayAnimation(ThirdPersonAnimationsList.CrouchIdleUp, m_LookPercentage, 0.1f);
            }
            else
            {
                PlayAnimation(ThirdPersonAnimationsList.CrouchIdleMiddle, 1.0f - m_LookPercentage, 0.1f);
                PlayAnimation(ThirdPersonAnimationsList.CrouchIdleDown, m_LookPercentage, 0.1f);               
            }
        }
        else
        {
            // idle standing
            PlayAnimation(ThirdPersonAnimationsList.Idle);

            // When a lower-body look clip exists, Idle is played again at weight 1 - p next to it,
            // so the legs share the blend. Without one, Idle keeps the play from the call above.
            if (m_LookDot >= 0)
            {
                if (ThirdPersonAnimationsList.LowerIdleUp.clip != null)
                {
                    PlayAnimation(ThirdPersonAnimationsList.LowerIdleUp, m_LookPercentage, 0.1f);
                    PlayAnimation(ThirdPersonAnimationsList.Idle, 1.0f - m_LookPercentage, 0.1f);
                }
            }
            else
            {
                if (ThirdPersonAnimationsList.LowerIdleDown.clip != null)
                {
                    PlayAnimation(ThirdPersonAnimationsList.LowerIdleDown, m_LookPercentage, 0.1f);
                    PlayAnimation(ThirdPersonAnimationsList.Idle, 1.0f - m_LookPercentage, 0.1f);
                }
            }



            // The upper-body idle pose uses the same middle-versus-up/down split as the legs.
            if (m_LookDot >= 0)
            {
                PlayAnimation(ThirdPersonAnimationsList.IdleUp, m_LookPercentage, 0.1f);
                PlayAnimation(ThirdPersonAnimationsList.IdleMiddle, 1.0f - m_LookPercentage, 0.1f);
            }
            else
            {
                PlayAnimation(ThirdPersonAnimationsList.IdleDown, m_LookPercentage, 0.1f);
                PlayAnimation(ThirdPersonAnimationsList.IdleMiddle, 1.0f - m_LookPercentage, 0.1f);
            }
        }
    }

    /// <summary>
    /// Layers action clips over the locomotion chosen earlier this frame. Jump plays whenever the
    /// character is jumping, separately from shooting. Shooting picks melee, grenade, or a
    /// tilt-blended shoot clip according to the weapon, and reload plays only when not shooting.
    /// </summary>
    void Action()
    {
        if (GetIsJumping())
        {
            // full body animations override whole body, not just like shooting animations;
            // it navigates through same animation hierarchy of locomotion animations
            // ie it can blend with is (in this case, the 'middle' animation only).

            PlayAnimation(ThirdPersonAnimationsList.Jump);
        }

        if (GetIsShooting())
        {
            // Melee is decided by weapon category and grenade by weapon type. The melee check
            // comes first, so it wins when both would match.
            if (GetWeaponCategory() == WeaponCategory.Melee)
            {
                PlayAnimation(ThirdPersonAnimationsList.Melee);
                PlayAnimation(ThirdPersonAnimationsList.Melee, 1.0f, 0.1f);
            }
            else if (GetWeaponType() == WeaponType.Explosive)
            {
                PlayAnimation(ThirdPersonAnimationsList.Grenade);
                PlayAnimation(ThirdPersonAnimationsList.Grenade, 1.0f, 0.1f);
            }
            else
            {
                if (m_LookDot >= 0)
                {
	                PlayAnimation(ThirdPersonAnimationsList.ShootMiddle, 1.0f - m_LookPercentage, 0.1f);
                    PlayAnimation(ThirdPersonAnimationsList.ShootUp    , m_LookPercentage       , 0.1f);
                }
                else
                {
                    PlayAnimation(ThirdPersonAnimationsList.ShootMiddle, 1.0f - m_LookPercentage, 0.1f);
	                PlayAnimation(ThirdPersonAnimationsList.ShootDown  , m_LookPercentage       , 0.1f);
                }
            }
        }
        else if (GetIsReloading())
        {
            // Reload has one clip played at full weight, with no up or down variant.
            PlayAnimation(ThirdPersonAnimationsList.ReloadMiddle, 1.0f, 0.1f);
        }
    }

    #endregion
}
