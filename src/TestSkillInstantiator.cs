using UnityEngine;

using com.branevia.ballistic.model.item.game.hero.skill;

/// <summary>
/// Just a quick debug class to trigger a skill to start.  TO be used with Play mode to simply add this into a prefab
/// </summary>
public class TestSkillInstantiator : MonoBehaviour 
{
    public HeroSkill skillToInstantiate;
    public bool InstantiateNextFrame = false;

    FPSCharacter fpsChar;

    /// <summary>
    /// Needs a SkillController on the same GameObject; fpsChar may not be assigned yet, so Update
    /// looks it up again.
    /// </summary>
    void Awake()
    {
        fpsChar = gameObject.GetComponent<SkillController>().fpsChar;
    }
	void Update () 
    {
        if(InstantiateNextFrame)
        {

            if(fpsChar == null)
                fpsChar = gameObject.GetComponent<SkillController>().fpsChar;

            fpsChar.Skills.InstantiateSkill(skillToInstantiate);

            // Clearing the flag makes each tick of the checkbox fire once.
            InstantiateNextFrame = false;
        }
    }
}
