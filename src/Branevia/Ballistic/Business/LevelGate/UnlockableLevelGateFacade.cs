using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.levelgate;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;
using Branevia.Ballistic.Business.LevelGate.Provider;

namespace Branevia.Ballistic.Business.LevelGate
{
	/// <summary>
	/// Picks the service provider for T once, at construction; a T with no provider makes
	/// construction throw.
	/// </summary>
	public class UnlockableLevelGateFacade<T> where T : UnlockableLevelGate{

		UnlockableLevelGateServiceProvider<T> m_serviceProvider;

		public UnlockableLevelGateFacade()
        {
			m_serviceProvider = UnlockableLevelGateFactory.GetProvider<T>();
		}

		/// <summary>
		/// Determines whether this m_gate is locked.
		/// </summary>
		/// <returns><c>true</c> if this m_gate is locked; otherwise, <c>false</c>.</returns>
		/// <param name="m_gate">M_gate.</param>
		public bool IsGateLocked(T m_gate){
			return m_serviceProvider.IsGateLocked(m_gate);
		}

		/// <summary>
		/// Determines whether this m_gate can be purchase unlocked.
		/// </summary>
		/// <returns><c>true</c> if this instance can be purchase unlock m_gate; otherwise, <c>false</c>.</returns>
		/// <param name="m_gate">M_gate.</param>
		public bool CanPurchaseUnlockGate(T m_gate){
			return m_serviceProvider.CanPurchaseUnlockGate(m_gate);
		}

		public List<T> GetGates(){
			return m_serviceProvider.GetGates();
		}


	}
}
