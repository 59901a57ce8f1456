using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.StandIn;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.platform;

namespace Gameplay
{
	/// <summary>
	/// The game server of a match, as the client sees it through the ElectroServer stand-in: it keeps
	/// the game plugin requests the client sends and pushes game plugin messages to it.
	/// </summary>
	public class MatchServer : IServerStandIn
	{
		public const string PLUGIN = "GameplayTestPlugin";

		public ClientConnection Connection;
		public readonly List<EsObject> Received = new List<EsObject>();

		/// <summary>
		/// Answers each game plugin request as it arrives.
		/// </summary>
		public Action<EsObject> OnPluginRequest;

		public void OnConnect(ClientConnection p_connection)
		{
			Connection = p_connection;
		}

		public void OnRequest(ClientConnection p_connection, EsRequest p_request)
		{
			PluginRequest l_request = p_request as PluginRequest;
			if (l_request == null || l_request.PluginName != PLUGIN)
			{
				return;
			}
			Received.Add(l_request.Parameters);
			if (OnPluginRequest != null)
			{
				OnPluginRequest(l_request.Parameters);
			}
		}

		public void OnDisconnect(ClientConnection p_connection)
		{
		}

		public void Send(NetworkGameAction p_action, EsObject p_data)
		{
			p_data.setByte("a", (byte)p_action);
			Connection.Push(new PluginMessageEvent { PluginName = PLUGIN, Parameters = p_data });
		}

		public List<EsObject> ReceivedOf(NetworkGameAction p_action)
		{
			return Received.FindAll(p_data => p_data.getByte("a") == (byte)p_action);
		}
	}

	/// <summary>
	/// Answers the engine's socket policy request on a loopback port, as a game server host does.
	/// </summary>
	public class PolicyServer : IDisposable
	{
		private readonly TcpListener m_listener;
		private readonly Thread m_thread;

		public PolicyServer()
		{
			m_listener = new TcpListener(IPAddress.Loopback, 0);
			m_listener.Start();
			m_thread = new Thread(Serve) { IsBackground = true };
			m_thread.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					using (TcpClient l_client = m_listener.AcceptTcpClient())
					{
						NetworkStream l_stream = l_client.GetStream();
						byte[] l_buffer = new byte[256];
						l_stream.Read(l_buffer, 0, l_buffer.Length);
						byte[] l_reply = Encoding.ASCII.GetBytes("<cross-domain-policy/>\0");
						l_stream.Write(l_reply, 0, l_reply.Length);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public void Dispose()
		{
			UserProfile.LocalGameClient = null;
			GameController.localGameClient = null;
			m_listener.Stop();
		}
	}

	/// <summary>
	/// A match in progress: the client launched from the page, connected to a MatchServer and in its
	/// room with three players (1, the local one, and 3 on MFA; 2 on SMOKE), a game controller with
	/// a map, and the heroes' data (a Berserker).
	/// </summary>
	public class MatchHarness : IDisposable
	{
		public const int ME = 1;
		public const int ENEMY = 2;
		public const int ALLY = 3;

		public readonly MatchServer Server = new MatchServer();
		public readonly PolicyServer Policy = new PolicyServer();
		public NetworkManager Network;
		public GameController Game;
		public Map Map;
		public HeroDataFactory Heroes;

		public MatchHarness()
		{
			Host.Reset();
			ServerRegistry.Clear();
			SettingsContainer.Instance.ResetContainer();
			PlayerState.overridenClientID = -1;
			ServerRegistry.Register("127.0.0.1", Policy.Port, Server);
			ElectroServerConstants.GameControllerPluginName = MatchServer.PLUGIN;

			// The game as it starts in the page: the launch data comes up first.
			PlatformLaunch.Launch();
			Host.Place<GameSystem>("GameSystem").Version = ScriptableObject.CreateInstance<ClientVersion>();

			Network = Host.Place<NetworkManager>("NetworkManager");
			Network.serverController.Connect("127.0.0.1", Policy.Port);
			// What LoginController reports once the login plugin is done with the client.
			Network.serverController.ConnectedToServer(new ConnectToServerEvent(true));
			Server.Connection.Push(new JoinRoomEvent { ZoneId = 1, RoomId = 1, RoomName = "match" });
			Host.Step();

			// The room's players, the local one among them.
			UserProfile.Instance.Gukey = PlatformLaunch.PlayerGukey;
			EsObject l_list = new EsObject();
			l_list.setEsObjectArray("ul", new EsObject[] { Client(ME, PlatformLaunch.PlayerGukey, true), Client(ENEMY, "enemy", false), Client(ALLY, "ally", true) });
			Server.Send(NetworkGameAction.GET_GAME_USER_LIST, l_list);
			Host.Step();

			Map = new GameObject("Map").AddComponent<Map>();
			Map.enabled = false;
			Map.bounds = new MapBounds { MinX = -100f, MaxX = 100f, MinY = -20f, MaxY = 60f, MinZ = -100f, MaxZ = 100f };

			Game = new GameObject("GameController").AddComponent<GameController>();
			Game.enabled = false;
			Game.activePlayers = new Dictionary<int, FPSCharacter>();
			Game.currentMap = Map;

			BaseHeroData l_base = ScriptableObject.CreateInstance<BaseHeroData>();
			l_base.WeaponDamage = 1f;
			l_base.SprintMoveSpeed = 6f;
			HeroData l_hero = ScriptableObject.CreateInstance<HeroData>();
			l_hero.name = HeroClass.Berserker.ToString();
			l_hero.WeaponDamageMultiplier = new LevelBasedProperty { MaxValue = 1f, MinValue = 1f };
			l_hero.SprintSpeedMultiplier = new LevelBasedProperty { MaxValue = 1f, MinValue = 1f };
			GameObject l_heroes = new GameObject("HeroDataFactory");
			l_heroes.SetActive(false);
			Heroes = l_heroes.AddComponent<HeroDataFactory>();
			Heroes.BaseData = l_base;
			Heroes.HeroDatas = new HeroData[] { l_hero };
			l_heroes.SetActive(true);
		}

		public GameClient Me
		{
			get { return Network.gameController.GetClient(ME); }
		}

		public GameClient Enemy
		{
			get { return Network.gameController.GetClient(ENEMY); }
		}

		public GameClient Ally
		{
			get { return Network.gameController.GetClient(ALLY); }
		}

		/// <summary>
		/// The players of the room again, as the game plugin lists them; the local one not spawned yet.
		/// </summary>
		public void SendClientList()
		{
			EsObject l_me = Client(ME, PlatformLaunch.PlayerGukey, true);
			l_me.setBoolean("s", false);
			EsObject l_list = new EsObject();
			l_list.setEsObjectArray("ul", new EsObject[] { l_me, Client(ENEMY, "enemy", false), Client(ALLY, "ally", true) });
			Server.Send(NetworkGameAction.GET_GAME_USER_LIST, l_list);
		}

		/// <summary>
		/// A game client as the game plugin lists it.
		/// </summary>
		public static EsObject Client(int p_id, string p_gukey, bool p_mfa)
		{
			EsObject l_client = new EsObject();
			l_client.setInteger("gi", p_id);
			l_client.setString("g", p_gukey);
			l_client.setString("n", p_gukey);
			l_client.setBoolean("t", p_mfa);
			l_client.setBoolean("s", true);
			l_client.setString("w", string.Empty);
			l_client.setBoolean("r", true);
			return l_client;
		}

		/// <summary>
		/// Gives the character its hero (a Berserker) and the skill controller, as a spawn does.
		/// </summary>
		public void GiveHero(FPSCharacter p_character)
		{
			p_character.Skills = Heroes.BuildPropertyController(p_character, HeroClass.Berserker, 1, 30);
			p_character.CreateSkillController();
		}

		public void Dispose()
		{
			UserProfile.LocalGameClient = null;
			GameController.localGameClient = null;
			Policy.Dispose();
			ServerRegistry.Clear();
			PlayerState.overridenClientID = -1;
			Host.Reset();
		}
	}
}
