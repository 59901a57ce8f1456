// Stand-in for Master Audio (DarkTonic): DynamicSoundGroup, a sound group held by a DynamicSoundGroupCreator.
using UnityEngine;

/// <summary>
/// A sound group to be added to Master Audio under this object's name; its variations are the
/// SoundGroupVariation objects below it.
/// </summary>
public class DynamicSoundGroup : MonoBehaviour
{
}
