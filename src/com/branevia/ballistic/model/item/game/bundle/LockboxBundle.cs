/*
 * Extends BetterBundle by turning its id-to-count map into a map from lockbox items to counts. The
 * resolved dictionary is built lazily on the first read of LockboxDictionary and kept afterwards.
 */
namespace com.branevia.ballistic.model.item.game.bundle
{
	using System.Collections.Generic;

	using com.branevia.ballistic.model.item.game.lockbox;

	using com.branevia.platform;

	public class LockboxBundle : BetterBundle
	{
		private Dictionary<LockboxGameItem, int> m_lockboxDictionary;

		public LockboxBundle()
		{
		}

		public Dictionary<LockboxGameItem, int> LockboxDictionary
		{
			get
			{
				// The dictionary is rebuilt only while it is null. An empty result from a failed
				// build stays cached, because it is no longer null.
				if (this.m_lockboxDictionary == null)
				{
					this.CreateLockboxDictionary();
				}
				return this.m_lockboxDictionary;
			}
			set
			{
				this.m_lockboxDictionary = value;
			}
		}

		/// <summary>
		/// Requires the inherited bundle map to be set. Each id is looked up in GameItemContainer;
		/// as soon as one does not resolve to a LockboxGameItem, the dictionary is cleared and the
		/// loop stops, so the result holds either every entry or none.
		/// </summary>
		private void CreateLockboxDictionary()
		{
			this.m_lockboxDictionary = new Dictionary<LockboxGameItem, int>();
			foreach (KeyValuePair<string, int> keyValuePair in this.m_itemsInBundle)
			{
				LockboxGameItem lockboxGameItem =
					GameItemContainer.Instance.GetGameItem(keyValuePair.Key) as LockboxGameItem;
				if (lockboxGameItem != null && lockboxGameItem is LockboxGameItem)
				{
					this.m_lockboxDictionary.Add(lockboxGameItem, keyValuePair.Value);
				}
				else
				{
					this.m_lockboxDictionary.Clear();
					break;
				}
			}
		}
	}
}
