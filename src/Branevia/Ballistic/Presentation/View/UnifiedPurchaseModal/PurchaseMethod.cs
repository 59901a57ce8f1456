namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    /// <summary>
    /// The different types of purchases that the player can choose between.
    /// The first one will be None, followed by the other ones that are
    /// currently implemented. The list of products to show will be a 
    /// combination of the PurchaseType and PurchaseMethod.
    /// </summary>
    public enum PurchaseMethod
    {
        /// <summary>
        /// None is 0, so a default or unset field reads as no method chosen.
        /// </summary>
        None = 0,
        Rent,
        Buy
    }
}
