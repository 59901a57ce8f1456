/*
 * Computes gun damage for a hit on this body part and reports it to a parent verifier if one is
 * set.
 */
using Branevia.Ballistic.Gameplay.Damage;
using UnityEngine;

public class TestingHitBox : MonoBehaviour, IShootable
  {
  public BodyElement BodyPart;
  [UnityEngine.HideInInspector]
  public DamageVerifier ParentDamageVerifier;

  private float m_damage;
  private float randomDamage;

  void Start()
    {
    gameObject.layer = LayerMask.NameToLayer("BodyPart");
    }

  public void GotHit(FPSCharacter shooter, RaycastHit hit, Vector3 shootDirection)
    {
    // Weapon data comes from the local character's current weapon, not from the shooter argument,
    // and the hit direction is always Unknown.
    m_damage = DamageCalculationFacade.CalculateGunDamage(new HitData
      {
      WeaponShootData = LocalCharacter.Instance.currentWeapon.shootController.shootData,
      WeaponTier = LocalCharacter.Instance.currentWeapon.generalWeaponData.Tier,

      Distance = hit.distance,
      Direction = HitDirection.Unknown,

      BodyPart = BodyPart
      });


    if (ParentDamageVerifier != null)
      {
      ParentDamageVerifier.DamageNotification(BodyPart, m_damage);
      }

    }

  }
