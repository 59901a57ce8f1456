/*
 * Maps each in-game currency to the level a gate requires. AddLevelGate only inserts, SetLevelGate
 * inserts or overwrites, and a currency with no entry reads as level 0.
 */
using System.Collections.Generic;
using com.branevia.platform;

namespace com.branevia.ballistic.model.settings.levelgate
{
    public class LevelGate
    {

        public LevelGate(int p_id, Dictionary<InGameCurrency, int> p_gates)
        {
            this.Id = p_id;
            // Keeps the caller's dictionary by reference.
            this.Gates = p_gates;
        }

        public LevelGate(int p_id) : this(p_id, new Dictionary<InGameCurrency, int>())
        {}

        public int Id
		{
			get;
			private set;
		}

        public Dictionary<InGameCurrency, int> Gates
		{
			get;
			private set;
		}

        /// <summary>
        /// An existing entry for the currency is kept, and the new level is silently dropped.
        /// </summary>
        public void AddLevelGate( InGameCurrency p_currency, int p_level )
        {
            if (!Gates.ContainsKey(p_currency))
            {
                Gates.Add(p_currency, p_level);
            }
        }

        public void RemoveLevelGate(InGameCurrency p_currency)
        {

            if (Gates.ContainsKey(p_currency))
            {
                Gates.Remove(p_currency);
            }

        }

        public void SetLevelGate(InGameCurrency p_currency, int p_level)
        {
            // The indexer assignment adds a missing currency or replaces its level, unlike
            // AddLevelGate.
            Gates[p_currency] = p_level;
        }

        /// <summary>
        /// Returns 0 when the currency has no gate.
        /// </summary>
        public int GetLevelGateForCurrency(InGameCurrency p_currency)
        {

            if (!Gates.ContainsKey(p_currency))
            {
                return 0;
            }

            return Gates[p_currency];

        }
    }
}
