/*
 * Displays player combat statistics handed in by the StatisticsController: overall counters,
 * kill/death ratios, and a per-hero panel with class name, icon, kills, deaths and weapon. Integer
 * setters share one formatter that pads single digits, and the ratio setters share another that
 * shows one or two decimals. The next and previous buttons are shown only when there is more than
 * one hero. They are wired in Start and unwired in OnDestroy, and they report to the controller
 * through ClickingNext and ClickingPrevious.
 */
using Branevia.Ballistic.Presentation.Controller;
using UnityEngine;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;

public class StatisticsView : BallisticScreen {
	[SerializeField] private UILabel m_lblTotalKills = null;
	[SerializeField] private UILabel m_lblTotalDeaths = null;
	[SerializeField] private UILabel m_lblTotalKillDeathRatio = null;
	[SerializeField] private UILabel m_lblTotalScore = null;
	[SerializeField] private UILabel m_lblAssists = null;
	[SerializeField] private UILabel m_lblCriticalAssists = null;
	[SerializeField] private UILabel m_lblHeadshots = null;
	[SerializeField] private UILabel m_lblLongRangeHeadshots = null;
	[SerializeField] private UILabel m_lblSaviorKills = null;
	[SerializeField] private UILabel m_lblDefenseKills = null;
	[SerializeField] private UILabel m_lblDoubleKills = null;
	[SerializeField] private UILabel m_lblTripleKills = null;
	[SerializeField] private UILabel m_lblMultiKills = null;
	[SerializeField] private UILabel m_lblKillStreak5 = null;
	[SerializeField] private UILabel m_lblKillStreak10 = null;
	[SerializeField] private UILabel m_lblKillStreak25 = null;
 	[SerializeField] private UILabel m_lblHeroBestClass = null;
	[SerializeField] private UILabel m_lblHeroClass = null;
	[SerializeField] private UILabel m_lblHeroClassNotBest = null;
	[SerializeField] private UILabel m_lblHeroKills = null;
	[SerializeField] private UILabel m_lblHeroDeaths = null;
	[SerializeField] private UILabel m_lblHeroKillDeathRatio = null;
	[SerializeField] private UILabel m_lblHeroWeapon = null;
	
	[SerializeField] private UIButtonMultiTarget m_btnNext = null;
	[SerializeField] private UIButtonMultiTarget m_btnPrevious = null;
	
	[SerializeField] private UISprite m_sprHeroClass = null;
	
	[SerializeField]
	private UIButtonMultiTarget m_btnTwitter;
	
	[SerializeField]
	private UIButtonMultiTarget m_btnFacebook;
	
	
	
	/// <summary>
	/// The as cast yields null if the base controller is not a StatisticsController.
	/// </summary>
	protected StatisticsController m_controller 
	{
		get
		{
			return base.m_controller as StatisticsController;
		}
	}
	
	public void SetTotalKills(int p_ammount)				{ SetNumber(p_ammount, m_lblTotalKills); }
	public void SetTotalDeaths(int p_ammount) 				{ SetNumber(p_ammount, m_lblTotalDeaths); }
	/// <summary>
	/// The overall ratio shows two decimals, while the hero ratio further down shows one.
	/// </summary>
	public void SetTotalKillDeathRatio(float p_ammount) 	{ SetNumber(p_ammount, m_lblTotalKillDeathRatio, true); }
	public void SetTotalScore(int p_ammount) 				{ SetNumber(p_ammount, m_lblTotalScore); }
	public void SetAssists(int p_ammount) 					{ SetNumber(p_ammount, m_lblAssists); }
	public void SetCriticalAssists(int p_ammount) 			{ SetNumber(p_ammount, m_lblCriticalAssists); }
	public void SetHeadshots(int p_ammount) 				{ SetNumber(p_ammount, m_lblHeadshots); }
	public void SetLongRangeHeadshots(int p_ammount) 		{ SetNumber(p_ammount, m_lblLongRangeHeadshots); }
	public void SetSaviorKills(int p_ammount) 				{ SetNumber(p_ammount, m_lblSaviorKills); }
	public void SetDefenseKills(int p_ammount) 				{ SetNumber(p_ammount, m_lblDefenseKills); }
	public void SetDoubleKills(int p_ammount) 				{ SetNumber(p_ammount, m_lblDoubleKills); }
	public void SetTripleKills(int p_ammount) 				{ SetNumber(p_ammount, m_lblTripleKills); }
	public void SetMultiKills(int p_ammount) 				{ SetNumber(p_ammount, m_lblMultiKills); }
	public void SetKillStreak5(int p_ammount) 				{ SetNumber(p_ammount, m_lblKillStreak5); }
	public void SetKillStreak10(int p_ammount) 				{ SetNumber(p_ammount, m_lblKillStreak10); }
	public void SetKillStreak25(int p_ammount) 				{ SetNumber(p_ammount, m_lblKillStreak25); }
	
	/// <summary>
	/// Both class labels get the same localized name from the key item_&lt;class in
	/// lowercase&gt;_name, and the icon uses &lt;class in lowercase&gt;_sml. A value named Scout
	/// would give item_scout_name and scout_sml.
	/// </summary>
	public void SetHeroClass(HeroClass p_heroClass, bool isBestClass)
	{
		m_lblHeroClass.text= NGUILocalization.Localize ("item_"+p_heroClass.ToString().ToLower()+"_name");
		m_lblHeroClassNotBest.text= NGUILocalization.Localize("item_"+p_heroClass.ToString().ToLower()+"_name");
		
		m_sprHeroClass.gameObject.SetActive(true);
		
		m_sprHeroClass.spriteName = p_heroClass.ToString().ToLower() + "_sml";
		
		// Resizes the sprite to the new sprite's native size and flags it for NGUI to redraw.
		m_sprHeroClass.MakePixelPerfect();
		m_sprHeroClass.MarkAsChanged();
		
		// For the best class, the main class label and the best-class label are shown. Otherwise
		// only the alternative class label is shown.
		if(isBestClass)
		{
			m_lblHeroClass.enabled = true;
			m_lblHeroClassNotBest.enabled = false;
			m_lblHeroBestClass.enabled = true;
		}
		else
		{
			m_lblHeroClassNotBest.enabled = true;
			m_lblHeroClass.enabled = false;
			m_lblHeroBestClass.enabled = false;
		}
		
	}
	
	public void SetTotalHeroes(int p_heroCount)
	{
		// Zero or one hero hides both paging buttons; two or more heroes show them.
		if(p_heroCount <= 1)
		{
			NGUITools.SetActive(m_btnNext.gameObject, false);
			NGUITools.SetActive(m_btnPrevious.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(m_btnNext.gameObject, true);
			NGUITools.SetActive(m_btnPrevious.gameObject, true);
		}
	}
	
	public void SetHeroKills(int p_ammount) 						{ SetNumber(p_ammount, m_lblHeroKills); }
	public void SetHeroDeaths(int p_ammount) 						{ SetNumber(p_ammount, m_lblHeroDeaths); }
	public void SetHeroKillDeathRatio(float p_ammount) 				{ SetNumber(p_ammount, m_lblHeroKillDeathRatio, false); }
	/// <summary>
	/// Localizes the key item_&lt;p_name&gt;_name; SetString then shows it uppercased.
	/// </summary>
	public void SetHeroWeapon(string p_name) 
	{
		SetString(NGUILocalization.Localize ("item_"+p_name+"_name"), m_lblHeroWeapon); 
	}
	
	
	protected override void Start()
	{
		base.Start();
		// These subscriptions are removed again in OnDestroy.
		m_btnNext.OnClickEvent += HandleNextOnClick;
		m_btnPrevious.OnClickEvent += HandlePreviousOnClick;
	}
	
	
	private void HandleNextOnClick(UIButtonColorMultiTarget e)
	{
		m_controller.ClickingNext();
	}
	
	private void HandlePreviousOnClick(UIButtonColorMultiTarget e)
	{
		m_controller.ClickingPrevious();
	}
	
	
	private void HandleTwitterOnClick(UIButtonColorMultiTarget e)
	{
		m_controller.ShareTwitter();
	}
	
	
	private void HandleFacebookOnClick(UIButtonColorMultiTarget e)
	{
		m_controller.ShareFacebook();
	}
	
	
	/// <summary>
	/// Uppercases the text for display. An empty name is reported with an error log before the
	/// assignment.
	/// </summary>
	private void SetString(string p_name, UILabel p_label)
	{
		if(string.IsNullOrEmpty(p_name)) Debug.LogError("Receiving negative value at Statistics Screen. This wasn't supposed to happen.");
		p_label.text = p_name.ToUpper();
	}
	
	/// <summary>
	/// Pads values below 10 with a leading zero, so 7 shows as 07 and 12 stays 12. A negative value
	/// is logged but still assigned.
	/// </summary>
	private void SetNumber(int p_ammount, UILabel p_label)
	{
		if(p_ammount < 0) Debug.LogError("Receiving negative value at Statistics Screen. This wasn't supposed to happen.");
		string l_number = p_ammount < 10? "0"+p_ammount.ToString() : p_ammount.ToString();
		
		p_label.text = l_number;	
	}
	
	/// <summary>
	/// twoHousePrecision picks two decimals over one, and the format rounds: 1.456 shows as 1.46
	/// with two decimals or 1.5 with one.
	/// </summary>
	private void SetNumber(float p_float, UILabel p_label, bool twoHousePrecision)
	{
		if(p_float < 0) Debug.LogError("Receiving negative value at Statistics Screen. This wasn't supposed to happen.");
		string l_number;
		if(!twoHousePrecision)
			l_number = p_float.ToString("0.0");
		else
			l_number = p_float.ToString("0.00");
		
		p_label.text = l_number;	
	}

	/// <summary>
	/// Unsubscribes the same handlers that Start added.
	/// </summary>
	protected override void OnDestroy()
	{
		m_btnNext.OnClickEvent -= HandleNextOnClick;
		m_btnPrevious.OnClickEvent -= HandlePreviousOnClick;
	}
}
