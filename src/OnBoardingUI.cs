using UnityEngine;

/// <summary>
/// On boarding UI.
/// </summary>
public class OnBoardingUI : MonoBehaviour
{
    public class ViewPath
    {
        public const string AliasView = "_onboard_screen_name";

        public const string FirstMatchView = "_onboard_classes";

        public const string FinishFirstMatchView = "_onboard_currencies";

        public const string FirstClassLevelUpView = "_onboard_skills";

        public const string ClassLevelUpView = "_onboard_weapons";

        public const string UnlockEquipmentView = "_onboard_equipment";

        public const string SubscriptionView = "_onboard_subscription";

        public const string SubscriptionExpiredView = "_onboard_subscription_expired";

        public const string LockboxView = "_onboard_lockboxes";

        public const string EventView = "_onboard_events";
    }

    /// <summary>
    /// Alias controller.
    /// </summary>
    public PlayerAliasController Alias { get; private set; }

    /// <summary>
    /// First match controller.
    /// </summary>
    public FirstMatchController FirstMatch { get; private set; }

    /// <summary>
    /// Finish first match controller.
    /// </summary>
    public FinishFirstMatchController FinishFirstMatch { get; private set; }

    /// <summary>
    /// FirstClassLevelUpController controller.
    /// </summary>
    public FirstClassLevelUpController FirstClassLevelUp { get; private set; }

    /// <summary>
    /// ClassLevelUp controller.
    /// </summary>
    public ClassLevelUpController ClassLevelUp { get; private set; }

    /// <summary>
    /// Unlock equipment controller.
    /// </summary>
    public ClassUnlockEquipmentController EquipmentUnlocked { get; private set; }

    /// <summary>
    /// Subscription controller.
    /// </summary>
    public OnBoardingSubscriptionController Subscription { get; private set; }

    /// <summary>
    /// Lockbox controller.
    /// </summary>
    public OnBoardingLockboxController Lockbox { get; private set; }

    /// <summary>
    /// Event controller.
    /// </summary>
    public OnBoardingEventController Event { get; private set; }

    /// <summary>
    /// Control a one time per frame verification to see if any onboarding screen is visible.
    /// </summary>
    private int m_lastComputedFrame;

    /// <summary>
    /// Is any screen visible?
    /// </summary>
    private bool m_anyScreenVisible;

    /// <summary>
    /// Is any on boarding screen visible?
    /// </summary>
    /// <returns><c>true</c>, if any screen visible <c>false</c> otherwise.</returns>
    public bool AnyScreenVisible
    {
        get
        {
            // Computed at most once per frame. Further reads in the same frame return the cached
            // result.
            if (m_lastComputedFrame < Time.frameCount)
            {
                m_lastComputedFrame = Time.frameCount;

                // Only these seven controllers count. Subscription and Lockbox visibility do not
                // affect the result.
                m_anyScreenVisible = (Alias != null && Alias.IsVisible)
                || (FirstMatch != null && FirstMatch.IsVisible)
                || (FinishFirstMatch != null && FinishFirstMatch.IsVisible)
                || (FirstClassLevelUp != null && FirstClassLevelUp.IsVisible)
                || (ClassLevelUp != null && ClassLevelUp.IsVisible)
                || (EquipmentUnlocked != null && EquipmentUnlocked.IsVisible)
                || (Event != null && Event.IsVisible);
            }

            return m_anyScreenVisible;
        }
    }

    /// <summary>
    /// Initializes the menu.
    /// </summary>
    public void InitializeMenu()
    {
        // Each Initialize method creates only the controllers for its phase. Controllers never
        // created stay null, hence the null checks above.
        Alias = ComponentFactory<PlayerAliasController>.Get(transform);
        Subscription = ComponentFactory<OnBoardingSubscriptionController>.Get(transform);
        Event = ComponentFactory<OnBoardingEventController>.Get(transform);
    }

    /// <summary>
    /// Initializes the map loading.
    /// </summary>
    public void InitializeMapLoading()
    {
    }

    /// <summary>
    /// Initializes the game.
    /// </summary>
    public void InitializeGame()
    {
        FirstMatch = ComponentFactory<FirstMatchController>.Get(transform);
        EquipmentUnlocked = ComponentFactory<ClassUnlockEquipmentController>.Get(transform);
    }

    /// <summary>
    /// Initialize onboarding for the EndMatch
    /// </summary>
    public void InitializeEndMatch()
    {
        Lockbox = ComponentFactory<OnBoardingLockboxController>.Get(transform);
        // Subscription and Event are also created in InitializeMenu. The references are replaced
        // here.
        Subscription = ComponentFactory<OnBoardingSubscriptionController>.Get(transform);
        FinishFirstMatch = ComponentFactory<FinishFirstMatchController>.Get(transform);
        FirstClassLevelUp = ComponentFactory<FirstClassLevelUpController>.Get(transform);
        ClassLevelUp = ComponentFactory<ClassLevelUpController>.Get(transform);
        Event = ComponentFactory<OnBoardingEventController>.Get(transform);
    }
}
