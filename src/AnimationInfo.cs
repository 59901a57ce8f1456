/*
 * Holds one clip's playback settings for the inspector, deriving speed so the clip plays over a
 * chosen duration; the name is cached from the clip on first read.
 */
using UnityEngine;

[System.Serializable]
public class AnimationInfo {
    [HideInInspector]
    public bool show;
    string m_Name;
    public AnimationClip clip;
    public float speed;
    [SerializeField]
    float m_duration;
    public int layer;
    public float blendTime;
    [HideInInspector]
    public float InCycleWeight;

    public AnimationInfo() {
        show = true;
        clip = null;
        speed = 1.0f;
        m_duration = 0.0f;
        layer = 0;
        blendTime = 0.3f;
    }

    /// <summary>
    /// Starts from the defaults, so a null source gives a default instance; the cached name and
    /// InCycleWeight are not copied.
    /// </summary>
    public AnimationInfo(AnimationInfo p_animationInfo): this() {
        if (p_animationInfo == null) { return; }

        show = p_animationInfo.show;
        speed = p_animationInfo.speed;
        clip = p_animationInfo.clip;
        m_duration = p_animationInfo.Duration;
        layer = p_animationInfo.layer;
        blendTime = p_animationInfo.blendTime;
    }

    public string name {
        get {
            if (clip == null) {
                return string.Empty;
            }
            // Cached on first read, so a later change of clip keeps the earlier name.
            if (string.IsNullOrEmpty(m_Name)) {
                m_Name = clip.name;
            }
            return m_Name;
        }
    }

    public float Duration {
        get {
            return m_duration;
        }
        set {
            m_duration = value;
            if (clip != null)
            {
                // A zero or negative duration falls back to the clip's own length: a 2 s clip with
                // Duration 4 gets speed 0.5, and with Duration 0 it gets speed 1.
                if (m_duration <= 0)
                {
                    m_duration = clip.length;
                }
                speed = clip.length / m_duration;
            }
        }
    }
}
