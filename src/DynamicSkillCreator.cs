/*
 * Debug helper that creates a dynamic skill from an assigned template when CreateNow is ticked. It
 * uses the SkillController on the same GameObject, found in Start.
 */
using UnityEngine;

public class DynamicSkillCreator : MonoBehaviour
{
    #region Variables
    public bool CreateNow;
    public DynamicSkillDefinition SkillToCreate;
    private SkillController m_skillController;
    #endregion Variables

    #region Unity Functions

    // Use this for initialization
	void Start ()
    {
        m_skillController = this.gameObject.GetComponent<SkillController>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if (CreateNow)
        {
            // The flag is cleared first, so one tick creates at most one skill. Clearing
            // SkillToCreate means the template must be assigned again before the next tick.
            CreateNow = false;
            if (SkillToCreate != null)
            {
                CreateSkillFrom(SkillToCreate);
                SkillToCreate = null;
            }
        }
	}

    #endregion Unity Functions

    private void CreateSkillFrom(DynamicSkillDefinition p_skillTemplate)
    {
        m_skillController.CreateDynamicSkill(p_skillTemplate, gameObject);
    }
}
