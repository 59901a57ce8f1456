/*
 * Boost list that excludes XP and credit boosts and otherwise applies BoostList's own validity
 * rules.
 */
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.factory.boost;

namespace com.branevia.ballistic.factory.boost
{
	public class InGameBoostList : BoostList
	{		
		public InGameBoostList() : base()
		{
		}
		
		protected override bool IsValid(Boost p_boost)
		{
			if (p_boost is XPBoost || p_boost is CreditBoost)
				return false;
			return base.IsValid(p_boost);
		}
	}
}
