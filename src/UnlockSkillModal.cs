/*
 * Modal confirming a skill unlock for a loadout. SetSkill shows the skill's name, cost and sprite,
 * all derived from the skill's string form. Purchase forwards the unlock to
 * PurchaseModalController.
 */
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;

public class UnlockSkillModal : BallisticScreen
{
    [UnityEngine.SerializeField]
    UILabel m_skillCost;
    [UnityEngine.SerializeField]
    UILabel m_skillName;
    [UnityEngine.SerializeField]
    UISprite m_skillSprite;

    HeroSkill m_skill;
    PlayerLoadout m_targetLoadout;

    protected PurchaseModalController m_controller
    {
        get
        {
            return base.m_controller as PurchaseModalController;
        }
    }

    public void SetSkill(PlayerLoadout p_targetLoadout, HeroSkill p_skill, int p_cost)
    {
        m_targetLoadout = p_targetLoadout;

        m_skill = p_skill;

        // The skill's ToString value forms both the localization key "skill_<name>_name" and,
        // below, the sprite name.
        m_skillName.text = NGUILocalization.Localize("skill_" + p_skill.ToString() + "_name").ToUpper();

        m_skillCost.text = p_cost.ToString();

        m_skillSprite.spriteName = p_skill.ToString();

        m_skillSprite.MakePixelPerfect();

        m_skillSprite.MarkAsChanged();
    }

    public void Purchase()
    {
        // Purchase is gated only on the loadout, which Clear resets, so one unlock is sent per
        // SetSkill call.
        if (m_targetLoadout == null)
        {
            return;
        }

        m_controller.UnlockSkill(m_targetLoadout, m_skill);

        Clear();

        return;
    }

    public void Cancel()
    {
        Clear();
    }

    private void Clear()
    {
        m_targetLoadout = null;
    }
}
