/*
 * Links each game item to the item sets that bundle it. GameItemReferenceSetterFactory picks a
 * shared Singleton setter by item type. ItemSets get a setter that adds the set to the ItemSets of
 * every bundled child item. All other items get the base setter, which does nothing.
 */
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.levelgate;
using UnityEngine;

namespace Branevia.Ballistic.Business.Item
{
    class GameItemReferenceSetter : IGameItemReferenceSetter
    {
        protected GameItemReferenceSetter() : base()
        {
        }

        virtual public void SetReferences(GameItem p_gameItem)
        {

        }
    }

    class ItemSetReferenceSetter : GameItemReferenceSetter {
        protected ItemSetReferenceSetter() : base()
        {
        }

        public override void SetReferences(GameItem p_gameItem)
        {
            base.SetReferences(p_gameItem);

            //all this too add references to the individual bundle items
            var itemSet = p_gameItem as com.branevia.ballistic.model.item.game.bundle.ItemSet;

            foreach(var itemId in itemSet.ItemBundle){
                GameItem child = com.branevia.platform.GameItemContainer.Instance.GetGameItem(itemId);

                child.ItemSets.Add(itemSet);
            }
        }
    }

    internal static class GameItemReferenceSetterFactory
    {
		internal static IGameItemReferenceSetter GetReferenceSetter(GameItem p_gameItem)
        {
            if (p_gameItem is com.branevia.ballistic.model.item.game.bundle.ItemSet)
            {
                return Singleton<ItemSetReferenceSetter>.Instance;
            }
            else
            {
                return Singleton<GameItemReferenceSetter>.Instance;
            }
        }
    }

}
