/*
 * Shows the duration and price of one purchase option and, on click, passes its currency to the
 * BuyGeneralModal set through SetModal.
 */
using UnityEngine;

using com.branevia.platform;

public class BuyGeneralComponent : MonoBehaviour
{
    [SerializeField]
    private InGameCurrency m_currency;
    
    private BuyGeneralModal m_modal;

    [SerializeField] private UILabel m_lblDuration;
    [SerializeField] private UILabel m_lblPrice;

    public void SetModal(BuyGeneralModal p_modal)
    {
        m_modal = p_modal;
    }

    public void SetPrice(int p_price)
    {
        // N0 adds group separators and no decimals using the current culture, e.g. 12500 becomes
        // 12,500 under an English culture.
        m_lblPrice.text = p_price.ToString("N0");
    }

    public void SetDuration(string p_duration)
    {
        m_lblDuration.text = p_duration;
    }

    public void SetCurrency(InGameCurrency p_currency)
    {
        m_currency = p_currency;
    }

    private void OnBuyClick()
    {
        if (m_modal != null)
        {
            m_modal.OnButtonClick(m_currency);
        }
        else
        {
            Debug.LogError("BuyGeneralComponent::OnButtonClick Modal was not set.");
        }
    }
}
