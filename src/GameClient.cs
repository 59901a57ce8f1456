/*
 * Player record for a match, built from a server EsObject. The short string keys it reads are
 * listed in the nested ServerConstants class. The constructor reads every field, and the static
 * unpack helpers turn an array of EsObjects into a list; one overload also marks the local player
 * by comparing gukeys. The team can change later through the property, UpdateTeam or SwapTeam.
 * Party membership is checked against the PartyServices singleton each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branevia.Ballistic.Party;
using Electrotank.Electroserver5.Api;
using UnityEngine;

[Serializable]
public class GameClient
{
    public int gameClientId;
    public int level;
	public string playerGukey;
    private string m_rumPlayerGukey;
	public string nickname;
	public bool isMe;
    public bool spawned;
    public float maxHealth;
    private Team m_team;
    public string weaponName;
    public string weaponSkin;
    public float weaponLevel;
    public bool ready;
	public float ping;

	public int kills;
	public int deaths;
	public int score;

    public GameLoadout currentLoadout;

    /*---- Client checksum trust variables ----*/
    public PlayerState lastStateReceived;
    public int StateChecksumTrustCounter;   //defaults to zero

    /// <summary>
    /// Leaves every field at its default value.
    /// </summary>
    public GameClient()
    {
    }

    public string RumPlayerGukey 
    {
        get 
        {
            return m_rumPlayerGukey;
        }
    }

    /// <summary>
    /// Nothing is cached, so each read queries PartyServices again.
    /// </summary>
    public bool isOnMyParty
    {
        get
        {
            return IsOnMyParty();
        }
    }
    
    public Team team
    {
        get
        {
            return m_team;
        }
        set
        {
            m_team = value;
        }
    }

    // Updates values from a EsObject
    public GameClient(EsObject esObject)
    {
        // Reads that pass a second argument supply a fallback value, for example level 1,
        // maxHealth 1.0 and an empty skin name.
        gameClientId = esObject.getInteger(ServerConstants.GAME_CLIENT_ID);
        playerGukey = esObject.getString(ServerConstants.PLAYER_GUKEY);
        // The team arrives as a boolean: true maps to MFA and false to SMOKE.
        m_team = esObject.getBoolean(ServerConstants.TEAM) ? Team.MFA : Team.SMOKE;
        spawned = esObject.getBoolean(ServerConstants.SPAWNED);
        ready = esObject.getBoolean(ServerConstants.USER_READY);
        level = esObject.getInteger(ServerConstants.GAME_CLIENT_LEVEL, 1);

        kills = esObject.getInteger(ServerConstants.KILLS, 0);
		deaths = esObject.getInteger(ServerConstants.DEATHS, 0);
		score = esObject.getInteger(ServerConstants.SCORE, 0);
        nickname = esObject.getString(ServerConstants.NICKNAME);
        weaponName = esObject.getString(ServerConstants.WEAPON_SLOT);
        weaponSkin = esObject.getString(ServerConstants.WEAPON_SKIN_NAME, string.Empty);
        weaponLevel = esObject.getFloat(ServerConstants.WEAPON_LEVEL, 0f);
        maxHealth = esObject.getFloat(ServerConstants.MAX_HEALTH, 1.0f);

        // currentLoadout stays null when the loadout key is absent.
        if (esObject.variableExists(ServerConstants.LOADOUT))
        {
            currentLoadout = new GameLoadout(esObject.getEsObject(ServerConstants.LOADOUT));
        }

        // Falls back to an empty string, and IsOnMyParty then looks up that empty key.
        m_rumPlayerGukey = esObject.getString(ServerConstants.RUM_PLAYER_GUKEY, string.Empty);
    }

    /// <summary>
    /// These keys must match the names the server writes; changing one changes which value the
    /// constructor reads.
    /// </summary>
    private class ServerConstants
    {
        public const string SPAWNED = "s";
        public const string TEAM = "t";
        public const string WEAPON_SLOT = "w";
        public const string USER_READY = "r";
        public const string USER_ID = "i";
        public const string NICKNAME = "n";
        public const string SELECTED_CHAR = "c";
        public const string STATS = "x";
        public const string LOADOUT = "l";
        public const string PLAYER_GUKEY = "g";
        public const string GAME_CLIENT_ID = "gi";
        public const string GAME_CLIENT_LEVEL = "v";
        public const string KILLS = "k";
        public const string DEATHS = "d";
        public const string SCORE = "po";
        public const string RUM_PLAYER_GUKEY = "rg";
        public const string MAX_HEALTH = "h";
        public const string WEAPON_SKIN_NAME = "ws";
        public const string WEAPON_LEVEL = "wl";
    }

    public EsObject ToEsObject()
    {
        return null;
    }

	public void UpdateTeam(Team p_team)
	{
		m_team = p_team;
	}

	/// <summary>
	/// Only swaps between MFA and SMOKE. Any other Team value is left unchanged.
	/// </summary>
	public void SwapTeam()
	{
		if(m_team == Team.MFA)
		{
		    m_team = Team.SMOKE;
		}
		else if(m_team == Team.SMOKE)
		{
			m_team = Team.MFA;
		}
	}

    public static List<GameClient> UnpackEsObjectArray(EsObject[] esObjects)
    {
        // Every client made by this overload keeps isMe as false.
        return esObjects.Select(esObject => new GameClient(esObject)).ToList();
    }

    public static List<GameClient> UnpackEsObjectArray(EsObject[] esObjects, string me)
    {
        var gameClients = new List<GameClient>();
        foreach (var eso in esObjects)
        {
            var gameClient = new GameClient(eso);
            // A null playerGukey throws here. A null me simply gives false.
            gameClient.isMe = gameClient.playerGukey.Equals(me);
            gameClients.Add(gameClient);
        }
        return gameClients;
    }

    private bool IsOnMyParty()
    {
        if (Singleton<PartyServices>.Instance.HasParty)
        {
            // Party members are keyed by the rum gukey, not by playerGukey.
            return Singleton<PartyServices>.Instance.MemberData.Members.ContainsKey(m_rumPlayerGukey);
        }

        return false;
    }

    public override string ToString()
    {
        return "CLIENT DATA: " + "\nNickname -> " + nickname + "\nGukey -> " + playerGukey + "\nIsMe -> " + isMe + "\nIn room id -> " + gameClientId + "\nSpawned -> " +
               spawned + "\nTeam -> " + m_team + "\nWeaponId -> " + weaponName + "\nKills -> " + kills + "\nDeaths -> " + deaths + "\nPoints -> " + score + "\nReady -> " + ready + "\ncurrentLoadout -> " + currentLoadout + "\nlastStateReceived -> " + lastStateReceived + "\nm_rumPlayerGukey -> " + m_rumPlayerGukey + "\nm_team -> " + m_team + "\nmaxHealth -> " + maxHealth + "\nStateChecksumTrustCounter -> " + StateChecksumTrustCounter + "\nweaponLevel -> " + weaponLevel + "\nweaponSkin -> " + weaponSkin + "\nping -> " + ping + "\nlevel -> " + level;
    }
}
