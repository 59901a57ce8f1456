/// <summary>
/// Drives a tournament tier-selection popup on top of the shared level-selection modal by adding
/// tournament-specific view calls. Enabling the view starts the tournament modal's refresh
/// coroutine. Joining asks that modal for its current event identifier and passes it to
/// matchmaking. PopulateView adds each owned hero to the view together with the bracket count from
/// the level settings.
/// </summary>
public class TournamentLevelSelectionModalController : LevelSelectionModalController
{
    protected TournamentLevelSelectionModal m_view
    {
        get { return base.m_view as TournamentLevelSelectionModal; }
    }

    protected override string Path
    {
        get { return "_poupup_select_tier"; }
    }

    public void SetTournamentMinMaxLevels(int p_min, int p_max)
    {
        // m_settings may still be null here because brackets have not been set up yet, and
        // GetBracketCount on the next line reads from it, so the brackets are set up first.
        if (m_settings == null)
        {
            SetLevelBrackets();
        }
        m_view.SetMinMaxLevel(m_settings.GetBracketCount(), p_min, p_max);
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();
        GetTournamentInfo();
    }

    public void SelectedTournament()
    {
        int t_currentEventId = QCApplication.Instance.UI.Modal.Tournament.GetCurrentEventIdentifier();
        // GetCurrentEventIdentifier returns -1 when the tournament modal has no current event, so
        // any negative value means there is nothing to join.
        if (t_currentEventId >= 0)
        {
            QCApplication.Instance.Matchmaking.JoinEvent(t_currentEventId);
        }
        else
        {
            UnityEngine.Debug.LogError("TournamentLevelSelectionModalController::SelectedTournament User clicked to join tournament but there's no current event available. Doing nothing.");
        }
    }

    private void GetTournamentInfo()
    {
        // The tournament modal's UpdateView coroutine runs on this controller, and it refreshes
        // that modal's current event, which SelectedTournament later reads.
        StartCoroutine(QCApplication.Instance.UI.Modal.Tournament.UpdateView());
    }

    public void EnableTournamentButton(bool p_value)
    {
        m_view.EnableTournamentButton(p_value);
    }

    public void IsTournamentAvailable(bool p_value)
    {
        m_view.IsTournamentAvailable(p_value);
    }

    protected override void PopulateView()
    {
        base.PopulateView();
        int t_maxBracket = m_settings.GetBracketCount();
        System.Collections.Generic.List<com.branevia.ballistic.model.item.player.PlayerHero> t_playerHeroList = com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItemsByType<com.branevia.ballistic.model.item.player.PlayerHero>();
        for (int i = 0; i < t_playerHeroList.Count; i++)
        {
            // Heroes the player does not own are skipped, so only owned heroes are shown against
            // the brackets.
            if (PlayerItemUtils.IsItemOwned(t_playerHeroList[i]))
            {
                m_view.SetHero(t_maxBracket, (t_playerHeroList[i].BaseGameItem as com.branevia.ballistic.model.item.game.hero.Hero).ItemModel, t_playerHeroList[i].Level);
            }
        }
    }
}
