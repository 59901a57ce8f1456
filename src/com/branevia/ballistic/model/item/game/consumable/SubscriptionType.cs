/*
 * Lists subscription tiers: None first, then six standard tiers and three rental tiers.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
    public enum SubscriptionType
    {
        None,
        Starter,
        Bronze,
        Silver,
        Gold,
        Platinum,
        Diamond,   
        RentalBronze,
        RentalSilver,
        RentalGold
    }
}
