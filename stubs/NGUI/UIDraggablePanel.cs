// Stand-in for the NGUI UI toolkit: UIDraggablePanel, a panel whose content is dragged to scroll.
using UnityEngine;

/// <summary>
/// Lets its panel's content be scrolled by dragging. The game only holds references to it, and the stand-in
/// has no pointer dragging, so it keeps no state of its own.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
}
