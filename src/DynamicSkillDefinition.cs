/*
 * Empty base type for skill templates passed to CreateDynamicSkill.
 */
using UnityEngine;

public class DynamicSkillDefinition : MonoBehaviour {
}
