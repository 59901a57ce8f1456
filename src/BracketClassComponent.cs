/*
 * Shows one hero class row in a bracket list: upper-cased localized class name, icon sprite, level
 * and an optional stripe background. Its level-up click goes back to the owning list with the
 * stored class name, so SetClass and SetBracketListComponent must run before any click.
 */
using UnityEngine;

public class BracketClassComponent : MonoBehaviour
{
    private BracketListComponent m_component;

    [SerializeField]
    private UILabel m_class;
    [SerializeField]
    private UISprite m_icon;

    [SerializeField]
    private UILabel m_level;
    [SerializeField]
    private UISprite m_background;

    [SerializeField]
    private UIButtonMultiTarget m_button;

    private string m_className;

    public void SetIcon(string p_class)
    {
        m_icon.spriteName = p_class;
        m_icon.MakePixelPerfect();
        m_icon.MarkAsChanged();
    }

    public void SetClass(string p_class)
    {
        m_className = p_class;
        // The key is built from the class name, e.g. "sniper" gives "item_sniper_name".
        m_class.text = NGUILocalization.Localize("item_" + m_className + "_name").ToUpper();
    }

    public void SetLevel(int p_level)
    {
        m_level.text = p_level.ToString();

        // Only exactly 30 hides the level-up button; other levels never re-enable it.
        if (p_level == 30)
        {
            m_button.gameObject.SetActive(false);
        }
    }

    public void SetBackground(bool p_enable)
    {
        m_background.enabled = p_enable;
    }

    private void HandleBuyLevelClick()
    {
        if (m_component != null)
        {
            m_component.HandleLevelUpButton(m_className);
        }
        else
        {
            Debug.LogError("Component is null");
        }
    }

    public void SetBracketListComponent(BracketListComponent p_component)
    {
        m_component = p_component;
    }
}
