/*
 * Turns server, game-mode and XMPP notifications into localized HUD messages. Game-controller
 * custom messages are mapped to a message type, optionally with a time value or vote counts.
 * DisplayMessage or DisplayMessageArgs then translate that type into a book type and id for the
 * view. The game mode's empty-game event instead opens the error modal; it is subscribed by a
 * routine that waits for the game mode to exist. Handlers are removed again in OnDestroy.
 */
using System;
using System.Collections;
using UnityEngine;

public class ServerMessageHUDController : BallisticScreenController {

    protected override string Path {
        get {
            return "_hud_server_message";
        }

    }

    protected ServerMessageHUDView m_view {
        get {
            return base.m_view as ServerMessageHUDView;
        }
    }

    #region Message types

    /// <summary>
    /// Message kinds local to this controller; each display method maps only its own subset to
    /// localization ids.
    /// </summary>
    protected enum ServerMessageType
    {
        None,
        ServerRestart,
        NotEnoughPlayersDetected,
        NotEnoughPlayers,
        NotEnoughPlayersRevoked,
        VoteKickInProgress,
        VoteKickCompletedSuccess,
        VoteKickCompletedFail,
        InvitedToParty
    }

    #endregion

    #region Initialization

    protected override void Start() {
        base.Start();

        NetworkManager.networkManager.gameController.onServerCustomMessage += CustomMessage;

        StartCoroutine(AddGameModeListener());
        
        // The XMPP subscription is skipped when no controller instance exists at Start, and it is
        // not retried later.
        if(XmppController.Instance != null) {
            XmppController.Instance.onMessageReceived += OnXmppMessage;
        }
    }

    private IEnumerator AddGameModeListener() {
        // Polls each frame because the game mode may not exist yet when Start runs.
        while(GameController.gameController == null || GameController.gameController.gameMode == null) {
            yield return null;
        }
        GameController.gameController.gameMode.onEmptyGame += EmptyGame;
    }
      
    #endregion

    #region Custom Messages Workflow

    private void EmptyGame() {
        QCApplication.Instance.UI.Modal.ErrorHandling.DisplayError(ErrorHandlingModalController.ErrorType.EmptyGame, string.Empty);
    }

    private void CustomMessage(ServerCustomMessage p_message) {
        switch (p_message.MessageType) {

        // These just change the text
        case ServerCustomMessage.CustomMessageType.EmptyGameDetected:
            DisplayMessage(ServerMessageType.NotEnoughPlayersDetected);
            break;
        case ServerCustomMessage.CustomMessageType.EmptyGameRevoked:
            DisplayMessage(ServerMessageType.NotEnoughPlayersRevoked);
            break;

        //This one is a a timed message
        case ServerCustomMessage.CustomMessageType.EmptyGameRenew:
            // The explicit cast assumes EmptyGameRenew messages are TimedCustomMessage; any other
            // runtime type throws InvalidCastException.
            TimedCustomMessage timedMessage = (TimedCustomMessage)p_message;
            DateTimeLeftUtil.TimeType type = DateTimeLeftUtil.TimeType.None;
            // Time is scaled by 1000 before conversion, e.g. 45 becomes 45000. GetNumberAndTime
            // returns the number to show and sets the unit through the out parameter.
            int time = DateTimeLeftUtil.GetNumberAndTime(0, timedMessage.Time * 1000, out type);                
            DisplayMessage(ServerMessageType.NotEnoughPlayers, time, type);
            break;

        case ServerCustomMessage.CustomMessageType.ServerRestart:
            Debug.Log("Custom restart message");
            // Reuses the variables declared in the EmptyGameRenew case, since all switch cases
            // share one scope.
            timedMessage = (TimedCustomMessage)p_message;
            type = DateTimeLeftUtil.TimeType.None;
            time = DateTimeLeftUtil.GetNumberAndTime(0, timedMessage.Time * 1000, out type);            
            DisplayMessage(ServerMessageType.ServerRestart, time, type);

            break;
        case ServerCustomMessage.CustomMessageType.VoteKick:
            VoteKickMessage voteKickMessage = (VoteKickMessage)p_message;
            string targetPlayerNickname = voteKickMessage.TargetPlayerNickname;
            // Success is checked before failure, so if both thresholds are reached the kick counts
            // as successful. For example, 3 of 3 yes shows success, 1 of 3 yes with 4 of 4 no
            // shows failure, and anything else shows all four counts.
            if (voteKickMessage.CurrentYesVotes >= voteKickMessage.TotalYesVotes) {
                DisplayMessageArgs(ServerMessageType.VoteKickCompletedSuccess, targetPlayerNickname);
            }
            else if (voteKickMessage.CurrentNoVotes >= voteKickMessage.TotalNoVotes) {
                DisplayMessageArgs(ServerMessageType.VoteKickCompletedFail, targetPlayerNickname);
            }
            else {
                DisplayMessageArgs(ServerMessageType.VoteKickInProgress,
                    targetPlayerNickname,
                    voteKickMessage.CurrentYesVotes,
                    voteKickMessage.TotalYesVotes,
                    voteKickMessage.CurrentNoVotes, 
                    voteKickMessage.TotalNoVotes);
            }
            break;
        }
    }

    #endregion

    #region XMPP Custom Messages Workflow

    private void OnXmppMessage(XmppMessage p_msg) {
        // Only custom event payloads are handled. Type 1 shows a party invitation naming the
        // sender, and other types are ignored.
        if(p_msg.Message != null && p_msg.Message.data != null && p_msg.Message.data is XmppCustomEventData) {
            XmppCustomEventData data = (XmppCustomEventData)p_msg.Message.data;
            switch(data.Type) {
            case 1:
                object[] args = { p_msg.Sender.ScreenName };
                DisplayMessageArgs(ServerMessageType.InvitedToParty, args);
                break;
            }
        }
    }

    #endregion

    #region Display Message

    /// <summary>
    /// Handles plain and timed messages. The number and time unit matter only for NotEnoughPlayers
    /// and ServerRestart; the other types pass the defaults 0 and None.
    /// </summary>
    protected void DisplayMessage(ServerMessageType p_type, int p_number = 0, DateTimeLeftUtil.TimeType p_time = DateTimeLeftUtil.TimeType.None) {
        var bookType = string.Empty;
        var bookId = string.Empty;

        switch (p_type) {
        case ServerMessageType.NotEnoughPlayersDetected:
            bookType = "server_notification";
            bookId = "not_enough_players_detected";
            break;
        case ServerMessageType.NotEnoughPlayersRevoked:
            bookType = "server_notification";
            bookId = "not_enough_players_revoked";
            break;
        case ServerMessageType.NotEnoughPlayers:
            bookType = "server_notification";
            bookId = "not_enough_players";
            break;
        case ServerMessageType.ServerRestart:
            bookType = "server_notification";
            bookId = "server_restarting_in_x";
            break;
        }

        m_view.DisplayMessage(bookType, bookId, p_number, p_time);
    }

    /// <summary>
    /// Handles messages with format arguments, which reach the view in the order the caller gives
    /// them, e.g. the nickname and then the yes/no counts for a vote in progress.
    /// </summary>
    protected void DisplayMessageArgs(ServerMessageType p_type, params object[] p_args) {
        var bookType = string.Empty;
        var bookId = string.Empty;

        switch (p_type) {
        case ServerMessageType.VoteKickInProgress:
            bookType = "server_notification";
            bookId = "vote_kick_in_progress";
            break;
        case ServerMessageType.VoteKickCompletedSuccess:
            bookType = "server_notification";
            bookId = "vote_kick_completed_success";
            break;
        case ServerMessageType.VoteKickCompletedFail:
            bookType = "server_notification";
            bookId = "vote_kick_completed_fail";
            break;
        case ServerMessageType.InvitedToParty:
            bookType = "server_notification";
            bookId = "hud_notification_invited_to_party";
            break;
        }

        m_view.DisplayMessage(bookType, bookId, p_args);
    }    

    #endregion

    #region Unity Flow

    protected override void OnDestroy() {
        base.OnDestroy();
        // The empty-game handler is removed only if the game mode still exists. Removing a handler
        // that AddGameModeListener never added has no effect.
        if(GameController.gameController != null && GameController.gameController.gameMode != null) {
            GameController.gameController.gameMode.onEmptyGame -= EmptyGame;
        }
        NetworkManager.networkManager.gameController.onServerCustomMessage -= CustomMessage;
        
        if(XmppController.Instance != null) {
            XmppController.Instance.onMessageReceived -= OnXmppMessage;
        }
    }

    #endregion

}
