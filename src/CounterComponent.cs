using UnityEngine;

/// <summary>
/// A badge showing a count (unread chat messages, unseen news) on its label.
/// </summary>
public class CounterComponent : MonoBehaviour
{
	[SerializeField]
	private UILabel m_label;

	public void SetNumber(int p_number)
	{
		m_label.text = p_number.ToString();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
