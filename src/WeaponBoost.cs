/// <summary>
/// Abstraction of a weapon boost
/// </summary>
public class WeaponBoost
{
    /// <summary>
    /// Types of boosts
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Every boost carries exactly one of these kinds together with an integer amount.
        /// </summary>
        XPBonus, CreditBonus
    }

    /// <Summary>
    /// Constructor
    /// </Summary>
    /// <param name="p_type">Weapon boost type</param>
    /// <param name="p_value">Value of the bonus</param>
    /// <param name="p_owner">Owner of the boost</param>
    public WeaponBoost (Type p_type, int p_value, int p_owner)
    {
        // The values are fixed at construction because the setters are private.
        BonusType = p_type;
        BonusValue = p_value;
        OwnerId = p_owner;
    }
    /// <summary>
    /// For the time being this is the userId;
    /// </summary>
    public int OwnerId {get; private set;}

    /// <summary>
    /// Type of bonus
    /// </summary>
    public Type BonusType { get; private set; }
    /// <summary>
    /// Value of the bonus
    /// </summary>
    public int BonusValue { get; private set; }
}
