using System;

namespace Branevia.Ballistic.Gameplay.Damage
{
	/// <summary>
	/// One entry of DamageData's table: the damage multiplier of hits on a body element.
	/// </summary>
	[Serializable]
	public class BodyDamage
	{
		public BodyElement bodyElement;
		public float damageMultiplier = 1f;
	}
}
