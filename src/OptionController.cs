/*
 * Holds the quality preset and the audio and graphics toggles in static fields. Awake loads them
 * from PlayerPrefs and then writes them all back, so every key exists once the component has
 * started. The preset is applied through Unity's QualitySettings and announced through the
 * instance event onQualityLevelChanged, which other components reach through the application's
 * Options object. Mute and FxVolume push their values into AudioListener when they change, and
 * Mute also into NGUITools. VSync, AntiAliasing and MotionBlur read from PlayerPrefs on every get
 * and write to it on every set. Public static getters expose the key strings so other code reads
 * the same prefs entries.
 */
using com.branevia.ballistic;
using System;
using UnityEngine;

public class OptionController : MonoBehaviour
{
    // control variables.
    private const string PlayerPrefsQualityKey = "a";
    private const string MuteKey = "c";
    private const string MusicVolumeKey = "d";
    private const string FxVolumeKey = "e";
    private const string VoiceVolumeKey = "f";
    private const string VsyncKey = "g";
    private const string AntiAliasingKey = "h";
    private const string MotionBlurKey = "i";
    
    
    public event Action<OptionPresetLevel> onQualityLevelChanged;
    
    public static string GetMuteKey()
    {
        return MuteKey;
    }
    
    public static string GetOptionVsyncKey()
    {
        return VsyncKey;
    }

    public static string GetOptionAAKey()
    {
        return AntiAliasingKey;
    }

    public static string GetOptionMotionBlurKey()
    {
        return MotionBlurKey;
    }

    public static string GetOptionQualityKey()
    {
        return PlayerPrefsQualityKey;
    }

    // Current Quality level
    private static OptionPresetLevel m_currentQualityLevel;
    /// <summary>
    /// These fields are static and shared by every OptionController instance; only the change event
    /// belongs to the instance.
    /// </summary>
    private static OptionPresetLevel m_recommendedQualityLevel;
    private static bool m_mute;
    private static float m_musicVolume;
    private static float m_fxVolume;
    private static float m_voiceVolume;
    private static bool m_vsync;
    private static bool m_antiAliasing;
    private static bool m_motionBlur;


    public static OptionPresetLevel CurrentQualityLevel
    {
        get { return m_currentQualityLevel; }
    }

    public static OptionPresetLevel RecommendedQualityLevel
    {
        get { return m_recommendedQualityLevel; }
    }

    public static bool Mute
    {
        get 
        {
            // Reading Mute reapplies the output volume as a side effect: muted gives 0, otherwise
            // the FX volume, for example 0.8.
            AudioListener.volume = m_mute ? 0f : m_fxVolume;
            NGUITools.soundVolume = m_mute ? 0f : m_fxVolume;
            return m_mute; 
        }
        set
        {
            // An unchanged value returns early, so assigning the same value does not touch the
            // audio volume.
            if (m_mute == value)
            {
                return;
            }
            m_mute = value;
            AudioListener.volume = m_mute ? 0f : m_fxVolume;
            NGUITools.soundVolume = m_mute ? 0f : m_fxVolume;
        }
    }

    public static float MusicVolume
    {
        get { return 0; }
    }

    public static float FxVolume
    {
        get { return m_fxVolume; }
        set
        {
            if (m_fxVolume == value)
            {
                return;
            }
            m_fxVolume = value;
            // Only AudioListener is updated here; NGUITools.soundVolume picks up the new FX volume
            // the next time Mute is read or changed.
            AudioListener.volume = m_mute ? 0f : m_fxVolume;
        }
    }

    public static float VoiceVolume
    {
        get { return m_voiceVolume; }
    }

    public static bool VSync
    {
        get
        {
            // The getter rereads PlayerPrefs on every call, with 0 meaning off when the key is
            // absent, so a value written straight to the key replaces the cached field.
            m_vsync = PlayerPrefs.GetInt(VsyncKey, 0) == 1;
            return m_vsync;
        }
        set
        {
            if (m_vsync == value)
            {
                return;
            }
            m_vsync = value;
            // The setter stores and flushes immediately rather than waiting for Save.
            PlayerPrefs.SetInt(VsyncKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool AntiAliasing
    {
        get
        {
            // This follows the same pattern as VSync: a getter that reads through to prefs and a
            // setter that writes and flushes.
            m_antiAliasing = PlayerPrefs.GetInt(AntiAliasingKey, 0) == 1;
            return m_antiAliasing;
        }
        set
        {
            if (m_antiAliasing == value)
            {
                return;
            }
            m_antiAliasing = value;
            PlayerPrefs.SetInt(AntiAliasingKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool MotionBlur
    {
        get
        {
            m_motionBlur = PlayerPrefs.GetInt(MotionBlurKey, 0) == 1;
            return m_motionBlur;
        }
        set
        {
            if (m_motionBlur == value)
            {
                return;
            }
            m_motionBlur = value;
            PlayerPrefs.SetInt(MotionBlurKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }


    private void LoadConfigurationFromPrefs()
    {
        // Quality loads first, so the preset is applied and the change event raised before the
        // audio settings are restored.
        LoadQuality();

        LoadVolumeSettings();
    }

    private void LoadQuality()
    {
        // Both start at the computed level; the recommended level keeps it, while the current
        // level may be replaced by the stored choice.
        m_currentQualityLevel = CalculateBestQualityLevel();
        m_recommendedQualityLevel = CalculateBestQualityLevel();

        if (PlayerPrefs.HasKey(PlayerPrefsQualityKey))
        {
            int id = PlayerPrefs.GetInt(PlayerPrefsQualityKey);
            // A stored int that is not a defined OptionPresetLevel member is ignored, so the
            // current level stays at the computed default.
            if (Enum.IsDefined(typeof(OptionPresetLevel), id))
            {
                m_currentQualityLevel = (OptionPresetLevel)id;
            }
        }
        // This goes through the same path as a user change, so QualitySettings is applied and
        // subscribers are notified at startup; handlers added after Awake miss this call.
        OnQualityLevelChangedByUser(m_currentQualityLevel);
    }

    private void LoadVolumeSettings()
    {
        // Defaults are set first and overwritten only for keys that exist, so a missing key keeps
        // its default. Mute and FxVolume go through their setters so AudioListener is updated; the
        // rest are assigned straight to fields.
        Mute = false;
        m_musicVolume = 1f;
        m_fxVolume = 1f;
        m_voiceVolume = 1f;
        m_vsync = false;
        m_antiAliasing = false;
        m_motionBlur = false;

        if (PlayerPrefs.HasKey(MuteKey))
        {
            // Mute is restored before FxVolume, so the FxVolume setter computes the listener
            // volume with the final mute state.
            Mute = (PlayerPrefs.GetInt(MuteKey) == 1);
        }

        if (PlayerPrefs.HasKey(MusicVolumeKey))
        {
            m_musicVolume = PlayerPrefs.GetFloat(MusicVolumeKey);
        }

        if (PlayerPrefs.HasKey(FxVolumeKey))
        {
            FxVolume = PlayerPrefs.GetFloat(FxVolumeKey);
        }

        if (PlayerPrefs.HasKey(VoiceVolumeKey))
        {
            m_voiceVolume = PlayerPrefs.GetFloat(VoiceVolumeKey);
        }

        if (PlayerPrefs.HasKey(VsyncKey))
        {
            m_vsync = (PlayerPrefs.GetInt(VsyncKey, 0) == 1);
        }

        if (PlayerPrefs.HasKey(AntiAliasingKey))
        {
            m_antiAliasing = (PlayerPrefs.GetInt(AntiAliasingKey, 0) == 1);
        }

        if (PlayerPrefs.HasKey(MotionBlurKey))
        {
            m_motionBlur = (PlayerPrefs.GetInt(MotionBlurKey, 0) == 1);
        }
    }

    void Awake()
    {
        LoadConfigurationFromPrefs();
        // Writing back straight after loading stores the defaults for any key that was missing.
        Save();
    }

    void Update()
    {

    }

    private OptionPresetLevel CalculateBestQualityLevel()
    {
        // This always reports Medium, so both the current and the recommended level are Medium
        // when nothing valid is stored.
        return OptionPresetLevel.Medium;
    }

    public void OnQualityLevelChangedByUser(OptionPresetLevel p_preset)
    {
        m_currentQualityLevel = p_preset;

        // The enum value is used directly as Unity's quality-level index, so its numbers must
        // match the order of levels in the project's quality settings.
        QualitySettings.SetQualityLevel((int)m_currentQualityLevel);

        if (onQualityLevelChanged != null)
        {
            onQualityLevelChanged(m_currentQualityLevel);
        }
        // The preset is set in PlayerPrefs here, but PlayerPrefs.Save is not called; Save does
        // that.
        PlayerPrefs.SetInt(PlayerPrefsQualityKey, (int)m_currentQualityLevel);
    }

    void OnDestroy()
    {
        CleanUp();
    }

    private void CleanUp()
    {
        // Dropping all handlers lets subscribers be collected together with this controller.
        onQualityLevelChanged = null;
    }

    public void Save()
    {
        // Save writes every setting from the cached fields and flushes once. The read-through
        // getters are not used, so a value written to prefs directly but not yet read is
        // overwritten by the cached one.
        PlayerPrefs.SetInt(PlayerPrefsQualityKey, (int)m_currentQualityLevel);
        PlayerPrefs.SetInt(MuteKey, m_mute ? 1 : 0);
        PlayerPrefs.SetFloat(MusicVolumeKey, m_musicVolume);
        PlayerPrefs.SetFloat(FxVolumeKey, m_fxVolume);
        PlayerPrefs.SetFloat(VoiceVolumeKey, m_voiceVolume);
        PlayerPrefs.SetInt(VsyncKey, m_vsync ? 1 : 0);
        PlayerPrefs.SetInt(AntiAliasingKey, m_antiAliasing ? 1 : 0);
        PlayerPrefs.SetInt(MotionBlurKey, m_motionBlur ? 1 : 0);
        PlayerPrefs.Save();
    }
}
