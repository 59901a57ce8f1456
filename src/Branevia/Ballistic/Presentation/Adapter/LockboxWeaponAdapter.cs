using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.game.weapon;

namespace Branevia.Ballistic.Presentation.Adapter
{
	/// <summary>
	/// The store view of a weapon won from a lockbox (its rare prize): it shows the weapon, and its prices,
	/// availability, level requirements, UI states, sort priorities, discount and marketing tag are the lockbox's,
	/// the item bought.
	/// </summary>
	public class LockboxWeaponAdapter : WeaponAdapter, ILockboxWeaponAdapter
	{
		private readonly LockboxGameItem m_lockbox;

		public LockboxWeaponAdapter(LockboxGameItem p_lockbox, Weapon p_weapon) : base(p_weapon)
		{
			m_lockbox = p_lockbox;
		}

		protected override GameItem PricedItem
		{
			get { return m_lockbox; }
		}

		public override bool IsLockbox()
		{
			return true;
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
