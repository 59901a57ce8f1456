/*
 * Shows a hero class's localized name and toggles the object that marks it as the best class.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using Branevia.Ballistic.Presentation.View;

public class ClassListItem : MonoBehaviour 
{
  [SerializeField] private UILabel m_className = null;
  [SerializeField] private GameObject m_bestClassGroup = null;

	private HeroClass m_class;
	public HeroClass Class
	{
		get
		{ 
			return m_class;
		}
		
		set
		{
			m_class = value;
			// The key is "item_" plus the lowercased enum name plus "_name". OnEnable repeats
			// this, using the default enum value if Class was never assigned.
			m_className.text = NGUILocalization.Localize("item_" + m_class.ToString().ToLower() + "_name"); 
		}
	}

  public bool IsBest
  {
    set
    {
      m_bestClassGroup.SetActive(value);
    }
  }

  void OnEnable() {
    m_className.text = NGUILocalization.Localize("item_" + m_class.ToString().ToLower() + "_name"); 
}
}
