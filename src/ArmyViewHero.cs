/*
 * Drives one hero-class slot on the army screen. The hero class comes from the GameObject's own
 * name, and child widgets are found by name on first use and cached. Every child button click is
 * forwarded to the ArmyScreenView given through SetView, which must happen before any click
 * arrives. SetPrice, SetLevel and AvailableToPlay fill the slot; AvailableToPlay picks the edit
 * group when the class is playable and the buy group when it is not.
 */
using System;
using Branevia.Ballistic.Presentation.Tools;
using com.branevia.ballistic.model.item.game.hero;

public class ArmyViewHero : UnityEngine.MonoBehaviour
{
	ArmyScreenView m_view;
	
	bool		   m_heroClassSet;
	HeroClass      m_heroClass;
	
	/// <summary>
	/// Parsed once from gameObject.name, ignoring case, and cached behind m_heroClassSet. A name
	/// that matches no HeroClass member makes Enum.Parse throw on the first read.
	/// </summary>
	public HeroClass Hero
	{
		get
		{
			if (!m_heroClassSet)
			{
				m_heroClassSet = true;
				m_heroClass = (HeroClass) Enum.Parse(typeof(HeroClass), gameObject.name, true);
			}
			return m_heroClass;
		}
	}
	
	UnityEngine.Transform _buyContainer;
	/// <summary>
	/// Each lazy property below finds its child by name once and caches it. If a child is missing,
	/// FindChild returns null, and the lookups that chain off it then throw.
	/// </summary>
	private UnityEngine.Transform m_buyContainer
	{
		get
		{
			if (_buyContainer == null)
			{
				_buyContainer = transform.FindChild("_buy_class");
			}
			return _buyContainer;
		}
	}
	
	UnityEngine.Transform _editContainer;
	private UnityEngine.Transform m_editContainer
	{
		get
		{
			if (_editContainer == null)
			{
				_editContainer = transform.FindChild("_edit_class");
			}
			return _editContainer;
		}
	}

	UnityEngine.GameObject _editPremium;
	private UnityEngine.GameObject m_editPremium
	{
		get
		{
			if (_editPremium == null)
			{
				_editPremium = m_buyContainer.transform.FindChild("flag_icon").gameObject;
			}
			return _editPremium;
		}
	}

	UnityEngine.GameObject _buyPremium;
	private UnityEngine.GameObject m_buyPremium
	{
		get
		{
			if (_buyPremium == null)
			{
				_buyPremium = m_editContainer.transform.FindChild("free_for_premium").gameObject;
			}
			return _buyPremium;
		}
	}


	UILabel _lblPlatinumPrice;
	private UILabel m_lblPlatinumPrice
	{
		get
		{
			if (_lblPlatinumPrice == null)
			{
				_lblPlatinumPrice = 	m_buyContainer.transform.FindChild("platinum_price").GetComponent<UILabel>();
			}
			return _lblPlatinumPrice;
		}
	}
	
	UILabel _lblCreditPrice;
	private UILabel m_lblCreditPrice
	{
		get
		{
			if (_lblCreditPrice == null)
			{
				_lblCreditPrice = 		m_buyContainer.transform.FindChild("credit_price").GetComponent<UILabel>();
			}
			return _lblCreditPrice;
		}
	}
	
	UISprite _sprCreditIcon;
	private UISprite m_sprCreditIcon
	{
		get
		{
			if (_sprCreditIcon == null)
			{
				_sprCreditIcon = 		m_buyContainer.transform.FindChild("credits").GetComponent<UISprite>();
			}
			return _sprCreditIcon;
		}
	}
	
	UILabel _lblLvl;
	private UILabel m_lblLevel
	{
		get
		{
			if (_lblLvl == null)
			{
				_lblLvl = 				m_editContainer.transform.FindChild("level").GetComponent<UILabel>();
			}
			return _lblLvl;
		}
	}
	
	
	public TweenColor m_activationTween;
	
	void Start()
	{
		// The true argument includes inactive children, so buttons inside the container that is
		// currently hidden are wired too.
		UIButtonMultiTarget[] buttons = transform.GetComponentsInChildren<UIButtonMultiTarget>(true);
		int nbButtons = buttons.Length;
		for (int i = 0; i < nbButtons; ++i)
		{
			buttons[i].OnClickEvent += new UIButtonColorMultiTarget.EventHandler(HandleOnClick);
		}
	}

    
    void HandleOnClick(UIButtonColorMultiTarget p_evt)
	{
		m_view.SelectHero(m_heroClass);
	}
	
	public void SetView(ArmyScreenView p_view)
	{
		m_view = p_view;
	}
	
	/// <summary>
	/// A negative price hides that price. Otherwise the price is shown with N0 formatting, so 12500
	/// becomes "12,500" under an English culture. Only the credit price also toggles its icon.
	/// </summary>
	public void SetPrice(int p_plat, int p_credit)
	{
		if (p_plat < 0)
		{
			m_lblPlatinumPrice.enabled = false;
		}
		else
		{
			m_lblPlatinumPrice.enabled = true;
			m_lblPlatinumPrice.text = p_plat.ToString("N0");
		}
		
		if (p_credit < 0)
		{
			m_lblCreditPrice.enabled = false;
			m_sprCreditIcon.gameObject.SetActive(false);
		}
		else
		{
			m_lblCreditPrice.enabled = true;
			m_sprCreditIcon.gameObject.SetActive(true);
			m_lblCreditPrice.text = p_credit.ToString("N0");
		}
	}
	
	public void SetLevel(int p_level)
	{
		// -1 leaves the label unchanged. Any other value is shown one lower, so level 5 displays
		// "4"; 0 logs a warning and still displays "-1".
		if (p_level == -1)
		{
			return;
		}

        if (p_level == 0)
        {
            UnityEngine.Debug.LogWarning("Alright, so PlayerHero.Level was implemented as [0,29] instead of [1,30]. Please do the kindness of telling Morgan");
        }
		m_lblLevel.text = (p_level - 1).ToString();
	}
	
	public void AvailableToPlay(bool p_value, bool p_isOwned)
	{
		if (m_activationTween != null)
		{
			// Runs the colour tween forward when the class is playable and in reverse when it is
			// not.
			m_activationTween.Play(p_value);
		}
		
		// The edit and buy groups are always opposite. Both premium markers are shown only when
		// the hero is not owned.
		m_editContainer.gameObject.SetActive( p_value);
		m_buyContainer.gameObject.SetActive(!p_value);

		m_buyPremium.SetActive(p_isOwned == false);
		m_editPremium.SetActive(p_isOwned == false);
	}
}
