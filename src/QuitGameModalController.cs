/*
 * Controller for the "_poupup_quit_match" popup. QuitGame sets m_returningToMenu and tells the
 * game controller to return to the menu. On the next frame it either disconnects from matchmaking
 * if still connected to a room, or loads the menu directly. LeftRoom loads the menu after a quit
 * or a kick, then unsubscribes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuitGameModalController : BallisticScreenController 
{
    protected QuitGameModal m_view
    {
        get { return base.m_view as QuitGameModal; }
    }
    
    protected override string Path
    {
        get { return "_poupup_quit_match"; }
    }
    
    private bool m_returningToMenu;
    
    protected override void Start()
	{
		base.Start();
		NetworkManager.networkManager.roomController.onLeaveRoom += LeftRoom;
        m_returningToMenu = false;
    }
    
    ~QuitGameModalController()
    {
        NetworkManager.networkManager.roomController.onLeaveRoom -= LeftRoom;
    }
    
    public void QuitGame()
    {
		// Repeated clicks are ignored once a return is under way.
		if(m_returningToMenu)
			return;
		m_returningToMenu = true;
		if(GameController.gameController != null)
		{
			GameController.gameController.ReturnToMenu();
		}
		StartCoroutine(ReturnToMenu());
	}
	
	IEnumerator ReturnToMenu()
	{
		// One frame passes before disconnecting, after ReturnToMenu has been called on the game
		// controller.
		yield return null;
		if(NetworkManager.networkManager.roomController.IsConnectedToRoom)
			QCApplication.Instance.Matchmaking.DisconnectFromGame(true);
		else
		    MapLoader.Instance.LoadMenu(true);
    }
    
    private void LeftRoom(LeaveRoomEventData p_leaveRoomEvent)
    {
		// A kick is treated like a requested quit, so leaving the room then also loads the menu.
		if(p_leaveRoomEvent.KickedFromRoom)
			m_returningToMenu = true;
		
		if(m_returningToMenu)
		{
			MapLoader.Instance.LoadMenu(true);
			NetworkManager.networkManager.roomController.onLeaveRoom -= LeftRoom;
		}
	}
}
