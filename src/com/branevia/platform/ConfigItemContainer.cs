/*
 * Keeps one shared, lazily created map of config items keyed by ItemId. Synchronize keeps it in
 * step with the server, and the map can be filtered for season event items, either all of them or
 * only those now running.
 */
namespace com.branevia.platform
{
	using com.branevia.ballistic.model.item.config;
	using com.branevia.ballistic.model.item.config.events;
	using com.branevia.platform.model.response;
	using System.Collections.Generic;
	using UnityEngine;

	public class ConfigItemContainer
	{
		public Dictionary<string, ConfigItem> ConfigItems { get; private set; }

		private static ConfigItemContainer m_instance;

		private ConfigItemContainer()
		{
			ConfigItems = new Dictionary<string, ConfigItem>();
		}

		public static ConfigItemContainer Instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new ConfigItemContainer();
				}
				return m_instance;
			}
		}

		/// <summary>
		/// Applies all updates before any removal, so an id present in both lists of one response
		/// ends up removed.
		/// </summary>
		public void Synchronize(ConfigItemSyncResponse response)
		{
			if (response.UpdatedItems != null)
			{
				foreach (ConfigItem item in response.UpdatedItems)
				{
					this.UpdateConfigItem(item);
				}
			}
			if (response.RemovedItems != null)
			{
				foreach (string itemId in response.RemovedItems)
				{
					this.RemoveConfigItemById(itemId);
				}
			}
		}

		/// <summary>
		/// Inserts a new id or replaces the stored item, so the newest copy of an id always wins.
		/// </summary>
		private void UpdateConfigItem(ConfigItem p_item)
		{
			if (!this.ConfigItems.ContainsKey(p_item.ItemId))
			{
				this.ConfigItems.Add(p_item.ItemId, p_item);
			}
			else
			{
				this.ConfigItems[p_item.ItemId] = p_item;
			}
		}

		private void RemoveConfigItemById(string p_itemId)
		{
			if (this.ConfigItems.ContainsKey(p_itemId))
			{
				this.ConfigItems.Remove(p_itemId);
			}
		}

		public List<SeasonEventItem> GetSeasonEventItems()
		{
			List<SeasonEventItem> result = new List<SeasonEventItem>();
			foreach (KeyValuePair<string, ConfigItem> item in this.ConfigItems)
			{
				if (item.Value is SeasonEventItem)
				{
					result.Add((SeasonEventItem)item.Value);
				}
			}
			return result;
		}

		/// <summary>
		/// Filters GetSeasonEventItems by IsEventRunning; each call builds new lists, so callers
		/// may change the result freely.
		/// </summary>
		public List<SeasonEventItem> GetOngoingEventItems()
		{
			List<SeasonEventItem> seasonEvents = this.GetSeasonEventItems();
			List<SeasonEventItem> result = new List<SeasonEventItem>();
			for (int i = 0; i < seasonEvents.Count; i++)
			{
				if (seasonEvents[i].IsEventRunning())
				{
					result.Add(seasonEvents[i]);
				}
			}
			return result;
		}
	}
}
