/*
 * Sets one float property on the renderer's shared material according to team. MFA gets the blue
 * value and every other team gets the red value.
 */
using UnityEngine;

public class TeamBasedColorMaterial : MonoBehaviour 
{
    [SerializeField]
    private float m_redValue;

    [SerializeField]
    private float m_bluValue;

    [SerializeField]
    private string m_property;

    public void SetTeam (Team p_team)
    {
        // An empty property name makes the call a no-op.
        if (string.IsNullOrEmpty(m_property))
            return;

        // Because sharedMaterial is used, the value changes for every renderer that shares this
        // material.
        if (p_team == Team.MFA)
            this.renderer.sharedMaterial.SetFloat (m_property, m_bluValue);

        else
            this.renderer.sharedMaterial.SetFloat (m_property, m_redValue);
    }
}
