/*
 * Controls the patch-notes popup for the running build. Show opens the popup only if the player
 * hasn't completed the onboarding step named after the build version; otherwise it goes straight
 * to Complete. Once the view is enabled, that step is marked done, so the popup appears once per
 * build. A coroutine fetches two localized text files, falling back to en_US, and passes data to
 * the view only if both loads succeed.
 */
using System.Collections;
using System;
using System.IO;
using UnityEngine;
using com.branevia.ballistic;
using com.branevia.ballistic.model;
using com.branevia.ballistic.model.item;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.platform;

public class PatchNotesController : BallisticScreenController
{
    protected PatchNotesView m_view
    {
        get { return base.m_view as PatchNotesView; }
    }

    protected override string Path { get { return "_poupup_patch_notes"; } }

    private string m_releaseNotes;
    private string m_highlights;

    private enum NotesType
    {
        VersionHighlights,
        ReleaseNotes
    }

    /// <summary>
    /// Loads the notes again only while the popup is visible.
    /// </summary>
    public void ReloadModal()
    {
        if (!IsVisible)
            return;

        PopulateModal();
    }

    public override void Show()
    {
        // PopulateModal returns true in every case, so the choice depends on
        // SeenCurrentVersionNotes alone, and the loading continues in the background while the
        // view shows.
        if (!SeenCurrentVersionNotes() && PopulateModal())
        {
            m_view.Show();
        }
        else
        {
            Complete();
        }
    }

    /// <summary>
    /// The build's notes are marked as seen as soon as the view is enabled. Loading then starts
    /// again, so opening through Show starts it twice.
    /// </summary>
    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        SetViewedCurrentVersion();
        
        QCApplication.Instance.UI.MainMenu.UpdateBuildName();
        
        PopulateModal();
    }

    private void SetViewedCurrentVersion()
    {
        QCApplication.Instance.OnBoarding.SetCustomStepCompleted(GetOnBoardingStepName());
    }

    /// <summary>
    /// A build version of 1.2.3 gives patch_notes_1.2.3, so each new build version starts with the
    /// step not completed.
    /// </summary>
    private string GetOnBoardingStepName()
    {
        return "patch_notes_" + GameSystem.Instance.Version.BuildVersion;
    }

    private bool PopulateModal()
    {
        StartCoroutine(PopulateModalRoutine());

        return true;
    }

    /// <summary>
    /// Builds the path updates/current_version/&lt;prefix&gt;_&lt;language&gt;.txt under the
    /// localization base path.
    /// </summary>
    private string GetLocalizedNotesFilename(string p_prefix, string p_language)
    {
        Debug.Log(NGUILocalization.LocalizationFilesBasePath + "updates/current_version/" + p_prefix + "_" + p_language + ".txt");
        return NGUILocalization.LocalizationFilesBasePath + "updates/current_version/" + p_prefix + "_" + p_language + ".txt";
    }

    private IEnumerator LoadNotesRoutine(NotesType p_notesType)
    {
        // The target field is cleared first, so a failed load leaves it null and
        // PopulateModalRoutine stops.
        string prefix = null;
        switch (p_notesType)
        {
            case NotesType.ReleaseNotes:
                m_releaseNotes = null;
                prefix = "highlights";
                break;
            case NotesType.VersionHighlights:
                m_highlights = null;
                prefix = "release_notes";
                break;
        }

        WWW www = new WWW(GetLocalizedNotesFilename(prefix, NGUILocalization.instance.currentLanguage));
        yield return www;

        // If the current-language fetch fails, it retries with en_US; if that also fails, the
        // field stays null.
        if (!string.IsNullOrEmpty(www.error))
        {
            www = new WWW(GetLocalizedNotesFilename(prefix, "en_US"));
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("[PatchNotesController::LoadNotesRoutine] Could not find " + p_notesType + " file in any language! Aborting...");
                yield break;
            }
        }

        switch (p_notesType)
        {
            case NotesType.ReleaseNotes:
                m_releaseNotes = www.text;
                break;
            case NotesType.VersionHighlights:
                m_highlights = www.text;
                break;
        }
    }

    private IEnumerator PopulateModalRoutine()
    {
        var currentVersion = GameSystem.Instance.Version.BuildVersion;

        // The two loads run one after the other, and the view is filled only when both texts
        // arrived.
        yield return StartCoroutine(LoadNotesRoutine(NotesType.VersionHighlights));
        yield return StartCoroutine(LoadNotesRoutine(NotesType.ReleaseNotes));
        
        if(m_releaseNotes == null || m_highlights == null)
            yield break;
        
        // BuildDate is read as milliseconds since the Unix epoch in UTC and converted to local
        // time; for example, 86400000 is one day after the epoch.
        var releaseDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(GameSystem.Instance.Version.BuildDate).ToLocalTime();
        m_view.SetPatchData(currentVersion, releaseDate, m_releaseNotes, m_highlights);
    }

    public bool SeenCurrentVersionNotes()
    {
        return (QCApplication.Instance.OnBoarding.HasCompletedCustomStep(GetOnBoardingStepName()));
    }

    /// <summary>
    /// Called from Show when the notes are skipped, and it moves on to the lockbox popup's daily
    /// and last-session check.
    /// </summary>
    public void Complete()
    {
        QCApplication.Instance.UI.LockboxPopup.VerifyDailyAndLastSession();
    }
}
