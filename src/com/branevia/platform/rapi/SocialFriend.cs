/*
 * Reads one social-network friend from mapped JSON, taking each field only when its entry is
 * present, and links it to a RumAccount when a rumPlayer entry exists. Friends with a linked
 * account are registered in a static table keyed by that account's gukey. GetAccount therefore
 * finds a friend by player gukey, not by social id. The first friend registered for a gukey stays;
 * later ones are not stored.
 */
using System.Collections.Generic;
using LitJson;

namespace com.branevia.platform.rapi
{
	public class SocialFriend
	{
		private string m_id;
		private string m_fullId;
		private string m_realName;
		private string m_socialNetwork;
		private bool m_installed;
		private RumAccount m_rumbleAccount;

		private static Dictionary<string, SocialFriend> m_loadedAccounts;

		public SocialFriend (JsonData p_mappedJsonData)
		{
			// A null entry leaves the field at its default: null, or false for installed.
			if (p_mappedJsonData ["name"] != null) {
				m_realName = (string)p_mappedJsonData ["name"];
			}

			if (p_mappedJsonData ["id"] != null) {
				m_id = (string)p_mappedJsonData ["id"];
			}

			if (p_mappedJsonData ["installed"] != null) {
				m_installed = (bool)p_mappedJsonData ["installed"];
			}

			if (p_mappedJsonData ["network"] != null) {
				m_socialNetwork = (string)p_mappedJsonData ["network"];
			}

			if (p_mappedJsonData ["fullId"] != null) {
				m_fullId = (string)p_mappedJsonData ["fullId"];
			}

			if (p_mappedJsonData ["rumPlayer"] != null) {
				// Reuses or creates the shared RumAccount for that gukey; a new account starts
				// loading its own data.
				m_rumbleAccount = RumAccount.GetAccount (p_mappedJsonData ["rumPlayer"]);
				AddAccount (this);
			}
		}

		public string Id {
			get { return m_id; }
		}

		public string FullId {
			get { return m_fullId; }
		}

		public string RealName {
			get { return m_realName; }
		}

		public string SocialNetwork {
			get { return m_socialNetwork; }
		}

		public bool Installed {
			get { return m_installed; }
		}

		public RumAccount RumbleAccount {
			get { return m_rumbleAccount; }
		}

		public override string ToString ()
		{
			return string.Format ("[SocialFriend: Id={0}, FullId={1}, RealName={2}, SocialNetwork={3}, Installed={4}, RumbleAccount={5}]", Id, FullId, RealName, SocialNetwork, Installed, RumbleAccount);
		}

		/// <summary>
		/// Returns null for an empty gukey or for a gukey with no registered friend.
		/// </summary>
		public static SocialFriend GetAccount (string p_gukey)
		{
			if (string.IsNullOrEmpty (p_gukey)) {
				return null;
			}

			if (m_loadedAccounts == null) {
				m_loadedAccounts = new Dictionary<string, SocialFriend> ();
			}

			if (m_loadedAccounts.ContainsKey (p_gukey)) {
				return m_loadedAccounts [p_gukey];
			} else {
				return null;
			}
		}

		/// <summary>
		/// Friends without a linked account are ignored, and a duplicate gukey keeps the first
		/// friend.
		/// </summary>
		public static void AddAccount (SocialFriend socialFriend)
		{
			if (m_loadedAccounts == null) {
				m_loadedAccounts = new Dictionary<string, SocialFriend> ();
			}

			if (socialFriend.RumbleAccount == null)
				return;

			if (m_loadedAccounts.ContainsKey (socialFriend.RumbleAccount.Gukey)) {
				return;
			}

			m_loadedAccounts.Add (socialFriend.RumbleAccount.Gukey, socialFriend);
		}
	}
}
