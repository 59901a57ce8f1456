using UnityEngine;

/// <summary>
/// Menu briefing view.
/// </summary>
public class MenuBriefingView : BallisticScreen
{
	#region CLASS_VARIABLES
	[SerializeField]
	private UIButtonMultiTarget m_startMatchButton;
	[SerializeField]
	private GameObject m_resumeMatchButton;
	[SerializeField]
	private UILabel CreditLabel;
	[SerializeField]
	private UILabel PlatinumLabel;
	[SerializeField]
	private UILabel m_lblTickets;
    [SerializeField]
    private GameObject m_goPlatinumPurchase;
	[SerializeField]
	private GameObject m_goTicketPurchase;
	#endregion CLASS_VARIABLES

	#region CLASS_UTILITIES
	#endregion CLASS_UTILITIES

	/// <summary>
	/// Gets the controller.
	/// </summary>
	/// <value>The controller.</value>
	protected SpawnScreenController m_controller
	{
		get
		{
			return base.m_controller as SpawnScreenController;
		}
	}

	/// <summary>
	/// Starts the match.
	/// </summary>
	public void StartMatch()
	{
		// Without a controller the call is logged and dropped.
		if (this.m_controller == null)
		{
			Debug.LogWarning("No controller set for CustomGameMenuView");
			return;
		}

		this.m_controller.StartMatch();
	}

	/// <summary>
	/// Sets the state of the continue match button.
	/// </summary>
	/// <param name="p_enabled">If set to <c>true</c> p_enabled.</param>
	public void SetStartMatchButtonEnabled(bool p_enabled)
	{
		this.m_startMatchButton.isEnabled = p_enabled;
	}

	/// <summary>
	/// Sets the start resume match button.
	/// </summary>
	/// <param name="p_startMatch">If set to <c>true</c> start match button is visible.</param>
	public void SetStartResumeMatchButton(bool p_startMatch)
	{
		// Exactly one of the start and resume buttons is shown at a time.
		NGUITools.SetActive(this.m_startMatchButton.gameObject, p_startMatch);
		NGUITools.SetActive(this.m_resumeMatchButton, !p_startMatch);
	}

	public void SetCredits(int p_credits)
	{

		CreditLabel.text = FormatCurrency(p_credits);
	}

	public void SetPlatinum(int p_platinum)
	{

		PlatinumLabel.text =  FormatCurrency(p_platinum);
	}

	public void SetTicket(int p_amount)
	{
		m_lblTickets.text = FormatCurrency(p_amount);
	}

    public void EnablePlatinumPurchase(bool p_value)
    {
        m_goPlatinumPurchase.SetActive(p_value);
    }

	public void EnableTicketPurchase(bool p_value)
	{
		m_goTicketPurchase.SetActive(p_value);
	}

    /// <summary>
    /// No caller is shown here; this method is reached by name, for example through a UI message,
    /// so renaming it breaks that link.
    /// </summary>
    void OpenPayWall()
    {
        this.m_controller.OpenPayWall();
    }

	void TicketPurchase()
	{
		this.m_controller.TicketPurchase();
	}

	/// <summary>
	/// Formats with group separators from the current culture and no decimals; for example, 1234567
	/// becomes "1,234,567" under an English culture.
	/// </summary>
	private static string FormatCurrency(int p_value)
	{
		return string.Format("{0:n0}", p_value);
	}
}
