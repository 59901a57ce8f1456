/*
 * Bootstraps the client and holds back the first menu load until three waits clear: browser
 * details, platform initialization and the current-locale localization file. Start requests
 * browser data, and that callback starts platform init, whose callback begins the localization
 * wait. Update polls these flags every frame, starts the menu load once, and tracks the peak
 * managed memory. The browser and platform waits give up after five seconds, but the localization
 * wait has no limit.
 */
using System.Collections;
using Branevia.Integration.Rumble;
using Branevia.Integration.Rumble.Data;
using UnityEngine;
using com.branevia.fps.maps;

/// <summary>
/// Loading controller.
/// </summary>
public class LoadingController : MonoBehaviour
{
	private const float IP_LOOKUP_TIMEOUT_S = 1f;
	
	private const float MaxWaitTime = 5f;
	
	public static LoadingController Instance;
	
	public static long MaxMemory;
	
	private bool m_loadingMenu;
	
	private bool m_waitingData;
	
	private float m_watingTime;

	private bool m_waitingClientTechData;

	private bool m_waitingLocalizationFiles;

	private bool _show;

	#region Unity Events
	
	private void Awake()
	{
		com.branevia.platform.telemetry.TelemetryController.InitializeTelemetryData();

		Instance = this;
		Application.runInBackground = true;
		DontDestroyOnLoad(this.gameObject);
		QCApplication.Instance.UI.InitializeGameLoadingScreen();
		MaxMemory = 0;

		ProceduralMaterial.substanceProcessorUsage = ProceduralProcessorUsage.All;

		// The third argument is the cache size limit in bytes: 524288000 is 500 MB. Failure is
		// only logged, and startup carries on.
		bool successInitializingCaching = Caching.Authorize("Ballistic", "http://cdn.example", 524288000, "CACHING_SIGNATURE_PLACEHOLDER");
		if(!successInitializingCaching)
		{
			Debug.LogError("Caching was not Authorized.");
		}
	}
	
	// Use this for initialization
	private void Start () 
	{
		SetMaxMemory(System.GC.GetTotalMemory(false));
		this.m_loadingMenu = false;
		this.m_waitingClientTechData = true;

		// If collection had already finished, the event will not fire again, and only the
		// five-second timeout releases this wait.
		var browserData = BrowserInformation.Initialize();
		browserData.onBrowserDataReceived += OnBrowserInformationReceived;
	}

	private void OnBrowserInformationReceived(BrowserInformation info)
	{
		this.m_waitingClientTechData = false;
		this.RequestRumbleData();
		com.branevia.platform.ClientTechInfo.BrowserName = info.BrowserName;
		com.branevia.platform.ClientTechInfo.BrowserVersion = info.FullVersion;
	}
	
	private IEnumerator LoadGame()
	{
		if(this.m_loadingMenu)
			yield break;
		
		this.m_loadingMenu = true;

        com.branevia.platform.telemetry.TelemetryController.SendFunnelEvent
            (
                com.branevia.platform.telemetry.events.TelemetryFunnelEvent.FunnelStep.Game_Load_40_Game_Loaded
            );

		MapLoader.Instance.LoadMenu(false);
	}

	// Update is called once per frame
	private void Update () 
	{
		SetMaxMemory(System.GC.GetTotalMemory(false));
		this.CheckForRequestedData();
		CheckForLocalizationData();
	}
	
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Keeps a high-water mark: after 10 MB, a reading of 8 MB leaves MaxMemory at 10 MB.
	/// </summary>
	public static void SetMaxMemory(long memory)
	{
		if(memory < MaxMemory)
		{
			return;
		}
		
		MaxMemory = memory;
	}

	#endregion
	
	#region Update
	
	private void CheckForRequestedData()
	{
		if(!this.m_waitingData && !this.m_waitingClientTechData && !m_waitingLocalizationFiles)
		{
			// Both this check and LoadGame's own guard ensure the menu load starts only once.
			if(!this.m_loadingMenu)
				StartCoroutine(this.LoadGame());
			
			return;
		}
		
		// The timer runs while any flag is set and is reset only in RequestRumbleData. Once it
		// passes five seconds, the next frame still waiting clears the two flags below.
		this.m_watingTime += Time.deltaTime;
		if(this.m_watingTime < MaxWaitTime)
		{
			return;
		}

		// The localization flag is left alone, so a pending localization wait still blocks the
		// menu.
		this.m_waitingClientTechData = false;
		this.m_waitingData = false;
	}

	private void CheckForLocalizationData()
	{
		// Starts only after the platform callback has set the flag. It then polls every frame
		// until the current locale's file reports loaded.
		if (!this.m_waitingData && this.m_waitingLocalizationFiles) 
		{
            RAPI rapi = PlatformCanvas.Instance.RAPI;
			bool loaded = NGUILocalization.instance.IsLanguageLoadedFromWWW(rapi.Localization.CurrentLocale);
			if(loaded)
			{
                NGUILocalization.instance.currentLanguage = rapi.Localization.CurrentLocale;
				NGUILocalization.instance.LoadAllLanguagesFromWWW();
				QCApplication.Instance.UI.GameLoading.ShowLoadingTexts();
				m_waitingLocalizationFiles = false;
			}
		}
	}
	
	private void RequestRumbleData()
	{
		this.m_waitingData = true;
		this.m_watingTime = 0f;

		PlatformCanvas.Instance.Initialize(
                (success, rapi) =>
		{
			if(success)
			{
                NGUILocalization.instance.LoadLanguageFromWWW(rapi.Localization. CurrentLocale);
			}
			// Set even when init fails, in which case no language load was requested here.
			this.m_waitingLocalizationFiles = true;
			this.m_waitingData = false;
		});
	}

	#endregion
}
