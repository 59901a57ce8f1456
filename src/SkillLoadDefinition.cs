/*
 * Marks whether a skill prefab loads on local characters, networked ones or both, and lists extra
 * prefabs to load with it. InstantiateSkill reads ShouldBeLoadedOn before cloning and then calls
 * InitiateParallelFsms. That method clones each extra prefab under the controller, links its
 * PlayMaker FSM to the controller and registers it for events.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillLoadDefinition : MonoBehaviour
{
    public PlayerSkillDefinition ShouldBeLoadedOn;
    public List<GameObject> AlsoLoad;

    public void InitiateParallelFsms(SkillController p_controller, string p_name = "")
    {
        if(AlsoLoad == null || AlsoLoad.Count == 0)
        {
            return;
        }

        Transform parent = p_controller.transform;

        for (int i = 0; i < AlsoLoad.Count; ++i)
        {
            GameObject go = (GameObject)GameObject.Instantiate(AlsoLoad[i]);
            // A non-empty name replaces each clone's own name, so every extra FSM carries the
            // parent skill's name.
            if (p_name != string.Empty)
            {
                go.name = p_name;
            }
            else
            {
                go.name = AlsoLoad[i].name;
            }

            if (go != null)
            {
                go.transform.parent = parent;
                PlayMakerFSM psm = go.GetComponent<PlayMakerFSM>();
                if (psm != null)
                {
                    psm.FsmVariables.GetFsmGameObject("controller").Value = p_controller.gameObject;
                    p_controller.RegisterFsm(psm);
                }
            }
        }
    }

    public enum PlayerSkillDefinition
    {
        LocalOnly,
        NetworkOnly,
        Both
    }
}
