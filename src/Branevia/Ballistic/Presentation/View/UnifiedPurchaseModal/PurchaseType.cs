namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    /// <summary>
    /// The different types of purchases that the player can choose between.
    /// The first one will be None, followed by the other ones that are
    /// currently implemented. The list of products to show will be a 
    /// combination of the PurchaseType and PurchaseMethod.
    /// </summary>
    public enum PurchaseType
    {
        /// <summary>
        /// None is 0, so a default value means no purchase type; new types go at the end to keep
        /// stored numbers stable.
        /// </summary>
        None = 0,
        Hero,
        Weapon,
        FreeWeapon,
        Boost,
        Respec,
        Skill,
        LevelUp,
        Unlock,
        Loadout,
        Subscription,
        XPTransfer,
        SpecialGear,
        UpSell,
        ExpiredItem,
        Skin,
        WeaponLevelGate,
        SeasonEventToken
    }
}
