/*
 * Shows the player's loadouts as labels in a horizontally scrolling panel and reports the index
 * that scrolling lands on through onLoadoutSelected. The label template is hidden and cloned as
 * needed. Labels are kept between calls and only ever added, so SetLoadouts reuses existing ones
 * and hides any surplus. Initialize runs once, from Start or from the first SetLoadouts, and also
 * prepares the panel.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.player;
using UnityEngine;

public class SpawnLoadoutSelectionPanel : MonoBehaviour
{
    [SerializeField]
    private ScrollablePanel m_panel;
    [SerializeField]
    private UILabel m_lblTemplate;

    private bool m_initialized;
    private List<UILabel> m_loadoutLabels;
    public event Action<int> onLoadoutSelected;

    private void Start()
    {
        Initialize();
    }
    private void Initialize()
    {
        if (m_initialized)
        {
            return;
        }

        m_initialized = true;
        m_panel.onScroll += HandlePanelScroll;
        m_loadoutLabels = new List<UILabel>();
        m_panel.Initialize();
        NGUITools.SetActive(m_lblTemplate.gameObject, false);
    }

    /// <summary>
    /// Every scroll stop counts as a selection of the index the panel reports.
    /// </summary>
    private void HandlePanelScroll(ScrollablePanel p_sender, int p_currentIdx)
    {
        OnLoadoutSelected(p_currentIdx);
    }

    private void OnLoadoutSelected(int p_idx)
    {
        if (onLoadoutSelected != null)
        {
            onLoadoutSelected(p_idx);
        }
    }

    /// <summary>
    /// Jumps the panel without animation. The propagate flag is not read here.
    /// </summary>
    public void Select(int m_selectedLoadoutIdx, bool p_propagateEvents)
    {
        m_panel.JumpTo(m_selectedLoadoutIdx, false);
    }

    public void SetLoadouts(List<PlayerLoadout> p_loadouts, bool p_propagateEvents = true)
    {
        Initialize();
        // The panel's element count is rebuilt from zero below with one AddElement per loadout.
        m_panel.ResetPanel();
        if (m_loadoutLabels.Count < p_loadouts.Count)
        {
            for (int i = m_loadoutLabels.Count; i < p_loadouts.Count; i++)
            {
                GameObject go = (GameObject)Instantiate(m_lblTemplate.gameObject);
                go.transform.parent = m_panel.Container;
                // New labels sit one panel step apart in creation order. For example, with 3
                // labels already made and 5 loadouts, the two new ones go to Step*3 and Step*4.
                go.transform.localPosition = new Vector3(m_panel.Step * m_loadoutLabels.Count, 0f, 0f);
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = m_lblTemplate.transform.localScale;
                UILabel lbl = go.GetComponent<UILabel>();
                m_loadoutLabels.Add(lbl);
            }
        }

        if(p_propagateEvents)
        {
            // Raised before the labels are filled, so listeners see index 0 as selected after
            // every reload.
            OnLoadoutSelected(0);
        }

        for (int i = 0; i < p_loadouts.Count; i++)
        {
            m_panel.AddElement();
          
            string playerNumberText = (i+1).ToString();

            string name = p_loadouts[i].Name;
            // Only names that still match the "Loadout N" pattern for their own position are
            // localized, so a third loadout named "Loadout 3" shows the localized "loadout_x" text
            // with 3, while custom names stay as typed.
            if (name == string.Format("Loadout {0}", playerNumberText))
            {
                name = string.Format(NGUILocalization.Localize("loadout_x"), playerNumberText);
            }
            m_loadoutLabels[i].text = name;
            NGUITools.SetActive(m_loadoutLabels[i].gameObject, true);
        }
        // Labels beyond the current count are hidden rather than destroyed, so they can be reused
        // later.
        for (int i = p_loadouts.Count; i < m_loadoutLabels.Count; i++)
        {
            NGUITools.SetActive(m_loadoutLabels[i].gameObject, false);
        }
    }
}
