/*
 * Extends level selection for events. On enable it shows the event ticket balance, the daily
 * ticket grant and the entry cost for both brackets, and enables a bracket only when it can be
 * played. Each button hides this modal before opening the next screen.
 */
using com.branevia.platform;

/// <summary>
/// Event level selection modal controller.
/// </summary>
public class EventLevelSelectionModalController : LevelSelectionModalController
{
    protected new EventLevelSelectionModal m_view {
        get { return base.m_view as EventLevelSelectionModal; }
    }

    protected override string Path {
        get { return "_poupup_select_tier_events"; }
    }

    public string GetEventName()
    {
        return SeasonManager.Instance.GetCurrentEventName();
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();
        long l_tickets = UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.EventToken);
        m_view.SetTicketAmount(l_tickets);
        m_view.SetTicketFrequency(SeasonManager.Instance.GetDailyTickets(), 24);
        int l_ticketsCost = SeasonManager.Instance.GetMatchEventEnterCost();
        // Both brackets get the same entry cost.
        m_view.SetTicketCostPerBracket(0, l_ticketsCost);
        m_view.SetTicketCostPerBracket(1, l_ticketsCost);
        bool l_hasAllItems = SeasonManager.Instance.HasAllCurrentEventItems();
        // A bracket can be played only with enough tickets and while some event items are still
        // missing, e.g. 3 tickets against a cost of 5 disables both.
        m_view.EnableBracketMatch(0, l_tickets >= l_ticketsCost && !l_hasAllItems);
        m_view.EnableBracketMatch(1, l_tickets >= l_ticketsCost && !l_hasAllItems);
        m_view.ShowCompletedInformation(SeasonManager.Instance.HasAllCurrentEventItems());
    }

    public void OnEventFirstBracketClick()
    {
        m_view.Hide();
        // The second argument is the bracket index: 0 here, 1 for the second bracket.
        QCApplication.Instance.UI.Modal.InviteFriends.Show(this, 0, true);
    }

    public void OnEventSecondBracketClick()
    {
        m_view.Hide();
        QCApplication.Instance.UI.Modal.InviteFriends.Show(this, 1, true);
    }

    public void OnCheckProgressClick()
    {
        m_view.Hide();
        QCApplication.Instance.UI.Modal.EventSet.Show();
    }

    public void OnGetMoreTicketsClick()
    {
        m_view.Hide();
        // Hands this modal's Show to the purchase dialog as its action.
        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayEventToken(new System.Action(this.Show));
    }

    public void OnAboutEventClick()
    {
        m_view.Hide();
        QCApplication.Instance.UI.OnBoarding.Event.Show((BallisticScreenController)this);
    }
}
