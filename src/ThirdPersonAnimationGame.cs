/*
 * Connects the animation base to a NetworkCharacter on the same GameObject. The state getters read
 * its state flags and fields, and the animation hooks forward to its AddAnimation, PlayAnimation
 * and SetAnimationRunTimeSpeed methods.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;

/// <summary>
/// Every override dereferences m_networkCharacter, so none of them may run before Initialize has
/// looked it up.
/// </summary>
public class ThirdPersonAnimationGame : ThirdPersonAnimationBase {
    NetworkCharacter m_networkCharacter;

    #region OVERRIDES

    /// <summary>
    /// The component has to be found before base.Initialize, which immediately calls GetTarget and
    /// the animation hooks.
    /// </summary>
    protected override void Initialize()
    {
        m_networkCharacter = GetComponent<NetworkCharacter>();
        base.Initialize();
    }

    protected override Vector3 GetMovementVector()
    {
        return m_networkCharacter.movementVector;
    }

    protected override Vector3 GetLookVector()
    {
        return m_networkCharacter.state.lookDirection;
    }

    protected override Animation GetTarget()
    {
        return m_networkCharacter.animatedComponent;
    }

    protected override bool GetIsJumping()
    {
        return m_networkCharacter.state.GetState(PlayerState.State.IsJumping);
    }

    protected override bool GetIsCrouching()
    {
        return m_networkCharacter.state.GetState(PlayerState.State.IsCrouching);
    }

    protected override bool GetIsShooting()
    {
        return m_networkCharacter.state.GetState(PlayerState.State.IsShooting);
    }

    protected override bool GetIsAiming()
    {
        return m_networkCharacter.state.GetState(PlayerState.State.IsAiming);
    }

    protected override bool GetIsReloading()
    {
        return m_networkCharacter.state.GetState(PlayerState.State.IsReloading);
    }

    protected override bool GetIsSprinting()
    {
        return m_networkCharacter.state.GetState(PlayerState.State.IsSprinting);
    }

    protected override bool GetIsLastStanding()
    {
        return m_networkCharacter.state.GetState(PlayerState.State.IsLastStanding);
    }

    /// <summary>
    /// Death is read from the character's isDead field rather than from a state flag.
    /// </summary>
    protected override bool GetIsDead()
    {
        return m_networkCharacter.isDead;
    }

    /// <summary>
    /// Without a weapon controller the character animates as if holding an assault rifle, so
    /// shooting uses the normal tilt-blended shoot clips.
    /// </summary>
    protected override WeaponCategory GetWeaponCategory()
    {
        if (m_networkCharacter.networkWeaponController == null)
        {
            return WeaponCategory.AssaultRifle;
        }

        return m_networkCharacter.networkWeaponController.generalData.weaponCategory;
    }

    /// <summary>
    /// Without a controller this reports PrimaryWeapon, which never selects the grenade clip.
    /// </summary>
    protected override WeaponType GetWeaponType()
    {
        if (m_networkCharacter.networkWeaponController == null)
        {
            return WeaponType.PrimaryWeapon;
        }

        return m_networkCharacter.networkWeaponController.generalData.weaponType;
    }

    protected override RagdollComponent GetRagdoll()
    {
        return m_networkCharacter.Ragdoll;
    }

    /// <summary>
    /// The last body part hit is the rigidbody that receives the death push in the base Die.
    /// </summary>
    protected override Rigidbody GetDeathPushRigidbody()
    {
        return m_networkCharacter.LastBodyPartHit;
    }

    #endregion

    #region ANIMATIONS

    protected override void AddAnimation(AnimationInfo p_animationInfo)
    {
        m_networkCharacter.AddAnimation(p_animationInfo);
    }

    protected override void AddAnimation(AnimationInfo p_animationInfo, Transform p_mixingTransform, int p_layer)
    {
        m_networkCharacter.AddAnimation(p_animationInfo, p_mixingTransform, p_layer);
    }

    protected override void PlayAnimation(AnimationInfo p_animationInfo, float p_weight, float p_blendTime)
    {
        m_networkCharacter.PlayAnimation(p_animationInfo, p_weight, 0.1f);
    }

    protected override void PlayAnimation(AnimationInfo p_animationInfo)
    {
        m_networkCharacter.PlayAnimation(p_animationInfo);
    }

    protected override void SetAnimationRunTimeSpeed(AnimationInfo p_animationInfo, float p_speed)
    {
        m_networkCharacter.SetAnimationRunTimeSpeed(p_animationInfo, p_speed);
    }
    #endregion
}
