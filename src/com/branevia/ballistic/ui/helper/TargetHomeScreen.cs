namespace com.branevia.ballistic.ui.helper
{
    /// <summary>
    /// This class contains information the a next screen may need.
    /// </summary>
    public abstract class TargetHomeScreen
    {
        protected TargetHomeScreen()
        {

        }
    }

    /// <summary>
    /// Arsenal
    /// </summary>
    public class TargetArsenalScreen : TargetHomeScreen
    {
        public TargetArsenalScreen() : base()
        {
        }
    }

    /// <summary>
    /// Soldier
    /// </summary>
    public class TargetSoldierScreen : TargetHomeScreen
    {
        public TargetSoldierScreen() : base()
        {
        }
    }

    /// <summary>
    /// Lets you choose your weapon and too focus him in the shop.
    /// </summary>
    public class TargetShopScreen : TargetHomeScreen
    {
        public string WeaponModel;

        /// <summary>
        /// A null weapon model is allowed and is stored as null.
        /// </summary>
        public TargetShopScreen(string p_weaponModel = null) : base()
        {
            this.WeaponModel = p_weaponModel;
        }
    }
}
