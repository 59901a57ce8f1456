using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.platform;

namespace Gameplay
{
	/// <summary>
	/// A match in progress on the game server stand-in: the client logged in (GameServerSession) and in a team
	/// deathmatch room with two other players, each on an engine of its own (OtherPlayer): the local player (ME, MFA),
	/// the enemy (SMOKE) and the ally (MFA), in that order, the enemy and the ally spawned. The heroes have no armor and
	/// no spawn protection, so a hit's damage goes to life at once. The client also has a game controller with a map,
	/// and the heroes' data (a Berserker).
	/// </summary>
	public class MatchHarness : IDisposable
	{
		/// <summary>The players' game client ids: the server numbers them in the order they join the room.</summary>
		public const int ME = 0;
		public const int ENEMY = 1;
		public const int ALLY = 2;

		private readonly GameServerSession m_session;
		private readonly int m_requestsBefore;
		public readonly OtherPlayer EnemyPlayer;
		public readonly OtherPlayer AllyPlayer;
		public NetworkManager Network;
		public GameController Game;
		public Map Map;
		public HeroDataFactory Heroes;

		public MatchHarness()
		{
			PlayerState.overridenClientID = -1;
			m_session = GameServerSession.LogIn(p_server =>
			{
				p_server.SpawnInvincibleTime = 0;
				foreach (EsObject l_item in p_server.GameItems.FindAll(p_item => p_item.getByte("a") == 10))
				{
					l_item.setIntegerArray("t", new int[] { 0 });
				}
			});
			Network = m_session.Network;

			// The local player asks for the game, the others follow and spawn with their first loadout.
			bool l_listReceived = false;
			Network.gameController.onClientListReceived += p_evt => l_listReceived = true;
			Network.serverController.RequestGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch, 0);
			EnemyPlayer = Join("enemy");
			AllyPlayer = Join("ally");
			if (!Host.StepUntil(() => l_listReceived && Enemy != null && Ally != null && Enemy.spawned && Ally.spawned, 30))
			{
				Dispose();
				throw new TimeoutException("the match did not start");
			}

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
			m_requestsBefore = Server.PluginRequests.Count;
		}

		public EsGameServer Server
		{
			get { return m_session.Server; }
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

		/// <summary>Another player joining the game and spawning with its first loadout.</summary>
		private OtherPlayer Join(string p_name)
		{
			OtherPlayer l_player = new OtherPlayer(Server, p_name);
			l_player.RequestGame(GameMap.CORPORATE_PARK, GameModeType.TeamDeathMatch);
			Spawn(l_player);
			return l_player;
		}

		/// <summary>The player asks to spawn with its first loadout; the server spawns it at once.</summary>
		public static void Spawn(OtherPlayer p_player)
		{
			EsObject l_ready = new EsObject();
			l_ready.setByte("a", (byte)NetworkGameAction.READY_TO_SPAWN);
			l_ready.setBoolean("rts", true);
			l_ready.setString("l", "loadout-1");
			p_player.SendToGame(l_ready);
		}

		/// <summary>The game plugin requests with that action the server received since the match was set up.</summary>
		public List<EsObject> ReceivedOf(NetworkGameAction p_action)
		{
			List<EsObject> l_found = new List<EsObject>();
			for (int i = m_requestsBefore; i < Server.PluginRequests.Count; i++)
			{
				PluginRequest l_request = Server.PluginRequests[i];
				if (l_request.PluginName == ElectroServerConstants.GameControllerPluginName && l_request.Parameters.getByte("a") == (byte)p_action)
				{
					l_found.Add(l_request.Parameters);
				}
			}
			return l_found;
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
			m_session.Dispose();
			PlayerState.overridenClientID = -1;
			Host.Reset();
		}
	}
}
