/*
 * View for the quit-match popup; QuitGame hands the request to its controller.
 */
using UnityEngine;

public class QuitGameModal : BallisticScreen 
{
    protected QuitGameModalController m_controller
    {
        get { return base.m_controller as QuitGameModalController; }
    }
    
    public void QuitGame()
    {
        m_controller.QuitGame();
    }
}
