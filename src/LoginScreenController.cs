/*
 * Shows the loading screen during login. View creation waits until every localization language has
 * finished downloading, then places the view under the game-loading UI root. While the view is
 * enabled, it listens to the login controller's queue and step events and to the server
 * controller's connect and failure events, turning them into view states. Either connecting or
 * failing hides the screen.
 */
using UnityEngine;
using System.Collections;

    public class LoginScreenController : BallisticScreenController {
    #region Private members

        private bool m_starting = false;
        private bool m_hasListeners = false;
    #endregion

    #region Protected members

        protected override string Path  {
            get {
                return "loading_check";
            }
        }
        
        protected LoginScreenView m_view {
            get {
                return _view as LoginScreenView;
            }
        }
    #endregion


    #region Public methods

        protected override void InitializeView() {
            // The flag makes repeated InitializeView calls start the coroutine once; Awake resets
            // it.
            if( m_starting ) { return; }
            m_starting = true;
            StartCoroutine( WaitForLocalizationAndInitView() );
        }

        protected virtual IEnumerator WaitForLocalizationAndInitView() {
            // Polls every frame until the combined download progress reaches 1.
            while (NGUILocalization.instance.GetAllLanguagesWWWLoadingProgress () < 1) {
                yield return new WaitForSeconds (0f);
            }
            BallisticUIContainer gameLoadingRoot = ComponentFactory<BallisticUIGameLoadContainer>.Get(null);
            // Without a loading container the component destroys itself and the view is never
            // created.
            if(gameLoadingRoot != null){
                _view = BallisticScreenController.GetView(Path, gameLoadingRoot.gameObject.GetComponent<UIRoot>());
                _view.gameObject.SetActive( true );
            } else {
                    Destroy (this);
                    yield break;
                }
            // _started and the controller link are set only after the view exists.
            _started = true;
            _view.SetController( this );
        }

        protected override void Awake()
        {
            base.Awake();
            m_starting = false;
        }

    protected override void OnDestroy() {
            base.OnDestroy();
            RemoveListeners();
        }

        public override void OnViewEnabled() {
            base.OnViewEnabled();
            // The flag keeps handlers from being added twice if the view is enabled again before
            // being disabled.
            if( m_hasListeners ) { return; }
            NetworkManager.networkManager.serverController.LoginController.OnLoginQueue += OnLoginQueue;
            NetworkManager.networkManager.serverController.LoginController.OnLoginStep += OnLoginStep;
            NetworkManager.networkManager.serverController.onConnectedToServer += ConnectedToServer;
            NetworkManager.networkManager.serverController.onConnectionFailed += ConnectionFailed;
            m_hasListeners = true;
        }
        
        public override void OnViewDisabled() {
            base.OnViewDisabled();
            RemoveListeners();
        }

        /// <summary>
        /// Also called from OnDestroy, possibly after OnViewDisabled; removing a handler that is
        /// not subscribed has no effect on a C# event.
        /// </summary>
        private void RemoveListeners() {
            NetworkManager.networkManager.serverController.LoginController.OnLoginQueue -= OnLoginQueue;
            NetworkManager.networkManager.serverController.LoginController.OnLoginStep -= OnLoginStep;
            NetworkManager.networkManager.serverController.onConnectedToServer -= ConnectedToServer;
            NetworkManager.networkManager.serverController.onConnectionFailed -= ConnectionFailed;
            m_hasListeners = false;
        }

        private void OnLoginQueue( int p_pos ) {
            // The queue position is ignored and the queued state is shown as 0 of 0.
            m_view.SetCurrentState( 0, 0 );
        }
        
        private void OnLoginStep( int p_current, int p_count ) {
            // Shifted by one, so zero-based step 0 of 3 shows as 1 of 4, leaving 0 for the queue
            // state.
            m_view.SetCurrentState( p_current + 1, p_count + 1 );
        }

        private void ConnectedToServer( ConnectToServerEvent p_connectToServerEvent ) {
            LoadCompleted();
        }
        
        private void ConnectionFailed( ConnectionFailedEvent p_evt ) {
            // A failed connection ends the loading screen the same way a successful one does.
            LoadCompleted();
        }

        private void LoadCompleted() {
            Hide();
        }
        #endregion
    }
