/*
 * Read-only record of a friendship between two accounts, with each side's acceptance status and a
 * creation value. The five-argument constructor sets DateCreated to 0. Properties are set only in
 * the constructor.
 */
using UnityEngine;
using LitJson;

namespace com.branevia.platform.rapi
{
public class RumFriendship {
	
    public RumFriendship(string p_gukey, RumAccount p_fromPlayer, FriendshipAcceptanceStatus p_fromAcceptanceStatus,
						 RumAccount p_toPlayer, FriendshipAcceptanceStatus p_toAcceptanceStatus) : 
	this(p_gukey, p_fromPlayer, p_fromAcceptanceStatus, p_toPlayer, p_toAcceptanceStatus, 0){}
	
	public RumFriendship(string p_gukey, RumAccount p_fromPlayer, FriendshipAcceptanceStatus p_fromAcceptanceStatus,
						RumAccount p_toPlayer, FriendshipAcceptanceStatus p_toAcceptanceStatus, long p_dateCreated)
	{
		Gukey = p_gukey;
		FromPlayer = p_fromPlayer;
		FromAcceptanceStatus = p_fromAcceptanceStatus;
		ToPlayer = p_toPlayer;
		ToAcceptanceStatus = p_toAcceptanceStatus;
		DateCreated = p_dateCreated;
	}	
	
	public string Gukey { get; private set; }
	public RumAccount FromPlayer { get; private set; }
	public RumAccount ToPlayer { get; private set; }
	public FriendshipAcceptanceStatus FromAcceptanceStatus { get; private set; }
	public FriendshipAcceptanceStatus ToAcceptanceStatus { get; private set; }
	
	public long DateCreated { get; private set; }

	/// <summary>
	/// Each player appears through RumAccount.ToString, so gukey, screen name and status are
	/// included.
	/// </summary>
	public override string ToString()
	{
        return string.Format("[RumFriendship: Gukey={0}, FromPlayer={1}, FromAcceptanceStatus={2}, ToPlayer={3}, ToAcceptanceStatus={4}, DateCreated={5}]", Gukey, FromPlayer, FromAcceptanceStatus, ToPlayer, ToAcceptanceStatus, DateCreated);
	}
}
}
