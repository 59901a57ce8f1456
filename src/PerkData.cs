/*
 * Holds the combined effect of a player's perks as one float per modifier. PerkSystem.CombinePerks
 * creates an instance and writes fields by their exact names through reflection, so renaming a
 * field breaks every PerkModifier whose ModifierName uses the old name. Any field that no modifier
 * names keeps the default set here.
 */
using UnityEngine;

public class PerkData : ScriptableObject
{
	/// <summary>
	/// Fields with a default of 1 stay at 1 in a combined instance unless a modifier names them.
	/// </summary>
	public float ExtraAmmunitionMultiplier = 1f;
	/// <summary>
	/// The defaults of -1 and -10 in this block differ from the 1 used by the neighbouring fields,
	/// and a combined instance keeps these exact values when no modifier writes the field.
	/// </summary>
	public float ScavengerGrenadeReplenishChance = -1f;
	public float NumberOfGrenadesPerShot = 1f;
	public float AccuracyBonusWhileMoving = 1f;
	public float TrueGrit = -1f;
	public float RespawnTimeReductionMultiplier = 1f;
	public float GoBallisticActivationLevel = -10f;
	public float ExtraHealthMultiplier = 1f;
	public float LastStand = -10f;
	public float FallingDamageReductionBonus = 1f;

	public float CPContributionMultiplier = 1f;
	public float FootstepSoundMultiplierCrouch = 1f;
	public float FootstepSoundMultiplierRun = 1f;
	public float FootstepSoundMultiplierSprint = 1f;
	public float ExtEnduranceStaminaMultiplier = 1f;
	public float ExtEnduranceStaminaRecoveryTimeMultiplier = 1f;
	public float ZoomMultiplierOnIronSight = 1f;

	public float CamouflageActivationTime = -10f;
	public float RecoilOnIronSightMultiplier = 1f;

	public float Assassin = -10f;

	/// <summary>
	/// Fields from here on have no initializer, so they start at 0 in every instance, including
	/// those CombinePerks builds.
	/// </summary>
	public float WeaponSwapSpeedBonus;
    public float DamageBonusWhileDefendingCP;
    public float ScavengerAmmunitionRecovery;
    public float ReloadSpeedBonus;
	public float AccuracyBonus;
	public float DamageBonusKillsInARow;
	public float MaximumDamageBonusForEachDeathInARow;
	public float NumberOfExtraGrenadesToCarry;
	public float DamageBonus;
	public float DamageBonusAfterSpawn;
	public float DamageBonusAfterSpawnDuration;
	public float ExplosiveDamageReductionBonus;
	public float TicketDrainWhileContesting;
	public float GoBallisticMovementBonus;
	public float GoBallisticReloadBonus;
	public float GoBallisticSprintBonus;
	public float GoBallisticDamageReductionBonus;
	public float ArmorDamageReductionBonus;
	public float ExplosiveDamageBonus;
	public float ExplosiveRangeBonus;
    public float ReloadSpeedBonusOnHit;
    public float DamageBonusOnHit;
    public float DamageAndReloadSpeedBonusOnHitDuration;
    public float Martyrdom;
    public float ChanceToShrugLethalWound;
    public float ExtraHealthIfShrugLethalWound;
    public float DamageReductionAfterSpawn;
    public float DamageReductionAfterSpawnDuration;
    public float BonusHealthWhenStandBack;
    public float LastStandStanceDuration;
    public float DamageReductionWhenOnLastStand;
    public float SpeedBonusAfterFalling;
    public float SpeedBonusAfterFallingDuration;
    public float FireRateBonus;
    public float MovementSpeedBonus;
    public float SpeedAfterSpawnBonus;
    public float SpeedAfterSpawnBonusDuration;
    public float ExtraDamageWithStrike;
    public float ExtraReloadSpeedWithStrike;
    public float ExtraReloadSpeedWithTact;
    public float ExtraMoveSpeedWithTact;
    public float ExtraSwapSpeedMarksman;
    public float ExtraFireRateMarksman;
    public float ExtraDamageWithHeavy;
    public float ExtraFireRateWithHeavy;
    public float ExtraDamageWithSMGsAndMPs;
    public float ExtraMoveSpeedWithARsAndLMGs;
    public float ExtraReloadSpeedWithSnipersAndShotguns;
    public float ExtraDamageWithSidearms;    
}
