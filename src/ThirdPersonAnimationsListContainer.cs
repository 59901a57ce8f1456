using UnityEngine;

/// <summary>
/// Held by a third-person body: the animations that replace the defaults of ThirdPersonAnimationBase
/// (only the entries with a clip).
/// </summary>
public class ThirdPersonAnimationsListContainer : MonoBehaviour
{
	public ThirdPersonAnimationsList AnimationList;
}
