/*
 * Lists weapon attachments in alphabetical order after None, each stored as a single byte.
 */
namespace com.branevia.ballistic.model.item.game.weapon
{
    /// <summary>
    /// Enumeration <c>Attachment</c> weapon attachments.
    /// </summary>
    public enum WeaponAttachment : byte
    {
        /// <summary>
        /// None is 0 and the rest count up in order, so BeltFeed is 1 and TacticalShotgun is 24;
        /// inserting a name alphabetically renumbers every entry after it.
        /// </summary>
        None = 0,
        BeltFeed,
        BoltAction,
        BoxFeed,
        CylinderFeed,
        DualWield,
        ExtendedMagazine,
        FrontalGrip,
        FullyAutomatic,
        GrenadeLauncher,
        HolographicSight,
        IronSights,
        LaserSight,
        MagazineFeed,
        ManualFeed,
        MarksmanBarrel,
        PistolCarbine,
        PumpAction,
        RedDotSight,
        ScopedRedDotSight,
        SemiAutomatic,
        SniperScope,
        SoundSuppressor,
        TacticalScope,
        TacticalShotgun,
    }
}
