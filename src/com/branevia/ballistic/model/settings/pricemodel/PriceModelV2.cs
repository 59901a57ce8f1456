/*
 * Holds a price model: an id, a discount and a list of purchase options, each pairing a purchase
 * period with per-currency prices. Price lookups use -1 to mean no price. The option lookups never
 * return null: when nothing matches, they build a new placeholder option for the requested period
 * with no payment options, so its prices read -1. HasAnyValidPrice builds on
 * GetCheapestPurchaseOption for Platinum and Credits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.branevia.platform;

namespace com.branevia.ballistic.model.settings.pricemodel
{
    public class PriceModelV2
    {
        public PriceModelV2(int p_id, int p_discount, 
                            List<PurchaseOption> p_purchaseOptions)
        {
            this.Id = p_id;
            this.Discount = p_discount;
            // Keeps the caller's list by reference.
            this.PurchaseOptions = p_purchaseOptions;
        }

        public PriceModelV2(int p_id, int p_discount) : this(p_id, p_discount, 
                                                       new List<PurchaseOption>())
        { }

        public int Id
        {
            get;
            private set;
        }

        public int Discount
        {
            get;
            private set;
        }

        public List<PurchaseOption> PurchaseOptions
        {
            get;
            private set;
        }

        private static PurchaseOption invalidPurchaseOption = null;

        public void AddPurchaseOption(PurchaseOption p_purchaseOption)
        {
            // PurchaseOption does not override Equals, so Contains compares references. This
            // blocks adding the same instance twice, but two options with equal periods can both
            // be added.
            if(!PurchaseOptions.Contains(p_purchaseOption))
            {
                PurchaseOptions.Add(p_purchaseOption);
            }
        }

        public void RemovePurchaseOption(PurchaseOption p_purchaseOption)
        {
            if (PurchaseOptions.Contains(p_purchaseOption))
            {
                PurchaseOptions.Remove(p_purchaseOption);
            }
        }

        /// <summary>
        /// Counts as priced when either Platinum or Credits has a positive cheapest price. Absent
        /// prices are -1, so an option priced 0 in both currencies returns false.
        /// </summary>
        public bool HasAnyValidPrice()
        {
            int lPriceVC = GetCheapestPurchaseOption(InGameCurrency.Platinum);
            int lPriceRC = GetCheapestPurchaseOption(InGameCurrency.Credits);
            return ( lPriceVC > 0 || lPriceRC > 0 );
        }

        /// <summary>
        /// Returns -1 when there are no options. Otherwise it starts from the first option's price,
        /// which may be -1, and lets a later positive price replace it when it is lower or when the
        /// current value is not positive. Prices [-1, 500, 300] go -1 to 500 to 300, giving 300.
        /// Prices [200, -1, 150] give 150.
        /// </summary>
        public int GetCheapestPurchaseOption(InGameCurrency p_currency)
        {
            int lCheapest = -1;
            if(PurchaseOptions != null && PurchaseOptions.Count > 0)
            {
                lCheapest = PurchaseOptions[0].GetPriceForCurrency(p_currency);
                for (int i = 1; i < PurchaseOptions.Count; ++i)
                {
                    int lCurrentPrice = PurchaseOptions[i].GetPriceForCurrency(p_currency);
                    if (lCurrentPrice > 0)
                    {
                        if (lCurrentPrice < lCheapest || lCheapest <= 0)
                        {
                            lCheapest = lCurrentPrice;
                        }
                    }
                }
            }
            return lCheapest;
        }

        /// <summary>
        /// Returns the first option in Permanent mode. Otherwise it returns a fresh placeholder
        /// with Permanent mode, duration -1 and no payment options.
        /// </summary>
        public PurchaseOption GetPermanentPurchaseOption ()
        {           
            if(PurchaseOptions != null)
            {
                for (int i = 0; i < PurchaseOptions.Count; ++i)
                {
                    if (PurchaseOptions[i].PurchasePeriod.Mode.Equals(PeriodMode.Permanent))
                    {
                        return PurchaseOptions[i];
                    }
                }
            }
            return GetInvalidPurchaseOption(PeriodMode.Permanent);
        }

        /// <summary>
        /// Matches through PurchasePeriod.Equals: the modes must be equal, and the durations must
        /// be equal unless the mode is Permanent, in which case any permanent option matches.
        /// </summary>
        public PurchaseOption GetPurchaseOption(PurchasePeriod p_purchasePeriod)
        {
            if(PurchaseOptions != null)
            {
                for (int i = 0; i < PurchaseOptions.Count; ++i)
                {
                    if (PurchaseOptions[i].PurchasePeriod.Equals(p_purchasePeriod))
                    {
                        return PurchaseOptions[i];
                    }
                }
            }
            return GetInvalidPurchaseOption(p_purchasePeriod);
        }

        /// <summary>
        /// A new placeholder is built on every call. Its empty payment map makes every
        /// GetPriceForCurrency on it return -1.
        /// </summary>
        private PurchaseOption GetInvalidPurchaseOption(PeriodMode p_periodMode, int p_duration = -1)
        {
            return new PurchaseOption(p_periodMode, p_duration);
        }

        private PurchaseOption GetInvalidPurchaseOption(PurchasePeriod p_purchasePeriod)
        {
            return new PurchaseOption(p_purchasePeriod);
        }

        public override string ToString()
        {
            // List's default ToString gives its type name, not the options.
            return string.Format("[PriceModelV2: Id={0}, PurchaseOptions={1}]", Id, PurchaseOptions);
        }
    }


}
