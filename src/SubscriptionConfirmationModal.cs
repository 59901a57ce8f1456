/*
 * Confirmation modal that shows a subscription's localized title and price. On click it asks
 * PurchaseModalController to buy the subscription, which requires SetSubscription to have run
 * first.
 */
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.platform;

public class SubscriptionConfirmationModal : BallisticScreen
{
    //========================================================
    //  SerializeField
    //========================================================
    [UnityEngine.SerializeField]
    private UILabel m_title;
    [UnityEngine.SerializeField]
    private UILabel m_price;

    //========================================================
    //  PrivateVariable
    //========================================================
    private Subscription m_subscription;

    protected PurchaseModalController m_controller
    {
        get
        {
            return base.m_controller as PurchaseModalController;
        }
    }

    /// <summary>
    /// Sets the subscription.
    /// </summary>
    public void SetSubscription(Subscription p_subscription, int p_price)
    {
        // Localizes the lower-cased subscription type name, inserts it into the localized
        // "x_subscription" format and upper-cases the result.
        string title = string.Format(NGUILocalization.Localize("x_subscription"), NGUILocalization.Localize(p_subscription.Type.ToString().ToLower())).ToUpper();
        m_title.text = title;
        m_price.text = p_price.ToString("N0");
        this.m_subscription = p_subscription;
    }

    /// <summary>
    /// Handles the click.
    /// </summary>
    void HandleClick()
    {
        // Nothing is purchased until SetSubscription has stored a subscription.
        if (m_subscription != null)
        {
            this.m_controller.PurchaseSubscription(m_subscription);
        }
    }
}
