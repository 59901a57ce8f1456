/*
 * Drives one equipment slot in the spawn screen: it shows exactly one of the active, inactive or
 * locked visuals, fills its level and cost labels, and raises onActivateClick when its activation
 * button is clicked. Initialize subscribes to the button once. Start and SetData both call it, so
 * data can be set before Start runs without the click being missed or subscribed twice.
 */
using System;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class SpawnEquipmentItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_active;
    [SerializeField]
    private GameObject m_inactive;
    [SerializeField]
    private GameObject m_locked;

    [SerializeField]
    private UILabel m_lblMinLevelToActivate;
    [SerializeField]
    private UILabel m_lblActivationCost;
    [SerializeField]
    private UIButtonColorMultiTarget m_btnActivation;
    [SerializeField]
    private UILabel m_lblActivationMessage;

    private bool m_initialized;

    public event Action onActivateClick;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        if(m_initialized)
        {
            return;
        }

        m_initialized = true;
        m_btnActivation.OnClickEvent += HandleButtonClick;
    }

    private void HandleButtonClick(UIButtonColorMultiTarget e)
    {
        if(onActivateClick != null)
        {
            onActivateClick();
        }
    }

    public void SetData(string p_name, bool p_active, bool p_locked, int p_minLevelToActivate, int p_cost)
    {
        Initialize();
        // Locked takes priority, so for example active=true with locked=true shows only the locked
        // visual.
        m_active.SetActive(p_active && !p_locked);
        m_inactive.SetActive(!p_active && !p_locked);
        m_locked.SetActive(p_locked);
        if(p_locked)
        {
            // Locked slots hide the activation message and show the unlock level instead.
            NGUITools.SetActive(m_lblActivationMessage.gameObject, false);
            m_lblMinLevelToActivate.text = string.Format(NGUILocalization.Localize("specials_unlock_at_level"), p_minLevelToActivate);
        }
        else
        {
            NGUITools.SetActive(m_lblActivationMessage.gameObject, true);
            if(p_active)
            {
                // The minimum level is passed as a format argument in the active and inactive
                // messages too.
                m_lblActivationMessage.text = string.Format(NGUILocalization.Localize("specials_active"), p_minLevelToActivate);
            }
            else
            {
                m_lblActivationMessage.text = string.Format(NGUILocalization.Localize("specials_inactive"), p_minLevelToActivate);
            }
        }
        // The cost label is filled in every state, locked included.
        m_lblActivationCost.text = p_cost.ToString();
    }
}
