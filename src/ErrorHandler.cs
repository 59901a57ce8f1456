/*
 * Shows error modals for network failures, high ping and a pay wall. Start subscribes to
 * connection-failed and disconnected events unless the game is in offline mode. Each of those
 * handlers shows its modal and then removes both subscriptions, so later events from the same
 * controller show nothing further. HandlePingTooHigh and PayWallDown are called from outside.
 */
using UnityEngine;

public class ErrorHandler : MonoBehaviour
{
    private void Start()
    {
        if (!LocalCharacter.OFFLINE_MODE)
        {
            NetworkManager.networkManager.serverController.onConnectionFailed += HandleonConnectionFailed;
            NetworkManager.networkManager.serverController.onDisconnectedFromServer += HandleonDisconnectedFromServer;
        }
    }

 	private void OnDestroy()
    {
        RemoveNetworkListeners();
    }
 
	public void HandlePingTooHigh(int p_currentPing, int p_targetPing)
	{
		// The localized format string receives the current ping first and the target ping second.
		string error = string.Format(NGUILocalization.Localize("ping_too_high_description"), p_currentPing, p_targetPing);
		QCApplication.Instance.UI.Modal.ErrorHandling.DisplayError(ErrorHandlingModalController.ErrorType.PingTooHigh, error);
	}

    private void HandleonDisconnectedFromServer(DisconnectedFromServerEvent evt)
    {
        // A disconnect during a region change shows no modal but still removes the listeners.
        if (!RegionController.IsChangingRegion)
        {
            QCApplication.Instance.UI.Modal.ErrorHandling.DisplayError(ErrorHandlingModalController.ErrorType.DisconnectedFromServer, string.Empty);
        }
        RemoveNetworkListeners();
    }

    private void HandleonConnectionFailed(ConnectionFailedEvent evt)
    {
        QCApplication.Instance.UI.Modal.ErrorHandling.DisplayError(ErrorHandlingModalController.ErrorType.ConnectionFailed, string.Empty);
        RemoveNetworkListeners();
    }

    private void RemoveNetworkListeners()
    {
        // Mirrors the offline check in Start, so the same condition governs adding and removing.
        if (!LocalCharacter.OFFLINE_MODE)
        {
            NetworkManager.networkManager.serverController.onConnectionFailed -= HandleonConnectionFailed;
            NetworkManager.networkManager.serverController.onDisconnectedFromServer -= HandleonDisconnectedFromServer;
        }
    }
	
	public void PayWallDown()
	{		
		QCApplication.Instance.UI.Modal.ErrorHandling.DisplayError(ErrorHandlingModalController.ErrorType.PayWallDown, string.Empty);
	}
}
