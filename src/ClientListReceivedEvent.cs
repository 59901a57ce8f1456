/*
 * Unpacks the room's user list and finds the entry marked as the local player. That entry goes
 * into three static slots, and its id goes into MyCurrentId.
 */
using System;
using com.branevia.fps.network;
using Electrotank.Electroserver5.Api;
using System.Collections.Generic;

public class ClientListReceivedEvent : INetworkEvent
{
    private class ServerConstants
    {
        public const string USER_LIST = "ul";
    }
	
	public List<GameClient> GameClientList;
    public int MyCurrentId;

    public ClientListReceivedEvent(EsObject data, com.branevia.platform.UserProfile clientInfo)
    {		
		GameClientList = GameClient.UnpackEsObjectArray(data.getEsObjectArray(ServerConstants.USER_LIST),clientInfo.Gukey);
		
		// Only the first entry marked as local is used; if there is none, the statics are
		// untouched and MyCurrentId stays 0.
		foreach(GameClient o in GameClientList)
		{			
			if(!o.isMe) continue;
			
			GameController.localGameClient = o;	
			com.branevia.platform.UserProfile.CachedLocalGameClient = o;
			com.branevia.platform.UserProfile.LocalGameClient = o;
			MyCurrentId = o.gameClientId;
			break;
		}
    }

    public EsObject ToEsObject()
    {
        throw new NotImplementedException();
    }

    public bool IsValid()
    {
        return true;
    }
}
