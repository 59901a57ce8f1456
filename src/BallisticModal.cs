/*
 * Builds and tracks the modal controllers for one scene context and shows queued modals one at a
 * time. Each Initialize method clears the registry and then creates that context's controllers
 * through CreateController, which returns each instance for its property and also adds it to
 * m_controllers. HideAllModals, IsAnyModalVisible and the per-frame cached AnyModalVisible scan
 * only that registry. AddModalToQueue enqueues a controller and starts CheckQueue, which waits
 * until no registered modal and no onboarding screen is visible. RemoveModalFromQueue then shows
 * the next controller and restarts the wait while entries remain.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BallisticModal : MonoBehaviour {

	/// <summary>
	/// Constant name strings, one per modal, card or tooltip; this class itself reads none of them.
	/// </summary>
	public class ModalPath
	{
		public const string AddFriend 				= "_poupup_add_friends";
		public const string MatchmakingView 		= "_poupup_matchmaking";
		public const string BuySimpleModal 			= "_poupup_buy_simple";
		public const string BuyProcessingModal 		= "_poupup_buy_processing";
		public const string BuyUpSellModal 			= "_poupup_subscription_trial_ended";
		public const string BuyConfirmationModal 	= "_poupup_buy_confirmation";
		public const string BuyWeaponModal			= "_poupup_weapon";
		public const string EventSet				= "event_sets";
		public const string ExpiredModal			= "_poupup_gun_rentals_expired";
		public const string RespecModal 			= "_poupup_respec_skill";
		public const string UnlockSkillModal 		= "_poupup_unlock_skill";
		public const string BuyLoadoutModal			= "_poupup_unlock_loadout";
		public const string BuyLevelUpModal	 		= "_poupup_buy_levels";
		public const string QuitGameModal			= "_poupup_quit_match";
		public const string SpawningModal			= "_poupup_spawning";
		public const string HeroUnlockModal	 		= "_poupup_activate_special_gear";
		public const string DefaultKeysModal 		= "_poupup_default_keys";
		public const string BuyBoostModal 			= "_poupup_boosts";
		public const string DailyBonus				= "_poupup_daily_bonus";
		public const string EventLevelSelection		= "_poupup_select_tier_events";
		public const string LevelSelection 			= "_poupup_select_tier";
		public const string ErrorHandling 			= "_poupup_error";
		public const string PatchNotesModal 		= "_poupup_patch_notes";
		public const string SubscriptionModal 		= "_poupup_subscription"; 
		public const string SubscriptionConfirmationModal = "_poupup_subscription_confirmation"; 
		public const string SubscriptionRenewalModal = "_poupup_subscription_renewal"; 
		public const string XPTransferModal 		= "_poupup_xp_transfer";
		public const string XPTransferCard 			= "xp_transfer_card";
		public const string SuspensionModal 		= "_poupup_suspended";
		public const string InactiveUser			= "_poupup_inactive_user";
		public const string DisplaySettingsModal 	= "_poupup_display_settings";
		public const string PingTooHigh 			= "_poupup_high_latency";
		public const string SpecialGear 			= "_poupup_buy_general";
		public const string Tournament 				= "_poupup_events";
		public const string UnifiedPurchaseModal 	= "_poupup_purchase_general";
		public const string Tooltip 				= "_tooltip";
		public const string PartyInvitation			= "_poupup_party_match_invitation";
		public const string InviteFriends 			= "_poupup_invite_friends";
		public const string InMatch 				= "_poupup_in_match_message";
	}
	
	//Modal Controllers
	private MatchmakingModalController 	m_matchmaking;
	private PurchaseModalController 	m_purchase;
	private QuitGameModalController 	m_quitGame;
	private SpawningModalController 	m_spawning;
	private DefaultKeysModalController	m_defaultKeys;
	/// <summary>
	/// Registry of the controllers made by the latest Initialize call. Visibility checks and
	/// HideAllModals iterate only this list, so a controller made any other way is never counted.
	/// </summary>
	private List<BallisticScreenController> m_controllers;

	//EventControllers
	private Queue<BallisticScreenController> m_queue;

	#region Modal Properties
	/// <summary>
	/// Backing fields and auto-properties are only ever assigned, never cleared. An Initialize call
	/// that doesn't create a given controller leaves its property holding whatever an earlier call
	/// set.
	/// </summary>
	public MatchmakingModalController Matchmaking { get{ return m_matchmaking; } }
	public PurchaseModalController Purchase { get { return m_purchase; } }
	public QuitGameModalController QuitGame { get { return m_quitGame; } }
	public SpawningModalController Spawning { get { return m_spawning; } }
	public DefaultKeysModalController DefaultKeys { get { return m_defaultKeys;} }
	
	public LevelSelectionModalController LevelSelect { get; private set; }
	public DailyBonusModalController DailyBonus { get; private set; }
	public ErrorHandlingModalController ErrorHandling { get; private set; }
	public PatchNotesController PatchNotes { get; private set; }
	public XPTransferModalController XPTransfer { get; private set; }
	public DisplaySettingsModalController DisplaySettings { get; private set; }
	public SpecialGearModalController SpecialGear { get; private set; }
	public TournamentModalController Tournament { get; private set; }
	public LockboxPopupController Lockbox { get; private set; }
	public UnifiedPurchaseModalController UnifiedPurchase { get; private set; }
	public TooltipController Tooltip { get; private set; }
	public EventLevelSelectionModalController EventLevelSelect { get; private set; }
	public EventSetModalController EventSet { get; private set; }
	public AddFriendModalController AddFriend { get; private set; }
	public PartyInvitationModalController PartyInvitation { get; private set; }
	public InviteFriendsModalController InviteFriends { get; private set; }
	public InMatchModalController InMatch { get; private set; }

	#endregion
	/// <summary>
	/// Frame cache for AnyModalVisible: m_anyModalVisible holds the result computed during frame
	/// m_lastComputedFrame.
	/// </summary>
	private int m_lastComputedFrame = 0;
	private bool m_anyModalVisible = false;

	/// <summary>
	/// Recomputes at most once per frame. For example, ten reads during frame 500 scan the registry
	/// once, and later reads in that frame return the same value even if a modal is shown or hidden
	/// in between.
	/// </summary>
	public bool AnyModalVisible 
	{
		get 
		{
			//This prevents unecessary checks
			if (m_lastComputedFrame < Time.frameCount) //We do this to get sure it's only calculating once each frame.
			{
				m_lastComputedFrame = Time.frameCount;
				m_anyModalVisible = IsAnyModalVisible();
			}
			return m_anyModalVisible;
		}
	}

	/// <summary>
	/// True while a CheckQueue wait or dequeue chain is running. It keeps AddModalToQueue from
	/// starting a second coroutine that would dequeue out of turn.
	/// </summary>
	private bool m_checkingQueue = false;

	/// <summary>
	/// Gets a component of type T from ComponentFactory on this object's transform and registers
	/// it. Any controller a property exposes must come through here to be counted by the visibility
	/// checks.
	/// </summary>
	private T CreateController<T>() where T : BallisticScreenController
	{
		T cur = ComponentFactory<T>.Get(this.transform);
		m_controllers.Add(cur as BallisticScreenController);

		return cur;
	}

	public void AddModalToQueue (BallisticScreenController p_controller)
	{
		// The queue is created lazily here, and RemoveModalFromQueue relies on this having run
		// first.
		if (m_queue == null) m_queue = new Queue<BallisticScreenController>();

		m_queue.Enqueue(p_controller);

		// Only the first enqueue starts the coroutine; later ones wait their turn. For example,
		// three modals added in one frame are shown one after another, each once all registered
		// modals and onboarding screens are hidden.
		if (!m_checkingQueue) { StartCoroutine(CheckQueue()); m_checkingQueue = true; }
	}

	/// <summary>
	/// Yields before the first check, so even when nothing is visible the dequeued modal appears a
	/// frame later. It calls IsAnyModalVisible directly rather than the cached property, so each
	/// frame's check is fresh.
	/// </summary>
	private IEnumerator CheckQueue ()
	{
		do
		{
			yield return null;
		} 
		while (IsAnyModalVisible() || QCApplication.Instance.UI.OnBoarding.AnyScreenVisible);

		RemoveModalFromQueue();
	}

	private void RemoveModalFromQueue()
	{
		// Shows the oldest queued controller. The chain then either waits again for the next one
		// or clears m_checkingQueue, so a later enqueue restarts it.
		m_queue.Dequeue().Show();

		if (m_queue.Count > 0) StartCoroutine(CheckQueue());
		else m_checkingQueue = false;
	}

	public void HideAllModals()
	{
		// Logs and returns when no Initialize call has filled the registry.
		if (m_controllers == null || m_controllers.Count == 0)
		{
			Debug.LogWarning("BallisticModal::HideAllModals m_controllers wasn't initiated.");
			return;
		}

		for (int i = 0; i < m_controllers.Count; i++) 
		{
			if (m_controllers[i].IsVisible) m_controllers[i].Hide();
		}
	}

	private bool IsAnyModalVisible()
	{		
		// With no registry this reports false, so before initialization the queue waits only on
		// onboarding screens.
		if (m_controllers == null || m_controllers.Count == 0)
		{
			Debug.LogWarning("BallisticModal::IsAnyModalVisible m_controllers wasn't initiated. Returning false.");
			return false;
		}

		for (int i = 0; i < m_controllers.Count; i++) 
		{
			if (m_controllers[i].IsVisible) return true;
		}
		return false;
	}

	private void ClearControllerList()
	{
		// Reuses the existing list when there is one; either way the registry starts empty before
		// each Initialize run.
		if (m_controllers == null) m_controllers = new List<BallisticScreenController>();
		else m_controllers.Clear();
	}

	/// <summary>
	/// Menu context. Creation order sets the registry's scan order. QuitGame and Spawning are not
	/// created here.
	/// </summary>
	public void InitializeMenuModal()
	{
		ClearControllerList();

		//Create all the modals
		PatchNotes = CreateController<PatchNotesController>();
		m_matchmaking = CreateController<MatchmakingModalController>();
		m_purchase = CreateController<PurchaseModalController>();
		m_defaultKeys = CreateController<DefaultKeysModalController>();
		DailyBonus = CreateController<DailyBonusModalController>();
		EventSet = CreateController<EventSetModalController>();
		LevelSelect = CreateController<LevelSelectionModalController>();
		EventLevelSelect = CreateController<EventLevelSelectionModalController>();
		ErrorHandling = CreateController<ErrorHandlingModalController>();
		XPTransfer = CreateController<XPTransferModalController>();
		DisplaySettings = CreateController<DisplaySettingsModalController>();
		SpecialGear = CreateController<SpecialGearModalController>();
		Tournament = CreateController<TournamentModalController>();
		Lockbox = CreateController<LockboxPopupController>();
		UnifiedPurchase = CreateController<UnifiedPurchaseModalController>();
		Tooltip = CreateController<TooltipController>();
		AddFriend = CreateController<AddFriendModalController>();
		PartyInvitation = CreateController<PartyInvitationModalController>();
		InviteFriends = CreateController<InviteFriendsModalController>();
		InMatch = CreateController<InMatchModalController>();
	}

	/// <summary>
	/// In-match context: a smaller set with QuitGame and Spawning plus the purchase, key, error and
	/// settings modals.
	/// </summary>
	public void InitializeGameModal()
	{
		ClearControllerList();

		m_quitGame = CreateController<QuitGameModalController>();
		m_spawning = CreateController<SpawningModalController>();
		m_purchase = CreateController<PurchaseModalController>();
		m_defaultKeys = CreateController<DefaultKeysModalController>();
		ErrorHandling = CreateController<ErrorHandlingModalController>();
		DisplaySettings = CreateController<DisplaySettingsModalController>();
		SpecialGear = CreateController<SpecialGearModalController>();
		UnifiedPurchase = CreateController<UnifiedPurchaseModalController>();
	}
	/// <summary>
	/// End-of-match context: the menu set plus QuitGame, minus PatchNotes, DefaultKeys, DailyBonus,
	/// DisplaySettings and SpecialGear.
	/// </summary>
	public void InitializeEndGameModal()
	{
		ClearControllerList();
		m_matchmaking = CreateController<MatchmakingModalController>();
		m_purchase = CreateController<PurchaseModalController>();
		m_quitGame = CreateController<QuitGameModalController>();
		EventSet = CreateController<EventSetModalController>();
		LevelSelect = CreateController<LevelSelectionModalController>();
		EventLevelSelect = CreateController<EventLevelSelectionModalController>();
		ErrorHandling = CreateController<ErrorHandlingModalController>();
		XPTransfer = CreateController<XPTransferModalController>();
		Tournament = CreateController<TournamentModalController>();
		Lockbox = CreateController<LockboxPopupController>();
		UnifiedPurchase = CreateController<UnifiedPurchaseModalController>();
		Tooltip = CreateController<TooltipController>();
		AddFriend = CreateController<AddFriendModalController>();
		PartyInvitation = CreateController<PartyInvitationModalController>();
		InviteFriends = CreateController<InviteFriendsModalController>();
		InMatch = CreateController<InMatchModalController>();

	}
}
