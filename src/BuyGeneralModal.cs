/*
 * Offers a single general purchase priced in either platinum or credits. Start binds both currency
 * components to this modal and assigns their currencies. SetPriceAndDuration then shows only the
 * component for the given currency and fills it in. A button press comes back through
 * OnButtonClick to the controller.
 */
using UnityEngine;
using com.branevia.platform;

public class BuyGeneralModal : BallisticScreen
{
	[SerializeField]
    private UILabel m_lblTitle;
    [SerializeField]
    private UILabel m_lblDescription;
    [SerializeField]
    private UISprite m_sprite;
	[SerializeField] 
	private BuyGeneralComponent m_platinum;
	[SerializeField]
	private BuyGeneralComponent m_credits;

	/// <summary>
	/// Points to whichever component EnableComponent last selected, and is null until then.
	/// </summary>
	private BuyGeneralComponent m_currentComponent;
	
	protected PurchaseModalController m_controller
	{
		get
		{
			return base.m_controller as PurchaseModalController;
		}
	}
	
	protected override void Start ()
	{
		base.Start ();
		
		m_platinum.SetModal(this);
		m_platinum.SetCurrency(InGameCurrency.Platinum);
		
		m_credits.SetModal(this);
		m_credits.SetCurrency(InGameCurrency.Credits);
	}
	
	public void SetPriceAndDuration(PeriodType p_period, InGameCurrency p_currency, int p_price)
	{
		EnableComponent(p_currency);
        m_currentComponent.SetPrice(p_price);
		// The period enum's lower-cased name is used as the localization key for the duration
		// text.
		m_currentComponent.SetDuration(NGUILocalization.Localize(p_period.ToString().ToLower()));
    }
	
	public void SetIcon(string p_iconName)
    {
        m_sprite.spriteName = p_iconName;
        // Resizes the sprite to the new image's native size, then flags it for redraw.
        m_sprite.MakePixelPerfect();
        m_sprite.MarkAsChanged();
    }

	/// <summary>
	/// Any currency other than Credits selects the platinum component. The unused component is
	/// hidden before the chosen one is shown.
	/// </summary>
	private void EnableComponent(InGameCurrency p_currency)
	{
		if(p_currency == InGameCurrency.Credits)
		{
			m_currentComponent = m_credits;
			m_platinum.gameObject.SetActive(false);
		}
		else
		{
			m_currentComponent = m_platinum;
			m_credits.gameObject.SetActive(false);
		}
		
		m_currentComponent.gameObject.SetActive(true);
	}
	
	public void SetTitle(string p_title)
	{
		// Unlike the confirmation modal, the title is localized but not upper-cased.
		m_lblTitle.text = NGUILocalization.Localize(p_title);
	}
	
	public void SetDescription(string p_description)
	{
		m_lblDescription.text = NGUILocalization.Localize(p_description);
	}

	/// <summary>
	/// The currency arrives from the component that was clicked and is passed on unchanged.
	/// </summary>
	public void OnButtonClick(InGameCurrency p_currency)
	{
		if(m_controller != null)
		{
			m_controller.OnBuyGeneralClick(p_currency);
		}
		else
		{
			Debug.LogError("BuyGeneralModal::OnButtonClick Controller was not set.");
		}
	}
}
