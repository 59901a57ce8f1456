/*
 * Modal for buying a respec item for a target loadout, either free or paid in credits or platinum.
 * SetRespecItem stores the loadout and item, hides all three buttons, then shows either the free
 * button or both paid buttons with their prices. Each purchase method forwards a permanent
 * purchase to PurchaseModalController and clears the stored values, so a second click does nothing
 * until SetRespecItem runs again.
 */
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.platform;

using UnityEngine;

public class RespecModal : BallisticScreen
{
    [SerializeField]
    private UILabel m_lblCreditPrice;

    [SerializeField]
    private UILabel m_lblPlatinumPrice;

    [SerializeField]
    private UIButtonMultiTarget m_paidCreditButton;

    [SerializeField]
    private UIButtonMultiTarget m_paidPlatinumButton;

    [SerializeField]
    private GameObject m_freeButton;

    private PlayerLoadout m_targetLoadout;
    private Respec m_respecItem;

    protected PurchaseModalController m_controller
    {
        get
        {
            return base.m_controller as PurchaseModalController;
        }
    }

    public void SetRespecItem(PlayerLoadout p_targetLoadout, Respec p_respecItem, bool p_free, bool p_hasCredits)
    {
        m_targetLoadout = p_targetLoadout;
        m_respecItem = p_respecItem;

        // Hiding every button first keeps a previous setup's buttons from staying visible.
        m_paidCreditButton.gameObject.SetActive(false);
        m_paidPlatinumButton.gameObject.SetActive(false);
        m_freeButton.SetActive(false);

        if (p_free)
        {
            m_freeButton.SetActive(true);
        }
        else
        {
            // Both prices are read from the item's permanent purchase option.
            int platinumCost = GameItemUtils.GetPriceModel(m_respecItem).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Platinum);
            int creditCost = GameItemUtils.GetPriceModel(m_respecItem).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Credits);

            m_lblCreditPrice.text = creditCost.ToString("N0");
            m_lblPlatinumPrice.text = platinumCost.ToString("N0");

            m_paidCreditButton.gameObject.SetActive(true);
            // The credit button stays visible but is disabled when the player lacks credits; the
            // platinum button gets no such check.
            m_paidCreditButton.DisableButton(!p_hasCredits);

            m_paidPlatinumButton.gameObject.SetActive(true);
        }
    }

    public void PurchaseCredits()
    {
        // Returns early before SetRespecItem or after Clear, so no purchase is sent with unset
        // values.
        if (m_targetLoadout == null || m_respecItem == null)
        {
            return;
        }

        m_controller.Purchase(m_respecItem, new PurchasePeriod(PeriodMode.Permanent), InGameCurrency.Credits, m_targetLoadout);
        Clear();

        return;
    }

    public void PurchasePlatinum()
    {
        if (m_targetLoadout == null || m_respecItem == null)
        {
            return;
        }

        m_controller.Purchase(m_respecItem, new PurchasePeriod(PeriodMode.Permanent), InGameCurrency.Platinum, m_targetLoadout);
        Clear();

        return;
    }

    public void Cancel()
    {
        Clear();
    }

    private void Clear()
    {
        m_targetLoadout = null;
        m_respecItem = null;
    }
}
