/*
 * PurchaseOption pairs a PurchasePeriod with price lists per currency, with -1 standing for a
 * missing currency. PurchasePeriod is a mode plus a duration. It packs into a 16-bit key with the
 * mode in the high byte and the duration in the low byte, and the short constructor unpacks the
 * same layout. Period equality ignores duration when the mode is Permanent, which is how
 * PriceModelV2 finds matching options.
 */
using System.Collections.Generic;
using com.branevia.platform;
using UnityEngine;

namespace com.branevia.ballistic.model.settings.pricemodel
{
    public class PurchaseOption
    {
        public PurchaseOption(PurchasePeriod p_purchasePeriod, 
                              Dictionary< InGameCurrency , List<int> > p_paymentOptions)
        {
            this.PurchasePeriod = p_purchasePeriod;
            // Keeps the caller's dictionary by reference.
            this.PaymentOptions = p_paymentOptions;
        }

        public PurchaseOption(PurchasePeriod p_purchasePeriod) : this(p_purchasePeriod, 
                                                     new Dictionary< InGameCurrency , List<int> > ())
        {}

        public PurchaseOption(PeriodMode p_mode, int p_duration) : this( new PurchasePeriod( p_mode, p_duration) )
        {}

        public PurchaseOption(  PeriodMode p_mode, int p_duration, Dictionary<InGameCurrency, List<int>> p_paymentOptions) 
                                                        : this( new PurchasePeriod( p_mode, p_duration), p_paymentOptions )
        { }

        public PurchasePeriod PurchasePeriod
        {
            get;
            private set;
        }

        public Dictionary< InGameCurrency , List<int> > PaymentOptions
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the first price in the currency's list, or -1 when the currency has no entry.
        /// </summary>
        public int GetPriceForCurrency(InGameCurrency p_currency)
        {
            if(PaymentOptions.ContainsKey(p_currency))
            {
                return PaymentOptions[p_currency][0];
            }
            return -1;
        }

        /// <summary>
        /// Clamps the position into the list's range, so an out-of-range index picks the nearest
        /// end. For [100, 90, 80], position 5 gives index 2, which is 80, and position -1 gives
        /// 100.
        /// </summary>
        public int GetPriceForCurrency(InGameCurrency p_currency, int position )
        {
            if(PaymentOptions.ContainsKey(p_currency))
            {
                int pos = Mathf.Clamp( position, 0, PaymentOptions[ p_currency ].Count - 1);
                return PaymentOptions[p_currency][ pos ];
            }
            return -1;
        }

        /// <summary>
        /// Wraps the single price in a one-element list, so it is also what the one-argument
        /// GetPriceForCurrency returns.
        /// </summary>
        public void AddPaymentOption(InGameCurrency p_currency, int p_price)
        {
            AddPaymentOption( p_currency, new List<int>() { p_price } );
        }

        /// <summary>
        /// The first list added for a currency wins. A second add logs a Unity warning and is
        /// ignored. The list is stored by reference.
        /// </summary>
        public void AddPaymentOption(InGameCurrency p_currency, List<int> p_prices)
        {
            if (!PaymentOptions.ContainsKey(p_currency))
            {
                PaymentOptions.Add(p_currency, p_prices);
            } else
            {
                Debug.LogWarning( "A payment option for the same currency [" + p_currency + "] already exists in the dictionary.");
            }
        }

        public void RemovePaymentOption(InGameCurrency p_currency)
        {
            if(PaymentOptions.ContainsKey(p_currency))
            {
                PaymentOptions.Remove(p_currency);
            }
        }

        public override string ToString()
        {
            return string.Format("[PurchaseOption: PurchasePeriod={0}, PaymentOptions={1}]", PurchasePeriod, PaymentOptions);
        }
    }

    public class PurchasePeriod
    {
        /// <summary>
        /// Unpacks a key laid out as high byte for mode and low byte for duration. Key 0x0207 (519)
        /// gives (PeriodMode)2 with duration 7. The mask keeps the duration within 0 to 255.
        /// </summary>
        public PurchasePeriod( short purchasePeriodKey )
        {
            this.Mode = (PeriodMode)( byte )( purchasePeriodKey >> 8 );
            this.Duration = ( purchasePeriodKey ) & 0xFF; 
        }

        /// <summary>
        /// A duration of -1 is used when only a mode is given.
        /// </summary>
        public PurchasePeriod(PeriodMode p_mode) : this(p_mode, -1)
        {}

        public PurchasePeriod(PeriodMode p_mode, int p_duration)
        {
            this.Mode = p_mode;
            this.Duration = p_duration;
        }

        public PeriodMode Mode
        {
            get;
            private set;
        }

        public int Duration
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format("[PurchasePeriod: Mode={0}, Duration={1}]", Mode, Duration);
        }
    
        /// <summary>
        /// A Permanent key carries only the mode, with a low byte of 0. Any other key ORs in the
        /// duration, so with mode value 2 and duration 7 it gives (2 &lt;&lt; 8) | 7 = 519. It
        /// unpacks back to the same period only when the duration is 0 to 255.
        /// </summary>
        public short getPurchasePeriodKey()
        {
            if( Mode == PeriodMode.Permanent)
            {
                return (short) ( (byte) Mode << 8 );
            }

			return (short) ( ( (byte) Mode << 8 ) | Duration );
		}

        public override int GetHashCode ()
        {
            return base.GetHashCode ();
        }

        public override bool Equals (object obj)
        {
            return Equals(obj as PurchasePeriod);
        }

        /// <summary>
        /// Returns false for null. The modes must match, and then the durations must match unless
        /// both are Permanent. So (Permanent, -1) equals (Permanent, 30), while two periods with
        /// the same mode and durations 7 and 14 differ.
        /// </summary>
        public bool Equals(PurchasePeriod obj)
        {
            return obj != null 
                && obj.Mode == this.Mode
                && ( obj.Duration == this.Duration || obj.Mode == PeriodMode.Permanent );
        }
    }
}
