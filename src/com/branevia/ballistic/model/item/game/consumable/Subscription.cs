/*
 * Extends Consumable with an integer duration and a SubscriptionType, both exposed as plain
 * get/set properties.
 */
namespace com.branevia.ballistic.model.item.game.consumable
{
	public class Subscription : Consumable
	{
		private int m_duration;

		private SubscriptionType m_type;

		public Subscription()
		{
		}

		public int Duration
		{
			get
			{
				return this.m_duration;
			}
			set
			{
				this.m_duration = value;
			}
		}

		public SubscriptionType Type
		{
			get
			{
				return this.m_type;
			}
			set
			{
				this.m_type = value;
			}
		}
	}
}
