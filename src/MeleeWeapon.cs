/*
 * Drives a local melee swing: Shoot rewinds the attack clip and enables the component, and Update
 * then watches the clip's time until the strike frame. At that frame it strikes once, or, when
 * strikeDuration is set, runs a coroutine that strikes every frame and may set the dashing state.
 * Each strike gathers hit boxes in a sphere and keeps those in front within the strike angle that
 * are not the local player, not already hit this swing and not blocked. It then computes front or
 * back stab damage and raises a network hit event. Initialize destroys the component on network
 * characters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.weapon;
[AddComponentMenu("FPS/Weapons/MeleeWeapon")]
public class MeleeWeapon : MonoBehaviour, IShooter
{
    public MeleeData meleeData;
    public int strikeFrame;
    private int currentFrame;

    public WeaponController weaponController;
    private string animationName;

    AnimationCurve m_CurveToUse;

    /// <summary>
    /// Owner IDs already hit in the current swing, so that a continuous strike damages each player
    /// only once.
    /// </summary>
    List<int> m_alreadyHitPlayers;
	
	public string LastShootAnimationName;
	public float LastShootAnimationDuration;

    bool m_routineRunning = false;

    private void Initialize()
    {
        if (transform.root.GetComponent<NetworkCharacter>() != null)
        {
            Destroy(this);
            return;
        }

        m_alreadyHitPlayers = new List<int>();
        weaponController = GetComponent<WeaponController>();
        animationName = weaponController.animationData.shoot[0].clip.name;

        if (meleeData != null)
        {
            // Converts seconds to frames at 60 per second, so a strikeTime of 0.25 gives frame 15.
            strikeFrame = (int)(meleeData.strikeTime * 60);
        }

        enabled = false;
    }

    void Update()
    {
        // Applies the same 60-per-second scale to the time of the clip named by
        // LastShootAnimationName.
        currentFrame = (int)(weaponController.localCharacter.animatedComponent[LastShootAnimationName].time * 60);

        if (currentFrame >= strikeFrame && !m_routineRunning)
        {
            if (meleeData.strikeDuration == 0)
            {
                Strike(true);
                enabled = false;
            }
            else
            {
                // StartCoroutine runs the routine up to its first yield right away, which sets
                // m_routineRunning before the next Update.
                StartCoroutine(ContinuousStrikeRoutine());
            }
        }
    }

    public void OnDisable()
    {
        // Repeats the routine's end-of-strike cleanup when the component is disabled while a
        // continuous strike is marked as running.
        if (m_routineRunning)
        {
            m_routineRunning = false;
            m_alreadyHitPlayers.Clear();
            if (weaponController.localCharacter.state.GetState(PlayerState.State.IsDashing))
            {
                weaponController.localCharacter.state.SetState(PlayerState.State.IsDashing, false);
            }
        }
    }

    public Vector3 Shoot()
    {
        weaponController.localCharacter.animatedComponent.Rewind(animationName);

        if (weaponController.localCharacter.animatedComponent[animationName] != null)
        {
            weaponController.localCharacter.animatedComponent[animationName].time = 0.0f;
        }
        enabled = true;
        return transform.forward;
    }

    private IEnumerator ContinuousStrikeRoutine()
    {
        if (weaponController.localCharacter.state.GetState(PlayerState.State.IsMoving))
        {
            if (weaponController.localCharacter.Skills.HasAbility(SkillEnums.PlayerAbility.CanDash))
            {
                weaponController.localCharacter.state.SetState(PlayerState.State.IsDashing, true);
            }
        }
        m_routineRunning = true;
        float timer = 0;
        // Strikes every frame without clearing the hit list, and the loop ends on the first frame
        // on which the elapsed time exceeds strikeDuration.
        while (timer <= meleeData.strikeDuration)
        {
            Strike(false);
            timer += Time.deltaTime;
            yield return null;
        }

        m_routineRunning = false;
        m_alreadyHitPlayers.Clear();
        if (weaponController.localCharacter.state.GetState(PlayerState.State.IsDashing))
        {
            weaponController.localCharacter.state.SetState(PlayerState.State.IsDashing, false);
        }
        enabled = false;
        yield return null;
    }

    private void DoGlassHit(GlassBehaviour p_glass)
    {
        Vector3 position = p_glass.transform.position - weaponController.localCharacter.transform.position;
        // Vector3.Angle lies between 0 and 180 degrees and is measured against the flattened
        // offset, so with strikeAngle 45 and a multiplier of 1, anything more than 45 degrees off
        // the facing direction is skipped.
        if (Vector3.Angle(weaponController.localCharacter.transform.forward, XMath.XZPosition(position)) > meleeData.strikeAngle * weaponController.localCharacter.Skills.GetMeleeStrikeAngle(true))
        {
            return;
        }
        // A negative dot product means the target lies behind the character.
        if (Vector3.Dot(weaponController.localCharacter.transform.forward, position) < 0)
        {
            return;
        }
        p_glass.TakeExplosion();
    }

    private void Strike(bool p_clearList = true)
    {
        Collider[] colliders = Physics.OverlapSphere(this.transform.position, meleeData.strikeRadius * weaponController.localCharacter.Skills.GetMeleeStrikeRadius(true));

        // A single strike starts with a fresh hit list, while continuous strikes keep the list
        // across frames.
        if (p_clearList)
        {
            m_alreadyHitPlayers.Clear();
        }

        for (int i = 0; i < colliders.Length; i++)
        {
            GlassBehaviour glass = colliders[i].GetComponent<GlassBehaviour>();
            if (glass != null)
            {
                DoGlassHit(glass);
                continue;
            }

            HitBox hitbox = colliders[i].GetComponent<HitBox>();
            if (hitbox == null)
            { continue; }

            Vector3 position = colliders[i].transform.position - weaponController.localCharacter.transform.position;
            if (Vector3.Angle(weaponController.localCharacter.transform.forward, XMath.XZPosition(position)) > meleeData.strikeAngle * weaponController.localCharacter.Skills.GetMeleeStrikeAngle(true))
            { continue; }

            if (Vector3.Dot(weaponController.localCharacter.transform.forward, position) < 0)
            { continue; }

            FPSCharacter hitCharacter = hitbox.transform.root.GetComponent<FPSCharacter>();

            if (hitCharacter == null)
            { continue; }

            if (hitCharacter.ownerID == GameController.localGameClient.gameClientId || m_alreadyHitPlayers.Contains(hitCharacter.ownerID))
            { continue; }

            Vector3 fromTargetToStabber = weaponController.localCharacter.transform.position - hitCharacter.transform.position;

            Vector3 stabNormal = fromTargetToStabber.normalized;
            float distance = Mathf.Abs(Vector3.Distance(weaponController.localCharacter.transform.position, hitCharacter.transform.position));

            // Any player or shootable collision hit along the look ray within the distance to the
            // target blocks the stab.
            if (Physics.Raycast(weaponController.localCharacter.FpsCamera.transform.position, LocalCharacter.LookDirectionReference.forward, distance, (int)World.playerCollisionLayer | (int)World.shootableAndPlayerCollisionLayer))
            { continue; }

            float damage = 0;

            bool backStab = false;

            // stabNormal points from the target to the attacker, so when the attacker stands
            // behind the target the dot with the target's facing nears -1; with a BackStabLimit of
            // -0.5, a dot of -0.8 counts as a back stab.
            if (Vector3.Dot(hitCharacter.transform.forward, stabNormal) < meleeData.BackStabLimit)
            {
                //Is Back
                backStab = true;
                // The curve is sampled at the horizontal distance scaled by 0.01.
                damage = meleeData.BackStabDamageCurve.Evaluate(XMath.XZDistance(weaponController.localCharacter.transform.position, hitCharacter.transform.position) * 0.01f);
            }
            else
            {
                damage = meleeData.FrontStabDamage * weaponController.localCharacter.Skills.GetFrontStabDamage(true);
            }

            //apply skills multiplyers
            float finalDamage = damage * 100 * weaponController.localCharacter.Skills.GetHeroMeleeDamageMultiplier();

            HitEffect hitEffect = HitEffect.FrontStab;
            if (backStab)
            {
                hitEffect = HitEffect.BackStab;
            }

            UserHitEvent userHitEvent = new UserHitEvent
            {
                victimGameClientId = hitCharacter.ownerID,
                bodyPartHit = -1,
                damage = finalDamage,
                weaponCategory = WeaponCategory.Melee,
                weaponModel = weaponController.WeaponModelName,
                weaponId = weaponController.weaponId,
                shotsFired = weaponController.shootController.shotsFired
            };

            userHitEvent.AddEffect(hitEffect);
            if (weaponController.localCharacter.state.GetState(PlayerState.State.IsDashing) == true)
            {
                userHitEvent.AddEffect(HitEffect.ShadowDash);
            }

            // The count is copied into the event above and then set to 0 for each registered hit.
            weaponController.shootController.shotsFired = 0;

            //blood decal
            hitbox.Bleed((World.BloodParticleRange.x - 1.0f), hitbox.transform.position, -position);

            //send dmg effect
            NetworkManager.networkManager.gameController.RaiseNetworkEvent(userHitEvent);
            m_alreadyHitPlayers.Add(hitCharacter.ownerID);

            // Melee-category weapons hit only the first qualifying collider per strike, in the
            // order OverlapSphere returns them, while other categories go on through the whole
            // list.
            if (weaponController.generalWeaponData.weaponCategory == WeaponCategory.Melee)
                break;
        }
    }
}
