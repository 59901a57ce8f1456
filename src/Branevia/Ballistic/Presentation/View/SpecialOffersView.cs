/*
 * Builds the special offers screen from item adapters. Weapons, lockboxes and hero skins become
 * cards in the top grid, each cloned from a template chosen by item type. Boosts become boost
 * cards in the bottom grid. AddItem and ClearItems set a realign flag, and Update turns that flag
 * into a routine that repositions both grids and pushes the bottom block below the top rows. Buy
 * and info clicks on cards come back through IGameItemHandler and are forwarded to the
 * SpecialOffersController, as most banner clicks are.
 */
using System.Collections;
using System.Collections.Generic;
using Branevia.Ballistic.Presentation.Controller;
using Branevia.Ballistic.Presentation.View.Handler;
using Branevia.Ballistic.Presentation.Adapter;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.platform;
using com.branevia.ballistic.model.item.player;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace Branevia.Ballistic.Presentation.View
{
	public class SpecialOffersView : BallisticScreen, IGameItemHandler
	{
		[SerializeField]
		private int m_topCardsToShow;
		[SerializeField]
		private int m_bottomCardsToShow;
		
		[SerializeField]
		private UIGrid m_topArea;
		[SerializeField]
		private UIGrid m_bottomArea;
				
		[SerializeField]
		private SpecialOfferGroup[] m_offerGroups;
		
		[SerializeField]
		private BoostComponentItem m_boostTemplate;
		
		[SerializeField]
		private UIState m_uiStateToConsider;
		
		[SerializeField]
		private bool m_applyCrazyFilters;
		
		[SerializeField] 
		private GameObject m_shopButton;
		
		/// <summary>
		/// Maps each item type to its group. It is built in Awake from m_offerGroups, and AddItem
		/// looks up each card template here.
		/// </summary>
		private Dictionary<ItemType, SpecialOfferGroup> m_groupsDictionary;
		
		/// <summary>
		/// Holds every card created by AddItem, so that RefreshItems can refresh them and
		/// ClearItems can destroy them.
		/// </summary>
		private List<ShopScreenCard> m_instantiatedCards;
		private List<BoostComponentItem> m_instantiatedBoosts;
		
		/// <summary>
		/// Set by AddItem and ClearItems. While it is true, Update starts KeepGridAlignedRoutine,
		/// which clears it after five repositions.
		/// </summary>
		private bool m_shouldRealign;

		// Test vars
		public bool TestItems;
		
		
		
		/// <summary>
		/// The as cast yields null if the base controller is not a SpecialOffersController.
		/// </summary>
		protected SpecialOffersController m_controller
		{
			get
			{
				return base.m_controller as SpecialOffersController;
			}
		}
		
		
		public int TopCardsToShow
		{
			get
			{
				return m_topCardsToShow;
			}
		}
		
		
		public int BottomCardsToShow
		{
			get
			{
				return m_bottomCardsToShow;
			}
		}
		
		
		public UIState UIStateToConsider
		{
			get
			{
				return m_uiStateToConsider;
			}
		}
		
		
		public bool ApplyCrazyFilters
		{
			get
			{
				return m_applyCrazyFilters;
			}
		}

		
		protected override void Awake()
		{
			base.Awake();
			
			m_groupsDictionary = new Dictionary<ItemType, SpecialOfferGroup>();
			
			// Dictionary.Add throws on a duplicate key, so each group in m_offerGroups needs a
			// distinct Type.
			foreach (SpecialOfferGroup l_group in m_offerGroups)
			{
				m_groupsDictionary.Add(l_group.Type, l_group);
			}
			
			m_instantiatedCards = new List<ShopScreenCard>();
			m_instantiatedBoosts = new List<BoostComponentItem>();
			
			// Templates are hidden so that only their clones show. Clones of an inactive template
			// start inactive and are activated in AddItem after setup.
			foreach (SpecialOfferGroup l_group in m_offerGroups)
			{
				l_group.Template.gameObject.SetActive(false);
			}
			
			m_boostTemplate.gameObject.SetActive(false);
		}
		
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			// Refreshes cards already on screen each time the view is enabled. It creates no new
			// cards.
			RefreshItems();
		}
		
		
		public void RefreshItems()
		{
			foreach (ShopScreenCard l_instantiatedCard in m_instantiatedCards)
			{
				l_instantiatedCard.Refresh();
			}
			
			foreach (BoostComponentItem l_instantiatedCard in m_instantiatedBoosts)
			{
				l_instantiatedCard.Refresh();
			}
		}

		
		
		public void AddItem(IItemAdapter p_gameItem)
		{
			ItemType l_itemType = p_gameItem.GetItemType();
			
			// Only weapons, lockboxes, hero skins and boosts are accepted. Any other type is
			// logged and dropped without setting the realign flag.
			if (l_itemType != ItemType.Weapon &&
			    l_itemType != ItemType.Lockbox &&
				l_itemType != ItemType.HeroSkin &&
				l_itemType != ItemType.Boost)
			{
				Debug.LogError("[SpecialOffersView::AddItem] Unsupported item type for item " + p_gameItem.GetName());
				
				return;
			}
			
			
			if (l_itemType != ItemType.Boost)
			{
				// Throws KeyNotFoundException if no group in m_offerGroups has this type.
				SpecialOfferGroup l_group = m_groupsDictionary[l_itemType];
				
				ShopScreenCard l_shopCard = UObject.Instantiate(l_group.Template) as ShopScreenCard;
				
				// Assigning parent keeps the world transform, so local position and scale are
				// reset afterwards to the template's layout values.
				l_shopCard.transform.parent = m_topArea.transform;
				l_shopCard.transform.localPosition = l_group.Template.transform.localPosition;
				l_shopCard.transform.localScale = Vector3.one;
				
				l_shopCard.SetGameItem(p_gameItem);
				l_shopCard.SetBuyItemHandler(this);
				
				// A marketing tag takes priority over a discount. The discount badge shows only
				// for a positive discount; otherwise the offer badge is turned off.
				if (!string.IsNullOrEmpty(p_gameItem.GetMarketingTagKey()))				
				{
					l_shopCard.SetSpecialOffer(true, p_gameItem.GetMarketingTagKey());
				}
				else if (p_gameItem.GetShopDiscount() > 0)
				{
					l_shopCard.SetSpecialOffer(true, p_gameItem.GetShopDiscount());
				}
				else
				{
					l_shopCard.SetSpecialOffer(false, null);
				}
				
				m_instantiatedCards.Add(l_shopCard);
				
				l_shopCard.gameObject.SetActive(true);
			}
			else
			{
				BoostComponentItem l_boostCard = UObject.Instantiate(m_boostTemplate) as BoostComponentItem;
				
				l_boostCard.transform.parent = m_bottomArea.transform;
				l_boostCard.transform.localPosition = m_boostTemplate.transform.localPosition;
				l_boostCard.transform.localScale = Vector3.one;
				
				l_boostCard.SetBoost(p_gameItem.GetGameItem() as Boost);
				
				// Only the first owned boost of this type is used for the countdown.
				List<PlayerBoost> l_playerBoostsList = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerBoost>(p_gameItem.GetId());

				if (l_playerBoostsList != null && l_playerBoostsList.Count > 0)
				{
					// Integer division by 1000: a difference of 90500 between ExpireDate and
					// ServerTime gives 90. A zero or negative result leaves the card without a
					// timer.
					long l_remainingTime = (l_playerBoostsList[0].ExpireDate - NetworkManager.networkManager.clock.ServerTime) / 1000;
					
					if (l_remainingTime > 0)
					{
						l_boostCard.SetTimeLeft(l_remainingTime);
					}
				}
				
				l_boostCard.SetBuyItemHandler(this);
				
				m_instantiatedBoosts.Add(l_boostCard);
				
				l_boostCard.gameObject.SetActive(true);
			}
			
			m_shouldRealign = true;
		}
		
		
		/// <summary>
		/// Lays out both grids, then moves the bottom grid's parent under the top area, counting
		/// two cards per row. With 5 cards, CeilToInt(2.5) gives 3 rows, so the y becomes the top
		/// parent's y minus 3 × cellHeight. With no cards, the two parents share the same y.
		/// </summary>
		public void Reposition()
		{
			m_topArea.Reposition();
			m_bottomArea.Reposition();
			
			Vector3 l_localPosition = m_bottomArea.transform.parent.localPosition;
			
			int l_rowCount = Mathf.CeilToInt(m_instantiatedCards.Count / 2.0f);
			
			l_localPosition.y = m_topArea.transform.parent.localPosition.y - (m_topArea.cellHeight * l_rowCount);
			
			m_bottomArea.transform.parent.localPosition = l_localPosition;
		}

		
		public void ClearItems()
		{
			// The lists are created in Awake, so a call before Awake returns without doing
			// anything.
			if (m_instantiatedCards == null || m_instantiatedBoosts == null)
			{
				return;
			}
			
			
			foreach (ShopScreenCard l_shopCard in m_instantiatedCards)
			{
				// Destroy takes effect at the end of the frame, while the lists are emptied at
				// once.
				UObject.Destroy(l_shopCard.gameObject);
			}
			
			m_instantiatedCards.Clear();
			
			
			foreach (BoostComponentItem l_boostCard in m_instantiatedBoosts)
			{
				UObject.Destroy(l_boostCard.gameObject);
			}
			
			m_instantiatedBoosts.Clear();
			
			m_shouldRealign = true;
		}
		
		
		/// <summary>
		/// Calls Reposition once per frame for five frames, then clears the realign flag.
		/// </summary>
		private IEnumerator KeepGridAlignedRoutine()
		{
			for (int l_index = 0; l_index < 5; l_index++)
			{
				Reposition();
				
				yield return null;
			}
			
			m_shouldRealign = false;
		}


		/// <summary>
		/// Cards receive this view through SetBuyItemHandler and call back here.
		/// </summary>
		public void OnBuyButtonClick(IItemAdapter p_gameItem)
		{
			m_controller.BuyItem(p_gameItem);
		}


		public void OnInfoButtonClick(IItemAdapter p_gameItem)
		{
			m_controller.OnInfoButtonClick(p_gameItem);
		}

		
		/// <summary>
		/// Pairs an item type with the card template used for it, set in the inspector.
		/// </summary>
		[System.Serializable]
		public class SpecialOfferGroup
		{
			public ItemType Type;
			public ShopScreenCard Template;
		}

		
		#region Test methods
		
		/// <summary>
		/// Needs at least four weapons and two lockboxes, because it reads weapons 0, 2 and 3 and
		/// lockboxes 0 and 1. Every boost is added. The random comparers vary which weapons and
		/// lockboxes end up at those indexes.
		/// </summary>
		private void PopulateTestItems()
		{
			ClearItems();
			
			
			List<Weapon> l_weaponsList = GameItemContainer.Instance.GetItemsOfType<Weapon>();
			
			l_weaponsList.Sort(delegate(Weapon a, Weapon b) 
			{
				return Random.Range(-1, 2);
			});
			
			AddItem(ItemAdapterFactory.Get(l_weaponsList[0]));
			AddItem(ItemAdapterFactory.Get(l_weaponsList[2]));
			AddItem(ItemAdapterFactory.Get(l_weaponsList[3]));
			
			
			
			List<LockboxGameItem> l_lockboxesList = GameItemContainer.Instance.GetItemsOfType<LockboxGameItem>();
			
			l_lockboxesList.Sort(delegate(LockboxGameItem a, LockboxGameItem b) 
			{
				return Random.Range(-1, 2);
			});
			
			AddItem(ItemAdapterFactory.Get(l_lockboxesList[0]));
			AddItem(ItemAdapterFactory.Get(l_lockboxesList[1]));
			
			
			
			List<Boost> l_boostList = GameItemContainer.Instance.GetItemsOfType<Boost>();
			
			foreach (Boost l_boost in l_boostList)
			{
				AddItem(ItemAdapterFactory.Get(l_boost));
			}
		}
		
		#endregion


		internal void InviteFriendsBannerClicked()
		{
			m_controller.InviteFriends();
		}


		internal void PlayNowBannerClicked()
		{
			m_controller.PlayNow();
		}


		internal void GoToShopButtonClicked()
		{
			// Sends OnClick to the shop button's GameObject, so its own click handling runs as if
			// it had been pressed.
			m_shopButton.SendMessage("OnClick");
		}


		internal void BuyTicketsButtonClicked()
		{
			m_controller.AcquireEventTickets();
		}


		private void Update()
		{
			// Setting TestItems in the inspector runs PopulateTestItems once, because the flag is
			// reset before the call.
			if (TestItems)
			{
				TestItems = false;
				
				PopulateTestItems();
			}
			
			
			// Starts the realign routine on every frame where the flag is still set.
			if (m_shouldRealign)
			{
				StartCoroutine(KeepGridAlignedRoutine());
			}
		}
	}
}
