/*
 * Throws or fires projectiles for the local player. Shoot only enables the component and returns
 * the camera's look direction. The next Update then launches at once, or waits until the shoot
 * animation reaches launchFrame, and disables the component again. Launch builds one launch vector
 * per projectile and spawns each at the launch point, or pulls it back to the character if a wall
 * is in between. It copies weapon and owner data into each projectile and, outside offline mode,
 * raises a network event for each one. On remote characters the component removes itself during
 * Initialize.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("FPS/Weapons/ProjectileWeapon")]
public class ProjectileWeapon : MonoBehaviour, IShooter
{
    public GameObject projectilePrefab;
    public int launchFrame;
    public Transform launchReference;
    public Vector3 LaunchVector;
    public bool DropImmediatelly;
    public bool UseLaunchReferenceVector;
    public float LaunchReferenceVectorPower;

    int currentFrame;

    public WeaponController weaponController;

    private string animationName;

    public bool ExplodeOnCollide;

    public bool ExplodeOnAnyHit;

    public Vector3 Angle;

    public bool UseFPSCamera;

    public bool AffectedByGrenadier;

    public string LastShootAnimationName;

    private void Initialize()
    {
        if (transform.root.GetComponent<NetworkCharacter>() != null)
        {
            Destroy(this);
            return;
        }

        weaponController = GetComponent<WeaponController>();

        // The component stays disabled until Shoot turns it on, so Update runs only after a shot.
        this.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (weaponController == null)
            return;

        if (weaponController.localCharacter == null)
            return;

        if (!DropImmediatelly)
        {
            string testAnimationName = LastShootAnimationName;

            // No clip under that name: launch right away instead of waiting.
            if (weaponController.localCharacter.animatedComponent[testAnimationName] == null)
            {
                Launch();
                this.enabled = false;
                return;
            }

            // Animation time in seconds times 60 gives a frame count; e.g. 0.25 s is frame 15, so
            // a launchFrame of 15 launches then.
            currentFrame = (int)(weaponController.localCharacter.animatedComponent[testAnimationName].time * 60);

            if (currentFrame >= launchFrame)
            {
                if (launchReference != null)
                {
                    // Angle is added to the unit forward vector before scaling; e.g. forward
                    // (0,0,1), Angle (0,0.5,0) and power 10 give (0,5,10).
                    LaunchVector = (launchReference.forward + Angle) * LaunchReferenceVectorPower;
                }
                else if (UseFPSCamera)
                {
                    if (LocalCharacter.LookDirectionReference != null)
                        LaunchVector = (LocalCharacter.LookDirectionReference.forward + Angle) * LaunchReferenceVectorPower;
                }
                else
                {
                    // With neither source, the vector is zero unless Launch replaces it for
                    // grenade launchers.
                    LaunchVector = Vector3.zero;
                }

                Launch();
                this.enabled = false;
            }
        }
        else
        {
            // Dropping immediately keeps whatever LaunchVector already holds.
            Launch();
            this.enabled = false;
        }
    }

    public Vector3 Shoot()
    {
        enabled = true;
        return LocalCharacter.LookDirectionReference.forward;
    }

    public bool dud;

    void Launch()
    {
        // Grenade launchers always aim along the camera look direction when it exists, overriding
        // the vector set in Update.
        if (weaponController.generalWeaponData.weaponCategory == com.branevia.ballistic.model.item.game.weapon.WeaponCategory.GrenadeLauncher)
        {
            if (LocalCharacter.LookDirectionReference != null)
            {
                Vector3 lookDirection = LocalCharacter.LookDirectionReference.forward;

                LaunchVector = (lookDirection + Angle) * LaunchReferenceVectorPower;
            }
        }

        int projectileNumber = 1;

        // Several projectiles are launched only for explosive weapons on a living character not in
        // martyrdom; otherwise one.
        if (!weaponController.localCharacter.isDead && !weaponController.localCharacter.IsOnMartyrdom() && weaponController.generalWeaponData.weaponType == com.branevia.ballistic.model.item.game.WeaponType.Explosive)
            projectileNumber = weaponController.localCharacter.Skills.GetGrenadeNumberPerShot();

        List<Vector3> launchVectors = new List<Vector3>();

        if (projectileNumber == 1)
        {
            launchVectors.Add(this.LaunchVector);
        }
        else
        {
            // Only the first of several projectiles gets a sideways jitter of up to 0.1 along the
            // camera's right; the rest reuse LaunchVector unchanged.
            for (int i = 0; i < projectileNumber; i++)
            {
                Vector3 lookDirection = LaunchVector;

                if (i == 0)
                {
                    lookDirection += LocalCharacter.LookDirectionReference.right * UnityEngine.Random.Range(-0.1f, 0.1f);
                }

                launchVectors.Add(lookDirection);
            }
        }

        // Cast from the character, lifted to weapon height, toward the spawn point; if shootable
        // geometry lies between, spawn at the character instead so the projectile does not start
        // past the wall.
        Vector3 launchVector = launchReference != null ? launchReference.position : transform.position;
        Vector3 characterPos = weaponController.localCharacter.transform.position;
        characterPos.y = transform.position.y;

        bool nearWall = Physics.Raycast(characterPos, launchVector - characterPos, Vector3.Distance(characterPos, launchVector), (int)World.AllShootableLayers);
        if (nearWall)
            launchVector = characterPos;

        for (int i = 0; i < projectileNumber; i++)
        {
            // Each copy gets the shared spawn point and its own launch vector; the prefab must
            // carry a WeaponProjectile.
            WeaponProjectile curProjectile = ((GameObject)Instantiate(projectilePrefab, launchVector, Quaternion.identity)).GetComponent<WeaponProjectile>();

            curProjectile.weaponId = weaponController.weaponId;
            curProjectile.ownerId = weaponController.localCharacter.ownerID;
            curProjectile.weaponModel = weaponController.WeaponModelName;
            curProjectile.shootController = weaponController.shootController;
            curProjectile.ExplodeOnCollide = this.ExplodeOnCollide;
            curProjectile.dud = this.dud;
            curProjectile.ExplodeOnAnyHit = this.ExplodeOnAnyHit;

            curProjectile.Launch(launchVectors[i]);

            if (!LocalCharacter.OFFLINE_MODE)
            {
                GrenadeLaunchEvent grenadeEvent = new GrenadeLaunchEvent();
                // The event reports the reference or weapon position, not the wall-adjusted spawn
                // point.
                grenadeEvent.startPosition = launchReference != null ? launchReference.position : transform.position;
                grenadeEvent.startVelocity = launchVectors[i];
                grenadeEvent.grenadeName = weaponController.WeaponModelName;
                NetworkManager.networkManager.gameController.RaiseNetworkEvent(grenadeEvent);
            }
        }
    }
}
