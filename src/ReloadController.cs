/*
 * Runs a weapon's multi-step reload for the local player as coroutines. A reload key press in
 * Update calls Reload, which starts FullReloadRoutine. That routine leaves overlay aiming, checks
 * that a reload is possible and needed, sets the reloading state and starts ReloadRoutine.
 * ReloadRoutine plays each step's animation, scaled by the skill reload speed, and moves ammo from
 * reserve into the magazine on steps flagged to add ammo, repeating such steps while room and
 * reserve remain. resumeStep holds the point where ResumeReload can continue an interrupted
 * reload, and StopReloading halts the reload and may clear it. ReloadStep and ReloadData are the
 * serialized settings that drive the steps.
 */
using UnityEngine;
using System.Collections;
using Ballistic.Signalling;
using Ballistic.Signals.Weapons;

[AddComponentMenu("FPS/Weapons/ReloadController")]
public class ReloadController : MonoBehaviour {

    public ReloadData reloadData;
    WeaponController weaponController;
    int resumeStep;
    int currentStep;
    int reloadAmmount = 0;

    bool stop = false;
    public ReloadStep step;

    public float ReloadSpeedBonus = 0;

    public AudioSource audioSource = null;

    AnimationInfo currentAnimation;

    /// <summary>
    /// Destroys this component when the root carries a NetworkCharacter; otherwise it caches the
    /// WeaponController, clears the resume point to -1 and stops any running routines.
    /// </summary>
    void Initialize()
    {
        if(transform.root.GetComponent<NetworkCharacter>() != null)
        {
            Destroy(this);
            return;
        }
        
		weaponController = GetComponent<WeaponController>();

        resumeStep = -1;

        StopAllCoroutines();
    }

    void Update()
    {
        // Starts a reload only on a key press while the character is not already reloading.
        if (OptionControls.GetKeyDown(KeyType.Reload) && !weaponController.localCharacter.state.GetState(PlayerState.State.IsReloading))
        {
            Reload();
        }
    }

    IEnumerator FullReloadRoutine()
    {


        // With a texture-overlay scope it waits 0.3s if aiming, then forces aim off and waits
        // another 0.25s if still aiming.
        if (weaponController.aimController.aimData.aimMode == AimMode.TextureOverlay)
        {
            // Stop aiming
            if (weaponController.aimController.isAiming)
            {
                yield return new WaitForSeconds(0.3f);
            }
            if (weaponController.aimController.isAiming)
            {
                weaponController.aimController.isAiming = false;
                yield return new WaitForSeconds(0.25f);
            }
        }

        if (weaponController.localCharacter.state.GetState(PlayerState.State.IsReloading))
        {
            yield break;
        }

        // Don't reload when no more ammo
        if (weaponController.shootController.TotalRemainingAmmo == 0)
        {
            yield break;
        }

        // Don't reload when shooting
        if (weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting)
           && weaponController.shootController.MagazineRemainingAmmo > 0)
        {
            yield break;
        }

        // The gap to a full magazine, e.g. size 30 with 12 loaded gives 18; a full magazine gives
        // 0 and exits below.
        reloadAmmount = weaponController.shootController.shootData.magazineSize - weaponController.shootController.MagazineRemainingAmmo;
        if (reloadAmmount <= 0)
        {
            yield break;
        }

        // Means we are reloading
        weaponController.localCharacter.state.SetState(PlayerState.State.IsReloading, true);

        weaponController.localCharacter.state.SetState(PlayerState.State.IsShooting, false);

        weaponController.localCharacter.Skills.FireEvent(SkillEnums.PlayerEvent.OnReload);

        if (weaponController.localCharacter.currentWeapon.aimController.isAiming)
        {
            weaponController.localCharacter.currentWeapon.aimController.isAiming = false;
        }

        // A fresh reload always starts at step 0.
        resumeStep = 0;
        stop = false;
        StartCoroutine(ReloadRoutine());
    }

    public void ResetReload()
    {
        resumeStep = -1;
    }

    public void Reload()
    {
        StartCoroutine(FullReloadRoutine());
    }

    /// <summary>
    /// Returns true and restarts ReloadRoutine from resumeStep only when a resume point is set; -1
    /// means nothing to resume.
    /// </summary>
    public bool ResumeReload()
    {
        if (resumeStep >= 0)
        {
            stop = false;
            StartCoroutine(ReloadRoutine());
            return true;
        }
        return false;
    }

    public void StopReloading()
    {
        weaponController.localCharacter.state.SetState(PlayerState.State.IsReloading, false);
        // currentStep picks which reload clip to stop.
        weaponController.localCharacter.animatedComponent.Stop(weaponController.animationData.reload[currentStep].clip.name);
        stop = true;
        if (step != null)
        {
            // Leaving a repeating step that is not a mark step discards the resume point.
            if (step.repeatUntilLoaded && !step.markStep)
            {
                resumeStep = -1;
            }
            step = null;
        }
        StopAllCoroutines();
    }

    // This is where all the work runs through the reload
    // Animation
    // Adding clips
    // etc.
    IEnumerator ReloadRoutine()
    {
        // Wait for Shoot end
        while (weaponController.shootController.isShootAnimationRunning || weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting))
        {
            yield return null;
        }
        // Set again here because the ResumeReload path does not pass through FullReloadRoutine.
        weaponController.localCharacter.state.SetState(PlayerState.State.IsReloading, true);

        if (resumeStep < 0)
        {
            resumeStep = 0;
        }
        for (int i = resumeStep; i < reloadData.reloadStep.Length; i++)
        {
            currentStep = i;
            step = reloadData.reloadStep[i];
            // A mark step records its index, so a later ResumeReload restarts here instead of
            // failing.
            if (step.markStep)
            {
                resumeStep = i;
            }
            bool repeatStep = step.repeatUntilLoaded;
            do
            {
                currentAnimation = weaponController.animationData.reload[i];
                // Get the reload speed
                ReloadSpeedBonus = weaponController.localCharacter.Skills.GetReloadSpeed(weaponController.generalWeaponData.weaponCategory != com.branevia.ballistic.model.item.game.weapon.WeaponCategory.Melee && weaponController.generalWeaponData.weaponCategory != com.branevia.ballistic.model.item.game.weapon.WeaponCategory.Explosive);

                weaponController.localCharacter.SetAnimationRunTimeSpeed(currentAnimation, currentAnimation.speed * ReloadSpeedBonus);

                // Read after the speed is set, and then used as a frame-by-frame countdown below.
                var animationLength = weaponController.localCharacter.GetAnimationRunTimeDuration(currentAnimation);

                // Steps after the first stop whatever is playing before starting their own clip.
                if (i > 0)
                {
                    weaponController.localCharacter.animatedComponent.Stop();
                }
                weaponController.localCharacter.PlayAnimation(currentAnimation);
				
				Signal<OnReloadData>.Dispatch(new OnReloadData(){
					WeaponName = weaponController.WeaponModelName,
					ReloadStep = i,
					ReloadSpeed = ReloadSpeedBonus
				});
                while (animationLength > 0)
                {
                    animationLength -= Time.deltaTime;

                    // Checked each frame so a stop ends the routine before any ammo is moved.
                    if (stop)
                    {
                        yield break;
                    }

                    yield return null;
                }

                // StopReloading nulls step, so a stop during this frame ends the routine here.
                if (step == null)
                {
                    yield break;
                }

                if (step.incrementAmmo) // ammunition clip
                {
                    // FULL_AMMO moves the whole gap at once: with a gap of 18 and 10 in reserve,
                    // the magazine gains 10 and reserve drops to 0.
                    if (reloadData.reloadType == ReloadType.FULL_AMMO)
                    {
                        // Gets the remaining ammo to finish
                        if (weaponController.shootController.TotalRemainingAmmo < reloadAmmount)
                        {
                            // If there's not enough for a full reload then refill
                            weaponController.shootController.MagazineRemainingAmmo += weaponController.shootController.TotalRemainingAmmo;
                            weaponController.shootController.TotalRemainingAmmo = 0;
                        }
                        else if (weaponController.shootController.MagazineRemainingAmmo + reloadAmmount <= weaponController.shootController.shootData.magazineSize)
                        {
                            // Else get the remaining ammo
                            weaponController.shootController.MagazineRemainingAmmo += reloadAmmount;
                            weaponController.shootController.TotalRemainingAmmo -= reloadAmmount;
                        }
                    }
                    else
                    {
                        // Other types move ammoIncrement per step, or whatever reserve is left if
                        // smaller.
                        if (weaponController.shootController.TotalRemainingAmmo < reloadData.ammoIncrement)
                        {
                            weaponController.shootController.MagazineRemainingAmmo += weaponController.shootController.TotalRemainingAmmo;
                            weaponController.shootController.TotalRemainingAmmo = 0;
                        }
                        else
                        {
                            weaponController.shootController.MagazineRemainingAmmo += reloadData.ammoIncrement;
                            weaponController.shootController.TotalRemainingAmmo -= reloadData.ammoIncrement;
                        }
                    }
                    // Repeats only when repeatUntilLoaded is set, while the magazine is below
                    // capacity and reserve remains.
                    repeatStep = step.repeatUntilLoaded && weaponController.shootController.MagazineRemainingAmmo < weaponController.shootController.shootData.magazineSize && weaponController.shootController.TotalRemainingAmmo > 0;
                }
                else
                {
                    repeatStep = false;
                }

                // A repeating step that is not a mark step leaves no resume point.
                if (repeatStep && !step.markStep)
                {
                    resumeStep = -1;
                }
                // One frame passes between repetitions of a step.
                yield return null;
            } while (repeatStep);


        }
        // Completion clears the reloading state, marks the bolt action finished and clears the
        // resume point.
        weaponController.localCharacter.state.SetState(PlayerState.State.IsReloading, false);
        step = null;
        weaponController.shootController.BoltActionController.BoltActionFinished = true;
        resumeStep = -1;
    }


}

[System.Serializable]
public class ReloadStep
{
    /// <summary>
    /// Adds ammo at the end of the step's animation.
    /// </summary>
    public bool incrementAmmo;
    /// <summary>
    /// Replays the step while the magazine has room and reserve remains.
    /// </summary>
    public bool repeatUntilLoaded;
    /// <summary>
    /// Makes this step the resume point for ResumeReload.
    /// </summary>
    public bool markStep;
    public bool shootable;
    public SoundEffect[] soundEffect;
}

public class ReloadData : ScriptableObject
{
    /// <summary>
    /// FULL_AMMO refills the gap at once; other types add ammoIncrement per ammo step.
    /// </summary>
    public ReloadType reloadType;
    public int ammoIncrement;
    public bool resumeReload;
    public ReloadStep[] reloadStep;
}
