using UnityEngine;

/// <summary>
/// Subscription onboarding.
/// </summary>
public class OnBoardingSubscriptionController : BallisticScreenController
{
    /// <summary>
    /// Custom onboarding step name for the free subscription.
    /// </summary>
    private const string FREE_SUBSCRIPTION_STEP_NAME = "free_subscription";

    /// <summary>
    /// Custom onboarding step name for the expired subscription.
    /// </summary>
    private const string EXPIRED_SUBSCRIPTION_STEP_NAME = "exp_subscription";

    /// <summary>
    /// The subscription active view.
    /// </summary>
    private OnBoardingSubscriptionView m_subscription;

    /// <summary>
    /// The subscription expired view.
    /// </summary>
    private OnBoardingSubscriptionExpiredView m_subscriptionExpired;

    /// <summary>
    /// Monitor the right moment to check if the player's subscription ended during an application session since we don't 
    /// receive events from the server.
    /// </summary>
    private bool m_checkSubscriptionStatus;

    /// <summary>
    /// Did we synced with the server to get our server time?
    /// </summary>
    private bool m_synced;

    /// <summary>
    /// Timer to guarantee that we check the subscription status at the right moment.
    /// </summary>
    private float m_timer;

    /// <summary>
    /// The subscription has expired.
    /// </summary>
    private bool m_showView;

    /// <summary>
    /// The expired subscription type.
    /// </summary>
    private com.branevia.ballistic.model.item.game.consumable.SubscriptionType m_expiredSubscription;

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_checkSubscriptionStatus = false;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // Shows a deferred expiry modal on the first frame with no other modal open.
        if (m_showView && !QCApplication.Instance.UI.Modal.AnyModalVisible)
        {
            m_showView = false;
            DisplaySubscriptionExpiredModal();
        }
       
        // Polls the clock every frame until server time is locked in. Checking needs both this and
        // the check flag.
        if (!m_checkSubscriptionStatus || !m_synced)
        {
            m_synced = NetworkManager.networkManager.clock.LockedInServerTime;

            return;
        }

        // The timer advances only while checking is active and synced, so the 3 s delay counts
        // from then.
        m_timer += Time.deltaTime;
        CheckSubscriptionStatus();
    }

    /// <summary>
    /// Shows the subscription expired modal.
    /// </summary>
    private void DisplaySubscriptionExpiredModal()
    {
        // Only an expired Starter subscription records the step; other types do nothing here.
        if (m_expiredSubscription == com.branevia.ballistic.model.item.game.consumable.SubscriptionType.Starter)
        {
            RecordExpiredSubscriptionStep();
        }
    }

    /// <summary>
    /// Handles the consumption of an item.
    /// </summary>
    /// <param name="p_success">Was the purchase successful?</param>
    /// <param name="p_itemId">Item identifier.</param>
    private void HandleItemConsumption(bool p_success, string p_itemId)
    {
        if (p_success && !string.IsNullOrEmpty(p_itemId))
        {
            com.branevia.ballistic.model.item.game.GameItem item = com.branevia.platform.GameItemContainer.Instance.GetGameItem(p_itemId);

            com.branevia.ballistic.model.item.game.consumable.Subscription subscription = item as com.branevia.ballistic.model.item.game.consumable.Subscription;

            if (subscription != null && subscription.Type == com.branevia.ballistic.model.item.game.consumable.SubscriptionType.Starter)
            {
                QCApplication.Instance.OnBoarding.SetCustomStepCompleted(FREE_SUBSCRIPTION_STEP_NAME);
                // Unsubscribes after the first Starter consumption, so the step is recorded once
                // by this handler.
                Singleton<com.branevia.platform.PlatformManager>.Instance.onItemConsumed -= HandleItemConsumption;
            }
        }
    }

    #region Core methods

    /// <summary>
    ///  Initializes the view.
    /// </summary>
    protected override void InitializeView()
    {
        m_subscription = GetView(OnBoardingUI.ViewPath.SubscriptionView, null) as OnBoardingSubscriptionView;

        if (m_subscription != null)
        {
            m_subscription.SetController(this);
        }

        m_subscriptionExpired = GetView(OnBoardingUI.ViewPath.SubscriptionExpiredView, null) as OnBoardingSubscriptionExpiredView;
        if (m_subscriptionExpired != null)
        {
            m_subscriptionExpired.SetController(this);
        }
    }

    #endregion

    /// <summary>
    /// Shows the subscription onboarding.
    /// </summary>
    public void ShowSubscriptionOnBoarding()
    {
        // Records the free subscription step once the player has two or more ended matches. End
        // game rewards are shown either way.
        if (!QCApplication.Instance.OnBoarding.HasCompletedCustomStep(FREE_SUBSCRIPTION_STEP_NAME))
        {
            bool playedEnoughMatches = com.branevia.platform.UserProfile.Instance.UserData.Statistics.MatchesEnded >= 2;

            if (playedEnoughMatches)
            {
                QCApplication.Instance.OnBoarding.SetCustomStepCompleted(FREE_SUBSCRIPTION_STEP_NAME);
            }
        }

        CompleteSubscriptionOnBoarding();
    }

    /// <summary>
    /// Completes the subscription onboarding and shows the end game rewards.
    /// </summary>
    public void CompleteSubscriptionOnBoarding()
    {
        QCApplication.Instance.UI.EndGameRewards.Show();
    }

    /// <summary>
    /// Checks if the player's subscription has ended.
    /// </summary>
    private void CheckSubscriptionStatus()
    {
        var subscriptionInformation = com.branevia.platform.UserProfile.Instance.UserData.SubscriptionInformation;

        // While still subscribed, or within the first 3 s of checking, retries on the next frame.
        if (subscriptionInformation.IsSubscribed || m_timer < 3f)
        {
            return;
        }

        // With no purchase on record, the enum's default type is used.
        m_expiredSubscription = subscriptionInformation.LastSubscriptionBought == null
            ? default(com.branevia.ballistic.model.item.game.consumable.SubscriptionType)
            : subscriptionInformation.LastSubscriptionBought.Type;

        // If a modal is open, Update shows this one later.
        if (QCApplication.Instance.UI.Modal.AnyModalVisible)
        {
            m_showView = true;
        }
        else
        {
            DisplaySubscriptionExpiredModal();
        }

        // One detection per activation; checking must be re-enabled to run again.
        m_checkSubscriptionStatus = false;
    }

    /// <summary>
    /// Records the expired subscription step.
    /// </summary>
    public void RecordExpiredSubscriptionStep()
    {
        QCApplication.Instance.OnBoarding.SetCustomStepCompleted(EXPIRED_SUBSCRIPTION_STEP_NAME);
    }

    /// <summary>
    /// Records the expired subscription step if the subscription already expired.
    /// </summary>
    public void StartCheckingSubscriptionStatus()
    {
        m_checkSubscriptionStatus = false;

        // Records the step only when the expiry date is before server time, and only if it is not
        // already recorded.
        if (com.branevia.platform.UserProfile.Instance.UserData.SubscriptionInformation.ExpireDate < NetworkManager.networkManager.clock.ServerTime
            && !QCApplication.Instance.OnBoarding.HasCompletedCustomStep(EXPIRED_SUBSCRIPTION_STEP_NAME))
        {
            RecordExpiredSubscriptionStep();
        }
    }
}
