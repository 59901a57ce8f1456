namespace com.branevia.ballistic.model.item.game
{
    /// <summary>
    /// Enumeration <c>VanityLocation</c> location options.
    /// Make sure this list is consistent with the AttachmentPointCategory
    /// enumerator.
    /// </summary>
    public enum VanityLocation
    {
        /// <summary>
        /// Values count from 0 with no gaps, unlike the wide numbers in AttachmentPointCategory, so
        /// the two do not match number for number.
        /// </summary>
        Head,
        Chest,
        Back,
        Arms,
        Forearms,
        Hands,
        Pelvis,
        Legs,
        Calves,
        Feet
    }
}
