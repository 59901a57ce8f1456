/*
 * Shows the player's nickname, league, sub-league and rating. It refreshes when the view is
 * enabled, after a successful nickname change and on profile/inventory updates, which are
 * subscribed in Awake and removed in OnDestroy. Each refresh restarts one coroutine that waits for
 * the view and settings to be ready and, after the first fill, for the lockbox popup to close.
 */
using System;
using System.Collections;

using com.branevia.platform;
using com.branevia.ballistic.model.settings;

using UnityEngine;

public class PlayerInformationScreenController : BallisticScreenController
{
    protected override string Path { get { return "player_stats"; } }
    protected PlayerInformationScreenView m_view { get { return base.m_view as PlayerInformationScreenView; } }

    private bool m_hasStarted;
    private bool m_hasFilledOnce;

    protected override void InitializeView()
    {
        base.InitializeView();

        // Without a view the component disables itself; otherwise Start runs here if Unity has not
        // called it yet.
        if (m_view == null)
        {
            enabled = false;
        }
        else if (!m_hasStarted)
        {
            Start();
        }
    }

    protected override void Start()
    {
        // Guarded so that base.Start runs once, whether InitializeView or Unity calls Start first.
        if (m_hasStarted)
        {
            return;
        }

        base.Start();
        m_hasStarted = true;   
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        PlatformManager.Instance.onNicknameChanged -= HandleNickNameChange;
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleProfileUpdate;
    }

    protected override void Awake()
    {
        base.Awake();      
        PlatformManager.Instance.onNicknameChanged += HandleNickNameChange;
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleProfileUpdate;
    }

    private void HandleProfileUpdate()
    {
        UpdatePlayerInformation();
    }

    private void HandleNickNameChange(bool p_success)
    {
        if (!p_success)
        {
            return;
        }

        UpdatePlayerInformation();
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();
        UpdatePlayerInformation();
    }

    public void UpdatePlayerInformation()
    {
        // Stopping first means only the newest refresh runs, so rapid events do not fill the view
        // several times.
        StopAllCoroutines();
        StartCoroutine(UpdatePlayerInformationRoutine());
    }

    private IEnumerator UpdatePlayerInformationRoutine()
    {
        while (m_view == null || !Ballistic.Settings.HeroSettingsFacade.Instance.IsReady() || !QCApplication.Instance.OnBoarding.IsReady())
        {
            yield return null;
        }
        
        // Dont update the information when the LockboxPopup is showing lockboxes that haven't been
        // awarded yet
        while(m_hasFilledOnce && QCApplication.Instance.UI.LockboxPopup.IsVisible)
        {
            yield return null;
        }
        // Set after the first pass, so the very first fill is not held back by the lockbox popup.
        m_hasFilledOnce = true;

        // Before the nickname onboarding step is done, an empty name is shown with the prompt flag
        // set.
        if (!QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.NicknameSet))
        {
            m_view.SetNickname(String.Empty, true); // true means we will prompt the player to set the nickname
        }
        else
        {
            m_view.SetNickname(UserProfile.Instance.UserData.Nickname, false); // false means we won't prompt the player to set the nickname, as it's already set
        }
      
       
        int playerLeague = UserProfile.Instance.UserData.LeagueInformation.League;
        // The max-league flag is true when the league number reaches the count of league entries
        // in the first LeagueSettings, e.g. league 6 with 6 entries.
        int maxLeague = SettingsContainer.Instance.GetSettingsOfType<LeagueSettings>()[0].getLeagueInfo().Count;
        m_view.SetLeague(playerLeague, playerLeague >= maxLeague);

        m_view.SetSubLeague(UserProfile.Instance.UserData.LeagueInformation.SubLeague, 5);
        m_view.SetRating(UserProfile.Instance.UserData.Rating);
    }
}
