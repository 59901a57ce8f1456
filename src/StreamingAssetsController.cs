/*
 * Screen controller for the streaming assets loading screen; it passes progress values to its view
 * and ignores them while no StreamingAssetsView is attached.
 */
using UnityEngine;

/// <summary>
/// Streaming Assets screen controller.
/// </summary>
public class StreamingAssetsController : BallisticScreenController {
	protected override string Path { get { return "_assets_load"; } }
	protected StreamingAssetsView m_view { get { return base.m_view as StreamingAssetsView; } }

	public void SetLoadingProgress(float p_progress) {
		if (m_view != null) {
			m_view.SetLoadingProgress(p_progress);
		}
	}
}
