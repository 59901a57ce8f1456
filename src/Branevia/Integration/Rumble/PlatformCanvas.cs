using System;
using Branevia.Integration.Rumble.Data;
using com.branevia.platform;
using UnityEngine;

namespace Branevia.Integration.Rumble
{
    /// <summary>
    /// Holds the launch data received from the hosting page and notifies subscribers once it has
    /// been requested and either received or timed out.
    /// </summary>
    public sealed class PlatformCanvas
    {
        private const string UPDATE_LOCALE_CANVAS_METHOD = "RAPI.setLocale";

        private bool m_initialized;
        private GameObject m_helper;
        private int m_lastFunnelEventTimeS;
        private String m_clientIPAddress;

        /// <summary>
        /// The one shared instance, built on first use.
        /// </summary>
        public static PlatformCanvas Instance
        {
            get { return Singleton<PlatformCanvas>.Instance; }
        }

        private PlatformCanvas()
        {
            // This is the construction time in UTC seconds.
            m_lastFunnelEventTimeS = PlatformUtils.GetUTCNowS();
            m_clientIPAddress = "unknown";
        }

        /// <summary>
        /// The bool is true only when parsing produced a RAPI. The RAPI is null on timeout or on
        /// parse failure.
        /// </summary>
        event Action<bool, RAPI> onCanvasInitialized;

        public bool Initialized
        {
            get { return m_initialized; }
        }

        public RAPI RAPI { get; private set; }

        internal int LastFunnelEventTimeS {
            get {
                return m_lastFunnelEventTimeS;
            }
        }

        internal String ClientIPAddress {
            get {
                return m_clientIPAddress;
            }
        }

        /// <summary>
        /// These checks only look for a substring in PlatformUrl, so when PlatformUrl is empty or
        /// matches none of them, all three report false.
        /// </summary>
        internal bool IsDevEnvironment {
            get {
                return !String.IsNullOrEmpty(RAPI.General.PlatformUrl) && 
                       RAPI.General.PlatformUrl.Contains("itdep101");
            }
        }

        internal bool IsStageEnvironment {
            get {
                return !String.IsNullOrEmpty(RAPI.General.PlatformUrl) && 
                       (RAPI.General.PlatformUrl.Contains("itdep203") || 
                        RAPI.General.PlatformUrl.Contains("itdep403") ||
                        RAPI.General.PlatformUrl.Contains("itdep603"));
            }
        }

        internal bool IsProductionEnvironment {
            get {
                return !String.IsNullOrEmpty(RAPI.General.PlatformUrl) && 
                       RAPI.General.PlatformUrl.Contains("itdep303");
            }
        }

        /// <summary>
        /// Updates the local model first, then tells the hosting page through the ExternalCall
        /// bridge.
        /// </summary>
        internal void UpdateLocale(string newLocale)
        {
            RAPI.Localization.CurrentLocale = newLocale;
            Application.ExternalCall(UPDATE_LOCALE_CANVAS_METHOD, newLocale);
        }
      
        internal bool IsApiAddressValid() 
        {
            return !String.IsNullOrEmpty(RAPI.General.PlatformUrl);
        }

        internal bool IsGukeyValid()
        {
            return !String.IsNullOrEmpty(RAPI.Player.PlayerGukey);
        }

        internal bool IsAccessTokenValid()
        {
            return !String.IsNullOrEmpty(RAPI.Player.PlayerAccessToken);
        }

        /// <summary>
        /// The callback is added before the check, so a caller arriving after initialisation is
        /// notified immediately, along with any listeners that are still subscribed.
        /// </summary>
        internal void Initialize(Action<bool, RAPI> p_callback)
        {
            // add the callback to the list of subscribers
            AddListener(p_callback);

            // if the canvas hasn't been initialized, create a helper and start
            // to retrieve the data. otherwise, a previous call already triggered 
            // the canvas to be initialized and it have already fired events
            if (!m_initialized && m_helper == null)
            {
                // create the helper object to async retrieve the RAPI data
                // we need a MonoBehaviour to fire asynchronous functions like 
                // the retrieval of the RAPI data and the coroutines
                m_helper = new GameObject("CanvasHelper");
                // A MonoBehaviour is needed to receive the page's SendMessage reply and to get
                // per-frame Update calls for the timeout.
                PlatformCanvasHelper phTmp = m_helper.AddComponent<PlatformCanvasHelper>();

                // async call to retrieve the rapidata
                phTmp.RetrieveData(HandleRAPIData);        
            }
            else if (m_initialized)
            {
                // canvas was already initialized. dispatch the initialized event
                CanvasInitialized();
            }
        }

        /// <summary>
        /// Null callbacks are ignored.
        /// </summary>
        internal void AddListener(Action<bool, RAPI> p_callback)
        {
            if (p_callback == null)
                return;

            if (onCanvasInitialized == null)
                onCanvasInitialized = p_callback;
            else
                onCanvasInitialized += p_callback;
        }

        private void HandleRAPIData(string p_rapiData)
        {
            // When there is no data (a timeout), RAPI stays unset. Subscribers are still notified,
            // with false.
            if (!String.IsNullOrEmpty(p_rapiData))
            {
                // parse the rapi data into our RAPI model classes
                RAPI = new RAPIParser().Parse(p_rapiData);
            }

            CanvasInitialized();
        }

        /// <summary>
        /// Listeners are not removed after firing, so a later Initialize call invokes every
        /// listener again.
        /// </summary>
        private void CanvasInitialized()
        {
            if (onCanvasInitialized != null)
                onCanvasInitialized(RAPI != null, RAPI);

            m_initialized = true;
        }
    }
}
