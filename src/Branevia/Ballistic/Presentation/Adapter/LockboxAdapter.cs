using com.branevia.ballistic.model.item.game.lockbox;

namespace Branevia.Ballistic.Presentation.Adapter
{
	/// <summary>The store view of a lockbox: the common item data plus the lockbox and its type.</summary>
	public class LockboxAdapter : GameItemAdapter, ILockboxAdapter
	{
		private readonly LockboxGameItem m_lockbox;

		public LockboxAdapter(LockboxGameItem p_lockbox) : base(p_lockbox, ItemType.Lockbox)
		{
			m_lockbox = p_lockbox;
		}

		public LockboxGameItem GetLockbox()
		{
			return m_lockbox;
		}

		public LockboxType GetLockboxType()
		{
			return m_lockbox.Type;
		}
	}
}
