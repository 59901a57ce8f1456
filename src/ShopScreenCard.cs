/*
 * Shop card that shows one item adapter: its title, platinum and credit prices, sprite, an
 * optional expiry countdown and an optional special-offer banner. A handler set through
 * SetBuyItemHandler gets the buy and info clicks for the current item. Refresh replays SetGameItem
 * and the last special-offer call, so subclasses that override SetGameItem are refreshed the same
 * way. Hovering shows a tooltip and an info object; leaving the card hides the info only after a
 * short delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Branevia.Ballistic.Presentation.Adapter;
using Branevia.Ballistic.Presentation.View.Handler;

public class ShopScreenCard : MonoBehaviour
{
    [SerializeField]
    protected UISprite m_sprite;

    [SerializeField]
    protected UILabel m_title;

    [SerializeField]
    protected List<UILabel> m_platinum;

    [SerializeField]
    protected UILabel m_credits;

    [SerializeField]
    protected GameObject m_goPlatinumOnly;

    [SerializeField]
    protected GameObject m_goPlatinum;

    [SerializeField]
    protected GameObject m_goCredits;

    [SerializeField]
    private UILabel m_lblTime;

    [SerializeField]
    private GameObject m_goTime;

    [SerializeField]
    private GameObject m_specialOfferGo;

    [SerializeField]
    private UILabel m_specialOfferLabel;

    [SerializeField]
    private GameObject m_goInfo;

    [SerializeField]
    private Transform m_boundsDefiner;

    /// <summary>
    /// Last item given to SetGameItem; Refresh, the click handlers and the tooltip all read it, and
    /// while it is null hover does nothing.
    /// </summary>
    protected IItemAdapter m_gameItem;

    protected IGameItemHandler m_gameItemHandler;

    /// <summary>
    /// Seconds left on the expiry countdown; Update lowers it by one for each full second that
    /// passes.
    /// </summary>
    private long m_seconds;

    /// <summary>
    /// Set when the pointer leaves, cleared when it comes back; the delayed hide checks it before
    /// hiding the info object.
    /// </summary>
    private bool m_hoverOff;

    /// <summary>
    /// Arguments of the last SetSpecialOffer call, stored so Refresh can show the same offer again.
    /// </summary>
    private bool m_specialOfferActive;
    private string m_specialOfferKey;
    private object[] m_specialOfferArgs;

    /// <summary>
    /// Countdown is on only after SetTimeLeft gets a positive value with both time objects
    /// assigned.
    /// </summary>
    protected bool m_isCounting;

    /// <summary>
    /// Fraction of a second carried over between frames, so a partial second is not lost on a slow
    /// frame.
    /// </summary>
    protected float m_counter;

    public void SetBuyItemHandler(IGameItemHandler p_handler)
    {
        m_gameItemHandler = p_handler;
    }

    /// <summary>
    /// Pixel-perfect sizing makes the sprite take its atlas size, and marking it changed redraws
    /// the widget.
    /// </summary>
    protected void SetSprite(string p_spriteName)
    {
        if (m_sprite == null) { return; }
        m_sprite.spriteName = p_spriteName;
        m_sprite.MakePixelPerfect();
        m_sprite.MarkAsChanged();
    }

    /// <summary>
    /// Platinum is set before credits because SetCreditPrice may then hide the platinum block when
    /// there is no credit price.
    /// </summary>
    public virtual void SetGameItem(IItemAdapter p_gameItem)
    {
        m_gameItem = p_gameItem;
        SetPlatinumPrice(m_gameItem.GetCheapestPrice(com.branevia.platform.InGameCurrency.Platinum));
        SetCreditPrice(m_gameItem.GetCheapestPrice(com.branevia.platform.InGameCurrency.Credits));
        SetTitle(NGUILocalization.Localize("item_" + p_gameItem.GetName() + "_name"));
        SetSprite(p_gameItem.GetModel());
    }

    /// <summary>
    /// Called by card manager when need to refresh cards
    /// </summary>
    public virtual void Refresh()
    {
        // Does nothing until an item has been set.
        if (m_gameItem != null)
        {
            SetGameItem(m_gameItem);
            SetSpecialOffer(m_specialOfferActive, m_specialOfferKey, m_specialOfferArgs);
        }
    }

    /// <summary>
    /// Every platinum label gets the same group-separated text.
    /// </summary>
    protected void SetPlatinumPrice(int p_price)
    {
        for (int i = 0; i < m_platinum.Count; i++)
        {
            m_platinum[i].text = p_price.ToString("N0");
        }
    }

    protected void ShowPlatinumPrice(bool p_show)
    {
        m_goPlatinum.SetActive(p_show);
    }

    protected void SetCreditPrice(int p_price)
    {
        m_credits.text = p_price.ToString("N0");

        // The platinum-only object appears only when the card has one; a credit price of zero or
        // less shows it in place of the normal platinum and credit blocks.
        if (m_goPlatinumOnly != null)
        {
            //Enabling only platinum if there is no credit price
            bool active = p_price <= 0;
            m_goPlatinumOnly.SetActive(active);
            m_goPlatinum.SetActive(!active);
            m_goCredits.SetActive(!active);
        }
    }

    protected virtual void SetTitle(string p_string)
    {
        if (m_title)
        {
            m_title.text = p_string.ToUpper();
        }
    }

    /// <summary>
    /// The card only forwards the click; the handler decides what buying means.
    /// </summary>
    protected virtual void OnBuyButtonClick()
    {
        if (m_gameItemHandler != null)
        {
            m_gameItemHandler.OnBuyButtonClick(m_gameItem);
        }
        else
        {
            Debug.LogError("ShopScreenButton::OnButtonClick Component was not set.");
        }
    }

    protected virtual void OnInfoButtonClick()
    {
        if (m_gameItemHandler != null)
        {
            m_gameItemHandler.OnInfoButtonClick(m_gameItem);
        }
        else
        {
            Debug.LogError("ShopScreenButton::OnInfoButtonClick Component was not set.");
        }
    }

    protected virtual void Update()
    {
        if (m_isCounting)
        {
            // Example: frames of 0.6 s and 0.5 s give a counter of 1.1, so one second is taken off
            // and 0.1 is kept.
            m_counter += Time.deltaTime;
            if (m_counter >= 1f)
            {
                m_counter -= 1f;
                m_seconds--;
                SetCountdown();
            }

            // The block is hidden only once the count goes below zero, so a display of zero
            // seconds still shows for one tick.
            if (m_seconds < 0)
            {
                m_isCounting = false;
                m_goTime.SetActive(false);
            }
        }
    }

    public virtual void SetTimeLeft(long p_expireTime)
    {
        m_seconds = p_expireTime;
        // Without both time objects the value is stored but no countdown starts.
        if (m_goTime != null && m_lblTime != null)
        {
            m_goTime.SetActive(m_seconds > 0);
            if (m_seconds > 0)
            {
                m_isCounting = true;
                SetCountdown();
            }
        }
    }

    protected virtual void SetCountdown()
    {
        if (m_seconds >= 0)
        {
            // Hours and minutes are shown, with minutes never below 1: 3725 s is 1 h and 125 s
            // left, giving "01 : 02"; 30 s gives "00 : 01".
            m_lblTime.text = string.Format("{0:00} : {1:00}", 
                m_seconds / 3600,
                (m_seconds % 3600 / 60 > 1) ? m_seconds % 3600 / 60 : 1);

        }
    }

    /// <summary>
    /// The key is looked up through localization and used as a format string for the arguments.
    /// </summary>
    public virtual void SetSpecialOffer(bool p_active, string p_key = null, params object[] p_args)
    {
        if (m_specialOfferGo == null || m_specialOfferLabel == null)
        {
            Debug.LogWarning("[ShopScreenCard::SetSpecialOffer] Trying to set special offer but card has no object set for that");
        }
        else
        {
            m_specialOfferGo.SetActive(p_active);

            if (p_active)
            {
                m_specialOfferLabel.text = string.Format(NGUILocalization.Localize(p_key), p_args);
            }
        }

        // Stored even when the card has no banner objects, so Refresh calls with the same values.
        m_specialOfferActive = p_active;
        m_specialOfferKey = p_key;
        m_specialOfferArgs = p_args;
    }

    /// <summary>
    /// Shortcut that fills the discount text with one number.
    /// </summary>
    public virtual void SetSpecialOffer(bool p_active, int p_discount)
    {
        SetSpecialOffer(p_active, "shop_special_offer_discount", p_discount);
    }
    
    protected virtual void OnDisable()
    {
        // Hiding on disable clears the tooltip and info when the card is turned off while hovered.
        if (this != null)
        {
            OnHover(false);
        }
    }

    private void OnHover(bool p_isOver)
    {
        if (m_gameItem == null)
        {
            return;
        }

        // Returns early when QCApplication reports no valid instance, so the tooltip is not
        // touched then.
        if(!QCApplication.IsValidInstance)
        {
            return;
        }

        // Entering builds tooltip content from the underlying game item and marks lockbox weapon
        // adapters so the tooltip can tell them apart; leaving hides the tooltip if one exists.
        if(p_isOver)
        {
            GameItemTooltipContent content = new GameItemTooltipContent(m_gameItem.GetGameItem());
            if (m_gameItem is Branevia.Ballistic.Presentation.Adapter.ILockboxWeaponAdapter)
            {
                content.IsLockbox = true;
            }
            QCApplication.Instance.UI.Modal.Tooltip.ShowTooltip(content, gameObject, m_boundsDefiner);
        }
        else if(QCApplication.Instance.UI.Modal.Tooltip != null)
        {
            QCApplication.Instance.UI.Modal.Tooltip.Hide();
        }
 
        ToggleInfo(p_isOver);
    }

    /// <summary>
    /// Subclasses may override this to stop the info object from toggling.
    /// </summary>
    protected virtual bool CheckInfoToggleCondition()
    {
        return m_goInfo != null;
    }

    private void ToggleInfo(bool p_isOver)
    {
        if (!CheckInfoToggleCondition())
        {
            return;
        }

        // Stopping coroutines cancels a pending delayed hide, so a quick leave and return keeps
        // the info shown.
        StopAllCoroutines();
        if (p_isOver)
        {
            m_hoverOff = false;
            m_goInfo.SetActive(true);
        }
        else if (gameObject.activeInHierarchy)
        {
            m_hoverOff = true;
            StartCoroutine(FlickerPreventionRoutine());
        }
        else
        {
            // A card disabled (OnDisable) can start no coroutine: its info hides at once.
            m_goInfo.SetActive(false);
        }
    }

    /// <summary>
    /// Waits 0.1 s and hides the info only if the pointer has not come back meanwhile.
    /// </summary>
    private IEnumerator FlickerPreventionRoutine()
    {
        yield return new WaitForSeconds(0.1f);
        if (m_hoverOff)
        {
            m_goInfo.SetActive(false);
        }
    }
}
