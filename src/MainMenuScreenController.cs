/*
 * Controls the main menu: it shows the build name, routes the play and tournament buttons into the
 * matchmaking queue and opens the shop. Showing the menu sends a telemetry funnel event, sets
 * onboarding highlights from the player's completed steps and opens the daily bonus modal.
 */
using UnityEngine;
using com.branevia.platform;

    public class MainMenuScreenController : BallisticScreenController {
        
        #region Protected members
        
        protected override string Path  {
            get {
                return "_menu_main";
            }
        }
        
        protected MainMenuScreenView m_view {
            get {
                return _view as MainMenuScreenView;
            }
        }
        
        #endregion
        
        #region Public methods

        public override void OnViewEnabled() {
            base.OnViewEnabled();
            UpdateBuildName();
        }
        
        public void UpdateBuildName() {
            // The second argument is true while the patch notes for the current version are
            // unseen.
            m_view.SetBuildName(SingletonBehaviour<GameSystem>.Instance.Version.FullBuildName, 
                                !QCApplication.Instance.UI.Modal.PatchNotes.SeenCurrentVersionNotes());
        }
        
        public void PlayNow() {

            // The queue is cleared before the any-map, any-mode entry is added, so each press
            // leaves exactly one entry.
            QCApplication.Instance.Matchmaking.ClearQueue();
            QCApplication.Instance.Matchmaking.AddToQueue(GameMap.ANY, GameModeType.Any);
            // Without a nickname the alias screen is shown instead of processing the queue, and
            // the queued entry is left in place.
            if (!QCApplication.Instance.OnBoarding.HasCompletedStep (OnBoardingStep.NicknameSet)) {
                com.branevia.platform.telemetry.TelemetryController.SendFunnelEvent(com.branevia.platform.telemetry.events.TelemetryFunnelEvent.FunnelStep.Game_Load_120_Show_Alias_Screen);
                QCApplication.Instance.UI.OnBoarding.Alias.Show ();
            } else {
                QCApplication.Instance.Matchmaking.ProcessNextQueuedGame();
            }
        }
        
        public void CustomGame() {
        }
        
        public void Store() {
        }

        public void Tournament() {
            QCApplication.Instance.Matchmaking.ClearQueue();
            QCApplication.Instance.Matchmaking.AddToQueue(GameMap.ANY, GameModeType.Any);
            // The queue is reset as in PlayNow; an active event opens event level selection,
            // otherwise the tournament modal.
            if(SeasonManager.Instance.EventActive ()) {
                QCApplication.Instance.UI.OnBoarding.Event.Show(QCApplication.Instance.UI.Modal.EventLevelSelect);
            }else{
                QCApplication.Instance.UI.Modal.Tournament.Show ();
            }
        }

        public void Shop() {
            QCApplication.Instance.UI.Shop.OpenShop();
        }
        
        public void MyArmy() {
        }
        
        public void Options() {
        }

        /// <summary>
        /// Shows the view directly without calling base.Show.
        /// </summary>
        public override void Show() {
            com.branevia.platform.telemetry.TelemetryController.SendFunnelEvent(com.branevia.platform.telemetry.events.TelemetryFunnelEvent.FunnelStep.Game_Load_130_Show_Home_Screen);
            // The onboarding highlight is on only between reaching the store-visit step and
            // completing onboarding.
            m_view.SetOnBoarding (!QCApplication.Instance.OnBoarding.HasCompletedStep (OnBoardingStep.CompletedOnBoarding) && QCApplication.Instance.OnBoarding.HasCompletedStep (OnBoardingStep.WaitingAVisitToStore));
            // The view's flag stays true until the first match is completed.
            m_view.Show (!QCApplication.Instance.OnBoarding.HasCompletedStep(OnBoardingStep.CompletedFirstMatch));
            QCApplication.Instance.UI.Modal.DailyBonus.Show ();
        }
        #endregion
    }
