/*
 * Builds a hero lookup for an army screen from its child ArmyViewHero components, then lets
 * callers push each hero's availability, ownership, prices and level into the matching child
 * through SetHero. Awake must run before SetHero, because Awake fills the lookup and wires up the
 * scroll panel and page buttons. Scrolling highlights the matching page button, and clicking a
 * button scrolls the panel, so the two stay in step. Enabling or disabling the screen resets it to
 * page 0 without animation.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;

public class ArmyScreenView : BallisticScreen 
{
	/// <summary>
	/// Keyed by each child's Hero class and filled once in Awake; if two children share a class,
	/// the later one is logged and skipped, so the first child found keeps the slot.
	/// </summary>
	private Dictionary<HeroClass, ArmyViewHero> m_heroesDictionary;
	public List<PaginationButton> PageButtons;
	[SerializeField]
	private ScrollablePanel m_scrollPanel;
	private int m_currentPageIndex;

	/// <summary>
	/// Hides the base field with a typed view; the `as` cast yields null if the base controller is
	/// not an ArmyScreenController.
	/// </summary>
	protected new ArmyScreenController m_controller
	{
		get
		{
			return base.m_controller as ArmyScreenController;
		}
	}

	private void HandlePageButtonClick(PaginationButton p_btn)
	{
		SwitchToPage(p_btn.Index, true);
	}

	private void SwitchToPage(int idx, bool p_animate = false)
	{
		m_scrollPanel.JumpTo(idx, p_animate);
	}

	protected override void OnEnable() 
	{
		base.OnEnable();
		SwitchToPage(0, false);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		SwitchToPage(0, false);
	}
	
	protected override void Awake()
	{
		base.Awake();
		m_heroesDictionary = new Dictionary<HeroClass, ArmyViewHero>();
		ArmyViewHero[] heroObjects = transform.GetComponentsInChildren<ArmyViewHero>();
		for (int i = 0; i < heroObjects.Length; i++)
		{
            if (m_heroesDictionary.ContainsKey(heroObjects[i].Hero))
            {
                Debug.LogWarning(string.Format("Hero {0} is duplicated under ArmyScreen.", heroObjects[i].Hero));
                continue;
            }
			heroObjects[i].SetView(this);
            m_heroesDictionary.Add(heroObjects[i].Hero, heroObjects[i]);
		}

		// The scroll panel is subscribed before the page-button check, so scroll events are still
		// handled when there are no page buttons.
		m_scrollPanel.onScroll += HandleScroll;
		if (PageButtons == null || PageButtons.Count == 0)
        {
            return;
        }
        for (int i = 0; i < PageButtons.Count; i++)
        {
            PageButtons[i].onPaginationButtonClick += HandlePageButtonClick;
        }
	}

	void HandleScroll(ScrollablePanel p_sender, int p_idx)
	{
		UpdatePagination(p_idx);
	}

	void UpdatePagination(int p_idx)
	{
		// Indexes with no matching button are ignored; with three buttons (0 to 2), page 3
		// highlights nothing.
		if (p_idx < 0 || p_idx > PageButtons.Count-1)
		{
			return;
		}

		PageButtons[p_idx].SetClicked(true);
	}

	public void SetHero(Hero p_hero, PlayerHero p_playerHero, bool p_isAvailable)
	{
		ArmyViewHero viewItem;
		if (m_heroesDictionary.TryGetValue(p_hero.UniqueIdentifier, out viewItem))
        {
			// Without a player record the hero counts as not owned and, through the next line, not
			// playable whatever p_isAvailable says.
			bool isOwned = p_playerHero != null ? p_playerHero.IsOwned : false;
			viewItem.AvailableToPlay(p_playerHero != null && p_isAvailable, isOwned);

            viewItem.SetPrice(
                GameItemUtils.GetPriceModel(p_hero).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Platinum),
                GameItemUtils.GetPriceModel(p_hero).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Credits));

			// Shown one higher than the stored level, so a stored 0 displays as 1; -1 marks a hero
			// with no player record.
			viewItem.SetLevel(p_playerHero != null ? p_playerHero.Level + 1 : -1);
        }
        else
        {
			Debug.LogError("Hero not found at ArmyScreenView: " + p_hero);
            return;
        }
	}

	public void SelectHero(HeroClass p_heroClass)
	{
		m_controller.SelectHero(p_heroClass);
	}
}
