using UnityEngine;

/// <summary>
/// Marks the parts of a soldier's body driven by animation; RagdollAssembler removes these when the
/// body turns into a ragdoll.
/// </summary>
public class BodyController : MonoBehaviour
{
}
