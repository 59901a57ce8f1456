/*
 * Kicks the local player out of the room after a set time with no input, using the AFK settings.
 * Start reads the settings and subscribes to the room-leave event, and to server custom messages
 * when auto close is on. It also starts a coroutine that attaches a game-end handler once the game
 * mode exists. Update counts time, resets it on any key and leaves the room when the limit is
 * reached; the leave handler then shows the AFK modal. Server empty-game messages pause the count,
 * and OnDestroy and the leave handler remove the subscriptions.
 */
using System.Collections;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;
using UnityEngine;

public class AFKController : MonoBehaviour
{
	private GeneralSettings m_settings;
    private EmptyGameSettings m_emptyGameSettings;

    /// <summary>
    /// Seconds since the last key press while counting; set back to zero by ResetTimer and by any
    /// key.
    /// </summary>
    private float m_timer;
    private float m_timeLimit;
    private bool m_kicked;
    /// <summary>
    /// Set by server empty-game messages; while true, Update does not count.
    /// </summary>
    private bool m_emptyGameDetected;

	private void Start() 
    {
		m_timer = 0;
		m_kicked = false;
        m_emptyGameDetected = false;

	    m_timeLimit = 60.0f;
		m_settings = SettingsContainer.Instance.GetSettingsOfType<GeneralSettings>()[0];
        m_emptyGameSettings = SettingsContainer.Instance.GetSettingsOfType<EmptyGameSettings>()[0];

		m_timeLimit = m_settings.AFK.TimeLimit;

		// Unity defers Destroy to the end of the frame, so the rest of Start still runs and
		// OnDestroy later removes these subscriptions.
		if(!m_settings.AFK.IsEnabled)
			Destroy(gameObject);

        NetworkManager.networkManager.roomController.onLeaveRoom += HandleRoomDisconnection;

        if (m_emptyGameSettings.AutoCloseRoom)
        {
            NetworkManager.networkManager.gameController.onServerCustomMessage += CustomMessage;
        }

        StartCoroutine(AddGameModeListener());
	}

    private IEnumerator AddGameModeListener()
    {
        // Checks once per frame until both the game controller and its game mode exist, because
        // the game mode may be created after this component starts.
        while (GameController.gameController == null || GameController.gameController.gameMode == null)
        {
            yield return null;
        }

        GameController.gameController.gameMode.onGameEnd += HandleGameEnd;
    }

    private void HandleGameEnd(GameModeEndEvent p_evt)
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    private void CustomMessage(ServerCustomMessage p_message)
    {
        switch (p_message.MessageType)
        {
            case ServerCustomMessage.CustomMessageType.EmptyGameDetected:
            case ServerCustomMessage.CustomMessageType.EmptyGameRenew:
                // Detected and Renew both pause the count; Revoked resumes it from the timer's
                // current value, since the timer is not reset here.
                m_emptyGameDetected = true;
                break;
            case ServerCustomMessage.CustomMessageType.EmptyGameRevoked:
                m_emptyGameDetected = false;
                break;
            default:
                break;
        }
    }

    private void HandleRoomDisconnection(LeaveRoomEventData leaveRoomEvent)
    {
        // m_kicked is only set by Update, so the AFK modal appears only when this component caused
        // the leave.
        if (m_kicked)
        {
            QCApplication.Instance.UI.Modal.ErrorHandling.DisplayAfk();
        }

        NetworkManager.networkManager.roomController.onLeaveRoom -= HandleRoomDisconnection;
        NetworkManager.networkManager.gameController.onServerCustomMessage -= CustomMessage;
    }

    /// <summary>
    /// Lets other code restart the countdown without a key press.
    /// </summary>
    public void ResetTimer()
    {
        m_timer = 0;
    }

    private void Update()
	{
		if (m_kicked || !NetworkManager.networkManager.roomController.IsConnectedToRoom || m_emptyGameDetected)
		    return;

        m_timer += Time.deltaTime;

        // Input.anyKey is true while any key or mouse button is held, so holding one keeps the
        // timer at zero.
        if (Input.anyKey)
        {
			m_timer = 0;
        }

        // Example: with a limit of 60, a player who touches no key for 60 seconds of frame time is
        // removed, and disabling the component stops further Update calls.
        if (m_timer >= m_timeLimit)
        {
            m_kicked = true;
			enabled = false;
            NetworkManager.networkManager.roomController.LeaveRoom(false);
        }
	}

    public void OnDestroy()
    {
        // The game mode may never have existed if the coroutine was still waiting.
        if (GameController.gameController != null && GameController.gameController.gameMode != null)
        {
            GameController.gameController.gameMode.onGameEnd -= HandleGameEnd;
        }

        NetworkManager.networkManager.roomController.onLeaveRoom -= HandleRoomDisconnection;

        if (m_emptyGameSettings.AutoCloseRoom)
        {
            NetworkManager.networkManager.gameController.onServerCustomMessage -= CustomMessage;
        }
    }
}
