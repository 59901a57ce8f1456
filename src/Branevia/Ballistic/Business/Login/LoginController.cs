/*
 * Turns login events into progress events once the server's decoder reports ready. Decoder
 * progress feeds OnLoginProgress and OnLoginStep, with five extra steps added to the total. On
 * ready, unless the server is being changed, it requests game item, settings and config item syncs
 * in turn, then asks for a user info update. Each sync handler unsubscribes itself before starting
 * the next. The connection is reported to the server controller once OnUserVariableUpdated is
 * called, or at once when changing server.
 */
using System;
using com.branevia.ballistic.model.settings;
using Electrotank.Electroserver5.Api;
using UnityEngine;
using com.branevia.platform;

namespace Branevia.Ballistic.Business.Login
{
    public class LoginController
    {
        /// <summary>
        /// Extra steps after the decoder's own count, added to every progress denominator.
        /// </summary>
        const byte ADDITIONAL_STEP_COUNT = 5;

        LoginEventDecoder m_eventDecoder;
        bool m_complete;

        /// <summary>
        /// Fraction of login done, shared by decoder progress and the extra sync steps.
        /// </summary>
        float m_progress;
        int m_currentAdditionalStep;
        int m_loginStepCount;
        int m_totalStepCount;
        int m_totalStepCurr;

        public LoginController()
        {
            m_progress = 0;
            m_complete = false;
            m_eventDecoder = new LoginEventDecoder();
            m_eventDecoder.OnQueueUpdate += OnQueueUpdate;
            m_eventDecoder.OnProgress += OnProgress;
            m_eventDecoder.OnFail += OnFail;
            m_eventDecoder.OnReady += OnReady;
        }

        public event Action<int> OnLoginQueue;
        public event Action<float> OnLoginProgress;
        public event Action<int, int> OnLoginStep;

        public LoginEventDecoder EventDecoder
        {
            get { return m_eventDecoder; }
        }

        public bool Complete
        {
            get { return m_complete; }
        }

        void OnQueueUpdate(int p_pos)
        {
            if (OnLoginQueue != null)
            {
                OnLoginQueue(p_pos);
            }
        }

        void OnProgress(int p_current, int p_count)
        {
            // Example: step 3 of 10 reports 3 / (10 + 5) = 0.2.
            m_progress = p_current / (float)(p_count + ADDITIONAL_STEP_COUNT);

            DispatchOnProgress();
            DispatchOnStep(p_current, p_count + ADDITIONAL_STEP_COUNT);
        }

        void OnFail()
        {
            Debug.LogError("Login Catastrophic Error! The server has refused the connection (probably due internal errors). Disconnecting...");
            NetworkManager.networkManager.serverController.ConnectionFailed(new ConnectionFailedEvent("Failed to login"));
            NetworkManager.networkManager.serverController.Disconnect(false);
        }



        void OnReady()
        {
            // Restarts the extra-step count so each sync handler advances progress from the
            // decoder's final step.
            m_currentAdditionalStep = 0;
            LoginCompleted();
        }

        void LoginCompleted()
        {
            // Both branches end in CallConnectedToServer: directly when changing server, otherwise
            // through OnUserVariableUpdated after the sync chain starts.
            if (!NetworkManager.networkManager.serverController.IsChangingServer)
            {
                PlatformManager.Instance.onGameItemSync += OnGameItemSync;
                PlatformManager.Instance.RequestGameItemSync();
            }
            else
            {
                CallConnectedToServer();
            }
        }

        void OnGameItemSync()
        {
            CalcProgressWithAdditionalSteps();
            // Unsubscribing keeps a later sync event from rerunning this step and counting
            // progress twice.
            PlatformManager.Instance.onGameItemSync -= OnGameItemSync;
            PlatformManager.Instance.onSettingsSync += OnSettingsSync;
            PlatformManager.Instance.RequestSettingsSync();
        }

        void OnSettingsSync()
        {
            CalcProgressWithAdditionalSteps();
            MapManager.Instance.RetrievedSettingsFromServer();
            PlatformManager.Instance.onSettingsSync -= OnSettingsSync;
            PlatformManager.Instance.onConfigItemSync += OnConfigItemSync;
            PlatformManager.Instance.RequestConfigItemSync();
        }

        void OnPlayerItemSync()
        {
            CalcProgressWithAdditionalSteps();
            PlatformManager.Instance.onPlayerItemSync -= OnPlayerItemSync;
            PlatformManager.Instance.onConfigItemSync += OnConfigItemSync;
            PlatformManager.Instance.RequestConfigItemSync();
        }

        void OnConfigItemSync()
        {
            CalcProgressWithAdditionalSteps();
            PlatformManager.Instance.onConfigItemSync -= OnConfigItemSync;

            // The sync chain ends here; the connection is reported when OnUserVariableUpdated is
            // called.
            PlatformManager.Instance.UpdateUserInfo();
        }

        public void OnUserVariableUpdated(UserVariableUpdateEvent evt)
        {
            // m_complete makes the connection report happen once; later user variable updates do
            // nothing.
            if (!m_complete)
            {
                CallConnectedToServer();
            }
        }

        void CallConnectedToServer()
        {
            CalcProgressWithAdditionalSteps();
            m_complete = true;
            ConnectToServerEvent connectedEvent = new ConnectToServerEvent(true);
            connectedEvent.Error = string.Empty;
            NetworkManager.networkManager.serverController.ConnectedToServer(connectedEvent);
        }

        void DispatchOnProgress()
        {
            if (OnLoginProgress != null)
            {
                OnLoginProgress(m_progress);
            }
        }

        void DispatchOnStep(int p_current, int p_count)
        {
            if (OnLoginStep != null)
            {
                OnLoginStep(p_current, p_count);
            }
        }

        void CalcProgressWithAdditionalSteps()
        {
            m_currentAdditionalStep++;
            // Example: with the decoder at step 10 of 10, the first sync gives (10 + 1) / (10 + 5)
            // ≈ 0.73.
            m_progress = (m_eventDecoder.CurrentStep + m_currentAdditionalStep) / (float)(m_eventDecoder.StepCount + ADDITIONAL_STEP_COUNT);
            DispatchOnProgress();
            DispatchOnStep(m_eventDecoder.CurrentStep + m_currentAdditionalStep, m_eventDecoder.StepCount + ADDITIONAL_STEP_COUNT);
        }
    }
}
