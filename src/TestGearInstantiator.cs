using UnityEngine;

using com.branevia.ballistic.model.item.game.hero;

/// <summary>
/// Just a quick debug class to trigger a special gear to start.  TO be used with Play mode to simply add this into a prefab
/// </summary>
public class TestGearInstantiator : MonoBehaviour 
{
    /// <summary>
    /// Needs a SkillController on the same GameObject; its fpsChar may still be null at Awake, so
    /// Update fetches it again.
    /// </summary>
    public HeroGear gearToInstantiate;
    public bool InstantiateNextFrame = false;

    FPSCharacter fpsChar;
    void Awake()
    {
        fpsChar = gameObject.GetComponent<SkillController>().fpsChar;
    }
	void Update () 
    {
        if(InstantiateNextFrame)
        {
            // Returns before the flag is cleared, so with the HE grenade selected this check
            // repeats every frame.
            if(gearToInstantiate == HeroGear.HEGrenade)
                return;

            if(fpsChar == null)
                fpsChar = gameObject.GetComponent<SkillController>().fpsChar;

            fpsChar.Skills.GetSkillControllerObject().GetComponent<SkillController>().InstantiateSkill(SkillMap.Instance.GetSpecialGear(gearToInstantiate));


            // Clearing the flag makes each tick of the checkbox fire once.
            InstantiateNextFrame = false;
        }
    }
}
