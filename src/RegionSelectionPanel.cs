/*
 * Horizontal scrolling selector of server regions that callers fill one at a time. AddRegion
 * clones a label template per region, places the clones Step apart, and records each key with its
 * object and label. Clear destroys the clones and resets the panel. OnLocalize retranslates the
 * labels and SelectRegion jumps to a key. Each scroll raises onRegionChange with the key at the
 * current offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RegionSelectionPanel : ScrollablePanel
{
    /// <summary>
    /// Keeps each key with its object and label so Clear can destroy objects and OnLocalize can
    /// retranslate without searching the hierarchy.
    /// </summary>
    private class RegionSelectionPanelElement
    {
        public RegionSelectionPanelElement(string p_regionKey, GameObject p_element, UILabel p_label)
        {
            RegionKey = p_regionKey;
            Element = p_element;
            Label = p_label;
        }

        public string RegionKey { get; private set; }
        public GameObject Element { get; private set; }
        public UILabel Label { get; private set; }
    }

    // --------
    // Fields
    // --------

    private List<RegionSelectionPanelElement> m_elements;

    // --------
    // Exposed
    // --------

    [SerializeField]
    private GameObject m_template;

    // --------
    // Methods
    // --------

    public event Action<string> onRegionChange;

    public void Clear()
    {
        // With no elements there is nothing to destroy, and the panel is not reset either.
        if (m_elements == null || m_elements.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < m_elements.Count; i++)
        {
            Destroy(m_elements[i].Element);
        }
        m_elements.Clear();
        ResetPanel();
    }

    public void AddRegion(string p_regionKey, string p_regionName)
    {
        GameObject lGO = GameObject.Instantiate(m_template) as GameObject;
        lGO.name = p_regionKey;
        UILabel lLabel = lGO.GetComponent<UILabel>();
        // The label shows the localized "server_region_" + key; p_regionName is not used for the
        // text.
        lLabel.text = NGUILocalization.Localize("server_region_" + p_regionKey);
        lGO.transform.parent = Container;
        lGO.transform.localScale = m_template.transform.localScale;
        // x is Step times m_elementCount, read before AddElement registers this clone.
        lGO.transform.localPosition = new Vector3(Step * m_elementCount, 0f, 0f);
        lGO.SetActive(true);
        AddElement();
        
        if (m_elements == null)
        {
            // Created on the first AddRegion, so before that the other methods return early.
            m_elements = new List<RegionSelectionPanelElement>();
        }
        m_elements.Add(new RegionSelectionPanelElement(p_regionKey, lGO, lLabel));
    }

    /// <summary>
    /// Rebuilds every label from its stored key so that a language change updates the region names.
    /// </summary>
    public void OnLocalize()
    {
        if (m_elements == null)
        {
            return;
        }

        for (int i = 0; i < m_elements.Count; i++)
        {
            m_elements[i].Label.text = NGUILocalization.Localize("server_region_" + m_elements[i].RegionKey);
        }
    }

    public void SelectRegion(string p_regionKey)
    {
        if (m_elements == null)
        {
            return;
        }

        for (int i = 0; i < m_elements.Count; i++)
        {
            if (m_elements[i].RegionKey.Equals(p_regionKey))
            {
                // Each AddRegion adds one panel element and one list entry in the same order, so
                // the list index is the panel position.
                JumpTo(i, false);
                break;
            }
        }
    }

    protected override void OnScroll()
    {
        base.OnScroll();

        if (onRegionChange != null)
        {
            // m_currentOffset indexes m_elements, matching the order regions were added.
            string lSelectedRegion = m_elements[m_currentOffset].RegionKey;
            Debug.Log("RegionSelectionPanel::OnScroll(selectedRegion=" + lSelectedRegion + ")");
            onRegionChange(lSelectedRegion);
        }
    }
}
