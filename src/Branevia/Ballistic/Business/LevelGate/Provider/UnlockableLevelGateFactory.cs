/*
 * Returns the service provider for a gate type: WeaponShopGate gets a new
 * WeaponShopGateServiceProvider on each call, and any other type throws NotImplementedException.
 */
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.levelgate;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game;


namespace Branevia.Ballistic.Business.LevelGate.Provider
{
    public class UnlockableLevelGateFactory
    {
        public UnlockableLevelGateFactory()
        {
        }

        public static UnlockableLevelGateServiceProvider<T> GetProvider<T>() where T : UnlockableLevelGate
        {
			System.Type t = typeof(T);
			if (t == typeof(WeaponShopGate))
            {
                // Casting through object lets the concrete provider convert to the generic return
                // type; this holds because T is WeaponShopGate here.
                return (UnlockableLevelGateServiceProvider<T>)(object)new WeaponShopGateServiceProvider();
            }
            else
                throw new System.NotImplementedException("No service provider found for type " + typeof(T));
            
        }
    }
}
