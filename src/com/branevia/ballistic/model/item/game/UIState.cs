/*
 * Lists where an item is shown: a particular store, the home screen, the end-game screen, or
 * nowhere.
 */
namespace com.branevia.ballistic.model.item.game
{
    public enum UIState
    {
        None,
        DisplayOnWeaponStore,
        DisplayOnLockboxStore,
        DisplayOnBoostStore,
        DisplayOnHeroStore,
        DisplayOnHeroSkinStore,
        FeatureOnHomeScreen,
        FeatureOnEndGameScreen,
    }
}
