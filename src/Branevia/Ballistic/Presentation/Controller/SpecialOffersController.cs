/*
 * Builds the special offers screen from the item catalogue. Unowned weapons and weapon lockboxes,
 * other lockboxes and hero skins fill the top cards, ordered by feature priority, and boosts fill
 * the bottom cards. The first enable subscribes to the platform's profile and inventory event and
 * fills the view. Later events only raise a flag, and Update rebuilds the cards once no lockbox
 * popup is showing. The purchase, info, invite, play and ticket buttons forward to the shared UI
 * or the platform manager.
 */
using Branevia.Ballistic.Presentation.Adapter;
using Branevia.Ballistic.Presentation.View;
using com.branevia.ballistic.factory;
using com.branevia.ballistic.filter;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.game;
using com.branevia.platform;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Branevia.Ballistic.Presentation.Controller
{
    public class SpecialOffersController : BallisticScreenController
    {
        /// <summary>
        /// Makes OnViewEnabled subscribe and fill the view once per controller rather than on every
        /// enable, since a second subscription would add the handler twice.
        /// </summary>
        private bool m_initted = false;
        /// <summary>
        /// Set by the platform event and cleared only by Update after it refreshes, so an update
        /// that arrives while the lockbox popup is open stays pending until the popup closes.
        /// </summary>
        private bool m_profileWasUpdated = false;

        /// <summary>
        /// The end-game screen loads a different view path than the main menu, and the choice is
        /// made each time the path is read.
        /// </summary>
        protected override string Path
        {
			get {
				if (QCApplication.Instance.UI.IsEndGame) {
					return "rewards/rewards_new/special_offers";
				}
				else {
					return "special_offers_menu_main";
				}
			}
		}

		protected SpecialOffersView m_view
		{
			get { return base.m_view as SpecialOffersView; }
		}

        public void BuyItem(IItemAdapter p_item)
        {
            QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayGameItem(p_item);
        }

        public void OnInfoButtonClick(IItemAdapter p_gameItem)
        {
            Debug.Log("OnInfoButtonClick: " + p_gameItem.GetModel());
            if (p_gameItem is IWeaponAdapter)
            {
                QCApplication.Instance.UI.DetailedWeapon.DisplayWeapon((IWeaponAdapter)p_gameItem);
            }
        }

		/// <summary>
		/// Adds each element of a sequence of the narrower type U to a list of T, one at a time;
		/// the where constraint makes each add type-safe.
		/// </summary>
		private void AddRangeBecauseProBuilderIsStupid<T, U>(List<T> p_list, IEnumerable<U> p_range) where U : T 
		{
			foreach (U u in p_range)
			{
				p_list.Add(u);
			}
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
            PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= OnPlayerProfileAndInventoryUpdate;
        }

		public override void OnViewEnabled()
		{
			base.OnViewEnabled();

			if (this.m_initted)
				return;

		    this.m_initted = true;

            PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += OnPlayerProfileAndInventoryUpdate;
            this.RefreshItems();
		}

        /// <summary>
        /// Rebuilds the cards from scratch. The view is emptied first, candidates are gathered in a
        /// fixed order, and then only the highest-priority ones, up to the view's limits, are added
        /// back.
        /// </summary>
        private void RefreshItems()
        {
            this.m_view.ClearItems();

            List<IItemAdapter> topItems = new List<IItemAdapter>();

            {
                // The lockbox filter serves two separate queries, so it is cleared after the first
                // one; otherwise the specific-weapon and owned conditions would also narrow the
                // second query.
                var lockboxFilter = FilterFactory.GetLockBoxFilter();
                var weaponFilter = FilterFactory.GetWeaponFilter();

                // Ignore owned
                weaponFilter.FilterAvailableWeaponsByValue(true);
                weaponFilter.FilterOwnedWeaponsByValue(false);
                weaponFilter.FilterByState(m_view.UIStateToConsider);

                lockboxFilter.FilterAvailableByValue(true);
                lockboxFilter.FilterOwnedSpecificWeaponsByValue(false);
                lockboxFilter.FilterByState(m_view.UIStateToConsider);

                // Get specific weapon lockboxes
                lockboxFilter.FilterSpecificWeapons(true);

                FilterSomeCrazyStuff(weaponFilter, lockboxFilter);
                
                // Fill items
				AddRangeBecauseProBuilderIsStupid(topItems, lockboxFilter.GetResultAsWeaponAdapter());
                lockboxFilter.Clear();

                // Get lockboxes
                lockboxFilter.FilterAvailableByValue(true);
                lockboxFilter.FilterByState(m_view.UIStateToConsider);
                lockboxFilter.FilterSpecificWeapons(false);
                
				AddRangeBecauseProBuilderIsStupid(topItems, ItemAdapterFactory.Get(lockboxFilter.GetResult()));
				AddRangeBecauseProBuilderIsStupid(topItems, weaponFilter.GetResultAsWeaponAdapter());
            }

            List<HeroSkin> heroSkins = GameItemContainer.Instance.GetItemsOfType<HeroSkin>();
            
			AddRangeBecauseProBuilderIsStupid(topItems, ItemAdapterFactory.Get(heroSkins).Where(item => item.IsUIStateSet(this.m_view.UIStateToConsider)));

            // LINQ orderby is stable, so items with equal priority keep their insertion order:
            // specific-weapon lockboxes, other lockboxes, weapons, then hero skins.
            var sortedTopItems = from item in topItems orderby item.GetFeatureScreenSortPriority() descending select item;

            List<Boost> boosts = GameItemContainer.Instance.GetItemsOfType<Boost>();

            var sortedBoosts = from item in ItemAdapterFactory.Get(boosts) orderby item.GetSortPriority() descending select item;


            // Adds at most TopCardsToShow items: with a limit of 4 and 6 candidates the top 4 by
            // priority are added, and with 2 candidates both are added.
            for (int i = 0; i < Mathf.Min(m_view.TopCardsToShow, sortedTopItems.Count()); i++)
            {
                this.m_view.AddItem(sortedTopItems.ElementAt(i));
            }

            for (int i = 0; i < Mathf.Min(m_view.BottomCardsToShow, sortedBoosts.Count()); i++)
            {
                this.m_view.AddItem(sortedBoosts.ElementAt(i));
            }
        }

        /// <summary>
        /// Only on the end-game feature screen, and only when the view asks for it, narrows both
        /// filters to the hero classes the player owns or rents and to the quality one step above
        /// the best permanent weapon quality, clamped to 0–5. A best quality of 2 looks for 3, and
        /// a best of 5 stays at 5.
        /// </summary>
        private void FilterSomeCrazyStuff(WeaponFilter p_weaponFilter, LockBoxFilter p_lockboxFilter)
        {
            // If this filter is not applied we will show weapons of all qualities/types/classes
            if (this.m_view.UIStateToConsider == UIState.FeatureOnEndGameScreen && this.m_view.ApplyCrazyFilters)
            {
                // Get owned and active classes
                List<HeroClass> activeHeroClasses = PlayerItemUtils.GetOwnedOrRentedHeroClasses();
                // Filter weapons
                p_weaponFilter.FilterByClasses(activeHeroClasses);
                // Filter lockboxes
                p_lockboxFilter.FilterBySpecificWeaponHeroClasses(activeHeroClasses);

                // Get best owned quality
                ItemQuality bestQuality = PlayerItemUtils.GetHighestPermanentWeaponQuality();
                // Next qualoty
                ItemQuality bestNewQuality = ((ItemQuality)Mathf.Clamp((int)bestQuality + 1, 0, 5));
                // Filter Weapons
                p_weaponFilter.FilterByQuality(bestNewQuality);
                // Filter lockboxes
                p_lockboxFilter.FilterBySpecificWeaponQuality(bestNewQuality);
            }
        }

        private void OnPlayerProfileAndInventoryUpdate()
        {
            this.m_profileWasUpdated = true;
        }

        private void Update()
        {
            if (this.m_profileWasUpdated)
            {
                // While the lockbox popup is visible the flag stays set, so the refresh runs on
                // the first frame after the popup closes.
                if (QCApplication.Instance.UI.LockboxPopup.IsVisible)
                {
                    // False circumstantial update, ignore
                }
                else
                {
                    this.m_profileWasUpdated = false;
                    this.RefreshItems();
                }
            }
        }

	    internal void InviteFriends()
	    {
	        PlatformManager.Instance.OpenInviteFriends();
	    }

	    internal void PlayNow()
	    {
	        QCApplication.Instance.UI.MainMenu.PlayNow();
	    }

	    internal void AcquireEventTickets()
	    {
	        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayEventToken();
	    }
	}
}
