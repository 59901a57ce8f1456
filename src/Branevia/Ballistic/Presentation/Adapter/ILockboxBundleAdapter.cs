/*
 * Item adapter for a lockbox bundle: a lockbox and its type, the list of lockboxes, the total
 * amount or the amount of one lockbox, and a dictionary count.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.lockbox;

namespace Branevia.Ballistic.Presentation.Adapter
{
	public interface ILockboxBundleAdapter : IItemAdapter
	{
		LockboxGameItem GetLockbox();

		LockboxType GetLockboxType();

		List<LockboxGameItem> GetLockboxes();

		int GetLockboxAmount();

		int GetLockboxAmount(LockboxGameItem p_lockbox);

		int GetDictionaryCount();
	}
}
