/*
 * Modal screen whose only member exposes the base controller cast to SpecialGearModalController,
 * or null when it is another type.
 */
using com.branevia.ballistic.model.item.game;
using com.branevia.platform;

public class SpecialGearModal : BallisticScreen
{
    protected SpecialGearModalController m_controller
    {
        get
        {
            return base.m_controller as SpecialGearModalController;
        }
    }
}
