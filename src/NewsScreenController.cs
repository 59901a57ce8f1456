/*
 * Tracks news items for the notifications screen and a badge counter of items the player has not
 * seen. Start resets the counter, subscribes AddNotification to the notification controller, loads
 * friend requests already stored there, and hooks server connection and profile/inventory updates
 * to CheckUnspentSkillPoints. OnDestroy removes those three subscriptions. Server messages and
 * friend requests reach the view through AddNotification. The skill check rebuilds
 * m_skillDictionary so that GoToSkills can later turn a hero name from the view back into a hero.
 */
using System;
using System.Collections.Generic;

using com.branevia.platform;
using com.branevia.platform.rapi;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.notification.model;

using UnityEngine;

public class NewsScreenController : BallisticScreenController
{
  //==================================================
  // EVENTS
  //==================================================
  public Action<Notification> onNotificationAdd;

  //==================================================
  // FIELDS
  //==================================================
    private int m_unseenNotifications;
    /// <summary>
    /// Maps a lowercased hero identifier string to the owned hero. It is cleared and refilled on
    /// every skill check, so an entry that GoToSkills removed comes back on the next check if the
    /// hero still qualifies.
    /// </summary>
    private Dictionary<string, PlayerHero> m_skillDictionary;

	//==================================================
	// PROPERTIES
	//==================================================
  protected override string Path { get { return "notifications/notifications/screens/news"; } }
  /// <summary>
  /// The 'as' cast gives null when the base view is of another type, which AddNotification checks
  /// for.
  /// </summary>
  protected NewsScreenView m_view { get { return base.m_view as NewsScreenView; } }

  //==================================================
  // UNITY METHODS
  //==================================================
  protected override void Start()
  {
    base.Start();

    m_unseenNotifications = 0;
    m_view.HideCounter();

    m_skillDictionary = new Dictionary<string,PlayerHero>();


        NotificationController.Instance.onNotificationAdd += AddNotification;
        FetchFriendRequests();

        // Skill points are not checked here; the first check runs on server connection or on the
        // next profile/inventory update.
        NetworkManager.networkManager.serverController.onConnectedToServer += HandleonConnectedToServer;
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleonPlayerItemsUpdated;

  }

  private void HandleonConnectedToServer(ConnectToServerEvent connectToServerEvent)
  {
      CheckUnspentSkillPoints();
  }

  private void HandleonPlayerItemsUpdated()
  {
      CheckUnspentSkillPoints();
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
        NotificationController.Instance.onNotificationAdd -= AddNotification;
        NetworkManager.networkManager.serverController.onConnectedToServer -= HandleonConnectedToServer;
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleonPlayerItemsUpdated;
  }

  //==================================================
  // PUBLIC METHODS
  //==================================================
  public void AddNotification(Notification p_notification)
  {
    if (m_view == null)
    {
      Debug.LogError("NewsScreenController::AddNotification VIEW IS NULL.");
      return;
    }

    // Only server messages and friend requests are handled; any other notification type is
    // ignored.
    if (p_notification is ServerMessageNotification)
    {
      // The counter only grows while the screen is hidden, because a visible screen already shows
      // the new item.
      if(!m_view.IsVisible)
      {
        IncreaseNotificationCounter();
      }

      ServerMessageNotification message = p_notification as ServerMessageNotification;

      m_view.AddServerNotification(message.Message);
    }
    else if (p_notification is FriendRequestNotification)
    {
      if (!m_view.IsVisible)
      {
        IncreaseNotificationCounter();
      }

      FriendRequestNotification request = p_notification as FriendRequestNotification;

      // The screen name is read from the account for that player id at the moment the request is
      // added.
      m_view.AddFriendRequest(request.PlayerId, RumAccount.GetAccount(request.PlayerId).ScreenName);
    }
  }

  public void FriendRequest(string p_gukey, bool p_accepted)
  {
    // A null or empty key is logged and ignored; otherwise the flag picks between accepting and
    // declining the friendship.
    if (string.IsNullOrEmpty(p_gukey))
    {
      Debug.LogError("Gukey is null from friendship request");
      return;
    }

    if(p_accepted)
    {
      RelationshipManager.Instance.AcceptRumbleFriendship(p_gukey);
    }
    else
    {
      RelationshipManager.Instance.DeclineRumbleFriendship(p_gukey);
    }
  }

  public override void OnViewEnabled()
  {
    base.OnViewEnabled();
    m_unseenNotifications = 0;
    m_view.HideCounter();
  }

  /// <summary>
  /// Left empty and without calling base.OnViewDisabled, so closing the view changes no counter or
  /// list state.
  /// </summary>
  public override void OnViewDisabled()
  {
  }

  //==================================================
  // PRIVATE METHODS
  //==================================================
  private void FetchFriendRequests()
  {
    List<FriendRequestNotification> notifications = NotificationController.Instance.GetNotificationOfType<FriendRequestNotification>();

    if (notifications == null)
    {
      Debug.LogWarning("Friend Request List Returned null.");
      return;
    }
    else if (notifications.Count == 0)
    {
      Debug.LogWarning("Friend Request List Returned empty.");
      return;
    }

    foreach (FriendRequestNotification request in notifications)
    {
      // Each stored request counts as unseen whatever the view's visibility; three stored requests
      // leave the counter at 3.
      m_unseenNotifications++;
      m_view.SetCounterNumber(m_unseenNotifications);
      m_view.AddFriendRequest(request.PlayerId, RumAccount.GetAccount(request.PlayerId).ScreenName);
    }
  }

  private void CheckBogusSkillPoints()
  {
    m_skillDictionary.Clear();

    List<PlayerHero> allPlayerHeroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();

    for (int i = 0; i < allPlayerHeroes.Count; i++)
    {
      if (!PlayerItemUtils.IsItemOwned(allPlayerHeroes[i]))
      {
        continue;
      }

      // Every owned hero is counted and listed here, with no loadout check, and the counter is
      // shown for each one.
      m_unseenNotifications++;
      m_view.SetCounterNumber(m_unseenNotifications);
      m_view.ShowCounter();

      string heroName = (allPlayerHeroes[i].BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower();
      m_skillDictionary.Add(heroName, allPlayerHeroes[i]);
      m_view.AddReassignSkillsNotification(heroName);
    }
  }

  private void CheckUnspentSkillPoints()
  {
      m_skillDictionary.Clear();

      List<PlayerHero> allPlayerHeroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();

      for (int i = 0; i < allPlayerHeroes.Count; i++)
      {
          if (!PlayerItemUtils.IsItemOwned(allPlayerHeroes[i]))
          {
              continue;
          }

          bool hasBogusSkillPoints = false;

          List<PlayerLoadout> allHeroLoadouts = PlayerItemContainer.Instance.GetHeroLoadouts(allPlayerHeroes[i].ItemId);
          // Lowercased identifier string, the same key form that the view later passes back to
          // GoToSkills.
          string heroName = (allPlayerHeroes[i].BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower();

          // One loadout with zero used points is enough: used points 4, 0, 7 mark the hero at the
          // second loadout, while a hero with no loadouts is never marked.
          for (int j = 0; j < allHeroLoadouts.Count; j++)
          {
              // UNSPENT SKILLS AVAILABLE, MARK THE HERO AND STOP
              if (allHeroLoadouts[j].UsedSkillPoints == 0)
              {
                  hasBogusSkillPoints = true;
                  break;
              }
          }

          // Marked heroes get a list entry but do not change the unseen counter.
          if (hasBogusSkillPoints)
          {
              m_skillDictionary.Add(heroName, allPlayerHeroes[i]);
              m_view.AddReassignSkillsNotification(heroName);
          }
      }
  }

  public void IncreaseNotificationCounter()
  {
    m_unseenNotifications++;
    m_view.SetCounterNumber(m_unseenNotifications);
    m_view.ShowCounter();
  }

  public void GoToSkills(string p_key)
  {
    // Unknown keys are logged as errors. Once a hero is opened its entry is removed, so the same
    // key fails again until the next skill check rebuilds the dictionary.
    if (m_skillDictionary.ContainsKey(p_key))
    {
      PlayerHero playerHero;

      if (m_skillDictionary.TryGetValue(p_key, out playerHero))
      {
        Hero character = playerHero.BaseGameItem as Hero;

        QCApplication.Instance.UI.HeroOverview.SetCurrentHero(character.UniqueIdentifier);
        m_skillDictionary.Remove(p_key); 
      }
      else
      {
        Debug.LogError("NewsScreenController::GoToSkills:: Couldn't find value " + p_key + " in dictionary.");
      }
    }
    else
    {
      Debug.LogError("NewsScreenController::GoToSkills:: Couldn't find key " + p_key + " in dictionary.");
    }
  }
}
