/*
 * Runs the match loading screen: it shows the map and mode, loads a large map image
 * asynchronously, rotates localized tips at random and shows a combined progress bar. Map progress
 * is polled every frame while the screen is visible, and texture progress arrives through
 * SetTextureLoadingProgress. Both only move forward and are blended 60/40 into the overall value,
 * which also ends the tip loop at 1. Hiding stops the tip loop and, after a short delay, destroys
 * the loading container and this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using com.branevia.fps.maps;

    public class MapLoadingController : BallisticScreenController {
        
        #region Private Fields
        private float               m_mapLoadingProgress;
        private float               m_textureLoadingProgress;
        private int                 m_numberOfTipsAtLocalization;
        private float               m_tipSwapTime;
        /// <summary>
        /// Tip numbers not yet shown in the current round, running from 1 to the tip count.
        /// </summary>
        private List<int>           m_unseenTips;
        private float               m_overallProgress;
        #endregion
        
        #region Protected members
        protected MapLoadingView m_view {
            get {
                return _view as MapLoadingView;
            }
        }

        protected override string Path  {
            get {
                return "loading_match";
            }
        }
        
        protected override void InitializeView() {
            // The view goes under the map loading container's UI root, and the defaults are set to
            // 5 tips swapped every 6 seconds.
            var gameLoadingRoot = ComponentFactory<BallisticUIMapLoadingContainer>.Get(null);
            _view = GetView(Path, gameLoadingRoot.gameObject.GetComponent<UIRoot>());
            
            m_overallProgress = 0;
            m_numberOfTipsAtLocalization = 5;
            m_tipSwapTime = 6f;
            StartUnseenTips();
        }
        
        #endregion
        
        void Update() {
            // Map progress is polled only while the screen is visible.
            if( !IsVisible ) {
                return;
            }
            SetMapLoadingProgress(MapLoader.Instance.GetCurrentMapLoadProgress());
        }
        
        public void SetMap(com.branevia.fps.maps.MapInfo p_mapInfo, RoomInfo p_roomInfo){
            // Enabling the component turns on the per-frame polling in Update.
            enabled = true;
            m_mapLoadingProgress = 0;
            m_textureLoadingProgress = 0;
            m_view.SetMap(p_mapInfo, p_roomInfo.IsTournamentRoom);
            SetOverallProgress();
            
            // Requests the image at "maploading/<texture name>" as a JPG; OnTextureLoaded receives
            // it.
            TextureLoader.Instance.GetTexture(string.Format("{0}/{1}",
                                                            "maploading",
                                                            p_mapInfo.LoadingTexture.name),
                                              TextureLoader.ImageFileFormat.Jpg,
                                              OnTextureLoaded);

        }

        public void OnTextureLoaded(string p_name, Texture2D p_texture) {
            m_view.SetBigMapTexture(p_texture);
        }
        
        public void SetMode(GameModeType p_mode, RoomInfo p_roomInfo){
            m_view.SetMode(p_mode, p_roomInfo.IsTournamentRoom);
        }

        public void SetNumberOfTips(int p_number) {
            // Takes effect only when the tip list is next refilled.
            m_numberOfTipsAtLocalization = p_number;
        }
        
        public void SetTip() {
            StartCoroutine(IterateTips());
        }

        private void StartUnseenTips() {
            if(m_unseenTips == null) {
                m_unseenTips = new List<int>();
            }else {
                m_unseenTips.Clear();
            }
            for(int i = 1; i < m_numberOfTipsAtLocalization +1; i++) {
                m_unseenTips.Add(i);
            }
        }

        public IEnumerator IterateTips() {
            // Loops until overall progress reaches 1 or Hide stops all coroutines.
            while(m_overallProgress < 1) {
                // The integer Range excludes its upper bound, so with 5 tips it yields 0 to 499,
                // and dividing by 100 gives an index from 0 to 4.
                int t_int = UnityEngine.Random.Range(0,m_unseenTips.Count * 100);
                t_int = t_int/100;
                m_view.SetTip("loading_tip_" + m_unseenTips[t_int],string.Empty);
                m_unseenTips.Remove(m_unseenTips[t_int]);
                // The list is refilled once empty, so each tip appears once per round.
                if(m_unseenTips.Count <= 0) {
                    StartUnseenTips();
                }
                yield return new WaitForSeconds(m_tipSwapTime);
            }
        }
        
        public void SetMapLoadingProgress(float p_progress){
            enabled = true;
            // Progress is only raised; lower values are ignored.
            if(m_mapLoadingProgress < p_progress) {
                m_mapLoadingProgress = p_progress;
            }
            SetOverallProgress();
        }
        
        public void SetTextureLoadingProgress(float p_progress){
            enabled = true;
            // Texture progress implies the map has finished, so map progress is forced to 1.
            if(m_mapLoadingProgress < 1) {
                m_mapLoadingProgress = 1;
            }
            if(m_textureLoadingProgress < p_progress) {
                m_textureLoadingProgress = p_progress;
            }
            SetOverallProgress();
        }
        
        private void SetOverallProgress() {
            if(m_view != null) {
                // The map weighs 0.6 and the texture 0.4: map 1 and texture 0.5 give 0.6 + 0.2 =
                // 0.8.
                m_overallProgress =  m_mapLoadingProgress * 0.6f + m_textureLoadingProgress * 0.4f;
                m_view.SetLoadingProgress(m_overallProgress);
            }
        }
        
        /// <summary>
        /// Shows the view directly without calling base.Show.
        /// </summary>
        public override void Show(){
            if( m_view != null ) {
                m_view.Show();
            }
        }
        
        public override void Hide(){
            base.Hide();
            // Coroutines are stopped before the delayed destroy starts, so the destroy itself is
            // not cancelled.
            StopAllCoroutines();
            StartCoroutine(DestroyDelayed(1.5f));
        }
        
        private IEnumerator DestroyDelayed(float p_delay = 0f){
            if(p_delay > 0f) {
                yield return new WaitForSeconds(p_delay);
            }
            // MapLoader is notified before the container and this object are destroyed.
            MapLoader.Instance.NotifyMapLoaderDestroyed();
            var mapLoadingRoot = ComponentFactory<BallisticUIMapLoadingContainer>.Get(null);
            GameObject.Destroy(mapLoadingRoot.gameObject);
            Destroy(gameObject);
        } 
    }
