/*
 * Debug screen that renders itself into the given Rect.
 */
using UnityEngine;

public interface IDebugScreen
{
	void Render(Rect p_area);
}
