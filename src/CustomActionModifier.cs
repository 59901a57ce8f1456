/*
 * PlayMaker action base class that gives subclasses the SkillController and the HeroSkill of the
 * FSM that owns them. The controller is found on the first OnEnter unless SetController has
 * already supplied one.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using com.branevia.ballistic.model.item.game.hero.skill;

public class CustomActionModifier : FsmStateAction
{
    protected SkillController m_controller;

    protected HeroSkill m_skill
    {
        get
        {
            // Parses the FSM's GameObject name as a HeroSkill member. Enum.Parse throws if that
            // name does not match a member.
            HeroSkill l_skill = (HeroSkill)System.Enum.Parse(typeof(HeroSkill), base.Fsm.GameObjectName);
            return l_skill;
        }
    }	

    public override void OnEnter()
    {	
        if (m_controller == null)
        {
            Initialize();
        }

    }


    private void Initialize()
    {
        if(m_controller == null)
        {
            // Reads the FSM GameObject variable "controller". That variable must be set and must
            // carry a SkillController.
            m_controller = Fsm.Variables.GetFsmGameObject("controller").Value.GetComponent<SkillController>();
        }
    }

    public void SetController(SkillController p_controller)
    {
        m_controller = p_controller;
    }
}
