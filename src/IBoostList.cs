/*
 * Exposes a list of Boost items and a list of PlayerBoost entries.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.player;

public interface IBoostList
{
	List<Boost> GetBoostList();

	List<PlayerBoost> GetPlayerBoostList();
}
