using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.ballistic.model.item.game.lockbox;

namespace Branevia.Ballistic.Presentation.Adapter
{
	/// <summary>
	/// The store view of a lockbox pack: the common item data plus its lockboxes and their amounts. GetLockbox,
	/// GetLockboxType and GetLockboxAmount() describe its first lockbox.
	/// </summary>
	public class LockboxBundleAdapter : GameItemAdapter, ILockboxBundleAdapter
	{
		private readonly LockboxBundle m_bundle;

		public LockboxBundleAdapter(LockboxBundle p_bundle) : base(p_bundle, ItemType.Lockbox)
		{
			m_bundle = p_bundle;
		}

		public LockboxGameItem GetLockbox()
		{
			return GetLockboxes()[0];
		}

		public LockboxType GetLockboxType()
		{
			return GetLockbox().Type;
		}

		public List<LockboxGameItem> GetLockboxes()
		{
			return new List<LockboxGameItem>(m_bundle.LockboxDictionary.Keys);
		}

		public int GetLockboxAmount()
		{
			return GetLockboxAmount(GetLockbox());
		}

		public int GetLockboxAmount(LockboxGameItem p_lockbox)
		{
			return m_bundle.LockboxDictionary[p_lockbox];
		}

		/// <summary>How many different lockboxes the pack holds.</summary>
		public int GetDictionaryCount()
		{
			return m_bundle.LockboxDictionary.Count;
		}
	}
}
