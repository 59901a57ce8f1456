/*
 * Lists the boosts that pass IsValid, drawn either from all game boosts or from the player's owned
 * boosts judged by their base Boost item. Both lists use the one virtual test, so overriding it
 * changes both.
 */
using System.Collections.Generic;
using com.branevia.ballistic.filter;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using UnityEngine;

namespace com.branevia.ballistic.factory.boost
{
    public class BoostList : IBoostList
    {
        public List<Boost> GetBoostList()
        {
            List<Boost> boosts = GameItemContainer.Instance.GetItemsOfType<Boost>();
            // Results go into a new list, so callers can change it without touching the
            // container's list.
            List<Boost> list = new List<Boost>();
            for (var i = 0; i < boosts.Count; i++)
            {
                if (IsValid(boosts[i]))
                {
                    list.Add(boosts[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// A boost qualifies when it is Available and its price model has at least one valid price.
        /// </summary>
        protected virtual bool IsValid(Boost p_boost)
        {
            return p_boost.Available && GameItemUtils.GetPriceModel(p_boost).HasAnyValidPrice();
        }

        public List<PlayerBoost> GetPlayerBoostList()
        {
            List<PlayerBoost> result = new List<PlayerBoost>();
            List<PlayerBoost> playerBoosts = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerBoost>();
            for (int i = 0; i < playerBoosts.Count; i++)
            {
                if (IsValid(playerBoosts[i].BaseGameItem as Boost))
                {
                    result.Add(playerBoosts[i]);
                }
            }
            return result;
        }
    }
}
