/*
 * Scene singleton that answers color and icon lookups by item quality or lockbox type. Awake makes
 * the first instance the static Instance and copies the inspector lists into dictionaries. Every
 * later ColorMapper removes its own component. The getters read only those dictionaries. A missing
 * key logs a warning and returns a white color definition, or null for icons. While a season event
 * is active, the colors of the two event lockbox types are taken from SeasonManager. The class
 * also holds fixed palette colors and converts between Color32 and RRGGBB strings.
 */
using UnityEngine;
using System.Collections.Generic;

using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.lockbox;

namespace Branevia.Ballistic.Presentation.Tools
{
    /// <summary>
    /// This class maps item quality with color
    /// </summary>
    public class ColorMapper : MonoBehaviour
    {
    
        // Attributes

        public static ColorMapper Instance;

        /// <summary>
        /// Inspector-authored source lists. Edits made at runtime take effect only after the
        /// matching Rebuild method runs.
        /// </summary>
        [SerializeField]
        private List<LockboxColorDefinition> m_lockboxColors;

        [SerializeField]
        private List<ItemQualityColorDefinition> m_itemQualityColors;

        [SerializeField]
        private List<LockboxIconDefinition> m_defaultLockboxIcons;        

        [SerializeField]
        private Color m_brightYellow;

        [SerializeField]
        private Color m_darkYellow;

        [SerializeField]
        private Color m_whiteColor;

        [SerializeField]
        private Color m_disabledColor;

        /// <summary>
        /// Lookup tables filled by the Rebuild methods. They stay null until RebuildAll runs in the
        /// Awake of the instance that becomes Instance.
        /// </summary>
        private Dictionary<LockboxType, LockboxColorDefinition> m_lockboxes;

        private Dictionary<ItemQuality, ItemQualityColorDefinition> m_items;

        private Dictionary<LockboxType, LockboxIconDefinition> m_lbIcons;

        #region Private methods
        
        /// <summary>
        /// Awake this instance.
        /// </summary>
        private void Awake()
        {
            // Destroy(this) removes only this component from a duplicate and leaves its GameObject
            // in place.
            if (null == Instance)
            {
                Instance = this;
                RebuildAll();
            }
            else if (Instance != this)
            {
                Destroy(this);
            }
        }
                
        #endregion

        public ItemQualityColorDefinition GetItemColor(ItemQuality p_quality)
        {
            if (m_items.ContainsKey(p_quality))
            {
                return m_items[p_quality];
            }
            else
            {
                Debug.LogWarning("[ColorMapper.GetItemColor] Quality " + p_quality + " not registered!");
                // The fallback is a new object on every call, with Type left at the enum's default
                // value.
                return new ItemQualityColorDefinition() { QualityColor = Color.white };
            }
        }

        public LockboxColorDefinition GetLockboxColors(LockboxType p_type)
        {
            if (m_lockboxes.ContainsKey(p_type))
            {
                // The assignments change the stored definition object in place. It is the same
                // instance held in m_lockboxColors, so later callers also receive the event
                // colors.
                if (SeasonManager.Instance != null && SeasonManager.Instance.EventActive())
                {
                    if (p_type == LockboxType.Event || p_type == LockboxType.EventSecondary)
                    {
                        m_lockboxes[p_type].ActiveColor = SeasonManager.Instance.GetCurrentEventColor();
                        m_lockboxes[p_type].InactiveColor = SeasonManager.Instance.GetCurrentEventColorSecondary();
                    }
                }

                return m_lockboxes[p_type];
            }
            else
            {
                Debug.LogWarning("[ColorMapper.GetLockboxColors] Type " + p_type + " not registered!");
                return new LockboxColorDefinition() { ActiveColor = Color.white, InactiveColor = Color.white };
            }
        }

        public LockboxIconDefinition GetLockboxIcon(LockboxType p_type)
        {
            if (m_lbIcons.ContainsKey(p_type))
            {
                return m_lbIcons[p_type];
            }
            else
            {
                Debug.LogWarning("[ColorMapper.GetLockboxIcon] Type " + p_type + " not registered!");
                // Callers must handle null here, since icons have no default value.
                return null;
            }
        }

        /// <summary>
        /// Each Rebuild method replaces its dictionary with a new one, so the three calls can run
        /// in any order and can be repeated.
        /// </summary>
        public void RebuildAll()
        {
            RebuildItems();
            RebuildLockboxes();
            RebuildLockboxIcons();
        }
        public void RebuildItems()
        {
            m_items = new Dictionary<ItemQuality, ItemQualityColorDefinition>();
            for (int i = 0; i < m_itemQualityColors.Count; i++)
            {
                // Dictionary.Add throws on a duplicate key, so each quality may appear only once
                // in m_itemQualityColors. The same holds for the two lockbox lists below.
                m_items.Add(m_itemQualityColors[i].Type, m_itemQualityColors[i]);
            }

        }
        public void RebuildLockboxes()
        {
            m_lockboxes = new Dictionary<LockboxType, LockboxColorDefinition>();
            for (int i = 0; i < m_lockboxColors.Count; i++)
            {
                m_lockboxes.Add(m_lockboxColors[i].Type, m_lockboxColors[i]);
            }
        }
        public void RebuildLockboxIcons()
        {
            m_lbIcons = new Dictionary<LockboxType, LockboxIconDefinition>();
            for (int i = 0; i < m_defaultLockboxIcons.Count; i++)
            {
                m_lbIcons.Add(m_defaultLockboxIcons[i].Type, m_defaultLockboxIcons[i]);
            }
        }

        /// <summary>
        /// Converts a color to its RRGGBB hexadecimal representation.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string ColorToHex(Color32 color)
        {
            // "X2" gives two uppercase hex digits per channel and alpha is dropped. For example,
            // (255, 128, 0) gives "FF8000".
            string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
            return hex;
        }
        /// <summary>
        /// Converts an RRGGBB hexadecimal string to an opaque color.
        /// </summary>
        /// <returns>The to color.</returns>
        /// <param name="hex">Hex.</param>
        public Color HexToColor(string hex)
        {
            // The string must hold at least six hex digits with no leading '#'. Extra characters
            // are ignored. A shorter string throws ArgumentOutOfRangeException and non-hex digits
            // throw FormatException. For example, "FF8000" gives Color32(255, 128, 0, 255), and
            // that value is converted to a Color with components from 0 to 1.
            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color32(r, g, b, 255);
        }


        /// <summary>
        /// Fixed palette colors set in the inspector and returned unchanged.
        /// </summary>
        public Color GetBrightYellow()
        {
            return m_brightYellow;
        }

        public Color GetDarkYellow()
        {
            return m_darkYellow;
        }

        public Color GetWhiteColor()
        {
            return m_whiteColor;
        }

        public Color GetDisabledColor()
        {
            return m_disabledColor;
        }

        /// <summary>
        /// Serializable so Unity can edit instances inside the inspector lists. The Type field is
        /// the dictionary key.
        /// </summary>
        [System.Serializable]
        public class LockboxColorDefinition
        {
            public LockboxType Type;
            public Color ActiveColor;
            public Color InactiveColor;
        }

        [System.Serializable]
        public class ItemQualityColorDefinition
        {
            public ItemQuality Type;
            public Color QualityColor;

            public string HexQualityColor
            {
                get
                {
                    // QualityColor is implicitly converted to Color32 before formatting. For
                    // example, Color(1, 0, 0) gives "FF0000".
                    return ColorMapper.ColorToHex(QualityColor);
                }
            }
        }

        [System.Serializable]
        public class LockboxIconDefinition
        {
            /// <summary>
            /// Pairs a closed and an open texture for one lockbox type.
            /// </summary>
            public LockboxType Type;
            public Texture2D Icon;
            public Texture2D IconOpen;
        }

    }
}
