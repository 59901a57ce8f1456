using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;

/// <summary>
/// this dude is created if there is a special gear present and handles instantiation of any special gear skill.
/// </summary>
public class SpecialGearController : MonoBehaviour 
{
    SkillController m_skills;
    bool m_specialGearActive;

    /// <summary>
    /// m_skills is only set by InitializeSpecialGear, so that must run before this.
    /// </summary>
    public void InstantiateSpecialGear(HeroGear p_gear)
    {
        // The HE grenade gets no skill instance, and the active flag is left unchanged.
        if(p_gear == HeroGear.HEGrenade)
            return;

        // The flag takes the result of this call, so a failed instantiation clears an earlier
        // success.
        m_specialGearActive = m_skills.InstantiateSkill(SkillMap.Instance.GetSpecialGear(p_gear));

    }

    public bool IsSpecialGearActive()
    {
        return m_specialGearActive;
    }

    public void InitializeSpecialGear(com.branevia.ballistic.model.item.game.hero.Hero p_hero, SkillController p_skillCtl)
    {
        m_skills = p_skillCtl;

        CheckSpecialGear();
    }
	
    /// <summary>
    /// does nothing for now
    /// </summary>
    public void CheckSpecialGear()
    {

    }
}
