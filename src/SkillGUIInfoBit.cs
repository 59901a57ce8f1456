/*
 * A timed HUD line showing one skill modifier as a signed percentage. Create fills the label and
 * records the owning list; each UpdateValue restarts the timer. Update counts up and, once
 * TimeToVanish passes without an update, asks the list to drop this bit by id or by reference and
 * destroys its GameObject.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero.skill;

public class SkillGUIInfoBit : MonoBehaviour
{
    #region Variables
    public UILabel Label;
    public float TimeToVanish;
    public bool Ended;
    public bool Cumulative;

    private string m_line;
    private float m_timer;
    private SkillGUIModifierList m_listController;
    private HeroSkill m_skill;
    private SkillEnums.ModifierType m_modType;

    string m_id;
    #endregion Variables

    #region Unity Functions
	// Update is called once per frame
	void Update () 
    {
        m_timer += Time.deltaTime;
        // Strict greater-than; the bit survives only while updates arrive less than TimeToVanish
        // seconds apart.
        if (m_timer > TimeToVanish)
        {
            Ended = true;
            Vanish();
        }
	}
    #endregion Unity Functions

    #region SkillGUIInfoBit Functions
    public SkillGUIInfoBit Create(SkillGUIModifierList p_skillGuiMod, HeroSkill p_skill, SkillEnums.ModifierType p_modType, float p_val, float p_timer,bool p_cumulative = false,string p_id = "")
    {
        TimeToVanish = p_timer;
        // The prefix must be set before UpdateValue, which builds the label text from it.
        m_line = ParseModifier(p_modType);
        UpdateValue(p_val);
        Cumulative = p_cumulative;
        m_listController = p_skillGuiMod;
        m_id = p_id;
        return this;
    }

    public void UpdateValue(float p_val)
    {
        //Set timer to 0 on update, so it only vanishes if it doesn't update
        m_timer = 0;
        // Positive values get an explicit plus sign, and negative values already carry a minus.
        // CeilToInt rounds up, so 0.151 shows 16 and -0.155 shows -15.
        if (p_val >= 0)
        {
            Label.text = m_line + " +" + Mathf.CeilToInt(p_val * 100).ToString() + "%\n";
        }
        else
        {
            Label.text = m_line + " " + Mathf.CeilToInt(p_val * 100).ToString() + "%\n";
        }
    }

    public void Vanish()
    {
        // Cumulative bits are removed from the list by their id; other bits are removed by
        // reference.
        if (Cumulative)
        {
            m_listController.DeleteBit(m_id);
        }
        else
        {
            m_listController.DeleteBit(this);
        }
        Destroy(gameObject);
    }

    private string ParseModifier(SkillEnums.ModifierType type)
    {
        string l_line = string.Empty;
        switch (type)
        {
            case SkillEnums.ModifierType.Accuracy:
                l_line += "ACC ";
                break;
            case SkillEnums.ModifierType.Damage:
                l_line += "DMG ";
                break;
            case SkillEnums.ModifierType.MovementSpeed:
                l_line += "MVSPD ";
                break;
            case SkillEnums.ModifierType.WeaponRange:
                l_line += "RNG ";
                break;
            case SkillEnums.ModifierType.AccuracyRecoverySpeed:
                l_line += "ACCSpeed ";
                break;
            default:
                // Unlisted modifier types fall back to the enum member name, without the trailing
                // space the short labels have.
                l_line += type.ToString();
                break;
        }
        return l_line;
    }
    #endregion SkillGUIInfoBit Functions
}
