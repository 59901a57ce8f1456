/// <summary>
/// The enums of the hero skill system. Each enum runs 0..n-1 without gaps, because SkillController sizes its
/// arrays by the number of names and indexes them by value. The PlayerEvent names are the FSM event names the
/// skill FSMs use (SkillMap maps one to the other by name, SkillController sends the name).
/// </summary>
public static class SkillEnums
{
	/// <summary>
	/// A hero stat skills change. SkillController keeps each as an offset from 1 (0 means unchanged).
	/// </summary>
	public enum ModifierType
	{
		MovementSpeed,
		SprintSpeed,
		Stamina,
		StaminaRecovery,
		JumpStaminaCost,
		FootstepSound,
		DamageReduction,
		ExplosiveDamageReduction,
		FrontalDamageReduction,
		HeadDamageReduction,
		ChestDamageReduction,
		FallingDamageReduction,
		Damage,
		DamageFromBehind,
		DamageOnBigDistances,
		ShotDistanceForBonus,
		HeadshotDamage,
		ExplosiveDamage,
		ExplosiveRange,
		MeleeDamage,
		MeleeReach,
		MeleeAngle,
		FireRate,
		GrenadeFireRate,
		GrenadeNumberPerShot,
		NumberOfExtraGrenades,
		Accuracy,
		AccuracyRecoverySpeed,
		RecoilReduction,
		WeaponSway,
		WeaponRange,
		ScopeInSpeed,
		DrawSpeed,
		ReloadSpeed,
		AmmoQuantity,
		ScavengerAmmunitionRecovery,
		ScavengerGrenadeReplenishChance,
		MiniMapRange,
		GoBallisticActivationLevel,
		LastStandStanceDuration
	}

	/// <summary>
	/// A hero stat that takes bonuses (SkillBonus: the greatest bonus applies, the others wait in a list).
	/// </summary>
	public enum BonusType
	{
		MovementSpeed,
		DamageReduction,
		FrontalDamageReduction,
		FallingDamageReduction,
		AmmoQuantity,
		GrenadeQuantity,
		WeaponSwapSpeed,
		MiniMapRange
	}

	/// <summary>
	/// A special ability a skill switches on or off and the game code checks.
	/// </summary>
	public enum PlayerAbility
	{
		CanLastStand,
		CanKamikaze,
		Martyrdom,
		Scavenger,
		CanDash,
		CanMoveInvisible,
		InvisibleOnMap,
		CanRevealEnemiesWhenAiming,
		CanRevealEnemiesLocallyWhenHit
	}

	/// <summary>
	/// What happens to a player, sent to the skill FSMs as the FSM event of the same name.
	/// </summary>
	public enum PlayerEvent
	{
		OnKill,
		OnDie,
		OnKamikazeKill,
		OnFriendDie,
		OnEnemyDie,
		OnBeingHit,
		OnHitLocal,
		OnTakingFire,
		OnTakingFireFromTheFront,
		OnScoreHeadShot,
		OnShotFired,
		OnMeleeAttack,
		OnGrenadeToss,
		OnReload,
		OnWeaponSwitch,
		IronSightIn,
		IronSightOut,
		OnEnterLastStand,
		OnKamikazeStart,
		OnStartMovingInvisible,
		OnCamouflageRestore,
		OnGetSpottedByEnemy,
		OnNotSpottedByAnyEnemy,
		OnAliveFriendlyNearbyIncrease,
		OnAliveFriendlyNearbyDecrease,
		OnDeadFriendlyNearbyIncrease,
		OnDeadFriendlyNearbyDecrease,
		OnAliveEnemyNearbyIncrease,
		OnAliveEnemyNearbyDecrease,
		OnDeadEnemyNearbyIncrease,
		OnDeadEnemyNearbyDecrease
	}

	/// <summary>
	/// What a skill FSM asks the game code to do for its own player (SkillController.ExecuteAction).
	/// </summary>
	public enum PlayerAbilityEvent
	{
		DropGrenade,
		EnterGoBallistic,
		EndGoBallistic,
		EnterMartyrdom,
		StartCammouflage,
		StopCammouflage,
		ForceStopCammouflage,
		RestoreCamouflage,
		RevealEnemiesOnScreen,
		RevealEnemiesOnScreenSmartLink,
		StopRevealingEnemiesOnScreen,
		StopRevealingEnemiesOnScreenWithTimer,
		FinishLastStand,
		KamikazeBlow,
		RefreshSmartLink,
		RefreshSmartLinkNoTimer,
		FinishSmartLink,
		RechargeStamina
	}

	/// <summary>
	/// What another player's skill does to the local player (SkillController.ExecuteActionOnLocalPlayer).
	/// </summary>
	public enum ForeignAbilityEvent
	{
		BecomeMarked,
		BecomeMarkedOnlyOnMap,
		StopBeingMarked
	}
}
