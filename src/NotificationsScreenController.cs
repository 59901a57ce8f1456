/*
 * Parent notifications screen. In Awake, after base setup, it obtains the daily challenges,
 * friends, news and chat controllers through ComponentFactory on its own transform and exposes
 * them through read-only properties.
 */
using com.branevia.platform;

using UnityEngine;

public class NotificationsScreenController : BallisticScreenController
{
  protected override string Path { get { return "notifications"; } }

  private DailyChallengesScreenController m_dailyChallenges;

  public DailyChallengesScreenController DailyChallenges
  {
    get { return m_dailyChallenges; }
  }

  private FriendsScreenController m_friends;

  public FriendsScreenController Friends
  {
    get { return m_friends; }
  }

  private NewsScreenController m_news;

  public NewsScreenController NewsScreen
  {
    get { return m_news; }
  }

    private ChatScreenController m_chat;
    public ChatScreenController Chat
    {
        get { return m_chat; }
    }

    protected NotificationsView m_view { get { return base.m_view as NotificationsView; } }

  protected override void Awake()
  {
    base.Awake();

    // The four properties stay null until this Awake has run, so callers must not read them
    // earlier.
    m_dailyChallenges = ComponentFactory<DailyChallengesScreenController>.Get(transform);
    m_friends = ComponentFactory<FriendsScreenController>.Get(transform);
    m_news = ComponentFactory<NewsScreenController>.Get(transform);
        m_chat = ComponentFactory<ChatScreenController>.Get(transform);
  }
}
