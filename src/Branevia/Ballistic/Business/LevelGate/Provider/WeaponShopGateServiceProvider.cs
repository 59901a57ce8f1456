/*
 * Answers lock and purchase questions for weapon shop gates from player state. A gate is locked
 * only when three things hold: it has requirements, the player owns no unlocked-gate item for it,
 * and the player's heroes fall short of its level requirements. A gate can be purchased once the
 * gate it names as required is not locked.
 */
using System.Collections.Generic;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.levelgate;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game;
using System;
using com.branevia.ballistic.model.item.game.levelgate.weaponshop;

namespace Branevia.Ballistic.Business.LevelGate.Provider
{
	public class WeaponShopGateServiceProvider : UnlockableLevelGateServiceProvider<WeaponShopGate>
    {

		public WeaponShopGateServiceProvider():base(){
        }

		public bool IsGateLocked(WeaponShopGate m_gate)
        {  
			if(m_gate == null){
				return false;
			}

			if(!m_gate.HasRequirements()){
				return false;
			}

			//if we have unlocked this gate, we must return false;
			var unlockedGates = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerUnlockableLevelGate>(m_gate.ItemId);
			if( unlockedGates != null && unlockedGates.Count > 0){
				return false;
			}

			// Example: with no matching unlocked-gate item, a gate needing two heroes at level 5
			// is unlocked for heroes at levels 7, 3 and 5.
			return !(HasRequiredHeroCountAndLevelsForGate(m_gate));
        }

		public bool CanPurchaseUnlockGate(WeaponShopGate m_gate)
        {
            if (m_gate == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(m_gate.RequiredItemName))
            {
                return true;
            }

            // Uses the first gate whose ItemName matches; a required name that matches no gate
            // leaves this gate purchasable.
            List<WeaponShopGate> gates = GetGates();
            WeaponShopGate previousGateItem = null;
            foreach (WeaponShopGate gate in gates)
            {
                if (m_gate.RequiredItemName.Equals(gate.ItemName))
                {
                    previousGateItem = gate;
                    break;
                }
            }

            if (previousGateItem != null)
                return !IsGateLocked(previousGateItem);

            return true;
        }

		public List<WeaponShopGate> GetGates(){
			return GameItemContainer.Instance.GetItemsOfType<WeaponShopGate>();
		}

		/// <summary>
		/// Each requirement is checked on its own. For each one, it counts heroes at or above
		/// RequiredLevel and fails if there are fewer than RequiredCount, so one hero can satisfy
		/// several requirements.
		/// </summary>
		private bool HasRequiredHeroCountAndLevelsForGate(WeaponShopGate m_gate)
        {
            if (m_gate == null)
            {
                return true;
            }
            List<PlayerHero> heroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
            List<HeroCountRequirement> heroStatus = m_gate.GetRequirements();
            for (int i = 0; i < heroStatus.Count; i++)
            {
                int counter = 0;
                for (int j = 0; j < heroes.Count; j++)
                {
                    if (heroes[j].Level >= heroStatus[i].RequiredLevel) counter++;
                }

                if (counter < heroStatus[i].RequiredCount)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
