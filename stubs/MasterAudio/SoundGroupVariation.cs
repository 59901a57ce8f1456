// Stand-in for Master Audio (DarkTonic): SoundGroupVariation, one variation of a sound group.
using UnityEngine;

/// <summary>
/// One variation of a sound group; the silence before it plays is random between the two values.
/// </summary>
public class SoundGroupVariation : MonoBehaviour
{
	public float introSilenceMin;

	public float introSilenceMax;
}
