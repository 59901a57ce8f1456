/*
 * Drives one boost row. SetBoost fills the name, icon and prices from a Boost. SetLocked and
 * SetState choose which of the locked, active or inactive markers shows. SetTimeLeft starts a
 * per-second countdown that Update ticks down. For a special offer, the price group is hidden
 * while a countdown runs and shown again when it ends. The activate click sends the boost, wrapped
 * by ItemAdapterFactory, to the handler given through SetBuyItemHandler.
 */
using UnityEngine;
using Branevia.Ballistic.Presentation.View.Handler;
using com.branevia.ballistic.model.item.game.boost;
using Branevia.Ballistic.Presentation.Adapter;
using Branevia.Ballistic.Utils.Localization;
using com.branevia.ballistic.model.item.game;
using Branevia.Ballistic.Presentation.View;
using System.Collections.Generic;

public class BoostComponentItem : MonoBehaviour
{
    #region Inspector inserted
    //Common
    private IGameItemHandler m_buyHandler;
    private Boost m_boost;
    [SerializeField]
    private bool m_isSpecialOffer = false;
    [SerializeField]
    private GameObject m_goAllPrices;

    //Description lbl/spr
    [SerializeField]
    private UISprite m_sprite;
    [SerializeField]
    private UILabel m_label;

    //Purchase option lbl
    [SerializeField]
    private List<UILabel> m_lblBPprices;
    [SerializeField]
    private List<UILabel> m_lblCreditPrices;
    
    [SerializeField]
    private UILabel m_lblLocked;
    [SerializeField]
    private GameObject m_goBPonly;
    [SerializeField]
    private GameObject m_goCreditOnly;
    [SerializeField]
    private GameObject m_goBothPrices;
    
    [SerializeField]
    private GameObject m_goLocked;
    [SerializeField]
    private GameObject m_goActive;
    [SerializeField]
    private GameObject m_goInactive;
    
    [SerializeField]
    private GameObject m_goTime;
    [SerializeField]
    private UILabel m_lblTime;

    [SerializeField]
    private GameObject m_goBackground;

    #endregion

    private bool m_isCounting = false;
    private float m_counter = 0;
    private long m_seconds = 0;

    private bool m_isLocked = false;

    #region Private functions
    private void SetSprite(string p_name)
    {
        m_sprite.spriteName = p_name;
        m_sprite.MakePixelPerfect();
        m_sprite.MarkAsChanged();
    }

    private void SetLabel(string p_key)
    {
        m_label.text = NGUILocalization.Localize(p_key).ToUpper();
    }

    private void SetLocked(int p_requiredLevel)
    {
        // The localized text is a format string whose {0} takes the required level.
        m_lblLocked.text = string.Format(NGUILocalization.Localize("specials_unlock_at_level"), p_requiredLevel.ToString());
    }

    private void SetPrice(int p_bpPrice, int p_creditPrice)
    {
        // All three price groups are hidden first so that only the group matching the prices
        // shows; when both prices are 0, none shows. N0 adds group separators, so 12500 reads
        // 12,500 under an English culture.
        m_goBPonly.SetActive(false);
        m_goCreditOnly.SetActive(false);
        m_goBothPrices.SetActive(false);

        for (int _i = 0; _i < m_lblBPprices.Count; _i++)
        {
            m_lblBPprices[_i].text = p_bpPrice.ToString("N0");
        }

        for (int _i = 0; _i < m_lblCreditPrices.Count; _i++)
        {
            m_lblCreditPrices[_i].text = p_creditPrice.ToString("N0");
        }

        if (p_bpPrice > 0 && p_creditPrice > 0)
            m_goBothPrices.SetActive(true);
        else if (p_bpPrice > 0)
            m_goBPonly.SetActive(true);
        else if (p_creditPrice > 0)
            m_goCreditOnly.SetActive(true);
    }

    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Reached by message name, not by any call in this code.
    /// </summary>
    void OnActivateClick()
    {
        m_buyHandler.OnBuyButtonClick(ItemAdapterFactory.Get(m_boost));
    }
    void Update()
    {
        if (m_isCounting)
        {
            // Time builds up in m_counter and each full second is taken out, so a 1.3 s frame
            // removes one second now and carries 0.3 into the next frame.
            m_counter += Time.deltaTime;
            if (m_counter >= 1)
            {
                m_counter -= 1f;
                m_seconds--;
                SetCountdown();
            }
            // Counting stops only once m_seconds falls below 0, one tick after zero. SetCountdown
            // skips negative values, so the label keeps its last text.
            if (m_seconds < 0 )
            {
                m_isCounting = false;
                m_goTime.SetActive(false);               
                
                if (m_isSpecialOffer)
                {                    
                    m_goAllPrices.SetActive(true);
                }
            }            
        }
    }

    private void SetCountdown()
    {        
        if (m_seconds >= 0)
        {            
            // Shows hours and minutes, with a minute value of 0 or 1 shown as 1: 3725 s gives 01 :
            // 02, and 30 s gives 00 : 01.
            m_lblTime.text = string.Format("{0:00} : {1:00}", (m_seconds / 3600), ((m_seconds % 3600) / 60) > 1 ? (m_seconds % 3600) / 60 : 1);
        }
    }
    #endregion

    #region Public functions

    public void SetBuyItemHandler(IGameItemHandler p_handler)
    {
        m_buyHandler = p_handler;
    }

    public void SetBoost(Boost p_boost)
    {
        m_boost = p_boost;
        SetLabel("item_" + p_boost.ItemName + "_name");

        SetSprite(p_boost.ItemModel.ToLower());
        
        // The cheapest Platinum option fills the BP labels, and the cheapest Credits option fills
        // the credit labels.
        SetPrice(
            GameItemUtils.GetPriceModel(p_boost).GetCheapestPurchaseOption(com.branevia.platform.InGameCurrency.Platinum),
            GameItemUtils.GetPriceModel(p_boost).GetCheapestPurchaseOption(com.branevia.platform.InGameCurrency.Credits)
        );
    }

    public virtual void Refresh()
    {
        // Re-running SetBoost redraws the label, sprite and prices from the stored boost; before
        // any SetBoost, it does nothing.
        if (m_boost != null)
            SetBoost(m_boost);
    }

    public void SetState(bool p_isActive)
    {
        m_goLocked.SetActive(false);
        m_goActive.SetActive(false);
        m_goInactive.SetActive(false);

        // The locked flag set by SetLocked outranks p_isActive.
        if (m_isLocked)
            m_goLocked.SetActive(true);
        else if (p_isActive)
            m_goActive.SetActive(true);
        else
            m_goInactive.SetActive(true);
    }

    public void SetLocked(bool p_isLocked, int p_level = 0)
    {
        // This clears the active marker and shows either the locked or the inactive one, so a
        // later SetState is needed to mark an unlocked boost active.
        m_goActive.SetActive(false);
        m_isLocked = p_isLocked;
        SetLocked(p_level);
        m_goLocked.SetActive(m_isLocked);
        m_goInactive.SetActive(!m_isLocked);
    }

    public void SetTimeLeft(long p_timeLeftInSeconds)
    {
        m_seconds = p_timeLeftInSeconds;
        // Without the time objects assigned, only m_seconds is stored and no countdown starts.
        if (m_goTime != null && m_lblTime != null)
        {            
            m_goTime.SetActive(m_seconds > 0);            
            if (m_seconds > 0)
            {
                m_isCounting = true;

                if (m_isSpecialOffer)
                {                    
                    m_goAllPrices.SetActive(false);
                }

                SetCountdown();
            }
        }
    }

    public void EnableBackground(bool p_value) {
        m_goBackground.SetActive(p_value);
    }

    #endregion

}
