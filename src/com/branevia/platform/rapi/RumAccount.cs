/*
 * Represents a player account keyed by gukey, with one instance per gukey kept in a static table.
 * GetAccount returns the stored instance or creates one, and creation at once asks PlatformManager
 * for the player's data. When that answer succeeds, the screen name is refreshed and the callback
 * given at creation runs. Presence updates later overwrite status, rating, league, screen name,
 * bracket and party fields.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using com.branevia.platform.rapi;

namespace com.branevia.platform.rapi
{
	public class RumAccount
	{
		public delegate void ScreenNameCallback(RumAccount p_rumAccount);
		
		public string Gukey { get; private set; }
		public string ScreenName { get; private set; }
		public PlayerStatus.Status CurrentStatus { get; private set; }
		public int Rating  { get; private set; }
		public int League  { get; private set; }
		public int SubLeague  { get; private set; }
		public bool IsPlaying { get { return CurrentStatus == PlayerStatus.Status.Ingame; } }
		
		/// <summary>
		/// Set to an empty array at construction until a presence update replaces it.
		/// </summary>
		public byte[] Bracket { get; private set; }
		public bool HasParty  { get; private set; }

		/// <summary>
		/// Only the callback passed when the account was created; later GetAccount callers are
		/// called back at once instead.
		/// </summary>
		private ScreenNameCallback m_callback;
		
		private static Dictionary<string, RumAccount> m_loadedAccounts;

		private RumAccount(string p_gukey, string p_screenName, ScreenNameCallback p_callback)
		{
			if (string.IsNullOrEmpty(p_gukey)) {
			    throw new Exception("Invalid account. RumPlayerGukey is null or empty.");
			}
			
			Gukey = p_gukey;
			Bracket = new byte[0];
			m_callback = p_callback;
			
			if(!string.IsNullOrEmpty(p_screenName)){
				ScreenName = p_screenName;
			}

			CurrentStatus = PlayerStatus.Status.Offline;

			LoadUserData();
		}

		private RumAccount(string p_gukey, string p_screenName) : this(p_gukey, p_screenName, null)
		{}
		
		private RumAccount(JsonData p_mappedData) : this((string) p_mappedData["gukey"], (string) p_mappedData["screenName"])
		{}

		private void LoadUserData()
		{
			if (string.IsNullOrEmpty(Gukey)) {
			    throw new Exception("Trying to load data for an invalid account. RumPlayerGukey is null or empty.");
			}

		    Singleton<PlatformManager>.Instance.ReadRumPlayerInformation(Gukey, OnPlayerDataReceived);
		}

		/// <summary>
		/// Null data, a missing or false success flag, or a missing object leave the account
		/// unchanged, and the creation callback is not run in those cases.
		/// </summary>
		private void OnPlayerDataReceived(JsonData p_data, RapiExecutor p_executor)
		{
			if (p_data == null) return;
			if (p_data["success"] == null || !(bool) p_data["success"] || p_data["object"] == null) return;
			if(p_data["object"]["screenName"] != null)
				ScreenName = (string) p_data["object"]["screenName"];
			
			if(m_callback != null) m_callback(this);
		}

		public void UpdateStatus(XmppCustomPresence presence)
		{
			CurrentStatus = presence.Status;
			Rating = presence.Rating;
			League = presence.League;
			SubLeague = presence.SubLeague;
			ScreenName = presence.ScreenName;
			Bracket = presence.Bracket;
			HasParty = presence.HasParty;
		}

		public void UpdateStatus(PlayerStatus.Status p_currentStatus)
		{
			CurrentStatus = p_currentStatus;
		}

		public override string ToString()
		{
			return string.Format("[RumAccount: Gukey={0}, ScreenName={1}, Status={2}]", Gukey, ScreenName, CurrentStatus);
		}

		public static RumAccount GetAccount(string p_gukey, string p_screenName, ScreenNameCallback p_callback)
		{
			// A null or empty gukey returns null here, whereas the constructor throws.
			if (string.IsNullOrEmpty(p_gukey)) {
				return null;
			}

			if(m_loadedAccounts == null)
			{
				m_loadedAccounts = new Dictionary<string, RumAccount>();
			}

			// For an existing account the callback runs at once with the stored instance, even if
			// its screen name has not arrived yet.
			if(m_loadedAccounts.ContainsKey(p_gukey))
			{
				if(p_callback != null)
				{
					p_callback(m_loadedAccounts[p_gukey]);
				}
				return m_loadedAccounts[p_gukey];
			}else{
				// For a new account the given screen name stands until the platform answer
				// replaces it, and the callback runs later from OnPlayerDataReceived.
				RumAccount account = new RumAccount(p_gukey, p_screenName, p_callback);
				m_loadedAccounts.Add(p_gukey, account);
				return account;
			}
		}

        public static RumAccount GetAccount(string p_gukey)
        {
            return GetAccount(p_gukey, null, null);
        }

        public static RumAccount GetAccount(string p_gukey, ScreenNameCallback p_callback)
        {
            return GetAccount(p_gukey, null, p_callback);
        }

        public static RumAccount GetAccount(JsonData p_mappedData)
        {
            // The screenName from the JSON is used only when the account is not stored yet.
            return GetAccount((string)p_mappedData["gukey"], (string)p_mappedData["screenName"], null);
        }
	}
}
