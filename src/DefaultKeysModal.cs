/*
 * On confirm, has the controller restore the default key bindings and then refresh the control
 * labels. The click handler is subscribed in Start and removed in OnDestroy.
 */
using com.branevia.platform;
using UnityEngine;

public class DefaultKeysModal : BallisticScreen
{        
    #region Editor

    [SerializeField]
    UILabel m_title;
    
    [SerializeField]
    UILabel m_description;

    [SerializeField]
    UIButtonMultiTarget m_confirmButton;
    #endregion
    
    protected DefaultKeysModalController m_controller
    {
        get { return base.m_controller as DefaultKeysModalController; }
    }
    
    protected override void Start()
    {
        base.Start();

        // The button is optional, and the same null check guards the unsubscribe in OnDestroy, so
        // the two calls stay paired.
        if (m_confirmButton != null)
        {
            m_confirmButton.OnClickEvent += HandleConfirmOnClick;    
        }
    }

    void HandleConfirmOnClick(UIButtonColorMultiTarget e)
    {
        m_controller.SetDefaultKeys();
        // The labels are refreshed after the reset so they show the new bindings.
        m_controller.PopulateControlLabels();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_confirmButton != null)
        {
            m_confirmButton.OnClickEvent -= HandleConfirmOnClick;    
        }
    }
}
