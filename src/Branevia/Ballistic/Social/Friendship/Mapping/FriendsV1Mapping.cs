/*
 * Converts a JSON response into friendship records. The list method walks the array under
 * "objects", converts each entry, and drops any entry the single-entry method rejects. Every field
 * is optional, but an entry survives only if it has both player accounts.
 */
using System;
using System.Collections.Generic;
using com.branevia.platform.rapi;
using LitJson;

namespace Branevia.Ballistic.Social.Friendship.Mapping {
	public class FriendsV1Mapping {
		public FriendsV1Mapping() {
			
		}

		/// <summary>
		/// Returns null, not an empty list, when the input or its "objects" member is null; an
		/// array whose entries all fail yields an empty list.
		/// </summary>
		public static List<RumFriendship> JsonDataToRumFriendshipList(JsonData p_jsonData) {
			if (p_jsonData == null || p_jsonData["objects"] == null) {
				return null;
			}
			
			List<RumFriendship> gRumFriendshipList = new List<RumFriendship>();
			
			JsonData gRumFriendshipListJsonData = p_jsonData["objects"];
			
			for (int i = 0; i < gRumFriendshipListJsonData.Count; ++i) {
				RumFriendship gRumFriendship = JsonDataToRumFriendship(gRumFriendshipListJsonData[i]);
				
				if (gRumFriendship != null) {
					gRumFriendshipList.Add(gRumFriendship);
				}
			}
			
			return gRumFriendshipList;
		}

		private static RumFriendship JsonDataToRumFriendship(JsonData p_jsonData) {
			string gGukey = null;
			FriendshipAcceptanceStatus gFromStatus = FriendshipAcceptanceStatus.Unknown;
			FriendshipAcceptanceStatus gToStatus = FriendshipAcceptanceStatus.Unknown;
			RumAccount gFromAccount = null;
			RumAccount gToAccount = null;
			
			if (p_jsonData["gukey"] != null) {
				gGukey = (string) p_jsonData["gukey"];
			}
			
			if (p_jsonData["fromPlayerInfo"] != null) {
				gFromAccount = RumAccount.GetAccount(p_jsonData["fromPlayerInfo"]);
			}
			
			// The parse ignores letter case. A non-string or unmatched value leaves the status
			// Unknown because the exception is swallowed.
			if (p_jsonData["fromAcceptanceStatus"] != null) {
				try {
					gFromStatus = (FriendshipAcceptanceStatus) Enum.Parse(typeof(FriendshipAcceptanceStatus), (string) p_jsonData["fromAcceptanceStatus"], true);
				} catch { }
			}
			
			if (p_jsonData["toPlayerInfo"] != null) {
				gToAccount = RumAccount.GetAccount(p_jsonData["toPlayerInfo"]);
			}
			
			if (p_jsonData["toAcceptanceStatus"] != null) {
				try {
					gToStatus = (FriendshipAcceptanceStatus) Enum.Parse(typeof(FriendshipAcceptanceStatus), (string) p_jsonData["toAcceptanceStatus"], true);
				} catch { }
			}
			
			// Both accounts are required; the gukey and the statuses may still be null or Unknown
			// in the returned record.
			if (gFromAccount == null || gToAccount == null) {
				return null;
			}
			
			return new RumFriendship(gGukey, gFromAccount, gFromStatus, gToAccount, gToStatus);
		}
	}
}
