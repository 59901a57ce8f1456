/*
 * One row in the expired items modal for a boost. It shows a sprite, title and subtitle and stores
 * the boost id. On click it passes itself to the modal, which can read the id back through
 * GetBoostId. SetView must be called first, or a click only logs an error.
 */
using UnityEngine;

public class ExpiredBoostComponent : MonoBehaviour, IExpiredComponent
{
    private ExpiredItemsModal m_view;

    [SerializeField]
    private UISprite m_sprite;

    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_subtitle;

    [SerializeField]
    private GameObject m_background;

	private string m_id;

    public void SetView(ExpiredItemsModal p_view)
    {
        m_view = p_view;
    }

    public void SetSprite(string p_model)
    {
        m_sprite.spriteName = p_model;
        m_sprite.MakePixelPerfect();
        m_sprite.MarkAsChanged();
    }

    public void SetTitle(string p_string)
    {
        m_title.text = p_string;
    }

    public void SetSubtitle(string p_string)
    {
        m_subtitle.text = p_string;
    }

    private void OnButtonClick()
    {
        if (m_view != null)
        {
            m_view.OnButtonClickBoost(this);
        }
        else
        {
            Debug.LogError("ExpiredBoostComponent::OnButtonClick View was not set for this component: " + name + ".");
        }
    }

    public void EnableBackGround(bool p_value)
    {
        // Toggles the whole background object, not a widget's enabled flag.
        m_background.SetActive(p_value);
    }

	public void SetBoostId (string p_id)
	{
		m_id = p_id;
	}

	public string GetBoostId ()
	{
		return m_id;
	}
}
