/*
 * Holds the XP needed for each level, indexed by level, and takes the level cap from the number of
 * entries.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.settings;

namespace com.branevia.ballistic.model.settings
{
    public class HeroXPCurveSettings : BaseSettings
    {


        private List<int> xpPerLevel;

        public HeroXPCurveSettings(int[] xpPerLevel) : base(SettingType.HeroXPCurve)
        {

            this.xpPerLevel = new List<int>(xpPerLevel);
        }

        /// <summary>
        /// A level at or past the end returns int.MaxValue, so it can never be reached. With 5
        /// entries, level 5 gives int.MaxValue.
        /// </summary>
        public int getXpLevel(int level)
        {

            if (level >= xpPerLevel.Count)
            {
                return int.MaxValue;
            }

            return xpPerLevel[level];
        }

        public int GetMaxLevel()
        {
            return xpPerLevel.Count;
        }
    }
}
