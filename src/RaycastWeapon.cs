/*
 * Performs the local player's hitscan shot from the stage camera along the aim controller's
 * direction. Shoot sorts the hits, lets glass take hits and pass the ray on, and sends a
 * first-person decal for each other hit. It collects player hitboxes per owner, so each player
 * takes one GotHit after the walk; other shootables are hit directly. It then records origin and
 * direction in the local character's state, the same fields the network controller reads from its
 * character's state to replay the shot. On remote characters, Initialize passes raycastData to
 * NetworkWeaponController and removes this component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Branevia.Ballistic.Gameplay.Damage;
using Ballistic.Signalling;
using Ballistic.Signals.Environment;
using Ballistic.Signals.Weapons;

[AddComponentMenu("FPS/Weapons/RaycastWeapon")]
public class RaycastWeapon : MonoBehaviour, IShooter
{
    public RaycastData raycastData;
    public WeaponController weaponController;

    private Vector3 shootDirection;

    private void Initialize()
    {
        if (transform.root.GetComponent<NetworkCharacter>() != null)
        {
            // It's a remote shooter - hand the raycast data to the network controller
            NetworkWeaponController networkController = GetComponent<NetworkWeaponController>();
            // Requires a NetworkWeaponController on the same object; its ExecuteRaycast returns
            // early without raycastData.
            networkController.raycastData = this.raycastData;

            Destroy(this);
            return;
        }

        this.weaponController = GetComponent<WeaponController>();
    }

    public Vector3 Shoot()
    {
        this.shootDirection = weaponController.aimController.ShootDirection();

        // Unlike the network replay, this ray starts at the camera and spans the full maxRange.
        var hits = Physics.RaycastAll(weaponController.localCharacter.StageCamera.transform.position, 
                                      shootDirection,
                                      raycastData.maxRange,
                                      (int)World.AllShootableLayers | (int)World.bodyPartLayer);


        if (hits != null && hits.Length > 0)
        {
            var orderedHits = GetSortedHits(hits);
            var networkCharacters = new Dictionary<int, HitBox>();
            var networkCharactersHit = new Dictionary<int, RaycastHit>();

            // Starting at -1 lets the do-while handle index 0 first; the enclosing check
            // guarantees at least one hit.
            int i = -1;
            do
            {
                i++;
                var collider = orderedHits[i].collider;
                var glass = collider.GetComponent<GlassBehaviour>();

                if (glass != null)
                {
                    glass.TakeHit(orderedHits[i], true);
                }
                else
                {
                    // Decals go out for hitboxes as well as for other surfaces.
                    DispatchDecal(orderedHits[i]);

                    // HIT ANOTHER PLAYER (CACHING AND SORTING, SAVING THE CLOSEST ONE OF EACH PLAYER)
                    var hitbox = collider.GetComponent<HitBox>();

                    if (hitbox != null)
                    {
                        var owner = hitbox.networkCharacter.ownerID;

                        HitBox prevBodyPartHit;
                        // Per owner, the first hitbox is kept unless a later one has a strictly
                        // higher damageTable value; e.g. 1.0 then 2.5 swaps in the later hit,
                        // while equal values keep the nearer one.
                        if (!networkCharacters.TryGetValue(owner, out prevBodyPartHit))
                        {
                            networkCharacters.Add(owner, hitbox);
                            networkCharactersHit[owner] = orderedHits[i];
                        }
                        else if (DamageData.Instance.damageTable[hitbox.bodyElement] > DamageData.Instance.damageTable[prevBodyPartHit.bodyElement])
                        {
                            networkCharacters[owner] = hitbox;
                            networkCharactersHit[owner] = orderedHits[i];
                        }
                        
                    }
                    // HIT ANYTHING ELSE THAT IS SHOOTABLE
                    else
                    {
                        var monobehaviour = collider.GetComponent<MonoBehaviour>();
                        var shootable = monobehaviour as IShootable;

                        if (shootable != null)
                        {
                            shootable.GotHit(weaponController.localCharacter, orderedHits[i], shootDirection);
                        }
                    }
                }
            } 
            while (i + 1 < orderedHits.Length && CheckHitValidity(orderedHits[i]));

            // Damage to players is applied after the walk, once per owner, with that owner's kept
            // hit.
            foreach (var networkCharacter in networkCharacters)
            {
                networkCharacter.Value.GotHit(weaponController.localCharacter, networkCharactersHit[networkCharacter.Key], shootDirection);
            }
        }
        
        // Stored even when nothing was hit.
        weaponController.localCharacter.state.shootOrigin = weaponController.localCharacter.StageCamera.transform.position;
        weaponController.localCharacter.state.shootDirection = shootDirection;
        return shootDirection;
    }

    private RaycastHit[] GetSortedHits(RaycastHit[] p_hits)
    {
        return p_hits.OrderBy(h => h.distance).ToArray();
    }

    private void DispatchDecal(RaycastHit p_hit)
    {
        Signal<OnBulletHitData>.Dispatch(new OnBulletHitData
        {
            IsFirstPerson = true,
            HitCollider = p_hit.collider,
            HitPoint = p_hit.point,
            HitNormal = p_hit.normal,
            WeaponDecalSize = weaponController.shootController.shootData.DecalSize
        });
    }

    /// <summary>
    /// Returns true only for glass colliders; hitboxes and everything else return false.
    /// </summary>
    private bool CheckHitValidity(RaycastHit p_hit)
    {
        if (p_hit.collider.GetComponent<GlassBehaviour>() != null)
        {
            return true;
        }

        var hitBox = p_hit.collider.GetComponent<HitBox>();

        if (hitBox == null)
        {
            return false;
        }

        return false;
    }
}
