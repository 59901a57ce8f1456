/*
 * Incoming party invite showing the inviter's icon and screen name. Accepting or declining swaps
 * the buttons for a loading indicator before the controller is told, and each OnEnable swaps them
 * back.
 */
using Branevia.Ballistic.Presentation.View;

using UnityEngine;

public class PartyInvitationModal : BallisticScreen
{
    [SerializeField]
    private UILabel m_label;
    [SerializeField]
    private GameObject m_goInvite;
    [SerializeField]
    private GameObject m_goLoading;
    [SerializeField]
    private FriendIconComponent m_icon;


    protected new PartyInvitationModalController m_controller
    {
        get { return base.m_controller as PartyInvitationModalController; }
    }

    public void FillInfo(string p_gukey, string p_screenName)
    {
        m_icon.SetGukey(p_gukey);
        m_label.text = p_screenName;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        ShowLoading(false);
    }

    private void ShowLoading(bool p_value)
    {
        // The invite buttons and the loading indicator are always shown opposite to each other.
        m_goInvite.SetActive(!p_value);
        m_goLoading.SetActive(p_value);
    }

    private void OnAccept()
    {
        ShowLoading(true);
        m_controller.Accept();
    }

    private void OnDecline()
    {
        ShowLoading(true);
        m_controller.Decline();
    }
}
