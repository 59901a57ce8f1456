/*
 * Activates configured GameObjects when a loadout completes matching item sets. Both loadout
 * overloads ask ItemSetFacade for the full sets and forward to the list overload, which compares
 * set names against each entry's ItemSetName.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Branevia.Ballistic.Business.Item;

using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.ballistic.model.item.player;

class ItemSetEffectRoot : MonoBehaviour
{
	[Serializable]
	public class ItemSetEffectEntry
	{
		public string ItemSetName;
		public List<GameObject> ObjectsToActivate;
	}

	public List<ItemSetEffectEntry> ItemSetEffects;

	public void CheckEffects(GameLoadout p_loadout)
	{
		CheckEffects(ItemSetFacade.DefaultInstance.GetFullSetsInGameLoadout(p_loadout));
	}

	public void CheckEffects(PlayerHero p_hero, PlayerLoadout p_loadout)
	{
		CheckEffects(ItemSetFacade.DefaultInstance.GetFullSetsForHeroAndPlayerLoadout(p_hero, p_loadout));
	}

	public void CheckEffects(List<ItemSet> p_fullSetsInLoadout)
	{
		// Matching is by name; objects are only switched on, never switched off when a set stops
		// being complete.
		IEnumerable<string> setNames = p_fullSetsInLoadout.Select(set => set.ItemName);

		foreach (ItemSetEffectEntry a in ItemSetEffects)
		{
			if (setNames.Contains(a.ItemSetName))
			{
				foreach (GameObject go in a.ObjectsToActivate)
				{
					go.SetActive(true);
				}
			}
		}
	}
}
