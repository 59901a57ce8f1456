/*
 * Direction a hit came from; Unknown is -1, so Frontal is 0.
 */
namespace Branevia.Ballistic.Gameplay.Damage
{
	public enum HitDirection
	{
		Unknown = -1,
		Frontal,
		Behind,
		Sideways
	}
}
