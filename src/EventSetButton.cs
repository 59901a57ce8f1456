/*
 * One selectable button in an EventSetModal list. SetItem shows an ItemSet's localized name in the
 * set's color, along with its collection thumbnail. A click reports this button to the modal,
 * which can read the set back with GetItemSet.
 */
using Branevia.Ballistic.Presentation.View;
using com.branevia.ballistic.model.item.game.bundle;
using UnityEngine;

public class EventSetButton : MonoBehaviour
{
    [SerializeField]
    private UIButtonMultiTarget m_button;
    [SerializeField]
    private UILabel m_label;
    [SerializeField]
    private DynamicIconComponent m_icon;

    private ItemSet m_set;
    private EventSetModal m_view;



    #region Public functions

    public void SetView(EventSetModal p_view)
    {
        m_view = p_view;
    }
    #endregion

    void SetLabel(string p_text, Color p_color)
    {
        m_label.text = p_text;
        m_label.color = p_color;
    }

    void SetIcon(string p_string)
    {        
        m_icon.SetCollectionSetTexture(p_string, "thumbnail");
    }

    /// <summary>
    /// SimulateClick and DeselectClick drive the button by message: OnClick presses it, and
    /// DeactiveToggle turns its toggle off.
    /// </summary>
    public void SimulateClick()
    {
        m_button.SendMessage("OnClick");
    }

    public void DeselectClick()
    {
        m_button.SendMessage("DeactiveToggle");
    }

    void OnButtonClick()
    {
        // Relies on SetView having run.
        m_view.OnButtonClick(this);
    }

    public void SetItem(ItemSet p_set)
    {
        m_set = p_set;
        SetLabel(NGUILocalization.Localize(string.Format("item_{0}_name", m_set.ItemName))
            , m_set.ItemColor);

        SetIcon(m_set.ItemName);
    }

    public ItemSet GetItemSet()
    {
        return m_set;
    }
}
