/*
 * Item adapter for a lockbox, exposing its LockboxGameItem and LockboxType.
 */
using com.branevia.ballistic.model.item.game.lockbox;

namespace Branevia.Ballistic.Presentation.Adapter
{
	public interface ILockboxAdapter : IItemAdapter
	{
		LockboxGameItem GetLockbox();

		LockboxType GetLockboxType();
	}
}
