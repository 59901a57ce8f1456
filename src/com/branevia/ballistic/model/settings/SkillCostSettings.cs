/*
 * Maps positions to skill costs; a position missing from the dictionary makes getCostByPosition
 * throw KeyNotFoundException rather than return a default.
 */
using System.Collections.Generic;

namespace com.branevia.ballistic.model.settings
{
	public class SkillCostSettings : BaseSettings
	{		
		private Dictionary<int, int> costByPosition;

		public SkillCostSettings(Dictionary<int, int> costByPosition) : base(SettingType.SkillCost)
		{
			this.costByPosition = costByPosition;
		}

		public int getCostByPosition(int position)
		{
			return costByPosition[position];
		}

	}
}
