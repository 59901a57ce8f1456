/*
 * Runs the life cycle of a weapon held by the local player. Initialize derives the model name used
 * in signals. On a networked character it hands the data to NetworkWeaponController and destroys
 * itself; otherwise it stores the sibling shoot, reload and aim controllers that Draw and Holster
 * use. Draw shows the weapon, then resumes or starts a reload, finishes a bolt action or plays the
 * draw. Holster stops reloading, coroutines and shooting, then hides the object. State is shared
 * through localCharacter.state flags.
 */
using System.Collections;
using System.Collections.Generic;
using Branevia.Ballistic.Gameplay.Weapon.Data;
using com.branevia.ballistic.model.item.game.weapon;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero.skill;

[AddComponentMenu("FPS/Weapons/WeaponController")]
public class WeaponController : MonoBehaviour
{ 

    public AnimationData animationData;
    public AnimationData[] attachmentsAnimationDatas;
    public NewWeaponData generalWeaponData;
    public WeaponBaseAttributesCollection baseAttributeData;
    public ReloadController reloadController { get; private set; }
    public ShootController shootController { get; private set; }
    public AimController aimController { get; private set; }
    public LocalCharacter localCharacter;
    public AudioSource audioSource;
    public string WeaponModelName { get; private set; }
    public string weaponId;
    public string SkinName;
    public int WeaponLoadoutIndex = -1;
    public GameObject SecondFunctionPrefab;

    public WeaponController SecondaryFunction;

    public bool SecondaryFunctionChange;
    public bool IsSecondaryWeapon;

    #region Editor
    [HideInInspector, SerializeField]
    public bool HasDefaultSkin;
    [SerializeField, HideInInspector]
    public bool HasSecondaryFunction;
    #endregion
    //==
    private void Initialize()
    {
        // "rifle_secondfunction_root" loses "_root" to give "rifle_secondfunction", which then
        // becomes "rifle_launcher"; a name without "_root" is used whole.
        int modelEnd = name.LastIndexOf("_root");

        WeaponModelName = name;

        if (modelEnd >= 0)
        {
            WeaponModelName = WeaponModelName.Remove(modelEnd);
        }

        WeaponModelName = WeaponModelName.Replace("_secondfunction", "_launcher");

        // Networked characters only get the data assets passed on; this component is destroyed and
        // the local setup below is skipped.
        if (transform.root.GetComponent<NetworkCharacter>() != null)
        {
            NetworkWeaponController nwc = GetComponent<NetworkWeaponController>();
            nwc.generalData = generalWeaponData;
            nwc.animationData = animationData;
            Destroy(this);
            return;
        }

        localCharacter = transform.root.GetComponent<LocalCharacter>();
        shootController = GetComponent<ShootController>();
        reloadController = GetComponent<ReloadController>();
        aimController = GetComponent<AimController>();

        rigidbody.isKinematic = true;

        Transform laserPointer = transform.Find("laser_pointer");
        if (laserPointer != null)
        {
            laserPointer.SetLayerRecursively(LayerMask.NameToLayer("Weapons"));
        }

        Ballistic.Signalling.Signal<Ballistic.Signals.Weapons.OnWeaponInitializedData>.Dispatch(new Ballistic.Signals.Weapons.OnWeaponInitializedData() { WeaponName = WeaponModelName, WeaponRoot = transform, IsFirstPerson = true });
    }

    private void SetDualWieldGunsEnabled(bool p_enabled)
    {
        if (generalWeaponData.weaponCategory == WeaponCategory.DualWield)
        {
            string identifier = "_root";
            // The last five characters, the length of "_root", are cut before a suffix is added,
            // so "pistols_root" looks for "pistols_A" under the right hand parent and "pistols_B"
            // under the left. A missing child leaves the Transform null and SetActive throws.
            Transform leftGun = localCharacter.rightHandParent.transform.FindChild(gameObject.name.Substring(0, gameObject.name.Length - identifier.Length) + "_A");
            leftGun.gameObject.SetActive(p_enabled);

            Transform rightGun = localCharacter.leftHandParent.transform.FindChild(gameObject.name.Substring(0, gameObject.name.Length - identifier.Length) + "_B");
            rightGun.gameObject.SetActive(p_enabled);         

            // Hand parents are only switched on here; disabling the guns leaves them active.
            if(p_enabled)
            {
                localCharacter.rightHandParent.gameObject.SetActive(true);
                localCharacter.leftHandParent.gameObject.SetActive(true);
            }
        }
    }

    public void Draw()
    {
        // An already active weapon counts as drawn, so repeated calls do nothing.
        if (gameObject.activeInHierarchy)
            return;

        if (animationData != null && animationData.shoot != null && localCharacter != null && localCharacter.animatedComponent != null)
        {
            // Sets each existing shoot clip on the animation component back to time 0.
            for (int i = 0; i < animationData.shoot.Count; i++)
            {
                if (animationData.shoot[i] == null)
                    continue;

                if (localCharacter.animatedComponent[animationData.shoot[i].name] == null)
                    continue;

                localCharacter.animatedComponent[animationData.shoot[i].name].time = 0;
            }
        }

        gameObject.SetActive(true);
        SetDualWieldGunsEnabled(true);
        // Reloading comes before the draw animation: a reload in progress is resumed, or an empty
        // magazine with reserve ammo starts a new one, and either way no draw plays.
        if (reloadController != null)
        {
            if (reloadController.ResumeReload())
                return;
            else if (shootController.MagazineRemainingAmmo == 0 && shootController.TotalRemainingAmmo > 0)
            {
                reloadController.Reload();
                return;
            }
        }

        // No draw plays while reloading or while a bolt action is unfinished; the bolt action
        // plays instead.
        if (localCharacter.state.GetState(PlayerState.State.IsReloading))
            return;
            if (!shootController.BoltActionController.BoltActionFinished)
            {
                shootController.BoltActionController.DoBoltAction();
                return;
            }

            StartCoroutine(DrawRoutine());
    }

    /// <summary>
    /// Holds IsDrawing true for the runtime length of the chosen clip; ends at once without
    /// animation data or a draw clip.
    /// </summary>
    IEnumerator DrawRoutine()
    {
        if (animationData == null)
            yield break;

        if (animationData.draw.clip == null)
            yield break;

        float drawTimer = 0;
        bool isQuickDraw = false;
        float swapSpeedMultiplier = 1;

        // Hero speed modifiers apply to every category except melee and explosive.
        bool activateHeroModifier = 
            generalWeaponData.weaponCategory != WeaponCategory.Melee &&
            generalWeaponData.weaponCategory != WeaponCategory.Explosive;

        AnimationInfo drawAnimationToUse;
        // The normal draw is played while spawning or when this weapon has no quickDraw clip.
        if(localCharacter.isSpawning || animationData.quickDraw.clip == null)
        {
            swapSpeedMultiplier = localCharacter.Skills.GetDrawSpeed(activateHeroModifier);
            drawAnimationToUse = animationData.draw;
        }
        else
        {
            // A pending secondary-function switch plays its own draw clip and clears the flag, so
            // the next draw uses the quick draw again.
            if (SecondaryFunction != null && SecondaryFunctionChange)
            {
                swapSpeedMultiplier = localCharacter.Skills.GetWeaponSwapSpeed(activateHeroModifier);
                isQuickDraw = true;
                drawAnimationToUse = animationData.secondFunctionDraw;
                SecondaryFunctionChange = false;
            }
            else 
            {
                swapSpeedMultiplier = localCharacter.Skills.GetWeaponSwapSpeed(activateHeroModifier);
                drawAnimationToUse = animationData.quickDraw;
                isQuickDraw = true;
            }
        }

        // A clip speed of 1 with a multiplier of 1.25 plays at 1.25; drawTimer is read afterwards,
        // so it reflects that speed.
        localCharacter.SetAnimationRunTimeSpeed(drawAnimationToUse, drawAnimationToUse.speed * swapSpeedMultiplier);

        localCharacter.animatedComponent.Rewind(drawAnimationToUse.clip.name);
        // Zero blend time starts the draw at once instead of crossfading from the previous pose.
        drawAnimationToUse.blendTime = 0;
        localCharacter.PlayAnimation(drawAnimationToUse);
        drawTimer = localCharacter.GetAnimationRunTimeDuration(drawAnimationToUse);

        Ballistic.Signalling.Signal<Ballistic.Signals.Weapons.OnDrawData>.Dispatch(new Ballistic.Signals.Weapons.OnDrawData() { WeaponName = WeaponModelName, IsQuickDraw = isQuickDraw });

        localCharacter.state.SetState(PlayerState.State.IsDrawing, true);
        yield return new WaitForSeconds(drawTimer);
        localCharacter.state.SetState(PlayerState.State.IsDrawing, false);
    }
    public void Holster()
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (reloadController != null)
        {
            reloadController.StopReloading();
            // With an empty magazine ResetReload is skipped, leaving the reload state that Draw's
            // ResumeReload checks.
            if (shootController != null && shootController.MagazineRemainingAmmo > 0)
                reloadController.ResetReload();
        }

        localCharacter.state.SetState(PlayerState.State.IsShooting, false);
        shootController.isShootAnimationRunning = false;
        // This also stops a running DrawRoutine, so holstering mid-draw cuts the draw short.
        StopAllCoroutines();
        Transform leftGun = null;
        Transform rightGun = null;
        SetDualWieldGunsEnabled(false);

        // With a camouflage skill, each active child named "invisible" whose parent has a
        // MeshRenderer is switched off and the parent renderer is turned back on before the weapon
        // is hidden.
        if (localCharacter.currentLoadout.HasSkill(HeroSkill.Camouflage) || localCharacter.currentLoadout.HasSkill(HeroSkill.CamouflageSprint))
        {
            List<Renderer> childrenRenders = new List<Renderer>();


            if (generalWeaponData.weaponCategory != WeaponCategory.DualWield)
            {
                childrenRenders = new List<Renderer>(gameObject.GetComponentsInChildren<Renderer>());
            }
            else if (rightGun != null && leftGun != null)
            {
                childrenRenders.AddRange(new List<Renderer>(leftGun.gameObject.GetComponentsInChildren<Renderer>(true)));
                childrenRenders.AddRange(new List<Renderer>(rightGun.gameObject.GetComponentsInChildren<Renderer>(true)));
            }


            for (int i = 0; i < childrenRenders.Count; i++)
            {
                if (childrenRenders[i].transform.name.Equals("invisible") && childrenRenders[i].gameObject.activeSelf && childrenRenders[i].transform.parent.GetComponent<MeshRenderer>() != null)
                {
                    childrenRenders[i].transform.parent.GetComponent<MeshRenderer>().enabled = true;
                    childrenRenders[i].gameObject.SetActive(false);
                }
            }
        }

        gameObject.SetActive(false);
    }

    public void Drop()
    {
        // Unparenting keeps the world position, and turning off kinematic hands the weapon to
        // physics from there.
        transform.parent = null;
        rigidbody.isKinematic = false;
    }
}
