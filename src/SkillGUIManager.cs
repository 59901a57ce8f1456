/*
 * Singleton entry point that forwards skill modifier values to one registered SkillGUIModifierList
 * for display. The list must be registered before any Add call, or the forwarding call
 * dereferences null. Both Add paths pass a fixed display time of 0.8 seconds.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero.skill;

public class SkillGUIManager : MonoBehaviour
{
    #region Variables
    public static SkillGUIManager Instance;
    private SkillGUIModifierList m_modListDisplay;

    #endregion Variables

    #region Unity Functions
    // Use this for initialization
    private void Awake()
    {
        // The first instance stays in Instance; later ones are not assigned and do not destroy
        // themselves.
        if(Instance == null)
        {
            Instance = this;
        }
    }

    #endregion Unity Functions

    #region SkillGUIManager Functions
    public void RegisterModifierList(SkillGUIModifierList p_modList)
    {
        // A later registration replaces the earlier list.
        m_modListDisplay = p_modList;
    }

    public void AddListModifierValue(SkillEnums.ModifierType p_mod, float p_val)
    {
        m_modListDisplay.Add(p_mod, p_val,0.8f);
    }

    public void AddListCumulativeModifierValue(HeroSkill p_skill, SkillEnums.ModifierType p_mod, float p_val,string p_id)
    {
        // Cumulative entries are grouped by p_id; the argument order differs from this method's
        // parameters.
        m_modListDisplay.AddCumulative(p_skill,p_mod,p_id, p_val, 0.8f);
    }

    #endregion SkillGUIManager Functions
}
