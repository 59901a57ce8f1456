/*
 * Maps each user gukey to a PartyEventType, built from two parallel arrays whose entries at the
 * same index belong together.
 */
using UnityEngine;

namespace Branevia.Ballistic.Party {
    /// <summary>
    /// This event is sent when the user list changes.
    /// </summary>
    public class PartyUserListEvent : PartyEvent {
        public PartyUserListEvent() {
            UserMap = new System.Collections.Generic.Dictionary<string, PartyEventType>();
        }

        public PartyUserListEvent(
            string[] p_gukeys,
            byte[] p_types) {
            UserMap = new System.Collections.Generic.Dictionary<string, PartyEventType>();
            // Mismatched lengths leave the map empty rather than partly filled.
            if (p_gukeys.Length != p_types.Length) {
                Debug.LogWarning("The size of the arrays don't match.");
                return;
            }
            for (int i = 0; i < p_gukeys.Length; ++i) {
                // Each byte is cast without range checking, and Add throws on a repeated gukey.
                UserMap.Add(p_gukeys[i], (PartyEventType)p_types[i]);
            }
        }

        public System.Collections.Generic.Dictionary<string, PartyEventType> UserMap { get; private set; }

        public override string ToString() {
            string users = string.Empty;
            // Builds a comma-separated list; for example, two entries give "a: X, b: Y", and an
            // empty map gives an empty list.
            foreach (var item in UserMap) {
                users += (users != string.Empty) ? ", " : string.Empty;
                users += string.Format("{0}: {1}", item.Key, item.Value.ToString());
            }
            return string.Format("(PartyUserListEvent UserMap={0})", users);
        }
    }
}
