/*
 * Registry of PriceModelV2 objects keyed by their Id. Adding an existing Id keeps the first model
 * and logs a Unity warning. Removing a missing Id does nothing. Looking up an unknown Id returns
 * null instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.settings.pricemodel;

namespace com.branevia.ballistic.model.settings
{
    public class PriceModelV2Settings : BaseSettings
    {

        /// <summary>
        /// Stores the caller's dictionary itself, not a copy, so edits through either reference are
        /// shared.
        /// </summary>
        public PriceModelV2Settings(Dictionary<int, PriceModelV2> p_priceModelMap) : base(SettingType.PriceModelV2)
        {
            this.PriceModelMap = p_priceModelMap;
        }

        /// <summary>
        /// Starts with an empty map for filling through AddPriceModel.
        /// </summary>
        public PriceModelV2Settings() : this(new Dictionary<int, PriceModelV2>())
        {}

        public Dictionary<int, PriceModelV2> PriceModelMap
        {
            get;
            private set;
        }

        public void AddPriceModel(PriceModelV2 p_priceModel)
        {
            if( !PriceModelMap.ContainsKey( p_priceModel.Id) )
            {
                PriceModelMap.Add(p_priceModel.Id, p_priceModel);
            } else
            {
                Debug.LogWarning("A price model with the same id [" + p_priceModel.Id + "] already exists in the dictionary.");
            }
        }

        /// <summary>
        /// Matches on Id alone, so any model registered under that Id is removed, even if it is a
        /// different instance.
        /// </summary>
        public void RemovePriceModel(PriceModelV2 p_priceModel)
        {
            
            if(PriceModelMap.ContainsKey(p_priceModel.Id))
            {
                PriceModelMap.Remove(p_priceModel.Id);
            }

        }

        public PriceModelV2 GetPriceModelById(int p_priceModelId)
        {
            if(PriceModelMap.ContainsKey(p_priceModelId))
            {
                return PriceModelMap[p_priceModelId];
            }

            return null;
        }

        public override string ToString()
        {
            // Dictionary's default ToString gives its type name, not the models.
            return string.Format("[PriceModelV2Settings: PriceModelMap={0}]", PriceModelMap);
        }
    }
}
