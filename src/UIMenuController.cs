/*
 * Drives the main menu scene's startup and its network event handling. Start shows the loading
 * screen, records memory use and boot time, restores the cursor and input, and subscribes to
 * server controller events. It then takes one of three paths: report a lost connection, schedule
 * DoLogin after two seconds when not connected and the gukey is valid, or schedule
 * DisplayHomeScreen after two seconds when already connected. The login result returns through
 * ConnectedToServer, while connection failures and disconnects go to ServerError, which cancels
 * matchmaking. DisplayHomeScreen advances onboarding, applies the ban and suspension gates,
 * initializes notifications and relationships, checks notifications and shows the main menu;
 * OnDestroy removes the subscriptions Start added.
 */
using UnityEngine;
using Branevia;
using System.Collections.Generic;
using System.Collections;
using System;
using com.branevia.ballistic.notification.model;
using com.branevia.platform;
using com.branevia.platform.rapi;
using Branevia.Ballistic.Party;
using Branevia.Ballistic;
using Branevia.Integration.Rumble;
using Branevia.Ballistic.Presentation.Marketing;

public class UIMenuController : MonoBehaviour
{
    /// <summary>
    /// Static flag read and reset in Start, so the lost-connection message appears once per time it
    /// is set.
    /// </summary>
    public static bool LostConnectionToGame = false;

    /// <summary>
    /// Whole seconds since startup, truncated; 12.7 seconds is stored as 12. DoLogin reports it
    /// through SetBootPerformance.
    /// </summary>
    int m_bootTime = 0;

    void Start()
    {

        QCApplication.Instance.UI.InitializeGameLoadingScreen();

        // GetTotalMemory(false) reads the managed heap size without forcing a collection; the
        // value is recorded here and again below.
        LoadingController.SetMaxMemory(GC.GetTotalMemory(false));
        Screen.lockCursor = false;
        Screen.showCursor = true;
        OptionControls.EnableInput();
        LoadingController.SetMaxMemory(GC.GetTotalMemory(false));
        m_bootTime = (int)Time.realtimeSinceStartup;
        // Listeners are attached before any Invoke, so ConnectedToServer is already subscribed
        // when DoLogin calls Connect.
        AppendNetworkListeners();

        if( LostConnectionToGame )
        {
            LostConnectionToGame = false;
            ServerError("Connection to the game was lost. Please, try again in a few minutes.");
        }
        else if( !NetworkManager.networkManager.serverController.isConnected ) 
        {
            // If the gukey is not valid, neither login nor the home screen is scheduled.
            if( PlatformCanvas.Instance.IsGukeyValid() )
            {
                  // Invoke finds the method by its name string, so renaming DoLogin or
                  // DisplayHomeScreen means changing these strings too.
                  Invoke("DoLogin", 2.0f);
            }
        }
        else
        {
            Invoke("DisplayHomeScreen", 2.0f);
        }
    }

    void ClockSynchronized(ClockReadyEvent clockReadyEvent)
    {
        // Any missing link in the chain ends the handler without touching the clock.
        if (NetworkManager.networkManager == null || NetworkManager.networkManager.serverController == null || NetworkManager.networkManager.serverController.Clock == null)
        {
            return;
        }

        // Outside the "1_menu" scene, the handler unsubscribes itself so later clock events no
        // longer reach it.
        if (Application.loadedLevelName != "1_menu")
        {
            NetworkManager.networkManager.serverController.Clock.onClockReady -= ClockSynchronized;
            return;
        }




    }



    void DoLogin()
    {
        UserProfile.Instance.SetBootPerformance(m_bootTime, -1, (int)LoadingController.MaxMemory);
        NetworkManager.networkManager.serverController.Connect();
    }



    /// <summary>
    /// Each second it calls CheckSuspendStatus, which shows the suspension modal again; when the
    /// expiration minus server time is at most zero (1000 - 1001 = -1), the canvas is refreshed and
    /// the loop stops. If the suspension flag clears first, the loop ends without a refresh.
    /// </summary>
    IEnumerator RefreshSuspensionPage()
    {
        while( CheckSuspendStatus() )
        {
            yield return new WaitForSeconds(1.0f);
            if ( UserProfile.Instance.UserData.Flagging.SuspensionInfo.ExpirationDate - NetworkManager.networkManager.clock.ServerTime <= 0 )
            {
                Debug.Log("Suspension time is over. Refreshing web page.");
                PlatformManager.Instance.RefreshCanvas();
                break;
            }
        }
    }


    public void DisplayHomeScreen()
    {
        // The store-visit step is flagged only after the first match is completed and before that
        // step is done.
        if ( QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.CompletedFirstMatch) && !QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.WaitingAVisitToStore))
        {
            QCApplication.Instance.OnBoarding.NotifyWaitingVisitToStore();
        }

        // A true result from either gate stops the home screen from showing; the suspension gate
        // also starts the refresh coroutine.
        if (DontCheckBanStatus())
        {
            return;
        }

        if (DontCheckSuspendStatus())
        {
            StartCoroutine(RefreshSuspensionPage());
            return;
        }

        {
            NotificationController.Instance.Initialize();

            RelationshipManager.Instance.Initialize();
        }


        // Later notification updates rerun CheckNotifications without pop-ups.
        NotificationController.Instance.onNotificationUpdate += this.OnNotificationUpdate;

        if (UserProfile.Instance.CanPlay())
        {
            // ShowMercenaryPaymentStatus returns false, so this path calls CheckNotifications with
            // pop-ups allowed.
            if (!ShowMercenaryPaymentStatus())
            {
                CheckNotifications(true);
            }
            else
            {
                CheckNotifications(false);                
            }            

            QCApplication.Instance.UI.Modal.PatchNotes.Complete();
        }


        QCApplication.Instance.UI.MainMenu.Show();

        OptionControls.UpdateInputState();
    }

    bool CheckBanStatus()
    {
        // With no flagging data, the player counts as not banned.
        if (UserProfile.Instance.UserData.Flagging == null)
        {
            return false;
        }

        if (UserProfile.Instance.UserData.Flagging.BanInfo != null && UserProfile.Instance.UserData.Flagging.BanInfo.State)
        {
            QCApplication.Instance.UI.Modal.ErrorHandling.DisplayBan();

            return true;
        }
        return false;
    }

    bool CheckSuspendStatus()
    {
        if ( UserProfile.Instance.UserData.Flagging == null )
        {
            return false;
        }

        if( UserProfile.Instance.UserData.Flagging.SuspensionInfo != null && UserProfile.Instance.UserData.Flagging.SuspensionInfo.State )
        {
            DateTimeLeftUtil.TimeType type = DateTimeLeftUtil.TimeType.None;
            // GetTimeLeft returns the amount and sets its unit through the out parameter; both go
            // to the modal.
            int time = UserProfile.Instance.UserData.Flagging.SuspensionInfo.GetTimeLeft(out type);

            QCApplication.Instance.UI.Modal.ErrorHandling.DisplaySuspension(type, time);
            return true;
        }
        return false;
    }

    bool ShowMercenaryPaymentStatus()
    {
        //Pop-up disabled
        return false;
    }

    void OnNotificationUpdate(Notification p_notification)
    {
        CheckNotifications(false);
    }

    public void CheckNotifications(bool p_showPopUps)
    {
        // Each weapon notification counts as one point, and skill point notifications add their
        // own counts; two weapon notifications plus a skill notification of 3 give 5.
        int unspentPoints = 0;
        List<WeaponNotification> weaponUpgradeNotifications = NotificationController.Instance.GetNotificationOfType<WeaponNotification>();
        unspentPoints += weaponUpgradeNotifications.Count;
        List<SkillPointNotification> skillPointAdquired = NotificationController.Instance.GetNotificationOfType<SkillPointNotification>();

        foreach (SkillPointNotification skillPointNotification in skillPointAdquired)
        {
            unspentPoints += skillPointNotification.UnspentPointsCount;
        }

        if (unspentPoints > 0)
        {
        }

        // The counter is reused for the number of active arsenal card notifications.
        unspentPoints = 0;
        List<ArsenalNotification> cards = NotificationController.Instance.GetNotificationOfType<ArsenalNotification>();
        foreach (ArsenalNotification card in cards)
        {
            if (card.isNotificationActive())
            {
                unspentPoints++;
            }
        }

        if (unspentPoints > 0)
        {
        }

        // Pop-ups are handled only when allowed by the caller and the player can play.
        if (p_showPopUps && UserProfile.Instance.CanPlay())
        {
            List<ShopBaitNotification> popUps = NotificationController.Instance.GetNotificationOfType<ShopBaitNotification>();
            if (popUps.Count > 0)
            {
                foreach (ShopBaitNotification popup in popUps)
                {
                    // Only shop bait notifications with this item id are removed; the others stay.
                    if (popup.ItemId == "local_level_up")
                    {
                        NotificationController.Instance.RemoveNotification(popup);
                    }
                }
            }
            else
            {
                // Invite friend war event - old invites are removed in home screen because the server thinks
                // he is satisfying the newly inserted invites due to the server invalidating all active notifications
                // when the player enters the more game modes page
                List<InviteFriendsNotification> inviteNotifications = NotificationController.Instance.GetNotificationOfType<InviteFriendsNotification>();
                // Invite notifications are cleared only when no shop bait notifications exist.
                if (inviteNotifications.Count > 0)
                {
                    foreach (InviteFriendsNotification notification in inviteNotifications)
                    {
                        NotificationController.Instance.RemoveNotification(notification);
                    }
                }
               
            }
        }
    }

    void UpdateConnectedUsers(int p_connectedUsers)
    {
        // Keep-alive counts below one are ignored.
        if (p_connectedUsers < 1)
        {
            return;
        }
    }

    void ConnectedToServer( ConnectToServerEvent p_connectToServerEvent )
    {        
        // A successful connection initializes the platform canvas, passing whether this is the
        // first login.
        if( p_connectToServerEvent.Successful )
        {
            PlatformManager.Instance.InitializeCanvas(UserProfile.FirstLogin);
        }
        else
        {
            ServerError("Unable to login to the game server. Please, refresh your browser and try again in a few minutes.");
        }
    }

    void ConnectionFailed(ConnectionFailedEvent p_evt)
    {   
        ServerError("Unable to connect to the game server. Please, refresh your browser and try again in a few minutes.");
    }
    void DisconnetedFromServer(DisconnectedFromServerEvent evt)
    {         
        ServerError("Connection to the game server was lost. Please, refresh your browser and try again in a few minutes.");
    }

    public void ServerError(string p_message)
    {
        // The lost-connection branch of Start and each network failure handler end here, and they
        // all cancel any matchmaking in progress.
        QCApplication.Instance.Matchmaking.CancelMatchmaking();
    }

    void AppendNetworkListeners()
    {
        // Subscribed once per Start; the handlers are removed in OnDestroy, so each menu load keeps
        // a single subscription.
        NetworkManager.networkManager.serverController.onKeepAlive += this.UpdateConnectedUsers;
        {
            NetworkManager.networkManager.serverController.Clock.onClockReady += ClockSynchronized;
        }
        NetworkManager.networkManager.serverController.onConnectedToServer += ConnectedToServer;
        NetworkManager.networkManager.serverController.onConnectionFailed += ConnectionFailed;
        NetworkManager.networkManager.serverController.onDisconnectedFromServer += DisconnetedFromServer;
        NetworkManager.networkManager.serverController.onChatMessage += ChatMessageReceived;
    }

    void OnDestroy()
    {
        // If the network manager or its server controller is already gone, there is nothing to
        // unsubscribe.
        if (NetworkManager.networkManager == null || NetworkManager.networkManager.serverController == null)
        {
            return;
        }

        NetworkManager.networkManager.serverController.onKeepAlive -= this.UpdateConnectedUsers;
        // The clock is null-checked here since it may no longer exist at teardown.
        if (NetworkManager.networkManager.serverController.Clock != null)
        {
            NetworkManager.networkManager.serverController.Clock.onClockReady -= ClockSynchronized;
        }
        NetworkManager.networkManager.serverController.onConnectedToServer -= ConnectedToServer;
        NetworkManager.networkManager.serverController.onConnectionFailed -= ConnectionFailed;
        NetworkManager.networkManager.serverController.onDisconnectedFromServer -= DisconnetedFromServer;
        NetworkManager.networkManager.serverController.onChatMessage -= ChatMessageReceived;
    }

    void ChatMessageReceived(EsCustomMessage p_message)    
    {
        // Only server-type custom messages pass this check.
        if ( p_message.MessageType != EsCustomMessage.Type.Server )
        {
            return;
        }
    }

    public bool DontCheckBanStatus()
    {
        
        return false;
    }

    public bool DontCheckSuspendStatus()
    {
        return false;
    }

    private static bool m_displayedItemBundleOffer = false;
}
