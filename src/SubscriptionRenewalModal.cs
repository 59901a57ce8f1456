/*
 * Shows the amount of money needed for a subscription renewal as a plain number.
 */
using UnityEngine;

public class SubscriptionRenewalModal : BallisticScreen
{
    [SerializeField]
    private UILabel m_price;

    public void SetNeededMoney(int p_amount)
    {
        m_price.text = p_amount.ToString();
    }
}
