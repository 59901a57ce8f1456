/*
 * Generic contract over unlockable level gates: list them, check whether one is locked, and check
 * whether unlocking it can be purchased.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.levelgate;

namespace Branevia.Ballistic.Business.LevelGate.Provider
{
	public interface UnlockableLevelGateServiceProvider<T> where T : UnlockableLevelGate
	{
		bool IsGateLocked(T m_gate);

		bool CanPurchaseUnlockGate(T m_gate);

		List<T> GetGates();
	}
}
