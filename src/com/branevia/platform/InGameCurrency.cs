using com.branevia.ballistic.model.settings.pricemodel;

namespace com.branevia.platform
{
    /// <summary>
    /// Representation of the ingame currency <p/>
    /// IMPORTANT Update the priceModel.json and the item_currency_view prefabs when ever adding or changing this enum
    /// </summary>
    public enum InGameCurrency : byte
    {
        /// <summary>
        /// None is 0xFF, the highest byte value, because Credits takes 0.
        /// </summary>
        None = 0xFF,
        Credits = 0x00,
        Platinum = 0x01,
        LockboxCurrency1 = 0x02,
        LockboxCurrency2 = 0x03,
        LockboxCurrency3 = 0x04,
        LockboxEventCurrency = 0x05,
        EventToken = 0x06,
        /// <summary>
        /// Numbers are fixed by hand, so a new currency needs a new, unused byte.
        /// </summary>
        LockboxEventCurrency2 = 0x07
    }
}
