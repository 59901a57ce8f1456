/*
 * Lists every hero skill in one enum, grouped by comments into generic, per-hero, shared and extra
 * skills, and ends with a configuration member. Only None has an explicit value, so every other
 * member's number comes from its position in the list alone.
 */
namespace com.branevia.ballistic.model.item.game.hero.skill
{
    /// <summary>
    /// Enumeration <c>HeroSkill</c> defines the skills provided by heroes in the game.
    /// </summary>
    public enum HeroSkill
    {
        /// <summary>
        /// With None at -1, the first real skill, AmmoPack, gets 0, and each later member is one
        /// higher, making HeadshotSave 1, Assassin 2 and BattleScars 3. Adding, removing or moving
        /// a member shifts the value of every member after it.
        /// </summary>
        None = -1,
        //Generic heroes
        AmmoPack,
        HeadshotSave,
        Assassin,
        BattleScars,
        FastCamouflage,

        //Berserker Hero
        Bloodlust,
        AimFrontDmgReduction,
        Camouflage,
        ColdBlooded,
        ExtraExplosiveDamage,

        //Grenadier Hero
        DeathFromAbove,
        GrenadeLauncher,

        //Marksman Hero
        HoldBreath,

        //Shadow Hero
        DoubleTap,
        DoubleToss,
        Evasion,
        ExtremeEndurance,

        //Vanguard Hero
        FastHands,
        FearlessAdvance,
        ExtraMapRange,
        Martyrdom,

        //Wraith Hero
        FirearmsExpert,
        GoBallistic,
        GrenadeBelt,
        Hardiness,
        HeatedBarrel,
        HeavyLoad,
        HitAndRun,

        //Tank Hero
        HoldGround,
        Provoke,
        Indomitable,
        IronSkin,
        KillerFocus,
        UnstoppableForce,
        LastStand,

        //THE SHOTGUNNER'S BROTHERHOOD
        LethalPrecision,
        LightningFingers,
        Kamikaze,
        MovingShadow,
        Ninja,
        Quickscope,
        Quickdraw,
        Revenge,
        SafeFall,
        Scavenger,
        SmartBullets,
        SmartScope,
        SteadyArms,
        Stealth,
        Sturdy,
        SwiftBlade,
        Swiftness,
        TacticalAdvance,
        TerrifyingPresence,
        ExtraGrenadeRange,
        TrueGrit,
        TrickyShot,
        UnseenThreat,

        /// <summary>
        /// SecondWind and the w-prefixed entries keep counting on directly from UnseenThreat.
        /// </summary>
        SecondWind,
        wSMGExpert,
        wShotgunExpert,
        wWeaponExpertise,
        wSMGMaster,
        wShotgunMaster,
        wARExpert,
        wLMGExpert,
        wARMaster,
        wLMGMaster,
        wMachPExpert,
        wMachPMaster,
        wSniperExpert,
        wSniperMaster,

        // New skills and perks must have a number after this line.
        HEGrenade,
        /// <summary>
        /// Members from HEGrenade down sit after the marker comment, so inserting anything above
        /// that comment renumbers them all.
        /// </summary>
        AimSmartLink,

        //extras
        wSMGMasterDmg,

        /// <summary>
        /// Blank lines between these extras do not affect numbering; each member is still one past
        /// the one before it.
        /// </summary>
        wSMGExpertAcc,
        wSMGExpertDmg,

        wMachPExpertAcc,

        wLMGExpertAcc,

        wARMasterDmg,

        wARExpertReload,

        GrenadeBandolier, 

        SecondWindMore,

        Toughness, 
        ColdBloodedSprint,
        HeadshotBonusDmg,
        CamouflageSprint,

        MovingShadowDmg,

        ExtraROFReload,

        HoldGroundMore,

        GoBallisticTank,

        StaminaRefill,

        DroneSpawn,
        ReliableSide,
        SprintDmg,
        DroneWeaponUpgrade,
        DroneArmorUpgrade,
        DroneClusterRockets,
        DroneKamikaze,
        DroneRadar,
        DroneResupply,
        DroneRockets,
        DroneTurret,
        EMPGrenades,
        GrenadierBloodlust,
        ShadowDash,
        SuddenDeath,
        FastRecovery,
        Pathfinder,
        /// <summary>
        /// DeadlyStreak is the last skill; the configuration member after it takes the next value
        /// and closes the list.
        /// </summary>
        DeadlyStreak,

        // Only used to make sure the config works.
        configuration
    }
}
