/*
 * Holds a user's subscription state: a subscribed flag, an expiry stamp, auto-renew, the type and
 * whether the starter subscription was used. The last bought subscription is stored as an id and
 * resolved to a game item on each read.
 */
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.item.game;
using com.branevia.platform;

namespace com.branevia.ballistic.model.user
{
	public class UserSubscriptionInformation
	{
		private long m_expireDate;
		private bool m_autoRenew;
		private bool m_isSubscribed;
		private SubscriptionType m_subscriptionType;
		private string m_lastSubscriptionBoughId;
		private bool m_consumedStarterSubscription;

		public UserSubscriptionInformation ()
		{
		}

		public bool ConsumedStarterSubscription
		{
			get{ return m_consumedStarterSubscription; }
			set{ m_consumedStarterSubscription = value; }
		}

		public bool IsSubscribed
		{
			get{ return m_isSubscribed; }
			set{ m_isSubscribed = value; }
		}

		public long ExpireDate
		{
			get{ return m_expireDate; }
			set{ m_expireDate = value; }
		}

		public bool AutoRenew
		{
			get{ return m_autoRenew; }
			set{ m_autoRenew = value; }
		}

		public SubscriptionType SubscriptionType
		{
			get{ return m_subscriptionType; }
			set{ m_subscriptionType = value; }
		}

		/// <summary>
		/// Write-only: the id is read back only through LastSubscriptionBought.
		/// </summary>
		public string LastSubscriptionBoughtId
		{
			set{ m_lastSubscriptionBoughId = value; }
		}

		public Subscription LastSubscriptionBought
		{
			get
			{ 
				// A null or empty id yields null without a lookup; otherwise the cast throws
				// InvalidCastException if the id names an item that is not a Subscription.
				return string.IsNullOrEmpty (m_lastSubscriptionBoughId) ? null :
					(Subscription)GameItemContainer.Instance.GetGameItem (m_lastSubscriptionBoughId);
			}
		}
	}
}
