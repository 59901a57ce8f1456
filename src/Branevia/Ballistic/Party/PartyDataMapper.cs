/*
 * Converts party messages between EsObject payloads and typed objects, in both directions. For
 * incoming payloads, IsPartyEvent checks the event flag. One of two public dispatchers then reads
 * the action byte under key "a" and hands the object to a private builder for that action type.
 * Each builder reads only the keys it needs and substitutes a default for any absent key, so a
 * sparse payload never stops construction. Outgoing requests go through
 * BuildEsObjectFromPartyRequest, which writes the same short keys back. The key constants are the
 * only shared state, so the read and write sides agree only while both use them.
 */
using System;
using com.branevia.platform;
using Electrotank.Electroserver5.Api;

namespace Branevia.Ballistic.Party
{
    public class PartyDataMapper
    {
        /// <summary>
        /// Payload key names are one or two characters long. The same constants serve both parsing
        /// and building, so changing one changes the wire format in both directions. "e" flags an
        /// event payload, and "s" and "r" carry a response's success flag and reason text.
        /// </summary>
        private const string EVENT_ID = "e";
        
        private const string SUCCESS_ID = "s";
        private const string RESPONSE_ID = "r";
        
        /// <summary>
        /// Key "a" holds a byte that is cast to PartyRequestType for responses and to
        /// PartyEventType for events; the remaining keys carry per-action fields.
        /// </summary>
        private const string ACTION_ID = "a";
        private const string USER_ID = "u";
        private const string PARTY_ID = "p";
        private const string HOST_ID = "h";
        private const string PORT_ID = "t";
        private const string GAME_MODE_ID = "b";
        private const string GAME_MAP_ID = "c";
        private const string USER_LIST_ID = "ul";
        private const string STATE_LIST_ID = "sl";
        private const string BRACKET_ID = "d";
        
        /// <summary>
        /// Returns false when key "e" is absent, so a payload without the flag counts as a
        /// non-event instead of failing on a missing read; otherwise the stored boolean decides.
        /// </summary>
        public static bool IsPartyEvent(EsObject p_esObj)
        {
            if (!p_esObj.variableExists(EVENT_ID))
            {
                return false;
            }

            return p_esObj.getBoolean(EVENT_ID);
        }

        /// <summary>
        /// Reads the byte under "a", casts it to PartyRequestType and routes to the matching
        /// builder. A byte that matches none of the eleven cases is logged with its value and
        /// yields null, so callers must null-check the result. This method and
        /// BuildPartyEventFromEsObject both read "a" but cast to different enums, so the same byte
        /// decodes differently depending on which one is called.
        /// </summary>
        public static PartyResponse buildPartyResponseFromEsObject(EsObject p_esObj)
        {
            PartyRequestType requestType = (PartyRequestType) p_esObj.getByte(ACTION_ID);
            
            switch (requestType)
            {
                case PartyRequestType.ACCEPT:
                    return BuildPartyAcceptResponse(p_esObj);
                case PartyRequestType.CREATE:
                    return BuildPartyCreateResponse(p_esObj);
                case PartyRequestType.DISBAND:
                    return BuildPartyDisbandResponse(p_esObj);
                case PartyRequestType.INVITE:
                    return BuildPartyInviteResponse(p_esObj);
                case PartyRequestType.KICK:
                    return BuildPartyKickResponse(p_esObj);
                case PartyRequestType.LEAVE:
                    return BuildPartyLeaveResponse(p_esObj);
                case PartyRequestType.NOT_READY:
                    return BuildPartyNotReadyResponse(p_esObj);
                case PartyRequestType.READY:
                    return BuildPartyReadyResponse(p_esObj);
                case PartyRequestType.REJECT:
                    return BuildPartyRejectResponse(p_esObj);
                case PartyRequestType.START:
                    return BuildPartyStartResponse(p_esObj);
                case PartyRequestType.UPDATE_INFO:
                    return BuildPartyUpdateInfoResponse(p_esObj);
                default:
                    UnityEngine.Debug.LogWarning("Invalid PartyResponseType: " + requestType);
                    return null;
            }
        }

        /// <summary>
        /// Every response builder guards each read with variableExists. A missing success flag
        /// means false, missing strings become null and a missing port becomes 0. For example, a
        /// payload holding only s=true yields an accept response with success true, null party and
        /// host, and port 0.
        /// </summary>
        private static PartyAcceptResponse BuildPartyAcceptResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            string partyGukey = p_esObj.variableExists(PARTY_ID) ? p_esObj.getString(PARTY_ID) : null;
            string host = p_esObj.variableExists(HOST_ID) ? p_esObj.getString(HOST_ID) : null;
            short port = p_esObj.variableExists(PORT_ID) ? p_esObj.getShort(PORT_ID) : (short)0;
            
            return new PartyAcceptResponse(success, partyGukey, host, port);
        }
        
        private static PartyCreateResponse BuildPartyCreateResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            string reason = p_esObj.variableExists(RESPONSE_ID) ? p_esObj.getString(RESPONSE_ID) : null;
            
            // The player id attached here comes from the local UserProfile, not from the payload,
            // so the response always names the local player.
            return new PartyCreateResponse(success, reason, UserProfile.Instance.RumPlayerId);
        }
        
        private static PartyDisbandResponse BuildPartyDisbandResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            
            return new PartyDisbandResponse(success);
        }
        
        private static PartyInviteResponse BuildPartyInviteResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            
            return new PartyInviteResponse(success);
        }
        
        private static PartyKickResponse BuildPartyKickResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            
            return new PartyKickResponse(success);
        }
        
        private static PartyLeaveResponse BuildPartyLeaveResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            
            return new PartyLeaveResponse(success);
        }
        
        private static PartyNotReadyResponse BuildPartyNotReadyResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            
            return new PartyNotReadyResponse(success);
        }
        
        private static PartyReadyResponse BuildPartyReadyResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            
            return new PartyReadyResponse(success);
        }
        
        private static PartyRejectResponse BuildPartyRejectResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            // Reject and accept are the only responses that read a party id from key "p".
            string partyGukey = p_esObj.variableExists(PARTY_ID) ? p_esObj.getString(PARTY_ID) : null;
            
            return new PartyRejectResponse(success, partyGukey);
        }
        
        private static PartyStartResponse BuildPartyStartResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            
            return new PartyStartResponse(success);
        }
        
        private static PartyUpdateInfoResponse BuildPartyUpdateInfoResponse(EsObject p_esObj)
        {
            bool success = p_esObj.variableExists(SUCCESS_ID) ? p_esObj.getBoolean(SUCCESS_ID) : false;
            
            return new PartyUpdateInfoResponse(success);
        }
        
        
        /// <summary>
        /// Same routing as the response dispatcher but over PartyEventType, with a twelfth case,
        /// USER_LIST, that has no response counterpart. Unknown values log a warning that omits the
        /// value and return null.
        /// </summary>
        public static PartyEvent BuildPartyEventFromEsObject(EsObject p_esObj)
        {
            PartyEventType eventType = (PartyEventType)p_esObj.getByte(ACTION_ID);
            
            switch (eventType)
            {
                case PartyEventType.ACCEPT:
                    return BuildPartyAcceptEvent(p_esObj);
                case PartyEventType.CREATE:
                    return BuildPartyCreateEvent(p_esObj);
                case PartyEventType.DISBAND:
                    return BuildPartyDisbandEvent(p_esObj);
                case PartyEventType.INVITE:
                    return BuildPartyInviteEvent(p_esObj);
                case PartyEventType.KICK:
                    return BuildPartyKickEvent(p_esObj);
                case PartyEventType.LEAVE:
                    return BuildPartyLeaveEvent(p_esObj);
                case PartyEventType.NOT_READY:
                    return BuildPartyNotReadyEvent(p_esObj);
                case PartyEventType.READY:
                    return BuildPartyReadyEvent(p_esObj);
                case PartyEventType.REJECT:
                    return BuildPartyRejectEvent(p_esObj);
                case PartyEventType.START:
                    return BuildPartyStartEvent(p_esObj);
                case PartyEventType.UPDATE_INFO:
                    return BuildPartyUpdateInfoEvent(p_esObj);
                case PartyEventType.USER_LIST:
                    return BuildPartyUserListEvent(p_esObj);
                default:
                    UnityEngine.Debug.LogWarning("Invalid PartyEventType");
                    return null;
            }
        }

        private static PartyAcceptEvent BuildPartyAcceptEvent(EsObject p_esObj)
        {
            string playerGukey = p_esObj.variableExists(USER_ID) ? p_esObj.getString(USER_ID) : null;
            
            return new PartyAcceptEvent(playerGukey);
        }
        
        /// <summary>
        /// Create, disband, kick, reject and start events carry no fields, so their builders ignore
        /// the payload and only the action byte matters.
        /// </summary>
        private static PartyCreateEvent BuildPartyCreateEvent(EsObject p_esObj)
        {
            return new PartyCreateEvent();
        }
        
        private static PartyDisbandEvent BuildPartyDisbandEvent(EsObject p_esObj)
        {
            return new PartyDisbandEvent();
        }
        
        private static PartyInviteEvent BuildPartyInviteEvent(EsObject p_esObj)
        {
            // In an invite event "p" holds the party and "u" holds the user passed as owner; the
            // accept, leave, ready and not-ready events use "u" for the player the event concerns.
            string partyGukey = p_esObj.variableExists(PARTY_ID) ? p_esObj.getString(PARTY_ID) : null;
            string ownerGukey = p_esObj.variableExists(USER_ID) ? p_esObj.getString(USER_ID) : null;
            
            return new PartyInviteEvent(partyGukey, ownerGukey);
        }
        
        private static PartyKickEvent BuildPartyKickEvent(EsObject p_esObj)
        {
            return new PartyKickEvent();
        }
        
        private static PartyLeaveEvent BuildPartyLeaveEvent(EsObject p_esObj)
        {
            string playerGukey = p_esObj.variableExists(USER_ID) ? p_esObj.getString(USER_ID) : null;
            
            return new PartyLeaveEvent(playerGukey);
        }

        private static PartyNotReadyEvent BuildPartyNotReadyEvent(EsObject p_esObj)
        {
            string playerGukey = p_esObj.variableExists(USER_ID) ? p_esObj.getString(USER_ID) : null;
            
            return new PartyNotReadyEvent(playerGukey);
        }
        
        private static PartyReadyEvent BuildPartyReadyEvent(EsObject p_esObj)
        {
            string playerGukey = p_esObj.variableExists(USER_ID) ? p_esObj.getString(USER_ID) : null;

            return new PartyReadyEvent(playerGukey);
        }
        
        private static PartyRejectEvent BuildPartyRejectEvent(EsObject p_esObj)
        {
            return new PartyRejectEvent();
        }
        
        private static PartyStartEvent BuildPartyStartEvent(EsObject p_esObj)
        {
            return new PartyStartEvent();
        }
        
        private static PartyUpdateInfoEvent BuildPartyUpdateInfoEvent(EsObject p_esObj)
        {
            
            // An absent map or mode key falls back to the fixed byte 254 cast to the enum, not to
            // zero, while a missing bracket falls back to 0.
            GameMap gameMap = p_esObj.variableExists(GAME_MAP_ID) ? (GameMap)p_esObj.getByte(GAME_MAP_ID) : (GameMap)(byte)254;
            GameModeType gameModeType = p_esObj.variableExists(GAME_MODE_ID) ? (GameModeType)p_esObj.getByte(GAME_MODE_ID) : (GameModeType)(byte)254;
            byte bracket = p_esObj.variableExists(BRACKET_ID) ? p_esObj.getByte(BRACKET_ID) : (byte)0;
            
            return new PartyUpdateInfoEvent(gameMap, gameModeType, bracket);
        }
        
        private static PartyUserListEvent BuildPartyUserListEvent(EsObject p_esObj)
        {
            // Users and states arrive as two separate arrays under "ul" and "sl" and are passed to
            // the event unchanged; a missing key becomes an empty array, never null.
            string[] userList = p_esObj.variableExists(USER_LIST_ID) ? p_esObj.getStringArray(USER_LIST_ID) : new string[0];
            byte[] stateList = p_esObj.variableExists(STATE_LIST_ID) ? p_esObj.getByteArray(STATE_LIST_ID) : new byte[0];
            
            return new PartyUserListEvent(userList, stateList);
        }


        /// <summary>
        /// Writes the request's type under "a" first, then the fields for that type. UPDATE_INFO
        /// requests send only map, mode and bracket as bytes, under the same keys the update-info
        /// event builder reads. All other types send only the user and party ids.
        /// </summary>
        public static EsObject BuildEsObjectFromPartyRequest(PartyRequest p_request)
        {
            EsObject esObject = new EsObject();
            esObject.setByte(ACTION_ID, (byte) p_request.Type);

            if(p_request.Type == PartyRequestType.UPDATE_INFO)
            {
                // The cast requires every request whose Type is UPDATE_INFO to be a
                // PartyUpdateInfoRequest; any other class reporting that type throws
                // InvalidCastException here.
                PartyUpdateInfoRequest updateInfoRequest = (PartyUpdateInfoRequest)p_request;
                esObject.setByte(GAME_MAP_ID, (byte) updateInfoRequest.GameMap);
                esObject.setByte(GAME_MODE_ID, (byte) updateInfoRequest.GameMode);
                esObject.setByte(BRACKET_ID, updateInfoRequest.Bracket);
            } else
            {
                // Null ids are skipped rather than written, so the receiver sees an absent key.
                // For example, a READY request with no user id and party id X becomes {a: READY
                // byte, p: X}.
                if (p_request.UserGukey != null)
                {
                    esObject.setString(USER_ID, p_request.UserGukey);
                }
                
                if (p_request.PartyGukey != null)
                {
                    esObject.setString(PARTY_ID, p_request.PartyGukey);
                }
            }
            

            return esObject;
        }
    }
}
