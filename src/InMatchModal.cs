
/*
 * Confirmation dialog that hides itself before reporting confirm or cancel to its controller.
 */
using UnityEngine;

public class InMatchModal : BallisticScreen
{
    protected new InMatchModalController m_controller
    {
        get { return base.m_controller as InMatchModalController; }
    }

    private void OnConfirm()
    {
        Hide();
        m_controller.OnConfirm();
    }

    private void OnCancel()
    {
        Hide();
        m_controller.OnCancel();
    }
}
