/*
 * Shows the player's credits, platinum and tickets as grouped whole numbers, and toggles the
 * platinum and ticket purchase objects. It also swaps between a subscriber days-left label and a
 * subscribe button. Purchase actions are forwarded to the WalletInformationBarController.
 */
using UnityEngine;
using Branevia.Ballistic.Presentation.View;
using Branevia.Ballistic.Presentation.Controller;

public class WalletInformationBarView : BallisticScreen
{
	[SerializeField]private UILabel m_lblCredits;
	[SerializeField]private UILabel m_lblPlatinum;
    [SerializeField]private UILabel m_lblTickets;
	
	[SerializeField]private GameObject m_goPlatinumPurchase;
    [SerializeField]private GameObject m_goTicketPurchase;
	
	public GameObject SubscriberDaysLeft;
	public GameObject SubscribeButton;
	public UILabel LabelDaysLeft;
	
	
	
	
	protected WalletInformationBarController m_controller 
	{
		get
		{
			return base.m_controller as WalletInformationBarController;
		}
	}
	
	public void SetPayWallEnabled(bool p_value)
	{
		m_goPlatinumPurchase.SetActive(p_value);
	}
	
	
	public void SetTicketPurchaseEnabled(bool p_value)
	{
		m_goTicketPurchase.SetActive(p_value);
	}
	
	
	public void SetCredits(int p_credits)
	{
		m_lblCredits.text = FormatCurrency(p_credits);
	}
	
	
	public void SetPlatinum(int p_platinum) 
	{
		m_lblPlatinum.text = FormatCurrency(p_platinum);
	}

    public void SetTickets(int p_amount)
    {
        m_lblTickets.text = FormatCurrency(p_amount);
    }


	public void OpenPayWall()
	{
		m_controller.OpenPayWall();
	}


    private void PurchaseTicket()
    {
        m_controller.PurchaseTicket();
    }
	
	
	
	/// <summary>
	/// The n0 format uses group separators and no decimals for the current culture, so 1234567
	/// shows as 1,234,567 in an English culture.
	/// </summary>
	private static string FormatCurrency(int p_value)
	{
		return string.Format("{0:n0}", p_value);
	}


	/// <summary>
	/// Exactly one of the days-left object and the subscribe button is active at a time. p_showRed
	/// picks one of two fixed label colours.
	/// </summary>
	public void SetSubscribe(bool p_isSubscriber, string p_string, bool p_showRed)
	{
		SubscriberDaysLeft.SetActive(p_isSubscriber);
		SubscribeButton.SetActive(!p_isSubscriber);
		LabelDaysLeft.text = p_string;
		if(p_showRed)
			LabelDaysLeft.color = new Color(205.0f/255.0f, 20.0f/255.0f, 20.0f/255.0f);
		else
			LabelDaysLeft.color = new Color(199.0f/255.0f, 191.0f/255.0f, 170.0f/255.0f);
	}
}
