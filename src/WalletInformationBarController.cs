/*
 * Keeps the top bar's currency counts and purchase buttons in step with the player's wallet. It
 * refreshes when the view is enabled and whenever the platform reports a profile or inventory
 * update. The handler is added in Start and removed in OnDestroy, so the destroyed controller
 * receives no more updates.
 */
using com.branevia.platform;
using com.branevia.platform.telemetry;
using Branevia.Integration.Rumble;

public class WalletInformationBarController : BallisticScreenController
{
	protected override string Path {
		get
		{
			return "top_bar";
		}
	}
	
	protected WalletInformationBarView m_view {
		get{ return base.m_view as WalletInformationBarView; }
	}
	
	protected override void Start(){
		base.Start();
		
		Singleton<PlatformManager>.Instance.onPlayerProfileAndInventoryUpdate += HandleWalletUpdate;
	}
	
	protected override void OnDestroy(){
		base.OnDestroy();
		
		Singleton<PlatformManager>.Instance.onPlayerProfileAndInventoryUpdate -= HandleWalletUpdate;
	}
	
	private void HandleWalletUpdate ()
	{
		UpdateWallet();
	}

	public void OpenPayWall()
	{
		Singleton<PlatformManager>.Instance.OpenPayWall();
	}

	public override void OnViewEnabled ()
	{
		base.OnViewEnabled ();
		
		UpdateWallet();
	}

	private void UpdateWallet()
	{
		// Wallet amounts are cast to int for display.
		m_view.SetCredits((int)UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Credits));
		m_view.SetPlatinum((int)UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Platinum));
		m_view.SetTickets((int)UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.EventToken));

		// The paywall button follows a feature flag, and ticket purchase is enabled only while a
		// season event is active.
		m_view.SetPayWallEnabled(Singleton<PlatformCanvas>.Instance.RAPI.FeatureFlags.PaywallEnabled);
		m_view.SetTicketPurchaseEnabled(SeasonManager.Instance.EventActive());
	}

	public void SetSubscribe( bool p_isSubscriber, string p_string, bool p_showRed)
	{
		m_view.SetSubscribe( p_isSubscriber, p_string, p_showRed );
	}

	public void PurchaseTicket()
	{
		QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayEventToken();
	}
}
