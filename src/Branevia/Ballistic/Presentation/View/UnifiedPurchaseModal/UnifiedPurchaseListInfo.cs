/*
 * Plain data bag for one purchase option in the unified purchase modal;
 * UnifiedPurchaseListComponent reads it to fill a list row and hands the same object back to the
 * modal's Buy when the row's button is pressed.
 */
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.settings.pricemodel;
using com.branevia.platform;

namespace Branevia.Ballistic.Presentation.View.UnifiedPurchaseModal
{
    public class UnifiedPurchaseListInfo
    {
        #region properties

        public GameItem Item
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public PurchaseMethod PurchaseType
        {
            get;
            set;
        }

        public PurchasePeriod PurchasePeriod
        {
            get;
            set;
        }

        public int Price
        {
            get;
            set;
        }

        public int DurationDays
        {
            get;
            set;
        }

        public InGameCurrency Currency
        {
            get;
            set;
        }

        public int RestrictionLevel
        {
            get;
            set;
        }

        public bool HasMoney
        {
            get;
            set;
        }

        public bool CanBuy
        {
            get;
            set;
        }

        /// <summary>
        /// When true, the row treats Description as a localization key whose text holds a format
        /// slot filled with DurationDays; when false, Description is shown exactly as given.
        /// </summary>
        public bool DescriptionIsPeriod
        {
            get;
            set;
        }

        #endregion
    }
}
