/*
 * Drives the loading screen's progress bar from three sources and removes the screen once the view
 * reports a full bar. InitializeView builds the view under the game-load UI container, subscribes
 * to server connection and login events, and zeroes progress; OnDestroy unsubscribes. Each frame,
 * Update feeds in level streaming progress and localization download progress. Login events feed
 * connection progress and the queue position. Connecting to the server, or failing to, marks
 * loading and connection as complete. UpdateOverallProgress merges the three parts into one
 * weighted fraction and passes it to the view.
 */
using System.Collections;
using UnityEngine;

public class GameLoadingController : BallisticScreenController
{
    [SerializeField]
    protected GameLoadingView m_view
    {
        get { return base.m_view as GameLoadingView; }
    }

    #region progress control

    /// <summary>
    /// Weights of the three progress parts. They sum to 10, so asset loading fills 90% of the bar,
    /// and login and localization 5% each.
    /// </summary>
    private const float LOADING_PROGRESSION_RATIO = 9;
    private const float LOGIN_PROGRESSION_RATIO = 0.5f;
    private const float LOCALIZATION_PROGRESSION_RATIO = 0.5f;
    private const float TEXT_CHANGE_LOADING_RATIO = 0.1f;

    private float m_loadingProgress;
    private float m_connectionProgress;
    private float m_localizationProgress;

    /// <summary>
    /// Weighted fraction between 0 and 1, the value last sent to the view.
    /// </summary>
    private float m_realProgress;
    private int m_currentLoadTextStep;
    /// <summary>
    /// Static, so whether loading texts are shown carries over to later instances of this screen.
    /// </summary>
    private static bool m_shouldLoadTexts;

    #endregion progress control

    #region BallisticScreenController overrides

    protected override string Path
    {
        get
        {
            return "loading_hub";
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        NetworkManager.networkManager.serverController.onConnectedToServer -=
            ConnectedToServer;
        NetworkManager.networkManager.serverController.onConnectionFailed
                                                        -= ConnectionFailed;

        NetworkManager.networkManager.serverController.LoginController.OnLoginProgress -= OnLoginProgress;
        NetworkManager.networkManager.serverController.LoginController.OnLoginQueue -= OnLoginQueue;
    }

    protected override void InitializeView()
    {
        // Without the game-load container there is nowhere to place the view. The component then
        // destroys itself and attaches no listeners.
        BallisticUIContainer root = ComponentFactory<BallisticUIGameLoadContainer>.Get(null, false);

        if (root != null)
        {
            _view = BallisticScreenController.GetView(this.Path, root.gameObject.GetComponent<UIRoot>());
        }
        else
        {
            Destroy(this);
            return;
        }

        _started = true;

        this._view.SetController(this);
        AttachListeners();
        ResetProgress();
        // Starts one below zero, so the first SetNextLoadingText call shows step 0.
        this.m_currentLoadTextStep = -1;
    }

    #endregion BallisticScreenController overrides

    private void AttachListeners()
    {
        NetworkManager.networkManager.serverController.onConnectedToServer
                                                    += ConnectedToServer;
        NetworkManager.networkManager.serverController.onConnectionFailed
                                                    += ConnectionFailed;

        NetworkManager.networkManager.serverController.LoginController.OnLoginProgress += OnLoginProgress;
        NetworkManager.networkManager.serverController.LoginController.OnLoginQueue += OnLoginQueue;
    }

    /// <summary>
    /// Success and failure both complete the loading and connection parts. The bar thus moves on
    /// either way; only localization can still hold it below full.
    /// </summary>
    private void ConnectedToServer(ConnectToServerEvent p_connectToServerEvent)
    {
        this.SetLoadComplete();
    }

    private void ConnectionFailed(ConnectionFailedEvent p_evt)
    {
        this.SetLoadComplete();
    }

    /// <summary>
    /// As soon as login reports progress, the queue position text is hidden.
    /// </summary>
    private void OnLoginProgress(float p_progress)
    {
        this.SetConnectionProgress(p_progress);
        m_view.HideQueueText();
    }

    private void OnLoginQueue(int p_position)
    {
        this.ShowQueueInfo(p_position);
    }

    public void ResetProgress()
    {
        // Re-enables the component so Update polls again; localization progress is left as it was.
        this.enabled = true;
        this.m_loadingProgress = 0;
        this.m_connectionProgress = 0;
    }

    public void SetLoadingProgress(float p_progress)
    {
        // Progress only moves forward: a value above 1 or below the current one is ignored, so 0.6
        // followed by 0.4 keeps 0.6.
        this.enabled = true;
        //Force it to fall in the current percentage
        if (p_progress <= 1 && this.m_loadingProgress < p_progress)
        {
            this.m_loadingProgress = p_progress;
        }

        this.UpdateOverallProgress();
    }

    public void SetConnectionProgress(float p_progress)
    {
        //Force it to fall in the current percentage
        if (this.m_loadingProgress < 1)
        {
            // Any connection progress means the loading part counts as done, so it is raised to
            // full before the connection part moves.
            this.m_loadingProgress = 1;
        }

        //Force it to fall in the current percentage
        if (p_progress <= 1 && this.m_connectionProgress < p_progress)
        {
            this.m_connectionProgress = p_progress;
        }

        this.UpdateOverallProgress();
    }

    public void HideLoadingTexts()
    {
        this.m_view.ShowLoadingTexts(false);
        m_shouldLoadTexts = false;
    }

    public void ShowLoadingTexts()
    {
        this.m_view.ShowLoadingTexts(true);
        m_shouldLoadTexts = true;
        // The key is built from the current step number, so step 2 looks up loading_text_step_2.
        this.m_view.SetLoadingText(NGUILocalization.Localize("loading_text_step_" + this.m_currentLoadTextStep));
    }

    public void ShowQueueInfo(int p_position)
    {
        this.m_view.SetQueueText(p_position.ToString());
    }
    #region Progress control

    private void UpdateOverallProgress()
    {
        // Example: loading 1, connection 0.5 and localization 0.8 give (9 + 0.25 + 0.4) / 10 =
        // 0.965.
        this.m_realProgress =
            ((this.m_loadingProgress * LOADING_PROGRESSION_RATIO) +
            (this.m_connectionProgress * LOGIN_PROGRESSION_RATIO) +
            (this.m_localizationProgress * LOCALIZATION_PROGRESSION_RATIO)) /
            (LOADING_PROGRESSION_RATIO + LOGIN_PROGRESSION_RATIO + LOCALIZATION_PROGRESSION_RATIO);

        if (this.m_view != null)
        {
            this.m_view.SetLoadingProgress(this.m_realProgress);
        }
    }

    private void Update()
    {
        if (m_loadingProgress < 1)
        {
            // Loading progress is the mean of the two levels' streaming progress, so 1.0 and 0.6
            // give 0.8. SetLoadingProgress keeps it from going back.
            float aux = (Application.GetStreamProgressForLevel("UIWork") + Application.GetStreamProgressForLevel("1_menu")) * 0.5f;
            SetLoadingProgress(aux);
        }

        if (m_localizationProgress < 1)
        {
            // Assigned directly, without the forward-only check used for the other two parts;
            // polling stops once it reaches 1.
            this.m_localizationProgress = NGUILocalization.instance.GetAllLanguagesWWWLoadingProgress();
            this.UpdateOverallProgress();
        }

        // The check reads the view's progress value, not m_realProgress.
        if (this.m_view.LoadingProgress >= 1.0f)
        {
            this.Hide();
        }
    }

    private void SetNextLoadingText()
    {
        this.m_currentLoadTextStep++;

        if (m_shouldLoadTexts == true)
        {
            this.m_view.SetLoadingText(NGUILocalization.Localize("loading_text_step_" + this.m_currentLoadTextStep));
        }
    }

    private void SetLoadComplete()
    {
        this.m_loadingProgress = 1;
        this.m_connectionProgress = 1;
        this.UpdateOverallProgress();
    }

    #endregion Progress control

    public override void Hide()
    {
        // IsVisible stops repeated calls from Update from starting the destroy routine more than
        // once. StopAllCoroutines cancels any other routine on this component first.
        if (IsVisible)
        {
            base.Hide();
            StopAllCoroutines();
            StartCoroutine(DestroyDelayed());
        }
    }

    /// <summary>
    /// With the default delay of zero nothing is yielded, so Destroy is requested within the
    /// StartCoroutine call itself.
    /// </summary>
    private IEnumerator DestroyDelayed(float p_delay = 0)
    {
        if (p_delay > 0)
        {
            yield return new WaitForSeconds(p_delay);
        }
        Destroy(this.gameObject);
    }
}
