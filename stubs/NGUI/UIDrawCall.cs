// Stand-in for the NGUI UI toolkit: UIDrawCall, here only its Clipping modes.
using UnityEngine;

/// <summary>A batch of widget geometry; the stand-in draws nothing and keeps only the clipping modes.</summary>
public class UIDrawCall : MonoBehaviour
{
	/// <summary>How a panel clips its widgets.</summary>
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip
	}
}
