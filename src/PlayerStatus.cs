/*
 * Holds a player's presence status and offers static checks on Status values. IsNotOffline returns
 * true for Online, Afk and Ingame, and false for Server and Offline.
 */
using UnityEngine;

public class PlayerStatus : MonoBehaviour {

	public enum Status { Server, Online, Ingame, Afk, Offline };

	Status m_status;

	public void SetStatus(Status p_status){
		if (m_status != p_status) {
			m_status = p_status; 
		}
	}

	public static bool IsOnline(Status status){
		return status.Equals(Status.Online);
	}

	public static bool IsIngame(Status status){
		return status.Equals(Status.Ingame);
	}
	
	public static bool IsAfk(Status status){
		return status.Equals(Status.Afk);
	}

	public static bool IsNotOffline(Status status){
		return IsOnline(status) || IsAfk(status) || IsIngame(status);
	}
}
