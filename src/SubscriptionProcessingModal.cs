/*
 * Processing modal that fills two labels with the same amount through two localized formats. It
 * can trigger a confirmation object's OnClick and hides itself on CallOut.
 */
using UnityEngine;

using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.platform;

public class SubscriptionProcessingModal : BallisticScreen
{
    [SerializeField]
    private UILabel m_amount;

    [SerializeField]
    private UILabel m_amount2;

    [SerializeField]
    private GameObject m_callConfirmation;

    public void SetAmount(int p_amount)
    {
        m_amount.text = string.Format(NGUILocalization.Localize("x_amount_subscription"), p_amount.ToString());
        m_amount2.text = string.Format(NGUILocalization.Localize("x_days"), p_amount.ToString());
    }

    public void CallConfirmation()
    {
        // SendMessage calls any OnClick method on the components of that GameObject.
        m_callConfirmation.SendMessage("OnClick");
    }

    public void CallOut()
    {
        this.Hide();
    }
}
