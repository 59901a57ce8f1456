/*
 * Looks up a float bonus for each weapon boost type, falling back to 0 for types the dictionary
 * lacks.
 */
using System;
using System.Collections.Generic;

namespace com.branevia.ballistic.model.settings
{
	public class WeaponInfoSettings : BaseSettings
	{		
		private Dictionary<WeaponBoost.Type, float> weaponBonusInfo;

		public WeaponInfoSettings(Dictionary<WeaponBoost.Type, float> weaponBonusInfo) : base(SettingType.WeaponInfo)
		{
			this.weaponBonusInfo = weaponBonusInfo;
		}

		public float GetWeaponBonusInfo(WeaponBoost.Type p_weaponBoostType)
		{
			// Guarded lookup: an absent type returns 0f instead of throwing.
			if (weaponBonusInfo.ContainsKey(p_weaponBoostType))
				return weaponBonusInfo[p_weaponBoostType];
			return 0f; 
		}
	}
}
