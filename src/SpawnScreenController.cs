/*
 * Drives the pre-spawn hero and loadout selection screen. It has a full view and a simplified view
 * that share one selection state, plus a briefing panel with wallet balances and the start/resume
 * button. Start subscribes to team, death and profile events, decides whether the room uses a
 * level bracket or a tournament event, then fills the hero lists. SelectHero and SelectLoadout
 * store the choice here, and StartMatch hands the stored loadout to the game mode and enables
 * spawning. Event handlers and OnViewEnabled push the stored state back into the views.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.network.response;
using com.branevia.ballistic.model.item.player;
using System.Linq;
using System;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.network.request;
using com.branevia.platform;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.settings.eventInfo.tournament;

public class SpawnScreenController : BallisticScreenController {
	private SpawnView m_simplifiedSpawnView;
	private MenuBriefingView m_menuBriefingView;
	private Hero m_currentHero;
	private PlayerHero m_currentPlayerHero;
	private List<PlayerLoadout> m_currentHeroLoadouts;
	private PlayerLoadout m_selectedLoadout;
	/// <summary>
	/// Index of m_selectedLoadout within m_currentHeroLoadouts, kept so OnViewEnabled can reselect
	/// the same entry in both views.
	/// </summary>
	private int m_selectedLoadoutIdx;
	private LevelBracketSettings m_bracketSettings;
	/// <summary>
	/// Holds either a level bracket index or, when it is larger than the bracket count, the unique
	/// identifier of a tournament event (see Start).
	/// </summary>
	private int m_roomBracket;
	private List<TeamBasedColorMaterial> m_teamBasedColorMaterial;
	/// <summary>
	/// Highest level among m_bracketHeroes. It starts at 1, and GetBiggestLevel only ever raises it
	/// and never resets it.
	/// </summary>
	private int m_biggestLevel;
	private List<PlayerHero> m_bracketHeroes;
	/// <summary>
	/// Set once in Start. When true, hero eligibility uses the first level range of m_roomEvent
	/// instead of the bracket settings.
	/// </summary>
	private bool m_isEvent;
	private TournamentEvent m_roomEvent;

	protected override string Path { get { return "soldier"; } }
	/// <summary>
	/// Null when the base view is not a SpawnView.
	/// </summary>
	protected SpawnView m_view { get { return base.m_view as SpawnView; } }

	private string SimplifiedSpawnViewPath { get { return "respawn"; } }
	private string MenuBriefingViewPath { get { return "_menu_briefing"; } }

	/// <summary>
	/// True if either the full or the simplified view is showing; ShowDelayed and Update both rely
	/// on this combined value.
	/// </summary>
	public bool IsVisible {
		get {
			return (_view != null && _view.IsVisible) || (m_simplifiedSpawnView != null && m_simplifiedSpawnView.IsVisible);
		}
	}

	public bool IsSimplifiedVisible {
		get {
			return (m_simplifiedSpawnView != null && m_simplifiedSpawnView.IsVisible);
		}
	}

	protected override void Start() {
		base.Start();

		NetworkManager.networkManager.gameController.onUserJoinTeam += HandleUserJoinTeam;
		NetworkManager.networkManager.gameController.onDie += HandleUserDeath;
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleProfileUpdate;

		// The room's bracket value doubles as an event identifier: with, say, four bracket upper
		// limits, a value of 7 is looked up as event 7 instead of a bracket.
		m_roomBracket = NetworkManager.networkManager.roomController.CurrentRoomInfo.LevelBracket;
		m_bracketSettings = SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>()[0];
		if (m_roomBracket > m_bracketSettings.GetBracketUpperLimits().Count) {//Room bracket is greater than the bracket list
			EventSettings events = SettingsContainer.Instance.GetSettingsOfType<EventSettings>()[0];
			if (events.GetEventByUniqueIdentifier(m_roomBracket) != null) {//Its an event and we've found it :D
				m_isEvent = true;
				m_roomEvent = (TournamentEvent)events.GetEventByUniqueIdentifier(m_roomBracket);
			} else {
				Debug.LogError("[SpawnScreenController] Bracket greater than bracket list and uniqueIdentifier doesn't exist!");
			}
		}

		// Must run after the event check above, since PopulateView reads m_isEvent and
		// m_roomEvent.
		PopulateView();

		// The list must exist before GetBiggestLevel runs, because it clears the list first.
		m_bracketHeroes = new List<PlayerHero>();
		m_biggestLevel = 1;
		GetBiggestLevel();

		UpdateWallet();

        UpdateBackgroundColor();
	}

	private void HandleUserJoinTeam(UserJoinTeamEvent p_userJoinTeamEvent) {
		if (p_userJoinTeamEvent.Sender.isMe) {
			UpdateBackgroundColor();
		}
	}

	private void UpdateBackgroundColor() {
		// Nothing to recolor if InitializeView found no TeamBasedColorMaterial components.
		if (m_teamBasedColorMaterial == null || m_teamBasedColorMaterial.Count <= 0) {
			return;
		}

		for (int i = 0; i < m_teamBasedColorMaterial.Count; i++) {
			// Unity reports destroyed components as null, so those entries are skipped rather than
			// dereferenced.
			if (m_teamBasedColorMaterial[i] == null) {
				continue;
			}

			m_teamBasedColorMaterial[i].SetTeam(UserProfile.LocalGameClient.team);
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		NetworkManager.networkManager.gameController.onUserJoinTeam -= HandleUserJoinTeam;
		NetworkManager.networkManager.gameController.onDie -= HandleUserDeath;
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleProfileUpdate;
	}

	private void HandleProfileUpdate() {
		// Each view is refreshed only while it is visible; OnViewEnabled brings the others up to
		// date when they are shown again.
		if (m_menuBriefingView.IsVisible) {
			UpdateWallet();
		}

		if (m_view.IsVisible) {
			UpdateHeroInformation(m_view);
			UpdateSpecials(m_view);
		}

		if (m_simplifiedSpawnView.IsVisible) {
			UpdateHeroInformation(m_simplifiedSpawnView);
			UpdateSpecials(m_simplifiedSpawnView);
		}
	}

	private void UpdateWallet() {
		m_menuBriefingView.SetPlatinum((int)UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Platinum));
		m_menuBriefingView.SetCredits((int)UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.Credits));
		m_menuBriefingView.SetTicket((int)UserProfile.Instance.UserData.Wallet.GetCurrency(InGameCurrency.EventToken));
		// Platinum purchase follows the platform paywall feature flag, while ticket purchase is
		// offered only while a season event is active.
		m_menuBriefingView.EnablePlatinumPurchase(Singleton<Branevia.Integration.Rumble.PlatformCanvas>.Instance.RAPI.FeatureFlags.PaywallEnabled);
		m_menuBriefingView.EnableTicketPurchase(SeasonManager.Instance.EventActive());
	}

	public void OpenPayWall() {
		Singleton<PlatformManager>.Instance.OpenPayWall(true);
	}

	private void HandleUserDeath(DieEvent userDieEvent) {
		if (userDieEvent.Sender.isMe) {
			// Passes the same value Show uses for an unspawned player, so after the local player
			// dies the button returns to its start state.
			m_menuBriefingView.SetStartResumeMatchButton(true);
		}
	}

	protected override void InitializeView() {
		base.InitializeView();

		m_simplifiedSpawnView = GetView(SimplifiedSpawnViewPath) as SpawnView;
		m_simplifiedSpawnView.SetController(this);

		m_menuBriefingView = GetView(MenuBriefingViewPath) as MenuBriefingView;
		m_menuBriefingView.SetController(this);

		m_teamBasedColorMaterial = new List<TeamBasedColorMaterial>();
		// Passing true includes inactive children, so materials on objects that are hidden right
		// now are also recolored by UpdateBackgroundColor.
		TeamBasedColorMaterial[] teamBasedColorMaterialArr = Root.GetComponentsInChildren<TeamBasedColorMaterial>(true);
		for (int i = 0; i < teamBasedColorMaterialArr.Length; i++) {
			m_teamBasedColorMaterial.Add(teamBasedColorMaterialArr[i]);
		}
	}

	public void StartMatch() {
		// Does nothing without a game controller or while the game mode has spawning locked;
		// SelectHero is what lifts that lock.
		if (GameController.gameController == null || GameController.gameController.gameMode.IsSpawnLocked()) {
			return;
		}

		if (!IsUserSpawned()) {
			// A loadout must be chosen, and the SpawnEnabled check stops a pending spawn from
			// being enabled a second time.
			if (m_selectedLoadout != null && !GameController.gameController.gameMode.SpawnEnabled) {
				m_view.CallSpawningModal();
				GameController.gameController.gameMode.selectedLoadout = m_selectedLoadout;
				GameController.gameController.gameMode.EnableSpawn();
			}
		} else {
			// When the player is already spawned, the button acts as resume: both views close and
			// both screen states are cleared.
			Hide();
			QCApplication.Instance.GameScreens.NotifyScreenState(GameScreensController.GameScreen.SpawnComplete, false);
			QCApplication.Instance.GameScreens.NotifyScreenState(GameScreensController.GameScreen.SpawnSimplified, false);
		}
	}

	void Update() {
		if (BaseGameMode.GameEnd) {
			return;
		}

		// Enter or Space spawns only while the screen is up, the player is unspawned, and no text
		// box, modal or blur collider is capturing input.
		if (IsVisible && !IsUserSpawned()) {
			if (OptionControls.GetKeyDown(KeyType.Return) || OptionControls.GetKeyDown(KeyType.SpaceBar)) { // Self-spawn on "Enter"
				if (OptionControls.ControlEnabled && !OptionControls.IsAnyTextBoxActive && !QCApplication.Instance.UI.Modal.AnyModalVisible && !QCApplication.Instance.UI.BlurColliderActive) {
					StartMatch();
				}
			}
		}
	}

	private bool IsUserSpawned() {
		return UserProfile.LocalGameClient != null && UserProfile.LocalGameClient.spawned;
	}
	
	public void Show(bool p_simplifiedView, float p_delay = 0f) {
		m_menuBriefingView.SetStartResumeMatchButton(!IsUserSpawned());
		// Cancels a pending delayed show, so only the most recent Show request takes effect.
		StopAllCoroutines();
		StartCoroutine(ShowDelayed(p_simplifiedView, p_delay));
	}

	public override void OnViewEnabled() {
		base.OnViewEnabled();

		// Before the first SelectHero there is no stored selection, so the views keep whatever
		// PopulateView gave them.
		if (m_currentHero != null) {
			m_view.SelectHero(m_currentHero.UniqueIdentifier, false);
			m_simplifiedSpawnView.SelectHero(m_currentHero.UniqueIdentifier, false);

			UpdateHeroInformation(m_view);
			UpdateSpecials(m_view);

			UpdateHeroInformation(m_simplifiedSpawnView);
			UpdateSpecials(m_simplifiedSpawnView);

			m_view.SetLoadouts(m_currentHeroLoadouts, false);
			m_simplifiedSpawnView.SetLoadouts(m_currentHeroLoadouts, false);

			m_view.SelectLoadout(m_selectedLoadoutIdx, false);
			m_simplifiedSpawnView.SelectLoadout(m_selectedLoadoutIdx, false);

			m_view.SetLoadoutData(m_selectedLoadout, m_currentHero.SkillTree);
			CheckTierWarning(m_view, m_selectedLoadout);

			m_simplifiedSpawnView.SetLoadoutData(m_selectedLoadout, m_currentHero.SkillTree);
			CheckTierWarning(m_simplifiedSpawnView, m_selectedLoadout);
		}
	}

	private void CheckTierWarning(SpawnView p_view, PlayerLoadout p_loadout) {
		bool primaryExceeded = false;
		bool secondaryExceeded = false;
		bool skillSetExceeded = false;
		bool withinCreditsLimit = false;

		p_view.SetTierWarning(primaryExceeded, secondaryExceeded, skillSetExceeded, withinCreditsLimit);
	}

	IEnumerator ShowDelayed(bool p_simplifiedView, float p_delay) {
		if (p_delay > 0) {
			yield return new WaitForSeconds(p_delay);
		}

		Show();
		// If a view is already up, this switches to the requested one and clears the other screen
		// state; otherwise only the requested view is shown and reported.
		if (IsVisible) {
			if (p_simplifiedView) {
				m_view.Hide();
				m_simplifiedSpawnView.Show();
				QCApplication.Instance.GameScreens.NotifyScreenState(GameScreensController.GameScreen.SpawnComplete, false);
				QCApplication.Instance.GameScreens.NotifyScreenState(GameScreensController.GameScreen.SpawnSimplified, true);
			} else {
				QCApplication.Instance.GameScreens.NotifyScreenState(GameScreensController.GameScreen.SpawnComplete, true);
				QCApplication.Instance.GameScreens.NotifyScreenState(GameScreensController.GameScreen.SpawnSimplified, false);
				m_simplifiedSpawnView.Hide();
				m_view.Show();
			}
		} else {
			if (p_simplifiedView) {
				QCApplication.Instance.GameScreens.NotifyScreenState(GameScreensController.GameScreen.SpawnSimplified, true);
				m_simplifiedSpawnView.Show();
			} else {
				QCApplication.Instance.GameScreens.NotifyScreenState(GameScreensController.GameScreen.SpawnComplete, true);
				m_view.Show();
			}
		}
	}

	public override void Show() {
	}

	public override void Hide() {
		// Stopping coroutines here keeps a pending ShowDelayed from reopening a view after it has
		// been hidden.
		StopAllCoroutines();
		if (_view != null && m_simplifiedSpawnView != null) {
			m_view.Hide();
			m_simplifiedSpawnView.Hide();
		}
	}

	private void PopulateView() {
		Dictionary<PlayerHero, List<PlayerLoadout>> heroesLoadouts = PlayerItemContainer.Instance.GetHeroesLoadouts();
		List<HeroClass> heroesAvailable = new List<HeroClass>();
		List<HeroClass> heroesPlayable = new List<HeroClass>();

		HeroClass heroClass;

		int bracket = NetworkManager.networkManager.roomController.CurrentRoomInfo.LevelBracket;
		LevelBracketSettings settings = SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>()[0];
		MatchmakingSettings mmSettings = SettingsContainer.Instance.GetSettingsOfType<MatchmakingSettings>()[0];
		// Noob protection holds when it is enabled and account XP is at most the cap: with a cap
		// of 1000, XP 1000 is protected and XP 1001 is not. While it holds, every owned hero is
		// playable in non-event rooms.
		bool noobProtection = mmSettings.NoobProtectionEnabled && !(UserProfile.Instance.UserData.XP > mmSettings.MaxXPForNoobProtection);

		foreach (KeyValuePair<PlayerHero, List<PlayerLoadout>> pair in heroesLoadouts) {

			// A hero class can appear under several PlayerHero keys, so the Contains checks keep
			// each class listed once, and only owned heroes count.
			heroClass = ((Hero)pair.Key.BaseGameItem).UniqueIdentifier;

			if (!heroesAvailable.Contains(heroClass) && PlayerItemUtils.IsItemOwned(pair.Key)) {
				heroesAvailable.Add(heroClass);
			}

			if (m_isEvent) {//If event, only add the hero to the playable list if it's in the event's bracket as well as if it's defined at the EvevntSetting heroList
				if (m_roomEvent.AvailableLevelRangeList[0].LevelBottomRange <= pair.Key.Level && pair.Key.Level <= m_roomEvent.AvailableLevelRangeList[0].LevelTopRange && !heroesPlayable.Contains(heroClass) && PlayerItemUtils.IsItemOwned(pair.Key) && m_roomEvent.AvailableHeroList.Contains(heroClass)) {
					heroesPlayable.Add(heroClass);
				}
			} else {
				if (settings.GetBracketForLevel(pair.Key.Level) == bracket || noobProtection) {
					if (!heroesPlayable.Contains(heroClass) && PlayerItemUtils.IsItemOwned(pair.Key)) {
						heroesPlayable.Add(heroClass);
					}
				}
			}
		}

		// Sorting makes the first entry, which becomes the default selection, the lowest HeroClass
		// value. At least one owned hero is needed, because indexing an empty list throws.
		heroesAvailable.Sort();

		m_view.SetAvailableHeroes(heroesAvailable, heroesPlayable, heroesAvailable[0]);
		m_simplifiedSpawnView.SetAvailableHeroes(heroesAvailable, heroesPlayable, heroesAvailable[0]);
	}

	public void SelectLoadout(SpawnView p_view, int p_index) {
		// Out-of-range indexes, or calls made before any hero is selected, are ignored and the
		// previous loadout stays selected.
		if (m_currentHeroLoadouts == null || p_index < 0 || p_index >= m_currentHeroLoadouts.Count) {
			return;
		}

		m_selectedLoadoutIdx = p_index;
		m_selectedLoadout = m_currentHeroLoadouts[p_index];
		// Only the calling view is updated here; the other view is brought in line by
		// OnViewEnabled.
		p_view.SetLoadoutData(m_selectedLoadout, m_currentHero.SkillTree);
		CheckTierWarning(p_view, m_selectedLoadout);
	}

	public void SelectHero(SpawnView p_view, HeroClass p_hero) {
		Dictionary<PlayerHero, List<PlayerLoadout>> heroesLoadouts = PlayerItemContainer.Instance.GetHeroesLoadouts();

		int bracket = NetworkManager.networkManager.roomController.CurrentRoomInfo.LevelBracket;
		LevelBracketSettings settings = SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>()[0];
		MatchmakingSettings mmSettings = SettingsContainer.Instance.GetSettingsOfType<MatchmakingSettings>()[0];
		bool noobProtection = mmSettings.NoobProtectionEnabled && !(UserProfile.Instance.UserData.XP > mmSettings.MaxXPForNoobProtection);

		foreach (KeyValuePair<PlayerHero, List<PlayerLoadout>> pair in heroesLoadouts) {

			// The first PlayerHero whose class matches wins, and its loadouts become the
			// selectable list.
			if (((Hero)pair.Key.BaseGameItem).UniqueIdentifier == p_hero) {

				m_currentHero = (Hero)pair.Key.BaseGameItem;
				m_currentPlayerHero = pair.Key;
				m_currentHeroLoadouts = pair.Value;
				QCApplication.Instance.UI.Modal.Spawning.CurrentHeroClass = m_currentHero.UniqueIdentifier;

				break;
			}
		}

		// If no entry matched, the earlier selection remains, so this check only skips before any
		// hero has been picked.
		if (m_currentPlayerHero != null) {

			// Outside events, either noob protection or a matching bracket makes the hero
			// playable. Inside events, the first level range alone decides, overriding noob
			// protection.
			bool playable = noobProtection;
			if (m_isEvent)
				playable = m_roomEvent.AvailableLevelRangeList[0].LevelBottomRange <= m_currentPlayerHero.Level && m_currentPlayerHero.Level <= m_roomEvent.AvailableLevelRangeList[0].LevelTopRange;
			else
				playable |= (settings.GetBracketForLevel(m_currentPlayerHero.Level) == bracket);
			p_view.SetPlayable(playable, bracket);

			UpdateHeroInformation(p_view);

			p_view.SetLoadouts(m_currentHeroLoadouts, true);

			// Picking any hero enables the start button and lifts the spawn lock that StartMatch
			// checks, whether or not the hero is playable here.
			m_menuBriefingView.SetStartMatchButtonEnabled(true);

			if (GameController.gameController != null && GameController.gameController.gameMode != null) {
				GameController.gameController.gameMode.LockSpawn(false);
			}
		}
	}

	private void UpdateHeroInformation(SpawnView p_view) {
		HeroXPCurveSettings settings = SettingsContainer.Instance.GetSettingsOfType<HeroXPCurveSettings>()[0];
		// At or above max level the ratio stays 0 and no next-level XP value is looked up.
		bool maxLevel = m_currentPlayerHero.Level >= settings.GetMaxLevel();
		float xpRatio = 0;
		if (!maxLevel) {
			// The ratio is XP divided by the value for the next level: XP 450 with 600 for the
			// next level gives 0.75.
			float levelXp = settings.getXpLevel((int)m_currentPlayerHero.Level + 1);
			xpRatio = (float)m_currentPlayerHero.XP / levelXp;
		}

		p_view.SetHeroData(m_currentPlayerHero, maxLevel, xpRatio);
	}

	private void GetBiggestLevel() {
		// Filters owned heroes by bracket or by the first event level range, without the
		// ownership, noob-protection or event hero list checks used in PopulateView, and tracks
		// the top level among them.
		List<PlayerHero> heroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();

		m_bracketHeroes.Clear();
		for(int i = 0; i < heroes.Count; i++) {
			if (m_isEvent) {
				if (m_roomEvent.AvailableLevelRangeList[0].LevelBottomRange <= heroes[i].Level && heroes[i].Level <= m_roomEvent.AvailableLevelRangeList[0].LevelTopRange) {
					m_bracketHeroes.Add(heroes[i]);
					if (m_biggestLevel < heroes[i].Level) {
						m_biggestLevel = heroes[i].Level;
					}
				}
			} else {
				if (m_bracketSettings.GetBracketForLevel(heroes[i].Level) == m_roomBracket) {
					m_bracketHeroes.Add(heroes[i]);
					if (m_biggestLevel < heroes[i].Level) {
						m_biggestLevel = heroes[i].Level;
					}
				}
			}
		}
	}

	private void UpdateSpecials(SpawnView p_targetView) {
		GetBiggestLevel();
	}

	public override void OnViewDisabled() {
		base.OnViewDisabled();
		
		// Keeps the briefing button in step with the spawn state once the main view closes.
		m_menuBriefingView.SetStartResumeMatchButton(!IsUserSpawned());
	}

	public void TicketPurchase() {
		QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayEventToken();
	}
}
