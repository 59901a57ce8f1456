/*
 * Generic error popup whose title and description are set either from text or from localization
 * keys. The error type passed to Show adds extra behaviour: for PingTooHigh the popup listens to
 * the region panel and records each choice in SelectedRegion, and for the two purchase types it
 * reveals the continue button. Continue removes the region listener and then hands off to the
 * controller.
 */
using System.Collections.Generic;
using com.branevia.platform;
using UnityEngine;


public class ErrorHandlingModal : BallisticScreen
{
    #region Editor
    [SerializeField]
    UILabel m_title;
    
    [SerializeField]
    UILabel m_description;

    [SerializeField]
    UIButtonColorMultiTarget m_continueButton;
    
    [SerializeField] 
    RegionSelectionPanel m_regionSelectionPanel;
    #endregion
    
    protected ErrorHandlingModalController m_controller
    {
        get { return base.m_controller as ErrorHandlingModalController; }
    }
    
    /// <summary>
    /// Kept so the continue handler knows whether a region listener was added.
    /// </summary>
    ErrorHandlingModalController.ErrorType m_type;
    

    /// <summary>
    /// Set by SetRegions, then updated on each region change while the listener is subscribed.
    /// </summary>
    public string SelectedRegion { get; private set; }
    
    public void Show(ErrorHandlingModalController.ErrorType p_type = ErrorHandlingModalController.ErrorType.None)
    {
        base.Show();
        m_type = p_type;

        // Each Show with PingTooHigh adds the handler again, and OnContinueButtonOnClick is the
        // only place that removes it.
        switch (p_type)
        {
            case ErrorHandlingModalController.ErrorType.PingTooHigh:
                if (m_regionSelectionPanel != null)
                {
                    m_regionSelectionPanel.onRegionChange += HandleRegionChange;
                }
                break;
            case ErrorHandlingModalController.ErrorType.CannotProcessPurchase:
            case ErrorHandlingModalController.ErrorType.PayWallDown:
                // Other error types leave the button in whatever active state it already had.
                m_continueButton.gameObject.SetActive(true);     
                break;
        }
    }

    void HandleRegionChange(string p_selectedRegion)
    {
        SelectedRegion = p_selectedRegion;
    }

    /// <summary>
    /// Rebuilds the panel from scratch. A null dictionary leaves the panel empty, but
    /// p_selectedRegion is still selected and recorded.
    /// </summary>
    public void SetRegions(string p_selectedRegion, Dictionary<string, string> p_availableRegions)
    {
        this.m_regionSelectionPanel.Clear();
        if (p_availableRegions != null)
        {
            foreach (var kv in p_availableRegions)
            {
                this.m_regionSelectionPanel.AddRegion(kv.Key, kv.Value);
            }
        }
        
        this.m_regionSelectionPanel.SelectRegion(p_selectedRegion);
        SelectedRegion = p_selectedRegion;
    }

    public void SetTitleKey(string p_key)
    {
        SetTitleText(NGUILocalization.Localize(p_key));
    }
    
    public void SetTitleText(string p_text)
    {
        m_title.text = p_text;
    }

    public void SetDescriptionKey(string p_key)
    {
        SetDescriptionText(NGUILocalization.Localize(p_key));
    }
    
    public void SetDescriptionText(string p_text)
    {
        m_description.text = p_text;
    }

    void OnContinueButtonOnClick()
    {
        // The listener is removed only when this popup was shown for PingTooHigh, matching the
        // subscription made in Show.
        if (m_type == ErrorHandlingModalController.ErrorType.PingTooHigh && m_regionSelectionPanel != null)
        {
            this.m_regionSelectionPanel.onRegionChange -= HandleRegionChange;
        }
        m_controller.OnContinueButtonOnClick();
    }
}
