
/*
 * Waiting screen for matchmaking whose cancel button can be shown or hidden, and whose cancel
 * request is passed to the controller when one of the expected type is attached.
 */
using UnityEngine;

public class MatchmakingModal : BallisticScreen
{
    [SerializeField]
    private UIButtonMultiTarget m_btnCancelMatchmaking;

    protected new MatchmakingModalController m_controller
    {
        get { return base.m_controller as MatchmakingModalController; }
    }

    public void SetCancelButtonVisibility( bool p_visible )
    {
        if( m_btnCancelMatchmaking != null )
        {
            m_btnCancelMatchmaking.gameObject.SetActive( p_visible );
        }
    }

    public void CancelMatchmaking()
    {
        // A missing or differently typed controller logs a warning instead of throwing.
        if( m_controller != null )
        {
            m_controller.CancelMatchmaking();
        }
        else
        {
            Debug.LogWarning( "No controller set for MatchmakingModal" );
        }

    }
}
