/*
 * Shows a hero's skill tree in the spawn screen and the name and first description line of the
 * selected skill. On first use it collects every child SpawnSkillButton, including inactive ones,
 * into a map by tree id and then position id. SetSkillTree assigns each skill node to its matching
 * button, marks owned skills as available and selects the node at tree 0, position 0. Buttons call
 * SkillClicked, which selects that button and updates the description after a delay tied to the
 * description animation. OnEnable reapplies the last selection so the text is set again when the
 * panel reappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using com.branevia.ballistic.model.item.game.hero.skill;
using UnityEngine;

public class SpawnSkillsPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel m_lblSkillDescription;

    [SerializeField]
    private AnimationClip m_descriptionAnimationClip;

    /// <summary>
    /// Keyed by TreeId, then SkillPositionId, both read from the buttons after their Initialize
    /// call.
    /// </summary>
    private Dictionary<int,Dictionary<int, SpawnSkillButton>> m_skillButtons;
    private bool m_initialized;
    /// <summary>
    /// Half the animation clip's length, or 0 without a clip. A 0.8 second clip gives a 0.4 second
    /// delay.
    /// </summary>
    private float m_descriptionDelay;

    private SpawnSkillButton m_btnSelectedSkill;

    private void OnEnable()
    {
        // Before any selection the field is null, and UpdateSelectedSkill then does nothing.
        UpdateSelectedSkill(m_btnSelectedSkill);
    }

    private void Initialize()
    {
        if (m_initialized)
        {
            return;
        }
        m_initialized = true;
        m_skillButtons = new Dictionary<int, Dictionary<int, SpawnSkillButton>>();
        var skillButtons = this.gameObject.GetComponentsInChildren<SpawnSkillButton>(true);
        for (int i = 0; i < skillButtons.Length; i++)
        {
            skillButtons[i].Initialize(this);
            if (!m_skillButtons.ContainsKey(skillButtons[i].TreeId))
            {
                m_skillButtons.Add(skillButtons[i].TreeId, new Dictionary<int, SpawnSkillButton>());
            }
            // When two buttons share a tree and position, the first one found keeps the slot.
            if (!m_skillButtons[skillButtons[i].TreeId].ContainsKey(skillButtons[i].SkillPositionId))
            {
                m_skillButtons[skillButtons[i].TreeId].Add(skillButtons[i].SkillPositionId, skillButtons[i]);
            }
        }

        m_descriptionDelay = 0f;
        if (m_descriptionAnimationClip != null)
        {
            m_descriptionDelay = m_descriptionAnimationClip.length * 0.5f;
        }
    }


    public void SetSkillTree(HeroSkillTree p_heroSkillTree, List<HeroSkill> p_ownedSkills)
    {
        Initialize();
        foreach (var node in p_heroSkillTree.SkillNodes)
        {
            // Nodes with no matching button are skipped.
            if (m_skillButtons.ContainsKey(node.TreeId) &&
                m_skillButtons[node.TreeId].ContainsKey(node.InTreePosition))
            {
                m_skillButtons[node.TreeId][node.InTreePosition].SetSkill(node.SkillId, p_ownedSkills.Contains(node.SkillId));
                // The root node is selected with no delay, so the description is set straight
                // away.
                if (node.TreeId == 0 && node.InTreePosition == 0)
                {
                    UpdateSelectedSkill(m_skillButtons[node.TreeId][node.InTreePosition]);
                }
            }
        }
    }

    public void SkillClicked(SpawnSkillButton p_btnSkill)
    {
        UpdateSelectedSkill(p_btnSkill, m_descriptionDelay);
    }

    private void UpdateSelectedSkill(SpawnSkillButton p_btnSkill, float p_delay = 0)
    {
        if(p_btnSkill !=null && p_btnSkill.CurrentSkill != HeroSkill.None)
        {
            m_btnSelectedSkill = p_btnSkill;
            m_btnSelectedSkill.Select();
            UpdateSkillDescription(m_btnSelectedSkill.CurrentSkill, 0f);
            // Cancels any pending delayed description so that an earlier click cannot overwrite
            // the newer text after its wait.
            StopAllCoroutines();
            // Coroutines cannot be started on an inactive GameObject, so an inactive panel sets
            // the text immediately instead.
            if(gameObject.activeInHierarchy)
            {
                StartCoroutine(UpdateSkillDescription(p_btnSkill.CurrentSkill, p_delay));
            }
            else
            {
                SetSkillDescription(p_btnSkill.CurrentSkill);
            }
            
        }
    }

    private IEnumerator UpdateSkillDescription(HeroSkill p_skill, float p_delay = 0)
    {
        // A delay of 0 sets the text in the same frame the coroutine starts.
        if(p_delay > 0f)
        {
            yield return new WaitForSeconds(p_delay);
        }
        SetSkillDescription(p_skill);
    }

    private void SetSkillDescription(HeroSkill p_skill)
    {
        m_lblSkillDescription.text = GetSkillDescription(p_skill);
    }

    private string GetSkillDescription(HeroSkill p_skill)
    {
        string description = NGUILocalization.Localize("skill_" + p_skill.ToString() + "_description");
        int e;
        // Only the text before the first newline is kept. A description "Deals damage\nMore
        // detail" under the name "Blast" becomes "Blast: Deals damage".
        if((e = description.IndexOf('\n')) >= 0)
        {
            description = description.Substring(0, e);
        }
        return NGUILocalization.Localize("skill_" + p_skill.ToString() + "_name") + ": " + description;
    }
}
