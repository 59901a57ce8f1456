/*
 * Fills one event level set entry with title, description and a collection icon, and tints both
 * labels with one colour.
 */
using UnityEngine;

using Branevia.Ballistic.Presentation.View;

public class EventLevelSetComponent : MonoBehaviour
{
    [SerializeField]
    private UILabel m_lblTitle;

    [SerializeField]
    private UILabel m_lblDescription;

    [SerializeField]
    private DynamicIconComponent m_icon;

    public void SetTitle(string p_title)
    {
        m_lblTitle.text = p_title;
    }

    public void SetDescription(string p_description)
    {
        m_lblDescription.text = p_description;
    }

    public void SetIcon(string p_setName)
    {
        // The icon is looked up by set name with the fixed argument "collection".
        m_icon.SetCollectionSetTexture(p_setName, "collection");
    }

    public void SetColor(Color p_color)
    {
        m_lblTitle.color = p_color;
        m_lblDescription.color = p_color;
    }
}
