/*
 * Names each kind of settings group, with values taken from position: League is 0, PriceModel 15
 * and PlayWithFriends 29.
 */
namespace com.branevia.ballistic.model.settings
{
    /// <summary>
    /// Enumeration <c>SettingType</c> type of setting the <c>ISettings</c>.
    /// </summary>
    public enum SettingType
    {
        League,
        Matchmaking,
        General,
        WeaponPurchase,
        SkillCost,
        HeroXPCurve,
        SkillConfiguration,
        Unlock,
        Bonus,
        LevelBracket,
        Subscription,
        DynamicPromotion,
        EmptyGame,
        DebugInfo,
        EventInfo,
        PriceModel,
        VoteKick,
        ServerMapInfo,
        WeaponInfo,
        ABTesting,
        PurchaseLevelRequirement,
        LockBox,
        /// <summary>
        /// PriceModelV2 is its own member at 22, separate from PriceModel at 15, so the two are
        /// told apart by their values.
        /// </summary>
        PriceModelV2,
        LevelGate,
        MarketingTag,
        BannerSetting,
        MigrationSetting,
        CheatDetection,
        CurrencyGainMultiplier,
        PlayWithFriends
    }
}
