/*
 * Defines a weapon shop level gate tied to an item quality and a required item name, with a list
 * of hero count requirements. The list is created in the constructor and grows only through
 * AddRequirement. It is handed out as a copy, so callers cannot change the stored list.
 */
namespace com.branevia.ballistic.model.item.game.levelgate
{
	using System.Collections.Generic;

	using weaponshop;

	public class WeaponShopGate : UnlockableLevelGate
	{
		private ItemQuality m_gateForQuality;

		private string m_requiredItemName;

		private List<HeroCountRequirement> m_requiredHeroCount;

		public WeaponShopGate()
		{
			this.m_requiredHeroCount = new List<HeroCountRequirement>();
		}

		public ItemQuality GateForQuality
		{
			get
			{
				return this.m_gateForQuality;
			}
			set
			{
				this.m_gateForQuality = value;
			}
		}

		public string RequiredItemName
		{
			get
			{
				return this.m_requiredItemName;
			}
			set
			{
				this.m_requiredItemName = value;
			}
		}

		public void AddRequirement(HeroCountRequirement p_requirement)
		{
			this.m_requiredHeroCount.Add(p_requirement);
		}

		public List<HeroCountRequirement> GetRequirements()
		{
			// Returns a new list on each call, so changing it leaves the gate's requirements
			// untouched; the HeroCountRequirement objects inside are shared, but their setters are
			// private.
			return new List<HeroCountRequirement>(this.m_requiredHeroCount);
		}

		public bool HasRequirements()
		{
			return this.m_requiredHeroCount.Count > 0;
		}

		public override string ToString()
		{
			// The hero count requirements are not included in this text.
			return string.Format(
				"[WeaponShopGate: GateForQuality={0}, RequiredItemName={1}, Base={2}]", 
				this.GateForQuality, 
				this.RequiredItemName, 
				base.ToString());
		}
	}
}
