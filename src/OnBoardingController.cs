using UnityEngine;
using System;
using LitJson;
using Ballistic.Signals.Onboarding;
using Ballistic.Signalling;

/// <summary>
/// On boarding controller.
/// </summary>
public class OnBoardingController : MonoBehaviour
{
    /// <summary>
    /// On boarding data persistent key.
    /// </summary>
    private const string ONBOARDING_DATA_KEY = "obd_v1";

    /// <summary>
    /// The on boarding data.
    /// </summary>
    private static OnBoardingData m_onboardingData;

    /// <summary>
    /// Is the controller ready to be used.
    /// </summary>
    /// <returns><c>true</c>, if ready, <c>false</c> otherwise.</returns>
    public bool IsReady()
    {
        // The data is static and stays null until a successful server connection loads it. Every
        // data method below reads it without a null check.
        return m_onboardingData != null;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Subscribes only when online and not yet connected. In the other cases this instance does
        // not load the data itself.
        if (!LocalCharacter.OFFLINE_MODE && !NetworkManager.networkManager.serverController.isConnected)
        {
            NetworkManager.networkManager.serverController.onConnectedToServer += ConnectedToServer;
        }
    }

    /// <summary>
    /// Notify the onboarding that the user changed the nickname.
    /// </summary>
    public void NotifyNicknameSet()
    {
        SetStep(OnBoardingStep.NicknameSet);
    }

    /// <summary>
    /// Notifies that the first match has ended.
    /// </summary>
    public void NotifyFirstMatchEnd()
    {
        SetStep(OnBoardingStep.CompletedFirstMatch);
    }

    /// <summary>
    /// Notifies that the user is waiting for the store visit.
    /// </summary>
    public void NotifyWaitingVisitToStore()
    {
        SetStep(OnBoardingStep.WaitingAVisitToStore);
    }

    /// <summary>
    /// Notifies that the onboarding has ended.
    /// </summary>
    public void NotifyOnBoardingComplete()
    {
        SetStep(OnBoardingStep.CompletedOnBoarding);
    }

    /// <summary>
    /// Notifies the onboarding's step.
    /// </summary>
    /// <param name="p_step">Step.</param>
    public void NotifyOnBoardingLockbox(string p_step)
    {
        // Lockbox progress is kept as a custom string step, not as an OnBoardingStep value.
        SetCustomStepCompleted(p_step);
    }

    /// <summary>
    /// Resets the on boarding data.
    /// </summary>
    public void ResetData()
	{
	    m_onboardingData.ResetData();
	    SaveOnBoardingData();
	}

    #region Data Methods

    /// <summary>
    /// Sets the current step.
    /// </summary>
    /// <param name="p_step">Validated step.</param>
    private void SetStep(OnBoardingStep p_step)
    {
        // Saves and signals only when the step advanced. Equal or earlier steps are ignored.
        if (m_onboardingData.SetStep(p_step))
        {
            SaveOnBoardingData();
        }
    }

    /// <summary>
    /// removes a custom project dependent step from our list.
    /// </summary>
    /// <param name="p_step">Step.</param>
    public void RemoveCustomStep(string p_step)
    {
        // Saves only when the step was actually present.
        if (m_onboardingData.RemoveCustomStep(p_step))
        {
            SaveOnBoardingData();
        }
    }

    /// <summary>
    /// Sets custom project dependent steps and save them in our list.
    /// </summary>
    /// <param name="p_step">Step.</param>
    public void SetCustomStepCompleted(string p_step)
    {
        // Saves only on the first completion of a given step name.
        if (m_onboardingData.SetCustomStepCompleted(p_step))
        {
            SaveOnBoardingData();
        }
    }

    /// <summary>
    /// Has it completed the specified step?
    /// </summary>
    /// <returns><c>true</c>, if completed step, <c>false</c> otherwise.</returns>
    /// <param name="p_step">Step to validate.</param>
    public bool HasCompletedStep(OnBoardingStep p_step)
    {
        return m_onboardingData.HasCompletedStep(p_step);
    }

    /// <summary>
    /// Has it completed the specified Custom step?
    /// </summary>
    /// <returns><c>true</c>, if completed step, <c>false</c> otherwise.</returns>
    /// <param name="p_step">Step to validate.</param>
    public bool HasCompletedCustomStep(string p_step)
    {
        return m_onboardingData.HasCompletedCustomStep(p_step);
    }

    #endregion

    #region Events

    /// <summary>
    /// Handles the connected to server event.
    /// </summary>
    /// <param name="p_connectToServerEvent">Connect to server event.</param>
    private void ConnectedToServer(ConnectToServerEvent p_connectToServerEvent)
    {
        // A failed attempt leaves the handler subscribed, so a later successful connection still
        // loads the data.
        if (!p_connectToServerEvent.Successful)
        {
            return;
        }

        // Unsubscribes before loading, so a later reconnect does not reload the data or show the
        // home screen again.
        NetworkManager.networkManager.serverController.onConnectedToServer -= ConnectedToServer;

        LoadOnBoardingData();
        // Runs after loading, so the home screen can read onboarding state.
        QCApplication.Instance.MainMenu.DisplayHomeScreen();

        Singleton<com.branevia.platform.PlatformManager>.Instance.SessionStart();
    }

    #endregion

    #region Persistence

    /// <summary>
    /// Loads the on boarding data.
    /// </summary>
    private void LoadOnBoardingData()
    {
        // A fresh object is built on every load. If parsing throws, whatever ParseData had set
        // before the exception is kept, and the check below may reset it.
        m_onboardingData = new OnBoardingData();

        string data = Singleton<com.branevia.platform.PersistentPlayerPrefs>.Instance.GetString(ONBOARDING_DATA_KEY);

        if (!string.IsNullOrEmpty(data))
        {
            try
            {
                m_onboardingData.ParseData(data);
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to parse on boarding information. " + e.ToString());
            }
        }

        // None means no valid step was stored. A first login also discards stored progress.
        // ResetData sets NewPlayer and saves.
        if (m_onboardingData.CurrentStep == OnBoardingStep.None || com.branevia.platform.UserProfile.FirstLogin)
        {
            ResetData();
        }
    }

    /// <summary>
    /// Saves the on boarding data.
    /// </summary>
    private void SaveOnBoardingData()
    {
        Singleton<com.branevia.platform.PersistentPlayerPrefs>.Instance.SetString(ONBOARDING_DATA_KEY, m_onboardingData.ToJson());
        // Writes the value out immediately, then notifies listeners, so they observe persisted
        // data.
        Singleton<com.branevia.platform.PersistentPlayerPrefs>.Instance.Save();

        Signal<OnOnboardingUpdatedData>.Dispatch(new OnOnboardingUpdatedData());
    }

    #endregion
}
