/*
 * Parses the server's reply to a resupply request: the outcome, the station name, a cooldown in
 * seconds, new life and armor, and a bitmask of offered actions. The constructor reads everything
 * once and unpacks the bitmask into a list that IsActionAvailable searches; every value is then
 * read-only.
 */
using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.game.resupply;

namespace com.branevia.ballistic.network.response
{
    public class ResupplyResponse : GameClientNetworkEvent
    {
        private const string SUCCESS = "s";
        private const string LOCATION_NAME = "l";
        private const string COOLDOWN_MS = "c";
        private const string REMAINING_LIFE = "f";
        private const string REMAINING_ARMOR = "r";
        private const string ACTIVATE_STATION = "e";
        private const string AVAILABLE_ACTIONS = "v";

        private bool m_success;
        private string m_resupplyLocationName;
        private float m_cooldowns;
        private bool m_activateStation;
        private float m_newLife;
        private float m_newArmor;
        private List<ResupplyAction> m_actions;

        public ResupplyResponse(EsObject p_data) : base(p_data)
        {
            m_success = p_data.getBoolean(SUCCESS, false);

            // A missing name stays null, which makes IsValid fail.
            m_resupplyLocationName = p_data.getString(LOCATION_NAME, null);

            // Converts milliseconds to seconds, so 2500 gives 2.5; a missing value gives -1 *
            // 0.001 = -0.001.
            m_cooldowns = p_data.getInteger(COOLDOWN_MS, -1) * 0.001f;

            m_activateStation = p_data.getBoolean(ACTIVATE_STATION, false);

            // Missing life or armor reads as 0.
            m_newLife = p_data.getFloat(REMAINING_LIFE, 0f);

            m_newArmor = p_data.getFloat(REMAINING_ARMOR, 0f);

            m_actions = new List<ResupplyAction>();

            var actions = p_data.getInteger(AVAILABLE_ACTIONS, 0);

            // Adds each enum member whose bits are all set in the mask; for example, mask 5 admits
            // members valued 1, 4 and 5, and a member valued 0 passes for any mask.
            foreach(ResupplyAction action in System.Enum.GetValues(typeof(ResupplyAction)))
            {
                var flag = (int)action;

                // The Contains check stops enum members that share a value from being added twice.
                if((actions & flag) == flag && !m_actions.Contains(action))
                {
                    m_actions.Add(action);
                }
            }
        }

        public bool Success
        {
            get
            {
                return m_success;
            }
        }

        public string ResupplyLocationName
        {
            get
            {
                return m_resupplyLocationName;
            }
        }

        public float Cooldowns
        {
            get
            {
                return m_cooldowns;
            }
        }

        public bool ActivateStation
        {
            get
            {
                return m_activateStation;
            }
        }

        public float NewLife
        {
            get
            {
                return m_newLife;
            }
        }

        public float NewArmor
        {
            get
            {
                return m_newArmor;
            }
        }

        /// <summary>
        /// Does a linear search of the unpacked action list.
        /// </summary>
        public bool IsActionAvailable(ResupplyAction p_action)
        {
            return m_actions.Contains(p_action);
        }

        /// <summary>
        /// Requires a non-empty station name in addition to the base checks.
        /// </summary>
        public override bool IsValid()
        {
            return base.IsValid() && !string.IsNullOrEmpty(m_resupplyLocationName);
        }

        override public string ToString()
        {
            return string.Format("[ResupplyResponse: Success={0}, ResupplyLocationName={1}, CooldownS={2}, ActivateStation={3}, NewLife={4}, NewArmor={5}]",
                Success, ResupplyLocationName, Cooldowns, ActivateStation, NewLife, NewArmor
            );
        }
    }
}
