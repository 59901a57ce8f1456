/*
 * Watches rental expiry of the player's items against the server clock. Once the clock is synced,
 * CheckPlayerItems shows the expired modal for newly expired weapons and boosts and records the
 * earliest future expiry across all player items. Update then polls once a second and, when that
 * time is reached, stops polling and asks PlatformManager to update user info. Each profile and
 * inventory update reruns the scan, which resets the earliest expiry and restarts polling if any
 * item still expires later.
 */
using System;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.boost;
using UnityEngine;

public class RentalTimeCheckUtil : MonoBehaviour
{
	/// <summary>
	/// Earliest future ExpireDate found by the last scan; 0 means none.
	/// </summary>
	private long m_nearestExpireDate;
	private bool m_isChecking;
	private bool m_synced;
	
	/// <summary>
	/// Static and only ever added to, so each expired item is reported in the modal once, across
	/// all instances.
	/// </summary>
	private static HashSet<GameItem> m_cachedExpiredItems;
	
	private float m_counter = 0.0f;
	
	private void Update ()
	{
		if(m_synced && m_isChecking)
		{
			m_counter += Time.deltaTime;
			if(m_counter >= 1)
			{
				// Subtracting keeps the overshoot, so 1.02 leaves 0.02 and checks stay about a
				// second apart.
				m_counter --;
				if(HasAnyPlayerItemExpired())
				{
					// Polling stays off until the next scan turns it on again.
					m_isChecking = false;
					PlatformManager.Instance.UpdateUserInfo();
				}
			}
		}
	}
	
	private void HandleProfileUpdate()
	{
		if(m_synced)
			CheckPlayerItems();
	}
	
	private void HandleonClockReady (ClockReadyEvent clockReadyEvent)
	{
		m_synced = true;
		// Unsubscribes so that this initial scan runs only once.
		NetworkManager.networkManager.clock.onClockReady -= new OnClockReady (HandleonClockReady);
		CheckPlayerItems ();
	}
	
	private void OnDestroy ()
	{
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleProfileUpdate;
	}
	
	private void Start ()
	{
		m_nearestExpireDate = 0;
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleProfileUpdate;
		// When not connected, the first scan waits until the clock reports ready.
		if (!NetworkManager.networkManager.serverController.isConnected)
		{
			NetworkManager.networkManager.clock.onClockReady += new OnClockReady (HandleonClockReady);
		}
		else
		{
			m_synced = true;
			CheckPlayerItems ();
		}
	}
	
	private bool HasAnyPlayerItemExpired()
	{
		if (m_nearestExpireDate - NetworkManager.networkManager.clock.ServerTime <= 0)
		{
				return true;
		}		
		
		return false;
	}
	
	private List<Weapon> GetRecentlyExpiredWeapons () {
		List<PlayerWeapon> playerWeapons = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerWeapon>();
		List<Weapon> expiredWeapons = new List<Weapon>();
		for (int i = 0; i < playerWeapons.Count; i++)
		{
			if (playerWeapons[i].RecentlyExpired <= 0)
				continue;
			
			// An item counts as recently expired when its RecentlyExpired mark is positive and no
			// later than its expiry, and that expiry has passed on the server clock.
			if (playerWeapons[i].RecentlyExpired <= playerWeapons[i].ExpireDate 
				&& playerWeapons[i].ExpireDate <= NetworkManager.networkManager.clock.ServerTime)
				expiredWeapons.Add(playerWeapons[i].BaseGameItem as Weapon);
		}
		
		return expiredWeapons;
	}
	
	public List<Boost> GetRecentlyExpiredBoosts()
	{
		List<PlayerBoost> playerBoosts = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerBoost>();
		List<Boost> expiredBoosts = new List<Boost>();
		for (int i = 0; i < playerBoosts.Count; i++)
		{
			if (playerBoosts[i].RecentlyExpired <= 0)
				continue;
			
			if (playerBoosts[i].RecentlyExpired <= playerBoosts[i].ExpireDate 
				&& playerBoosts[i].ExpireDate <= NetworkManager.networkManager.clock.ServerTime)
				expiredBoosts.Add(playerBoosts[i].BaseGameItem as Boost);
		}
		
		return expiredBoosts;
	}
	
	private void CheckNearestExpireDate(long p_long)
	{
		// Zero means unset, so the first date is taken as is; later dates replace it only when
		// they are earlier.
		if (m_nearestExpireDate == 0)
		{
			m_nearestExpireDate = p_long;
		}
		else
		{
			if (m_nearestExpireDate > p_long)
			{
				m_nearestExpireDate = p_long;
			}
		}
	}
	
	private void CheckWeaponsAndBoosts()
	{
		List<Boost> boosts = GetRecentlyExpiredBoosts();
		List<Weapon> weapons = GetRecentlyExpiredWeapons();
		List<GameItem> expiredItems = new List<GameItem>();
		if(m_cachedExpiredItems == null)
			m_cachedExpiredItems = new HashSet<GameItem>();
		
		for (int i = 0; i < boosts.Count; i++)
		{
			if(!m_cachedExpiredItems.Contains(boosts[i]))
			{
				expiredItems.Add(boosts[i]);
				m_cachedExpiredItems.Add(boosts[i]);
			}
		}
		
		for (int j = 0; j < weapons.Count; j++)
		{
		
			if(!m_cachedExpiredItems.Contains(weapons[j]))
			{
				expiredItems.Add(weapons[j]);
				m_cachedExpiredItems.Add(weapons[j]);
			}
		}
		
		if (expiredItems.Count > 0) {
			QCApplication.Instance.UI.Modal.Purchase.CallExpiredModal(expiredItems);
		}
	}
	
	private void CheckPlayerItems()
	{
		if (!m_synced)
		{
			Debug.LogError("RentalTimeCheckUtil::CheckPlayerItems Session is not synced.");
			return;
		}
		
		m_isChecking = false;
		m_nearestExpireDate = 0;
		
		CheckWeaponsAndBoosts ();
		
		List<PlayerItem> ownedOrRented = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerItem>();
		
		if (ownedOrRented == null || ownedOrRented.Count == 0)
			ownedOrRented = new List<PlayerItem>();
		
		for (int i = 0; i < ownedOrRented.Count; i++)
		{
			// Items with no expiry (0 or less) or an expiry already passed are skipped.
			if (ownedOrRented[i].ExpireDate - NetworkManager.networkManager.clock.ServerTime > 0)
			{
				CheckNearestExpireDate(ownedOrRented[i].ExpireDate);
			}
		}
		
		if (m_nearestExpireDate != 0)
		{
			m_isChecking = true;
		}
	}
}
