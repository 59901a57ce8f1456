/*
 * Shows the two confirmation texts for a purchase type. Inspector-filled pairs of localization
 * keys are indexed by type into a dictionary on Start, and SetConfirmation runs that setup itself
 * if Start has not run yet, so it works before the object's first frame. An unknown type, or a
 * blank key, leaves the matching label empty.
 */
using Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal;
using System.Collections.Generic;
using UnityEngine;

public class UnifiedConfirmationComponent : MonoBehaviour
{
    [SerializeField]
    private UILabel m_lblFirst;

    [SerializeField]
    private UILabel m_lblSecond;

    [SerializeField]
    private List<ConfirmationInfoHolder> m_list;

    [System.Serializable]
    public class ConfirmationInfoHolder
    {
        public PurchaseType Type;
        public string MainKey;
        public string SecondaryKey;
    }

    private Dictionary<PurchaseType, ConfirmationInfoHolder> m_dictionary;
    private bool m_started;

    private void Start()
    {
        if (m_started)
        {
            return;
        }

        m_dictionary = new Dictionary<PurchaseType, ConfirmationInfoHolder>();
        for (int i = 0; i < m_list.Count; i++)
        {
            // Dictionary.Add throws on a repeated key, so each type may appear only once in the
            // list.
            m_dictionary.Add(m_list[i].Type, m_list[i]);
        }

        m_started = true;
    }

    public void SetConfirmation(PurchaseType p_type)
    {
        if (!m_started)
        {
            Start();
        }

        if (!m_dictionary.ContainsKey(p_type))
        {
            FillInfo(null);
        }
        else
        {
            FillInfo(m_dictionary[p_type]);
        }
    }

    private void FillInfo(ConfirmationInfoHolder p_holder)
    {
        // Both labels are cleared first so text from an earlier type never lingers.
        m_lblFirst.text = string.Empty;
        m_lblSecond.text = string.Empty;

        if (p_holder != null)
        {
            if (!string.IsNullOrEmpty(p_holder.MainKey))
            {
                m_lblFirst.text = NGUILocalization.Localize(p_holder.MainKey);
            }

            if (!string.IsNullOrEmpty(p_holder.SecondaryKey))
            {
                m_lblSecond.text = NGUILocalization.Localize(p_holder.SecondaryKey);
            }
        }
    }
}
