using System;
using System.Collections.Generic;
using Branevia.Ballistic.Party;
using Branevia.Integration.Rumble.Data;
using GameServer;
using jabber.client;
using jabber.protocol.client;
using jabber.server;
using StandIn.Chat;
using UnityEngine;

/// <summary>
/// The menu with the chat: MenuSession's login with a chat server stand-in at the launch data's chat
/// address, and players of the platform's seed data (p2 Bravo, p3 Charlie, p4 Delta, p5 Echo) signed in to it as
/// plain jabber clients that show themselves online. As at a page load, the player is not logged in yet, the party
/// services (one for the process) hold no party, member, invitation or listener of another test, the chat no
/// message and the image loader no load of another test. Dispose signs the players out and ends the menu session.
/// </summary>
internal sealed class SocialSession : IDisposable
{
	/// <summary>Up to 10 s of the chat's connect delay, at 30 frames a second.</summary>
	private const int CHAT_FRAMES = 400;

	private readonly Dictionary<string, JabberClient> m_players = new Dictionary<string, JabberClient>();

	public MenuSession Menu { get; private set; }

	/// <summary>
	/// Logs in with the players p_online signed in to the chat beforehand, and steps until the player's chat is
	/// online and has their presence.
	/// </summary>
	public static SocialSession LogIn(params string[] p_online)
	{
		return LogIn(null, p_online);
	}

	/// <summary>
	/// As LogIn(p_online), with p_adjust run on the fresh engine before the login (what the device holds, the game server's
	/// data).
	/// </summary>
	public static SocialSession LogIn(Action<EsGameServer> p_adjust, params string[] p_online)
	{
		SocialSession l_session = new SocialSession();
		ResetParty();
		l_session.Menu = MenuSession.LogIn(p_server =>
		{
			if (p_adjust != null)
			{
				p_adjust(p_server);
			}
			ChatServers.Register(LaunchData.Chat.ChatResource, new ChatServer(LaunchData.Chat.ChatPassword));
			foreach (string l_player in p_online)
			{
				l_session.SignIn(l_player);
			}
		});
		XmppController.Instance.ClearMessages();
		if (!Host.StepUntil(() => XmppController.Instance.IsOnline, CHAT_FRAMES))
		{
			l_session.Dispose();
			throw new TimeoutException("the chat did not sign in");
		}
		// The presences of the players signed in come right after the roster.
		Host.Step(2);
		return l_session;
	}

	private static RAPI LaunchData
	{
		get { return Branevia.Integration.Rumble.PlatformCanvas.Instance.RAPI; }
	}

	/// <summary>Signs p_player in to the chat and shows it online, with its seed screen name, owning heroes in level bracket 0.</summary>
	private void SignIn(string p_player)
	{
		JabberClient l_client = new JabberClient { User = p_player, Server = LaunchData.Chat.ChatResource, Password = LaunchData.Chat.ChatPassword };
		l_client.Connect();
		l_client.Presence(PresenceType.available, new XmppCustomPresence(PlayerStatus.Status.Online, 1000, 1, 0, "", ScreenName(p_player), new byte[] { 0 }, false).JSONString());
		m_players[p_player] = l_client;
	}

	/// <summary>The chat server's address (the launch data's chat resource).</summary>
	public string ChatAddress
	{
		get { return LaunchData.Chat.ChatResource; }
	}

	/// <summary>The chat client of a player signed in.</summary>
	public JabberClient Player(string p_player)
	{
		return m_players[p_player];
	}

	/// <summary>The screen name of another player of the platform's seed data.</summary>
	public static string ScreenName(string p_player)
	{
		switch (p_player)
		{
			case "p2": return "Bravo";
			case "p3": return "Charlie";
			case "p4": return "Delta";
			default: return "Echo";
		}
	}

	/// <summary>The party services with no party, member, invitation or listener left from another test.</summary>
	private static void ResetParty()
	{
		if (PartyServices.Instance.HasParty)
		{
			PartyServices.Instance.DroppedFromRoom();
		}
		PartyServices.Instance.MemberData.Members.Clear();
		PartyServices.Instance.Invites.Clear();
		PartyServices.Instance.ResetListeners();
	}

	public void Dispose()
	{
		foreach (JabberClient l_client in m_players.Values)
		{
			l_client.Close();
		}
		if (Menu != null)
		{
			Menu.Dispose();
		}
		ChatServers.Unregister(LaunchData.Chat.ChatResource);
		ResetParty();
	}
}
