/*
 * One skill slot in the spawn skills panel. It takes its tree and position ids from GameObject
 * names, shows its skill's icon on all its sprites, and swaps between an available and an
 * unavailable button. Clicks from either button are forwarded to the owning panel, but only once a
 * skill is assigned. The panel calls Initialize before reading TreeId and SkillPositionId to build
 * its lookup.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero.skill;
using UnityEngine;

public class SpawnSkillButton : MonoBehaviour
{
    [SerializeField]
    private UIButtonMultiTarget m_btnAvailableState;
    [SerializeField]
    private UIButtonMultiTarget m_btnUnavailableState;
    [SerializeField]
    private List<UISprite> m_skillSprites;

    private bool m_initialized;
    private bool m_available;
    private SpawnSkillsPanel m_pnlSkills;

    public HeroSkill CurrentSkill { get; private set; }
    public int TreeId { get; private set; }
    public int SkillPositionId { get; private set; }

    public void Initialize(SpawnSkillsPanel p_pnlSkills)
    {
        if (m_initialized)
        {
            return;
        }

        m_initialized = true;
        CurrentSkill = HeroSkill.None;
        m_pnlSkills = p_pnlSkills;
        int newId;
        // The tree id is the third '_'-separated part of the parent's name, so a parent named
        // "x_y_2" gives tree 2. If parsing fails, the id stays 0.
        if(int.TryParse(this.transform.parent.name.Split(new char[]{'_'})[2], out newId))
        {
            TreeId = newId;
        }
        // The position id is the second part of the button's own name, so "x_3" gives position 3.
        if(int.TryParse(gameObject.name.Split(new char[]{'_'})[1], out newId))
        {
            SkillPositionId = newId;
            // Positions of zero or less are always filed under tree 0, whatever the parent name
            // says.
            if(SkillPositionId <= 0)
            {
                TreeId = 0;
            }
        }
        m_btnUnavailableState.OnClickEvent += HandleSkillClicked;
        m_btnAvailableState.OnClickEvent += HandleSkillClicked;
    }

    private void HandleSkillClicked(UIButtonColorMultiTarget p_evt)
    {
        // Slots still holding HeroSkill.None ignore clicks.
        if(m_pnlSkills != null && CurrentSkill != HeroSkill.None)
        {
            m_pnlSkills.SkillClicked(this);
        }
    }

    public void Select()
    {
        // Toggles on whichever state button is currently visible.
        if (!m_available)
        {
            m_btnUnavailableState.ActiveToggle();
        }
        else
        {
            m_btnAvailableState.ActiveToggle();
        }
    }

    public void SetSkill(HeroSkill p_skill, bool p_available)
    {

        // The icons are refreshed only when the skill changes. The sprite name is the skill enum's
        // name, so the atlas needs a sprite with that exact name.
        if (CurrentSkill != p_skill)
        {
            CurrentSkill = p_skill;
            for (int i = 0; i < m_skillSprites.Count; i++ )
            {
                if(m_skillSprites[i] == null)
                {
                    continue;
                }
                m_skillSprites[i].spriteName = p_skill.ToString();
                m_skillSprites[i].MakePixelPerfect();
                m_skillSprites[i].MarkAsChanged();
            }
        }

        // The availability is applied on every call, even when the skill is unchanged.
        m_available = p_available;
        NGUITools.SetActive(m_btnUnavailableState.gameObject, !m_available);
        NGUITools.SetActive(m_btnAvailableState.gameObject, m_available);

    }
}
