/*
 * Stores a skin's sound pack choice, Default or Female, set in the inspector and readable through
 * Pack.
 */
using UnityEngine;

public class SkinSoundPackDefinition : MonoBehaviour
{
    public enum SkinSoundPackType
    {
        Default = 0,
        Female,
    }

    [SerializeField]
    private SkinSoundPackType m_soundPack;
    public SkinSoundPackType Pack { get { return m_soundPack; } }
}
