/*
 * Menu panel of the custom game screen. Its start button calls CustomMapController, and the
 * controller turns the start button on or off through SetStartButtonEnable as its map queue fills
 * or empties.
 */
using UnityEngine;

public class CustomGameMenuView : BallisticScreen
{   
    public UIButtonMultiTarget StartMatchButton;
    public UIButtonMultiTarget FriendsButton;
    protected CustomMapController m_controller
    {
        get { return base.m_controller as CustomMapController; }
    }

    protected override void Start()
    {
        FriendsButton.DisableButton(true);
    }

    public void StartCustomMatch()
    {
        if (m_controller == null)
        {
            Debug.LogWarning("No controller set for CustomGameMenuView");
            return;
        }
        m_controller.StartCustomMatch();
    }

    public void SetStartButtonEnable(bool enable)
    {
        // DisableButton takes the opposite flag, so passing enable true disables nothing.
        StartMatchButton.DisableButton(!enable);
    }
}
