/*
 * Screen with one action: Continue calls Complete on the FirstClassLevelUpController.
 */
using UnityEngine;

public class FirstClassLevelUpView : BallisticScreen
{
    protected FirstClassLevelUpController m_controller
    {
        get
        {
            return base.m_controller as FirstClassLevelUpController;
        }
    }

    public void Continue()
    {
        m_controller.Complete();
    }
}
