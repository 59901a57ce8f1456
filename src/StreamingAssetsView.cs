/*
 * Forwards loading progress to an optional progress bar, passing true along.
 */
using UnityEngine;

public class StreamingAssetsView : BallisticScreen
{
	[SerializeField] LoadingBarComponent m_progressBar;
	public void SetLoadingProgress( float p_progress )
	{
		if( m_progressBar != null )
		{
			m_progressBar.SetLoadingProgress( p_progress, true );
		}
	}
}
