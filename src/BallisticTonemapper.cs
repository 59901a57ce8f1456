using UnityEngine;

/// <summary>
/// The player camera's tonemapping image effect; DamageFX is how much the picture is desaturated
/// while the player takes damage (0..1). It renders nothing here.
/// </summary>
public class BallisticTonemapper : MonoBehaviour
{
	public float DamageFX;
}
