/*
 * Horizontal scrolling selector of languages. On Start it fetches the platform's language list,
 * clones the label template once per language and places the clones Step apart, then notifies the
 * settings view. SetLanguage jumps to a language by key. Each scroll raises onLanguageChange with
 * the name of the language at the current offset.
 */
using com.branevia.ballistic.localization;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguageSelectionPanel : ScrollablePanel
{
    /// <summary>
    /// Loaded lazily by InitializeLanguages; list index i matches the i-th element added to the
    /// panel.
    /// </summary>
    private List<BallisticLanguage> m_availableLanguages;

    [SerializeField]
    private GameObject m_template;
    [SerializeField]
    private SettingsView m_view;

    public event Action<string> onLanguageChange;

    protected override void Start()
    {
        base.Start();
        InitializeLanguages();
        for (int i = 0; i < m_availableLanguages.Count; ++i)
        {
            GameObject lGO = GameObject.Instantiate(m_template) as GameObject;
            lGO.name = m_availableLanguages[i].Name;
            UILabel lLabel = lGO.GetComponent<UILabel>();
            lLabel.text = m_availableLanguages[i].DisplayName.ToUpper();
            lGO.transform.parent = Container;
            lGO.transform.localScale = m_template.transform.localScale;
            // x is Step times m_elementCount, read before AddElement registers this clone, so the
            // clones line up left to right in list order.
            lGO.transform.localPosition = new Vector3(Step * m_elementCount, 0f, 0f);
            lGO.SetActive(true);
            AddElement();
        }
        m_view.LanguageSelectionInitialized();
    }

    private void InitializeLanguages()
    {
        if (m_availableLanguages == null)
        {
            // Fetched only when the list is still null; later calls reuse the cached list.
            m_availableLanguages = Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Localization.GetAvailableLanguages();
        }
    }

    public void SetLanguage(string p_languageKey)
    {
        InitializeLanguages();
        // A key with no match leaves the panel where it is.
        for (int i = 0; i < m_availableLanguages.Count; i++)
        {
            if (m_availableLanguages[i].Name.Equals(p_languageKey))
            {
                JumpTo(i, false);
                break;
            }
        }
    }

    protected override void OnScroll()
    {
        base.OnScroll();
        InitializeLanguages();
        if (onLanguageChange != null)
        {
            // m_currentOffset indexes the list directly, so the scroll position maps to a language
            // name.
            string lSelectedLanguage = m_availableLanguages[m_currentOffset].Name;
            Debug.Log("LanguageSelectionPanel::OnScroll(selectedLanguage=" + lSelectedLanguage + ")");
            onLanguageChange(lSelectedLanguage);
        }
    }
}
