/*
 * Asks the hosting page for the platform data with Application.ExternalCall, naming its own
 * GameObject and the SetRAPIData method as the reply target. It hands the answer, or null once
 * about one second has passed, to the callback given to RetrieveData, then destroys its
 * GameObject.
 */
using System;
using UnityEngine;

namespace Branevia.Integration.Rumble
{
    internal sealed class PlatformCanvasHelper : MonoBehaviour
    {
        private const float CANVAS_TIMEOUT_S = 1f;

        event Action<String> onRAPIDataReceived;

        private bool m_waitingData;
        private float m_timeWaited;

        private void SetRAPIData(string p_rapiData)
        {
            // Whichever of the page reply and the timeout comes first is delivered; the other is
            // ignored.
            if (!m_waitingData)
                return;

            m_waitingData = false;

            if (onRAPIDataReceived != null)
                onRAPIDataReceived(p_rapiData);

            Destroy(gameObject);
        }

        internal void RetrieveData(Action<string> p_callback)
        {
            onRAPIDataReceived = p_callback;
            m_waitingData = true;
            m_timeWaited = 0f;
            Application.ExternalCall("requestRumbleUser", gameObject.name, "SetRAPIData");
        }

        void Update()
        {
            if (CANVAS_TIMEOUT_S < m_timeWaited)
                SetRAPIData(null);
            else
                m_timeWaited += Time.deltaTime;
        }
    }
}
