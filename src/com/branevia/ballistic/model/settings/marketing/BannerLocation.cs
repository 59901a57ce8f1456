namespace com.branevia.ballistic.model.settings.marketing
{
    /// <summary>
    /// Defines banner locations
    /// </summary>
    public enum BannerLocation
    {
        /// <summary>
        /// used to desable the banner in a giver location
        /// </summary>
        None,

        /// <summary>
        /// used when transitioning from operation selection to a map (generaly draws attention to a map or an event)
        /// </summary>
        MapLoading,

        /// <summary>
        /// used when floating in game (generaly draws attention to a store item or event)
        /// </summary>
        GameLoading,

        /// <summary>
        /// Main Top banner in Home Screen, overrides PlayNow and GoToShop banners
        /// </summary>
        HomeScreenTopBanner,

        //used in HomeScreen at position PlayNow
        HomeScreenTopBannerPlayNow,

        //used in HomeScreen at possition GoToShop
        HomeScreenTopBannerGoToShop

    }
}
