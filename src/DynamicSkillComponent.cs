/*
 * Skill definition that applies a serialized list of modifier type/value pairs to a
 * SkillController without a PlayMaker FSM. Setup binds the controller and the owner, then adds
 * each modifier once. RemoveModifiers takes the same pairs back off. CloneTo adds another
 * component that shares this modifier list, so several instances of one skill can be attached.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero.skill;

//This class allows adding dynamic skills to the skill controller, versus an fsm. This allows adding various instances of a certain skill, or multiple skills at the same time, easier than PlayMaker nested FSM can.
public class DynamicSkillComponent : DynamicSkillDefinition
{
    [SerializeField]
    private List<DynamicSkillConfiguration> m_modifiers;
    private SkillController m_skillController;
    private bool m_initialized;
    private bool m_valueAdded;
    private GameObject m_owner;

    public List<DynamicSkillConfiguration> Modifiers
    {
        get 
        {
            // Returns fresh copies of every configuration, so callers cannot change the serialized
            // entries through this list.
            List<DynamicSkillConfiguration> l_configs = new List<DynamicSkillConfiguration>();
            foreach (DynamicSkillConfiguration l_config in m_modifiers)
            {
                l_configs.Add(new DynamicSkillConfiguration(l_config.ModifierType, l_config.ModifierValue));
            }

            return l_configs;
        }
    }

    [System.Serializable]
    public class DynamicSkillConfiguration
    {
        public SkillEnums.ModifierType ModifierType;
        public float ModifierValue;

        public DynamicSkillConfiguration(SkillEnums.ModifierType p_modifierType, float p_modifierValue)
        {
            ModifierType = p_modifierType;
            ModifierValue = p_modifierValue;
        }
    }

    public DynamicSkillComponent CloneTo(GameObject p_target)
    {
        DynamicSkillComponent clonedComponent = p_target.AddComponent<DynamicSkillComponent>();
        // The clone gets the same List reference, not a copy, and has no controller or owner until
        // Setup is called on it.
        clonedComponent.m_modifiers = m_modifiers;
        return clonedComponent;
    }

    public void Setup(SkillController p_skillController, GameObject p_owner)
    {
        m_skillController = p_skillController;
        m_owner = p_owner;
        Initialize();
    }

    private void Initialize()
    {
        // Guards against adding the modifiers twice. RemoveModifiers does not clear this flag, so
        // a later Setup will not add them again.
        if (m_initialized)
        {
            return;
        }

        for (int i = 0; i < m_modifiers.Count; i++)
        {
            m_skillController.AddModifier(m_modifiers[i].ModifierType, m_modifiers[i].ModifierValue);
        }
        m_initialized = true;
    }

    public void RemoveModifiers()
    {
        for (int i = 0; i < m_modifiers.Count; i++)
        {
            // Removes each pair with the same type and value that Initialize added.
            m_skillController.RemoveModifier(m_modifiers[i].ModifierType, m_modifiers[i].ModifierValue);
        }
    }

    public GameObject GetOwner()
    {
        return m_owner;
    }
}
