using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.branevia.ballistic.model.settings.serverMapConfiguration;

namespace com.branevia.fps.maps
{
    /// <summary>
    /// Serializable so Unity stores these fields and shows them in the inspector.
    /// </summary>
    [Serializable]
    public class MapInfo
    {
        /// <summary>
        /// The map.
        /// </summary>
        public GameMap Map;

        /// <summary>
        /// The scene.
        /// </summary>
        public string Scene;

        /// <summary>
        /// The loading texture.
        /// </summary>
        public Texture LoadingTexture;

        /// <summary>
        /// Gets the name of the localized.
        /// </summary>
        /// <value>The name of the localized.</value>
        public string LocalizedName
        {
            get
            {
                // Looked up on every read, so the result follows the current localization.
                return MapInfo.GetLocalizedName(Map);
            }
        }

		public string LocalizedDescription
		{
			get
			{
				return MapInfo.GetLocalizedDescription(Map);
			}
		}

        /// <summary>
        /// The supported modes.
        /// </summary>
        public List<GameModeType> SupportedModes;

        public int MaxPlayers;

        /// <summary>
        /// Gets a value indicating whether this instance is alpha.
        /// </summary>
        /// <value><c>true</c> if this instance is alpha; otherwise, <c>false</c>.</value>
        public bool IsAlpha
        {
            get
            {
                // Internal testing alphas count as alpha too.
                return State == MapState.ALPHA || State == MapState.INTERNAL_TESTING_ALPHA;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is beta.
        /// </summary>
        /// <value><c>true</c> if this instance is beta; otherwise, <c>false</c>.</value>
        public bool IsBeta
        {
            get
            {
                // Internal testing betas count as beta too.
                return State == MapState.BETA || State == MapState.INTERNAL_TESTING_BETA;
            }   
        }

        /// <summary>
        /// The state.
        /// </summary>
        public MapState State;

        /// <summary>
        /// Determines whether mode is avaliable.
        /// </summary>
        /// <returns><c>true</c> if this instance is mode avaliable; otherwise, <c>false</c>.</returns>
        /// <param name="p_mode">P_mode.</param>
        public bool IsModeAvaliable(GameModeType p_mode)
        {
            // Any matches every map, even one with an empty SupportedModes list.
            return GameModeType.Any.Equals(p_mode) ||  SupportedModes.Contains(p_mode);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="com.branevia.fps.maps.MapInfo"/> class.
        /// </summary>
        public MapInfo()
        {
            // Gives maps built in code a non-null list; IsModeAvaliable and ToString read it
            // without checks.
            if(SupportedModes == null)
            {
                SupportedModes = new List<GameModeType>();
            }
        }

        /// <summary>
        /// Gets the name of the localized.
        /// </summary>
        /// <returns>The localized name.</returns>
        /// <param name="p_map">P_map.</param>
        public static string GetLocalizedName(GameMap p_map)
        {
            // The key is the lowercased enum name, e.g. a GameMap member Foo gives "map_name_foo".
            return NGUILocalization.Localize("map_name_" + p_map.ToString().ToLower());
        }

        public static string GetLocalizedDescription(GameMap p_map)
        {
            return NGUILocalization.Localize("map_description_" + p_map.ToString().ToLower());
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="com.branevia.fps.maps.MapInfo"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="com.branevia.fps.maps.MapInfo"/>.</returns>
        public override string ToString()
        {
            // "NONE" for an empty list, otherwise e.g. "[A,B]".
            string tmpStr = "NONE";
            if(SupportedModes.Count > 0)
            {
                string[] tmpArr = new string[SupportedModes.Count];

                for(int i = 0;i < SupportedModes.Count; i++)
                {
                    tmpArr[i] = SupportedModes[i].ToString();
                }

                tmpStr = "[" + string.Join(",",tmpArr) + "]";
            }

            // Includes LocalizedName, so each call does a localization lookup.
            return string.Format("[MapInfo: GameMap={0}, Scene={1}, SupportedModes={2}, LocalizedName={3}]", Map.ToString(), Scene, tmpStr, LocalizedName);
        }
    }
}
