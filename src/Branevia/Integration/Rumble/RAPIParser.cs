/*
 * Turns the JSON text returned by the hosting page into the RAPI model. Parse reads the object
 * under the top-level "rapi" key and passes that same flat object to one helper per section, each
 * picking its own keys, then assembles the seven results. A key that reads as null gets a default
 * (empty string, 0 or false), but malformed JSON or any value that fails its cast throws. Parse
 * catches that, logs it and returns null, so one bad field discards every section. PlatformCanvas
 * passes false to its listeners when the result is null.
 */
using System;
using System.Collections.Generic;
using Branevia.Integration.Rumble.Data;
using LitJson;
using UnityEngine;

namespace Branevia.Integration.Rumble
{
    internal sealed class RAPIParser
    {
        public RAPIParser()
        {

        }

        /// <summary>
        /// Returns null, never a partial model, when the "rapi" value reads as null or any step
        /// throws.
        /// </summary>
        internal RAPI Parse(string p_jsonData)
        {
            try
            {

                // parse the received data and break the tree of available objects
                JsonData rawdata = JsonMapper.ToObject(p_jsonData);
                // A null parse result leaves rapidata null, which skips straight to returning
                // null.
                JsonData rapidata = rawdata == null ? null : rawdata["rapi"];

                // All section keys sit directly in the rapi object; there are no nested
                // per-section objects.
                if (rapidata != null)
                {
                    // get the necessary objects and properties from the tree

                    // general
                    Data.RAPIGeneral rapiGeneral = ParseGeneralData(rapidata);

                    // localization
                    Data.RAPILocalization rapiLocalization = ParseLocalizationData(rapidata);

                    // player
                    Data.RAPIPlayer rapiPlayer = ParsePlayerData(rapidata);

                    // gameServer
                    Data.RAPIGameServer rapiGameServer = ParseGameServerData(rapidata);

                    // chat
                    Data.RAPIChat rapiChat = ParseChatData(rapidata);

                    // facebook
                    Data.RAPIFacebook rapiFacebook = ParseFacebookData(rapidata);

                    // feature flags
                    Data.RAPIFeatureFlags rapiFeatureFlags = ParseFeatureFlags(rapidata);

                    // return the RAPI data object model
                    return new RAPI(rapiGeneral, rapiLocalization, rapiPlayer,
                                                 rapiGameServer, rapiChat, rapiFacebook, rapiFeatureFlags);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(string.Concat(this.GetType().Name, "::Parse(): Failed to parse RAPI object. ", ex.ToString()));
            }

            return null;
        }

        /// <summary>
        /// Each field falls back to an empty string when its key reads as null. A number or boolean
        /// stored under one of these keys fails the string cast, and the exception ends the whole
        /// Parse.
        /// </summary>
        private RAPIGeneral ParseGeneralData(JsonData p_data)
        {
            // get the general data from the JSON data object
            string channel = p_data["channel"] == null ? string.Empty : (string)p_data["channel"];
            string gameGukey = p_data["gameGukey"] == null ? string.Empty : (string)p_data["gameGukey"];
            string assetPath = p_data["assetPath"] == null ? string.Empty : (string)p_data["assetPath"];
            string paywallHost = p_data["paywallHost"] == null ? string.Empty : (string)p_data["paywallHost"];
            string platformUrl = p_data["platformUrl"] == null ? string.Empty : (string)p_data["platformUrl"];
            string telemetryUrl = p_data["telemetryUrl"] == null ? string.Empty : (string)p_data["telemetryUrl"];
            string requestId = p_data["requestId"] == null ? string.Empty : (string)p_data["requestId"];

            // return the RAPI general object
            return new RAPIGeneral(channel, gameGukey, assetPath, paywallHost, platformUrl, telemetryUrl, requestId);
        }

        private RAPILocalization ParseLocalizationData(JsonData p_data)
        {
            // get the localization data from the JSON data object
            string country = p_data["country"] == null ? string.Empty : (string)p_data["country"];
            string currentLocale = p_data["currentLocale"] == null ? string.Empty : (string)p_data["currentLocale"];
            string currentRegion = p_data["currentRegion"] == null ? string.Empty : (string)p_data["currentRegion"];

            // Locale and region maps go through JsonObjectToDictionary, which returns an empty
            // dictionary rather than null when the value is absent or is not an object.
            Dictionary<string, string> availableLocales = JsonObjectToDictionary(p_data["availableLocales"]);
            Dictionary<string, string> availableRegions = JsonObjectToDictionary(p_data["availableRegions"]);

            // return the RAPI localization object
            return new RAPILocalization(country, availableLocales, availableRegions, currentLocale, currentRegion);
        }

        private RAPIPlayer ParsePlayerData(JsonData p_data)
        {
            // get the player data from the JSON data object
            string playerGukey = p_data["playerGukey"] == null ? string.Empty : (string)p_data["playerGukey"];
            string playerAccessToken = p_data["playerAccessToken"] == null ? string.Empty : (string)p_data["playerAccessToken"];
            // playerSampleBracket must be a JSON integer when present; for instance, "3" as a
            // string or 3.5 fails the int cast and Parse returns null.
            int playerSampleBracket = p_data["playerSampleBracket"] == null ? 0 : (int)p_data["playerSampleBracket"];

            // return the RAPI player object
            return new RAPIPlayer(playerGukey, playerAccessToken, playerSampleBracket);
        }

        private RAPIGameServer ParseGameServerData(JsonData p_data)
        {
            // get the game server data from the JSON data object
            string gameServerGroup = p_data["gameServerGroup"] == null ? string.Empty : (string)p_data["gameServerGroup"];
            string gameServerHost = p_data["gameServerHost"] == null ? string.Empty : (string)p_data["gameServerHost"];
            // Port 0 marks a missing gameServerPort; a quoted port such as "9933" fails the int
            // cast.
            int gameServerPort = p_data["gameServerPort"] == null ? 0 : (int)p_data["gameServerPort"];
            string gameClientUrl = p_data["gameClientUrl"] == null ? string.Empty : (string)p_data["gameClientUrl"];

            // return the RAPI game server object
            return new RAPIGameServer(gameServerGroup, gameServerHost, gameServerPort, gameClientUrl);
        }

        private RAPIChat ParseChatData(JsonData p_data)
        {
            // get the chat data from the JSON data object
            bool chatEnabled = p_data["chatEnabled"] == null ? false : (bool)p_data["chatEnabled"];
            // Passing chatHost to the RAPIChat constructor starts its synchronous DNS lookup, so
            // this step can block while Parse runs.
            string chatHost = p_data["chatHost"] == null ? string.Empty : (string)p_data["chatHost"];
            string chatResource = p_data["chatResource"] == null ? string.Empty : (string)p_data["chatResource"];
            string chatUsername = p_data["chatUsername"] == null ? string.Empty : (string)p_data["chatUsername"];
            string chatPassword = p_data["chatPassword"] == null ? string.Empty : (string)p_data["chatPassword"];

            // return the RAPI chat object
            return new RAPIChat(chatEnabled, chatHost, chatResource, chatUsername, chatPassword);
        }

        private RAPIFacebook ParseFacebookData(JsonData p_data)
        {
            // get the facebook data from the JSON data object
            string facebookAppId = p_data["facebookAppId"] == null ? string.Empty : (string)p_data["facebookAppId"];
            string facebookNamespace = p_data["facebookNamespace"] == null ? string.Empty : (string)p_data["facebookNamespace"];

            // return the RAPI facebook object
            return new RAPIFacebook(facebookAppId, facebookNamespace);
        }

        private RAPIFeatureFlags ParseFeatureFlags(JsonData p_data)
        {
            // get the feature flags from the JSON data object
            bool inviteFriendsEnabled = p_data["inviteFriendsEnabled"] == null? false: (bool)p_data["inviteFriendsEnabled"];
            bool paywallEnabled = p_data["paywallEnabled"] == null ? false : (bool)p_data["paywallEnabled"];
            bool friendsV2Enabled = p_data["friends_v2_enabled"] == null ? false : (bool)p_data["friends_v2_enabled"];

            // return the RAPI feature flags object
            return new RAPIFeatureFlags(inviteFriendsEnabled, paywallEnabled, friendsV2Enabled);
        }

        /// <summary>
        /// Copies a JSON object's string-valued members into a new dictionary; a null or non-object
        /// input gives an empty dictionary. Members with other value types, such as numbers or
        /// nested objects, are skipped with a warning, and a repeated key keeps its first value.
        /// Example: {"en_US":"English","x":5} yields one entry, en_US to English, plus a warning
        /// for x.
        /// </summary>
        private Dictionary<string, string> JsonObjectToDictionary(JsonData p_data)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (p_data != null && p_data.IsObject)
            {
                // The cast relies on JsonData implementing IDictionary, whose entries carry the
                // member name as key and a JsonData as value.
                foreach (System.Collections.DictionaryEntry entry in (System.Collections.IDictionary)p_data)
                {
                    string key = entry.Key == null ? null : (string)entry.Key;
                    string val = null;

                    if (entry.Value != null && entry.Value is JsonData)
                    {
                        JsonData entryValue = (JsonData)entry.Value;

                        if (entryValue.IsString)
                            val = (string)entryValue;
                    }

                    if (key != null && val != null)
                    {
                        if (!dict.ContainsKey(key))
                            dict.Add(key, val);
                        else
                            Debug.LogWarning("RAPIParser::JsonObjectToDictionary() duplicate key [" + entry.Key + "] found.");
                    }
                    else
                    {
                        // A null value also reaches this branch, so a member holding JSON null is
                        // logged as invalid rather than stored.
                        Debug.LogWarning("RAPIParser::JsonObjectToDictionary() invalid key [" + key + "] or value [" + val + "] found.");
                    }
                }
            }

            return dict;
        }
    }
}
