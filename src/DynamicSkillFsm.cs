/*
 * Skill template variant that points to a PlayMaker FSM GameObject.
 */
using UnityEngine;

public class DynamicSkillFsm : DynamicSkillDefinition
{
    public GameObject PlaymakerFsm;
}
