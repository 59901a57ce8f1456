// The tests' game plugin session: the client in a game room with two other players, no map loaded.
using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using GameServer;
using UnityEngine;
using com.branevia.platform;

namespace Gameplay
{
	/// <summary>
	/// A match in progress on the game server stand-in: the client logged in (GameServerSession) and in a team
	/// deathmatch room with two other players, each on an engine of its own (OtherPlayer): the local player (ME, MFA),
	/// the enemy (SMOKE) and the ally (MFA), in that order, the enemy and the ally spawned. The heroes have no armor and
	/// no spawn protection, so a hit's damage goes to life at once. (No map is loaded: the jobs of a match in its map
	/// play in InMatch.)
	/// </summary>
	public class MatchHarness : IDisposable
	{
		/// <summary>The players' game client ids: the server numbers them in the order they join the room.</summary>
		public const int ME = 0;
		public const int ENEMY = 1;
		public const int ALLY = 2;

		private readonly GameServerSession m_session;
		public readonly OtherPlayer EnemyPlayer;
		public readonly OtherPlayer AllyPlayer;
		public NetworkManager Network;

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
			l_player.Spawn();
			return l_player;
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
