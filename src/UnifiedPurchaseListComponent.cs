/*
 * One row in the unified purchase modal. SetupEntry stores the modal and the info, then fills the
 * row: description, button text, a price under either the platinum or the credit holder, and a
 * lock with the required level when the item can't be bought. Buy hands the stored info back to
 * the modal, so SetupEntry must run before the button is used.
 */
using Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal;
using System;
using UnityEngine;

public class UnifiedPurchaseListComponent : MonoBehaviour
{
    #region members

    [SerializeField]
    private UILabel m_descriptionLabel;

    [SerializeField]
    private UILabel m_creditPriceLabel;

    [SerializeField]
    private UILabel m_bpPriceLabel;

    [SerializeField]
    private UILabel m_buttonTextLabel;

    [SerializeField]
    private GameObject m_bpPriceHolder;

    [SerializeField]
    private GameObject m_creditPriceHolder;

    [SerializeField]
    private GameObject m_bgBar;

    [SerializeField]
    private GameObject m_goLock;

    [SerializeField]
    private UILabel m_lblLockedLevel;

    [SerializeField]
    private UIButtonMultiTarget m_genericButton;

    private UnifiedPurchaseListInfo m_info;
    private UnifiedPurchaseModal m_view;

    #endregion

    #region methods

    public void SetupEntry(UnifiedPurchaseModal p_view, UnifiedPurchaseListInfo p_info)
    {
        m_view = p_view;
        m_info = p_info;
        SetupEntry(p_info.Description, p_info.Price, p_info.PurchaseType, p_info.Currency, p_info.CanBuy, p_info.RestrictionLevel, p_info.HasMoney, p_info.DurationDays, p_info.DescriptionIsPeriod);
    }

    private void SetupEntry(string p_description, int p_price, PurchaseMethod p_purchaseType, com.branevia.platform.InGameCurrency p_currency, bool p_canBuy, int p_level, bool p_hasMoney, int p_durationDays, bool p_descriptionIsPeriod)
    {
        if (p_descriptionIsPeriod)
        {
            // The lower-cased description is a localization key whose text has a {0} slot; with
            // DurationDays 7 that slot reads 7.
            m_descriptionLabel.text = string.Format(NGUILocalization.Localize(p_description.ToLower()), p_durationDays.ToString());
        }
        else
        {
            m_descriptionLabel.text = p_description;
        }
        
        
        // The purchase method enum name, lower-cased, serves as the button's localization key.
        m_buttonTextLabel.text = NGUILocalization.Localize(p_purchaseType.ToString().ToLower());

        bool isUsingBP = p_currency == com.branevia.platform.InGameCurrency.Platinum;

        m_bpPriceHolder.SetActive(isUsingBP);
        m_creditPriceHolder.SetActive(!isUsingBP);

        if (isUsingBP)
        {
            // N0 adds group separators and no decimals, so 12500 shows as 12,500 in a culture
            // using commas.
            m_bpPriceLabel.text = p_price.ToString("N0");
        }
        else
        {
            m_creditPriceLabel.text = p_price.ToString("N0");
        }

        // The level text is filled even when the lock is hidden.
        m_lblLockedLevel.text = string.Format(NGUILocalization.Localize("level_x"), p_level.ToString());

        m_goLock.SetActive(!p_canBuy);
        m_genericButton.gameObject.SetActive(p_canBuy);
        // Greyed out only for buyable rows lacking money; unbuyable rows hide the button instead.
        m_genericButton.DisableButton(!p_hasMoney && p_canBuy);
    }

    public void SetBgOnOff(bool p_isOn)
    {
        m_bgBar.SetActive(p_isOn);
    }

    public void Buy()
    {
        m_view.Buy(m_info);
    }

    #endregion
}
