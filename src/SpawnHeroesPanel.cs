/*
 * Lays out and selects the hero class buttons in the spawn screen. On first use it collects every
 * child SoldierButton, including inactive ones, into a map by hero class and subscribes to their
 * clicks. Clicks and SelectHero both raise onSoldierSelected with the class. SetAvailableHeroes
 * reorders the buttons horizontally in hero class order and sets each one's status from the two
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class SpawnHeroesPanel : MonoBehaviour
{
    private Dictionary<HeroClass, SoldierButton> m_btnSoldier;
    private bool m_initialized;

    [SerializeField]
    private int m_cardSize = 128;

    public event Action<HeroClass> onSoldierSelected;

    private void Initialize()
    {
        if (m_initialized)
        {
            return;
        }

        m_initialized = true;
        m_btnSoldier = new Dictionary<HeroClass, SoldierButton>();
        var heroButtons = this.GetComponentsInChildren<SoldierButton>(true);
        for (int i = 0; i < heroButtons.Length; i++)
        {
            // If two buttons share a hero class, only the first found is used and subscribed.
            if (!m_btnSoldier.ContainsKey(heroButtons[i].HeroIdentifier))
            {
                heroButtons[i].onSoldierButtonClick += HandleSoldierButtonClick;
                m_btnSoldier.Add(heroButtons[i].HeroIdentifier, heroButtons[i]);
            }
        }

    }

    private void HandleSoldierButtonClick(SoldierButton p_button)
    {
        OnHeroSelected(p_button.HeroIdentifier);
    }

    private void OnHeroSelected(HeroClass p_class)
    {
        if (onSoldierSelected != null)
        {
            onSoldierSelected(p_class);
        }
    }

    public void SetAvailableHeroes(List<HeroClass> p_availableHeroes, List<HeroClass> p_availableToPlayHeroes)
    {
        Initialize();
        int locked = 0;
        // Three running slot counters, one per group. The second group starts after as many slots
        // as the second list has entries, and the third starts after as many as the first list
        // has.
        int available = p_availableToPlayHeroes.Count;
        int unlocked = p_availableHeroes.Count;
        Vector3 newPosition = Vector3.zero;
        // Ordered by the enum value so that positions inside each group are stable between calls.
        foreach (var keyvalue in m_btnSoldier.OrderBy(kv => kv.Key))
        {
            bool is_available = p_availableHeroes.Contains(keyvalue.Key);
            bool is_unlocked = p_availableToPlayHeroes.Contains(keyvalue.Key);

            if (is_available)
            {
                if (is_unlocked)
                {
                    // Example with card size 128, three heroes in the first list and two of them
                    // also in the second list: those two land at x=0 and x=128, the third at
                    // x=256, and heroes in neither list continue from x=384.
                    newPosition.x = (float)locked * m_cardSize;
                    locked++;
                }
                else
                {
                    newPosition.x = (float)available * m_cardSize;
                    available++;
                }
            }
            else
            {
                newPosition.x = (float)unlocked * m_cardSize;
                unlocked++;
            }

            keyvalue.Value.transform.localPosition = newPosition;

            // Status is passed in the same order as the flags were computed: membership in the
            // first list, then in the second.
            keyvalue.Value.SetStatus(is_available, is_unlocked);
        }
    }

    public void SelectHero(HeroClass p_hero, bool p_propagateEvents = true)
    {
        Initialize();
        foreach (var keyvalue in m_btnSoldier)
        {
            if (keyvalue.Key == p_hero)
            {
                // Toggles the button's unlocked state object on. Passing false for
                // p_propagateEvents changes only the visuals without notifying listeners, and an
                // unmapped class does nothing.
                keyvalue.Value.Unlocked.ActiveToggle();

                if (p_propagateEvents)
                {
                    OnHeroSelected(p_hero);
                }

                return;
            }
        }
    }
}
