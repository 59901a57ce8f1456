/*
 * Registry of LevelGate objects keyed by their Id. Adding an existing Id keeps the first gate and
 * logs a Unity warning. Removing a missing Id does nothing. Looking up an unknown Id returns null.
 */
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.settings.levelgate;

namespace com.branevia.ballistic.model.settings
{
    public class LevelGateSettings : BaseSettings
    {
        public LevelGateSettings(Dictionary<int, LevelGate> p_levelGateMap) : base(SettingType.LevelGate)
        {
            // Stores the caller's dictionary directly, so changes made through either reference
            // are shared.
            this.LevelGateMap = p_levelGateMap;
        }

        /// <summary>
        /// Starts with an empty map for filling through AddLevelGate.
        /// </summary>
        public LevelGateSettings() : this(new Dictionary<int, LevelGate>()) { }

        public Dictionary<int, LevelGate> LevelGateMap
        {
            get;
            private set;
        }

        public void AddLevelGate(LevelGate p_levelGate)
        {
            if (!LevelGateMap.ContainsKey(p_levelGate.Id))
            {
                LevelGateMap.Add(p_levelGate.Id, p_levelGate);
            }
            else
            {
                Debug.LogWarning("A level gate with the same id [" + p_levelGate.Id + "] already exists in the dictionary.");
            }
        }

        /// <summary>
        /// Removes by Id only, so a different instance with the same Id is also removed.
        /// </summary>
        public void RemoveLevelGate(LevelGate p_levelGate)
        {

            if (LevelGateMap.ContainsKey(p_levelGate.Id))
            {
                LevelGateMap.Remove(p_levelGate.Id);
            }

        }

        public LevelGate GetLevelGateById(int p_levelGateId)
        {
            if (LevelGateMap.ContainsKey(p_levelGateId))
            {
                return LevelGateMap[p_levelGateId];
            }

            return null;
        }

        public override string ToString()
        {
            // Dictionary's default ToString gives its type name, not its entries.
            return string.Format("[LevelGateSettings: LevelGateMap={0}]", LevelGateMap);
        }
    }
}
