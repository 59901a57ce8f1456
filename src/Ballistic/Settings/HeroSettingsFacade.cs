/*
 * Exposes hero XP-curve queries through a singleton. On first use it fetches the curve from the
 * settings container, then keeps that instance for every later call.
 */
using com.branevia.ballistic.model.settings;
using com.branevia.platform;




namespace Ballistic.Settings
{
	public class HeroSettingsFacade : BaseSettingsFacade
	{
		public static HeroSettingsFacade Instance { get { return Singleton<HeroSettingsFacade>.Instance; } }

		private HeroXPCurveSettings m_heroXPCurveSettings;

		private HeroXPCurveSettings HeroXPCurveSettings 
		{
			get
			{
				if (m_heroXPCurveSettings == null) {
					// Takes the first XP-curve entry, so at least one must be loaded before this
					// runs.
					m_heroXPCurveSettings = SettingsContainer.Instance.GetSettingsOfType<HeroXPCurveSettings> ()[0];
				}
				return m_heroXPCurveSettings;
			}
		}

		private HeroSettingsFacade() {}
        
        
		public int GetXpLevel(int p_level)
		{
			return HeroXPCurveSettings.getXpLevel (p_level);
		}

		public int GetMaxLevel()
		{
			return HeroXPCurveSettings.GetMaxLevel ();
		}
	}
}
