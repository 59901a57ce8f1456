/*
 * Weapon adapter that also carries a lockbox game item and type.
 */
using com.branevia.ballistic.model.item.game.lockbox;

namespace Branevia.Ballistic.Presentation.Adapter
{
	public interface ILockboxWeaponAdapter : IItemAdapter, IWeaponAdapter
	{
		LockboxGameItem GetLockbox();

		LockboxType GetLockboxType();
	}
}
