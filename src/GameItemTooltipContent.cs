/*
 * Wraps a game item for the tooltip controller, plus a lockbox flag that it passes to weapon
 * tooltips.
 */
using com.branevia.ballistic.model.item.game;

public class GameItemTooltipContent : ITooltipContent
{
    public GameItemTooltipContent(GameItem p_item)
    {
        Item = p_item;
    }

    public GameItem Item
    {
        get; private set;
    }

    public bool IsLockbox
    {
        get; set;
    }
}
