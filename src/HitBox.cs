/*
 * Body-part collider that turns a shot on a networked character into damage, an event and blood
 * effects. On Start it joins the BodyPart layer, finds the NetworkCharacter on its root and adds a
 * box collider if it has none. In GotHit, only a local shooter computes damage and raises a
 * UserHitEvent. Any shooter other than the victim's owner also triggers blood particles and sets
 * the last body part hit.
 */
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.weapon;
using UnityEngine;

public class HitBox : MonoBehaviour, IShootable {
	public bool OFFLINE_DAMAGE_TESTING;
	public BodyElement bodyElement;
	public float damage;
	public NetworkCharacter networkCharacter;
	
	private float randomDamage;
	
	public void Start() {
		gameObject.layer = LayerMask.NameToLayer("BodyPart");
		networkCharacter = transform.root.GetComponent<NetworkCharacter>();
		if(collider == null) { 
			gameObject.AddComponent<BoxCollider>();
		}
	}
	
	/// Called when any user has hit the object
	public void GotHit(FPSCharacter shooter, RaycastHit hit, Vector3 shootDirection) {
		if(networkCharacter == null) {
			return;
		}
	
		if(shooter == null) {
			return;
		}

		// Damage and the network event come only from a local shooter; other shooters only produce
		// blood.
		if(shooter is LocalCharacter){
			LocalCharacter localShooter = shooter as LocalCharacter;

			// With friendly fire off, a hit on a non-enemy returns here and also skips the blood
			// below.
			if(!GameController.gameController.gameMode.friendlyFire 
				&& !GameController.gameController.gameMode.IsEnemy(shooter.gameClient, networkCharacter.gameClient)) {
				return;		
			}
			if(bodyElement == BodyElement.HEAD) {
				LocalCharacter.Instance.Skills.FireEvent(SkillEnums.PlayerEvent.OnScoreHeadShot);
			}
			// Angle between the two forward vectors: under 45 means both face the same way, so the
			// hit is from behind; over 135 means they face each other, so it is frontal.
			float eulerAngle = Vector3.Angle(localShooter.transform.forward, networkCharacter.transform.forward);
			float damage =  Branevia.Ballistic.Gameplay.Damage.DamageCalculationFacade.CalculateGunDamage(
				new Branevia.Ballistic.Gameplay.Damage.HitData() {
					WeaponShootData = localShooter.currentWeapon.shootController.shootData,
					WeaponTier = localShooter.currentWeapon.generalWeaponData.Tier,
					Distance = hit.distance,
					Direction = eulerAngle <45 ? Branevia.Ballistic.Gameplay.Damage.HitDirection.Behind
									: (eulerAngle > 135 ? Branevia.Ballistic.Gameplay.Damage.HitDirection.Frontal
									   : Branevia.Ballistic.Gameplay.Damage.HitDirection.Sideways),
					BodyPart = bodyElement,
					ShooterSkills = shooter.Skills,
					ShooterState = shooter.state,
					VictimSkills = networkCharacter.Skills,
					VictimState = networkCharacter.state
				}
				);
			
				UserHitEvent evt = new UserHitEvent();
				evt.bodyPartHit = (int) bodyElement;
				evt.damage = damage;
				evt.victimGameClientId = networkCharacter.ownerID;
				evt.headshot = (bodyElement == BodyElement.HEAD);
				evt.shooterPosition = localShooter.transform.position;
				evt.victimPosition = networkCharacter.transform.position;
				evt.weaponCategory = localShooter.currentWeapon.generalWeaponData.weaponCategory;
				evt.weaponModel = localShooter.currentWeapon.WeaponModelName;
				evt.weaponId = localShooter.currentWeapon.weaponId;
				// Marks a second-function weapon by its object name containing that suffix.
				evt.IsSecondFunction = localShooter.currentWeapon.name.Contains("_secondfunction");
				evt.shotsFired = localShooter.currentWeapon.shootController.shotsFired;
				// Cleared after copying, so the next event counts only shots fired since this hit.
				localShooter.currentWeapon.shootController.shotsFired = 0;
			
				NetworkManager.networkManager.gameController.RaiseNetworkEvent(evt);

				if(localShooter.Skills.HasAbility(SkillEnums.PlayerAbility.CanRevealEnemiesLocallyWhenHit) 
				   && GameController.gameModeType == GameModeType.FreeForAll)
				{
					networkCharacter.SetMarkedBySmartLink(HeroSkill.SmartBullets,localShooter, true, true, AimSmartLinkMarkComponent.MarkingType.Both);
				}

		}

		// Blood amount depends on the body part: the head uses the range's y plus one, the torso y
		// minus one and the limbs x minus one.
		if(shooter.ownerID != networkCharacter.ownerID){
			switch(bodyElement){
				case BodyElement.CHEST:
				case BodyElement.STOMACH:
				case BodyElement.ADBOMEN:
					Bleed(World.BloodParticleRange.y - 1, hit.point, shootDirection);
					break;
				case BodyElement.ARM:
				case BodyElement.FOREARM:
				case BodyElement.HAND:
				case BodyElement.LEG:
				case BodyElement.SHIN:
				case BodyElement.FEET:
					Bleed(World.BloodParticleRange.x - 1, hit.point, shootDirection);
					break;
				case BodyElement.HEAD:
					Bleed(World.BloodParticleRange.y + 1, hit.point, shootDirection);
					break;
			}
			networkCharacter.LastBodyPartHit = transform.parent.rigidbody;
		}
	}
	
	public void Bleed(float p_damage, Vector3 p_hitPoint, Vector3 p_shootDirection) {
		SingletonBehaviour<FXSystem>.Instance.GenerateBloodParticle(p_damage, p_hitPoint, p_shootDirection);
	}
	
	/// <summary>
	/// Editor reset: adds a collider and rigidbody if missing and hides the renderer.
	/// </summary>
	private void Reset(){
		if(collider == null) { 
			gameObject.AddComponent<BoxCollider>();
		}
		if(rigidbody == null) { 
			gameObject.AddComponent<Rigidbody>();
		}
		renderer.enabled = false;
	}
}
