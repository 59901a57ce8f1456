/*
 * Holds daily bonus values tagged SettingType.Bonus: the bonus amount, its reset interval in
 * hours, and the credit and XP boost multipliers. Each value is fixed in the constructor and
 * exposed through a getter-only property.
 */
namespace com.branevia.ballistic.model.settings
{
    public class BonusSettings : BaseSettings
    {

        private int dailyBonus;
        private int resetTimeInHours;
        private float creditBoostMultiplier;
        private float xpBoostMultiplier;

        /// <summary>
        /// The four arguments are positional, and the two multipliers are both floats, so swapping
        /// them still compiles.
        /// </summary>
        public BonusSettings(int dailyBonus, int resetTimeInHours, float creditBoostMultiplier, float xpBoostMultiplier) : base(SettingType.Bonus)
        {
            this.dailyBonus = dailyBonus;
            this.resetTimeInHours = resetTimeInHours;
            this.creditBoostMultiplier = creditBoostMultiplier;
            this.xpBoostMultiplier = xpBoostMultiplier;
        }

        public int DailyBonus
        {
            get { return dailyBonus; }

        }

        public int ResetTimeInHours
        {
            get { return resetTimeInHours; }

        }

        public float CreditBoostMultiplier
        {
            get { return creditBoostMultiplier; }

        }

        public float XpBoostMultiplier
        {
            get { return xpBoostMultiplier; }

        }
    }
}
