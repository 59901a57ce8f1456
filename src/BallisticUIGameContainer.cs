using UnityEngine;

/// <summary>
/// Marker subclass of the container with no behaviour of its own.
/// </summary>
public class BallisticUIGameContainer : BallisticUIContainer
{
}
