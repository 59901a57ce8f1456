/*
 * Handles the in-match message popup. Both buttons reopen the invite-friends modal, and confirming
 * also sends a custom XMPP message to the account whose key was stored with SetGukey.
 */
using com.branevia.platform;
using com.branevia.platform.rapi;
using UnityEngine;

public class InMatchModalController : BallisticScreenController
{
    private string m_gukey;

    protected new InMatchModal m_view {
        get { return base.m_view as InMatchModal; }
    }

    protected override string Path {
        get { return "_poupup_in_match_message"; }
    }

    public void SetGukey(string p_gukey)
    {
        m_gukey = p_gukey;
    }

    public void OnConfirm()
    {
        QCApplication.Instance.UI.Modal.InviteFriends.Show();
        SendInviteMessage();
    }

    private void SendInviteMessage()
    {
        // Uses the key stored by SetGukey, which has to be set before confirming.
        RumAccount l_account = RumAccount.GetAccount(m_gukey);
        // The event data is built from the fixed byte 1 and sent to that account.
        XmppCustomEventData m_data = new XmppCustomEventData((byte)1);
        XmppCustomMessage l_message = new XmppCustomMessage(m_data);
        XmppController.Instance.SendCustomMessage(l_account, l_message);
    }

    public void OnCancel()
    {
        QCApplication.Instance.UI.Modal.InviteFriends.Show();
    }
}
