/*
 * Screen for moving XP from max-level donor heroes to a receiving hero. AddMaxLevelHero clones a
 * hidden template button for each donor into a grid, keyed by hero name. SetReceiverHero shows the
 * receiver's name, texture, level and progress. The ReceivedXP setter turns the chosen XP into a
 * price and enables or disables the buy button. Start is guarded to run once, and both adders call
 * it themselves, so they work even before the engine has started the component.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ballistic.model.item;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.consumable;

public class XPTransferModal : BallisticScreen 
{	
	[SerializeField]
	private XPTransferHeroButton m_reference;
	[SerializeField]
	private UIGrid m_grid;
	/// <summary>
	/// Holds donor buttons keyed by hero name; ClearView destroys them and empties it.
	/// </summary>
	private Dictionary<string,XPTransferHeroButton> m_dictionary;
	
	/// <summary>
	/// Holds textures keyed by lower-cased asset name and is built once in Start.
	/// </summary>
	private Dictionary<string, Texture> m_textureDictionary;
	[SerializeField]
	private List<Texture> m_heroTextures;
	[SerializeField]
	private MeshRenderer m_mesh;
	[SerializeField]
	private UILabel m_title;
	[SerializeField]
	private UILabel m_lblHero;
	[SerializeField]
	private UILabel m_lblLevel;
	[SerializeField]
	private UILabel m_lblXP;
	[SerializeField]
	private UILabel m_lblNext;
	[SerializeField]
	private UILabel m_lblNextText;
	[SerializeField]
	private UILabel m_lblReceivedXP;
	[SerializeField]
	private UILabel m_lblReceivedXPBottom;
	[SerializeField]
	private UIButtonMultiTarget m_buyButton;
	[SerializeField]
	private UILabel m_lblPrice;
	[SerializeField]
	private UISlider m_slider;

	private int _receivedXP;
	private bool m_started;
	
	private int m_xp;
	/// <summary>
	/// The XP per priced step, set from the most recently added donor.
	/// </summary>
	private int m_xpStep;
	private int m_next;
	private int m_level;
	
	private int m_price;
	private int m_maxLevel;
	
	private int m_currentPrice;

	[SerializeField]
	private GameObject m_goLevelUp;
	
	protected XPTransferModalController m_controller
	{
		get
		{
			return base.m_controller as XPTransferModalController;
		}
	}

	public int ReceivedXP
	{
		get
		{
			return _receivedXP;
		}
		set
		{
			_receivedXP = value;
			m_lblReceivedXP.text = _receivedXP.ToString();
			m_lblReceivedXPBottom.text = _receivedXP.ToString();
			Debug.Log("value: " + ReceivedXP + " price " + m_price + " xpstep " + m_xpStep); 
			// Prices whole steps only, using integer division. With a price of 10 and a step of
			// 100, 250 XP costs 10×2 = 20, while 50 XP costs 0 and disables the button. A positive
			// value requires a nonzero step, so a donor must be added first.
			m_currentPrice = (value > 0) ? m_price*(value/m_xpStep) : 0;
			m_buyButton.DisableButton(m_currentPrice <= 0);
			m_lblPrice.text = m_currentPrice.ToString();
			
			m_buyButton.DisableButton(m_currentPrice <= 0);
		}
	}

	public void SetPrice(int p_price)
	{
		Debug.Log("Price: " + p_price);
		m_price = p_price;
	}
	
	public void SetMaxLevel(int p_maxLevel)
	{
		m_maxLevel = p_maxLevel;
	}	
	
	public void SetReceiverHero(string p_hero,int p_level, int p_xp, int p_next, bool p_levelUp = false, bool p_maxLevel = false)
	{
		
		Debug.Log("XPTransferModal::SetReceiverHero " + p_hero);
		
		// Builds the dictionaries if Unity has not yet called Start, so the lookups below do not
		// hit null.
		if(!m_started)
		{
			//start it now if its not yet 
			Start();
		}
		
		m_lblHero.text = NGUILocalization.Localize("item_" + p_hero + "_name");
		
		Texture texture;
		
		// The lookup is case-sensitive against lower-cased texture names, so the hero key must
		// already be lower case.
		if(m_textureDictionary.TryGetValue(p_hero, out texture))
		{
			m_mesh.material.mainTexture = texture;
		}
		else
		{
			Debug.LogError("XPTransferModal::SetReceiverHero Couldn't find texture to key " + p_hero);
		}
		
		if(p_levelUp)
		{
			// Deactivating and reactivating the object re-enables it, even if it was already
			// active.
			m_goLevelUp.SetActive(false);
			m_goLevelUp.SetActive(true);
		}
		SetHeroNumbers(p_level,p_xp,p_next,p_maxLevel);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Shows 0 as the level until SetMaxLevel has been called before the screen is enabled.
		m_title.text =string.Format(NGUILocalization.Localize("level_x_classes"),m_maxLevel);
	}
	
	private void SetHeroNumbers(int p_level, int p_xp, int p_next, bool p_maxLevel = false)
	{
		m_xp = p_xp;
		m_next = p_next;
		m_level = p_level;
		
		m_lblLevel.text = m_level.ToString();
		m_lblXP.text = m_xp.ToString();
		// At max level there is no next threshold, so the next label, its caption and the slider
		// are hidden.
		if(!p_maxLevel)
		{
			m_lblNext.text = m_next.ToString();
			m_lblNext.gameObject.SetActive(true);
			m_lblNextText.gameObject.SetActive(true);
			m_slider.gameObject.SetActive(true);
			SetSliderValue();
		}
		else
		{
			m_lblNext.gameObject.SetActive(false);
			m_slider.gameObject.SetActive(false);
			m_lblNextText.gameObject.SetActive(false);
		}
	}
	
	public void ChangeXPGiven(string p_hero, int p_xp)
	{
		m_controller.ChangeXPGiven(p_hero, p_xp);
	}
	
	public void AddMaxLevelHero(string p_hero, int p_xp, int p_xpStep)
	{
		Debug.Log("XPTransferModal::AddMaxLevelHero " + p_hero);
		if(!m_started)
		{
			//start it now if its not yet 
			Start();
		}
		
		m_xpStep = p_xpStep;
		
		XPTransferHeroButton heroSlot = Instantiate(m_reference) as XPTransferHeroButton;
		
		// The current count prefixes the name, so the third donor added is named "2_<hero>", which
		// keeps the clones distinct.
		heroSlot.name = m_dictionary.Count.ToString() + "_" + p_hero;
		
		heroSlot.SetHero(p_hero,p_xp,p_xpStep);
		
		heroSlot.SetView(this);
		heroSlot.transform.parent = m_grid.transform;
		// Parenting keeps the world transform, so the local position and scale are reset to fit
		// the grid.
		heroSlot.transform.localPosition = Vector3.zero;
		heroSlot.transform.localScale = Vector3.one;
		
		m_grid.repositionNow = true;
		heroSlot.gameObject.SetActive(true);
		
		// Dictionary.Add throws when the same hero is added twice without a ClearView in between.
		m_dictionary.Add(p_hero,heroSlot);
	}
	
	protected override void Start ()
	{
		// Guards against double initialization, because the adders may already have called Start.
		if(m_started)
		{
			return;
		}
		
		base.Start ();
		
		// Runs before any donor sets the step; a value of 0 skips the division.
		ReceivedXP = 0;
		m_reference.gameObject.SetActive(false);
		
		m_dictionary = new Dictionary<string, XPTransferHeroButton>();
		m_textureDictionary = new Dictionary<string, Texture>();
		for(int i =0; i < m_heroTextures.Count;i++)
		{
			// Two textures whose names differ only by case would collide here and throw.
			m_textureDictionary.Add(m_heroTextures[i].name.ToLower(),m_heroTextures[i]);
		}
		m_started = true;
	}
	
	private void SetSliderValue()
	{
		m_lblXP.text = m_xp.ToString(); 
		// Uses float division, so XP of 300 toward 1200 gives 0.25, and a threshold of 0 gives
		// infinity or NaN rather than an exception.
		m_slider.sliderValue = (float)m_xp/(float)m_next; 
	}
	public void ClearView()
	{
		// The dictionary is null if Start has not run yet, and in that case there are no buttons
		// to destroy.
		if(m_dictionary != null)
		{
			foreach(KeyValuePair<string, XPTransferHeroButton> entry in m_dictionary)
			{
				Destroy(entry.Value.gameObject);
			}
			m_dictionary.Clear();
			
			m_grid.repositionNow = true;
		}
		// Resetting through the property also refreshes the labels and disables the buy button.
		ReceivedXP = 0;
		
		m_currentPrice = 0; 
	}
	
	public void NextHeroOnClick()
	{
		m_controller.NextHeroOnClick();	
	}

	public void PreviousHeroOnClick()
	{
		m_controller.PreviousHeroOnClick();	
	}
	
	private void OnBuyClick()
	{
		m_controller.OnBuyClick();
	}
}
