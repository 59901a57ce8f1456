/*
 * Shows rating leaderboard rows for nearby or top rankings. Requests go to the platform manager,
 * and both response events are handled by HandleonRankingsResponse, which fills the view and
 * records the smallest rank shown in m_topmostRank. NextPage and PreviousPage compute new start
 * ranks from that value.
 */
using System;

using com.branevia.platform;
using com.branevia.platform.model.response;

public class RatingLeaderboardScreenController : BallisticScreenController
{
  protected override string Path { get { return "notifications/notifications/screens/leaderboards"; } }
  protected RatingLeaderboardScreenView m_view { get { return base.m_view as RatingLeaderboardScreenView; } }

  private LeaderboardRankingsResponse m_lastResponse;

  protected override void Awake()
  {
    base.Awake();

    PlatformManager.Instance.onNearbyRankingsResponse += HandleonNearbyRankingsResponse;
    PlatformManager.Instance.onRankingsResponse += HandleonRankingsResponse;
  }

  private void HandleonRankingsResponse(LeaderboardRankingsResponse p_response)
  {
    // Responses that arrive while the view is hidden are dropped.
    if (!m_view.IsVisible)
    {
      return;
    }

    // A non-empty response is cached. An empty one falls back to the last cached rows, and with
    // nothing cached the unavailable message is shown.
    if (p_response.RankingEntries.Count > 0)
    {
      m_lastResponse = p_response;
    }
    else if (m_lastResponse != null && m_lastResponse.RankingEntries.Count > 0)
    {
      p_response = m_lastResponse;
    }
    else
    {
      m_view.ShowUnavailable();
      return;
    }

    // Reset high so the loop keeps the smallest rank; e.g. rows ranked 41 to 50 leave 41.
    m_topmostRank = int.MaxValue;

    for(int i = 0; i < p_response.RankingEntries.Count; i++)
    {
      bool userIsPlayer = false;
      // The player's own row is found by matching the screen name, not by id.
      if (p_response.RankingEntries[i].PlayerName.Equals(UserProfile.Instance.ScreenName))
      {
        userIsPlayer = true;
      }
      m_view.AddPlayer(p_response.RankingEntries[i].PlayerName, p_response.RankingEntries[i].Rank, p_response.RankingEntries[i].Rating, userIsPlayer, string.Empty, null);
      if (p_response.RankingEntries[i].Rank < m_topmostRank)
      {
        m_topmostRank = p_response.RankingEntries[i].Rank;
      }
    }

    m_view.ToggleButtons(true);
  }

  void HandleonNearbyRankingsResponse(LeaderboardRankingsResponse p_response)
  {
    HandleonRankingsResponse(p_response);
  }

  public override void OnViewEnabled()
  {
    base.OnViewEnabled();
    m_view.Clear();
    m_view.HideUnavailable();

    GetNearbyRankings();
  }

  public override void OnViewDisabled()
  {
    base.OnViewDisabled();

    // -1 makes NextPage and PreviousPage do nothing until a new response sets a rank.
    m_topmostRank = -1;
  }

  public void GoToMine()
  {
    m_view.Clear();
    GetNearbyRankings();
  }

  public void GoToFirst()
  {
    m_view.Clear();
    PlatformManager.Instance.RequestTopRankings(0);
  }

  /// <summary>
  /// DEBUGS
  /// </summary>
  void FillBogusInfo()
  {
    for (int i = 1; i < 21; i++)
    {
      // Twenty rows ranked 1 to 20, with ratings from 5000 down to 250 in steps of 250.
      m_view.AddPlayer("Bogus Player " + i.ToString(), i, ((21 - i) * 250), false, string.Empty, null);
    }

    m_view.ToggleButtons(true);
  }

  private void GetNearbyRankings()
  {
    PlatformManager.Instance.RequestNearbyRankings();
  }

  private int m_topmostRank = -1;

  public void NextPage()
  {
    if (m_topmostRank == -1)
    {
      return;
    }

    // From a topmost rank of 41, the next request starts at 50.
    int startRank = m_topmostRank + 9;

    m_view.Clear();

    PlatformManager.Instance.RequestTopRankings(startRank);
  }

  public void PreviousPage()
  {
    if (m_topmostRank == -1)
    {
      return;
    }

    // From 41 the previous request starts at 30. Results below zero are clamped to 0, so a topmost
    // rank of 5 requests from 0.
    int startRank = m_topmostRank - 11;

    if (startRank < 0)
    {
      startRank = 0;
    }

    m_view.Clear();

    PlatformManager.Instance.RequestTopRankings(startRank);
  }
}
