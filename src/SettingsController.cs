/*
 * Controller for the "settings" screen covering language, region and the in-game chat preference.
 * The chat state is read from the "IngameChat" persistent pref once the server is connected,
 * either in Start or from the connection event, and again on each view enable. A language pick
 * changes NGUILocalization at once but reaches the platform only in SavePreferences. Disabling the
 * view calls SavePreferences and also applies the view's selected region.
 */
using com.branevia.platform;
using UnityEngine;

public class SettingsController : BallisticScreenController
{
    internal const string PREFS_LANGUAGE_KEY = "lang_v2";
    public const string INGAME_CHAT_ENABLED = "IngameChat";
    // ---------------
    // Protected
    // ---------------

    protected override string Path
    {
        get
        {
            return "settings";
        }
    }

    protected SettingsView m_view
    {
        get
        {
            return base.m_view as SettingsView;
        }
    }

    protected override void Start()
    {
        base.Start();

        // When not yet connected, reading the pref waits for the connection event, whose handler
        // does the same load.
        if (!NetworkManager.networkManager.serverController.isConnected)
        {
            NetworkManager.networkManager.serverController.onConnectedToServer += HandleServerConnection;
        }
        else
        {
            LoadInGameChatSettings();
        }
    }

    private void LoadInGameChatSettings()
    {
        // A missing or empty pref counts as enabled and is stored as "1"; "0" means disabled, and
        // any other stored value counts as enabled.
        bool p_enableChat = false;

        if (string.IsNullOrEmpty(PersistentPlayerPrefs.Instance.GetString(INGAME_CHAT_ENABLED)))
        {
            PersistentPlayerPrefs.Instance.SetString(INGAME_CHAT_ENABLED, "1");
            PersistentPlayerPrefs.Instance.Save();
            p_enableChat = true;
        }
        else if (PersistentPlayerPrefs.Instance.GetString(INGAME_CHAT_ENABLED) == "0")
        {
            p_enableChat = false;
        }
        else
        {
            p_enableChat = true;
        }

        if (m_view != null)
        {
            m_view.SetIngameChatButton(p_enableChat);
        }
    }

    private void HandleServerConnection(ConnectToServerEvent connectToServerEvent)
    {
        LoadInGameChatSettings();
    }

    public void InitializeLanguages()
    {
        m_view.SetCurrentLanguage(Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Localization.CurrentLocale);
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        InitializeLanguages();
        LoadInGameChatSettings();
        m_view.SetRegions(Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Localization.CurrentRegion, Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Localization.AvailableRegions);
    }

    public override void OnViewDisabled()
    {
        base.OnViewDisabled();
        SavePreferences();
        QCApplication.Instance.Region.SetRegion(m_view.SelectedRegion);
    }

    public void SavePreferences()
    {
        // The platform locale is updated only when it differs from the language currently active
        // in NGUILocalization.
        if (!NGUILocalization.instance.currentLanguage.Equals(Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.Localization.CurrentLocale))
        {
            Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.UpdateLocale(NGUILocalization.instance.currentLanguage);
        }
    }

    public void SetCurrentLanguage(string p_language)
    {
        if (!p_language.Equals(NGUILocalization.instance.currentLanguage))
        {
            NGUILocalization.instance.currentLanguage = p_language;
        }
    }

    public void SetChatEnabled(bool p_value)
    {
        // The stored value counts as enabled only when it equals "1", and the pref is written only
        // on a change. With no pref stored, passing true writes "1" and passing false leaves it
        // unset.
        if (p_value != (PersistentPlayerPrefs.Instance.GetString(INGAME_CHAT_ENABLED) == "1"))
        {
            PersistentPlayerPrefs.Instance.SetString(INGAME_CHAT_ENABLED, p_value ? "1" : "0");
            PersistentPlayerPrefs.Instance.Save();
        }
    }
}
