/*
 * Shows a modal offering the local player a party invitation. Invite events meant for this player
 * queue the modal if they have no party. Show then reads the first pending invite and fills the
 * view with the inviter's screen name. Accept and Decline send the answer for that stored party
 * and listen for one reply, removing the handler once it fires.
 */
using Branevia.Ballistic.Party;
using com.branevia.platform.rapi;
using UnityEngine;

public class PartyInvitationModalController : BallisticScreenController
{
    /// <summary>
    /// Set by Show from the first pending invite; Accept and Decline send it.
    /// </summary>
    private string m_partyGukey;
    private string m_ownerGukey;

    protected PartyInvitationModal m_view
    {
        get { return base.m_view as PartyInvitationModal; }
    }

    protected override string Path
    {
        get { return "_poupup_party_match_invitation"; }
    }

    protected override void Start()
    {
        base.Start();
        // Paired with the unsubscription in OnDestroy.
        PartyServices.Instance.OnInviteEvent += HandleInviteEvent;
    }

    protected override void OnDestroy()
    {
        PartyServices.Instance.OnInviteEvent -= HandleInviteEvent;
    }

    public override void Show()
    {
        // With no pending invites or an existing party, nothing is shown.
        if (PartyServices.Instance.Invites.Count > 0 && PartyServices.Instance.HasParty == false)
        {
            m_partyGukey = PartyServices.Instance.Invites[0].PartyGukey;
            m_ownerGukey = PartyServices.Instance.Invites[0].OwnerGukey;

            RumAccount RA = RumAccount.GetAccount(m_ownerGukey);

            m_view.FillInfo(m_ownerGukey, RA.ScreenName);
            base.Show();
        }
    }

    private void HandleInviteEvent(PartyInviteEvent p_event)
    {
        if (p_event.ForYou == false)
        {
            return;
        }

        if (PartyServices.Instance.HasParty == false)
        {
            // Only queued; the invite details are read when Show runs.
            QCApplication.Instance.UI.Modal.AddModalToQueue(this);
        }
    }

    public void Accept()
    {
        PartyServices.Instance.AcceptInvitation(m_partyGukey);
        PartyServices.Instance.OnAcceptResponse += HandleAcceptResponse;
    }

    private void HandleAcceptResponse(PartyAcceptResponse p)
    {
        // Removed first so each Accept handles a single response.
        PartyServices.Instance.OnAcceptResponse -= HandleAcceptResponse;

        if (p.Success)
        {
            m_view.Hide();
            QCApplication.Instance.UI.Modal.InviteFriends.Show();
        }
        else
        {
            QCApplication.Instance.UI.Modal.ErrorHandling.DisplayCannotJoinParty();
        }
    }

    public void Decline()
    {
        PartyServices.Instance.RejectInvitation(m_partyGukey);
        PartyServices.Instance.OnRejectResponse += HandleRejectResponse;
    }

    private void HandleRejectResponse(PartyRejectResponse p)
    {
        // Hides the modal whatever the reply says.
        PartyServices.Instance.OnRejectResponse -= HandleRejectResponse;

        m_view.Hide();
    }
}
