/*
 * Shows release notes: the version fills a localized update title, the date is shown as text, and
 * the highlight and minor notes are shown as given. Continue and relocalization are passed to the
 * controller.
 */
using System;
using Branevia.Ballistic.Presentation.Controller;

using UnityEngine;

public class PatchNotesView : BallisticScreen
{
    [SerializeField]
    private UILabel m_lblReleaseTitle;
    [SerializeField]
    private UILabel m_lblReleaseDate;
    [SerializeField]
    private UILabel m_lblHighlightsContent;
    [SerializeField]
    private UILabel m_lblReleaseNotes;

    protected new PatchNotesController m_controller
    {
        get { return base.m_controller as PatchNotesController; }
    }

    public void SetPatchData(string p_version, DateTime p_date, string p_patchDescription, string p_minorDescription)
    {
        m_lblReleaseTitle.text = string.Format(NGUILocalization.Localize("update"), p_version );
        // The d format gives the current culture's short date pattern.
        m_lblReleaseDate.text = p_date.ToString("d");
        m_lblHighlightsContent.text = p_patchDescription;
        m_lblReleaseNotes.text = p_minorDescription;
    }

    public void Continue()
    {
        m_controller.Complete();
    }

    public void OnLocalize() 
    {
        // When NGUI relocalizes, the controller reloads the modal so that its texts are rebuilt.
        m_controller.ReloadModal();
    }
}
