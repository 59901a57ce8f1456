using UnityEngine;

/// <summary>
/// Contains stat values for stat stat title, numerator and denominator.
/// </summary>
public class StatBoxComponent : MonoBehaviour 
{
  [SerializeField] private UILabel m_titleValueLabel = null;
  [SerializeField] private UILabel m_topLabel = null;
  [SerializeField] private UILabel m_bottomLabel = null;

	/// <summary>
	/// The three values are printed as given, with no ratio computed here.
	/// </summary>
	public void SetValues (float p_titleVal, int p_valTop, int p_valBottom) 
	{
    m_titleValueLabel.text = p_titleVal.ToString();
    m_topLabel.text = p_valTop.ToString();
    m_bottomLabel.text = p_valBottom.ToString();
	}
}
