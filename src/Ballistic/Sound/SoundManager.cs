/*
 * Base for the game's sound managers: it holds the active instance, subscribes abstract handlers
 * to weapon, environment and score signals, and picks the transform that acts as the audio
 * listener. Score events arriving during a frame are filtered by priority in HandleOnPlayerScored.
 * The events that survive are played from LateUpdate, after which the selection is cleared.
 * Concrete subclasses supply the actual playback for every signal and for the player sound
 * methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ballistic.Signalling;
using Ballistic.Signals.Environment;
using Ballistic.Signals.Match;
using Ballistic.Signals.Weapons;

namespace Ballistic.Sound
{
    internal abstract class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Inspector entry giving a score event its priority. An AlwaysPlay entry is not evicted by
        /// later events in the same frame, and it is added even when a selected entry outranks it.
        /// </summary>
        [Serializable]
        public class ScoreNotificationSoundEntry
        {
            public ScoreSystem.Event Event;
            public int Priority;
            public bool AlwaysPlay;

            public ScoreNotificationSoundEntry(ScoreSystem.Event p_event, int p_priority = 0, bool p_alwaysPlay = false)
            {
                Event = p_event;
                Priority = p_priority;
                AlwaysPlay = p_alwaysPlay;
            }
        }

        [Header("Score notifications")]
        public List<ScoreNotificationSoundEntry> NotificationPriorities;
        /// <summary>
        /// Events chosen to play at the end of the current frame; emptied in LateUpdate.
        /// </summary>
        private List<ScoreSystem.Event> m_scoreNotificationSoundsSelectedThisFrame;
        /// <summary>
        /// Filled for every enum value in InitScoreHandling, so a lookup by event never misses.
        /// </summary>
        private Dictionary<ScoreSystem.Event, ScoreNotificationSoundEntry> m_scoreEventData;

        internal abstract void PlayScoreNotificationSound(ScoreSystem.Event p_event);

        /// <summary>
        /// Set in Awake to the most recently woken manager.
        /// </summary>
        public static SoundManager Instance { get; private set; }
        /// <summary>
        /// Prefers the living local character's look transform, then an active kill cam, then a
        /// cutscene camera. Returns null when none of these applies, for example when the local
        /// character is dead and no CameraSystem exists.
        /// </summary>
        public static Transform AudioListenerTransform
        {
            get
            {
                Transform listener = null;
                
                if(LocalCharacter.Instance != null && !LocalCharacter.Instance.isDead)
                {
                    listener = LocalCharacter.Instance.localCharacterMovement.mouseMovementReference;
                }
                else if(SingletonBehaviour<CameraSystem>.Instance != null)
                {
                    if(SingletonBehaviour<CameraSystem>.Instance.KillCam != null && SingletonBehaviour<CameraSystem>.Instance.KillCam.gameObject.activeInHierarchy)
                    {
                        listener = SingletonBehaviour<CameraSystem>.Instance.KillCam.transform;
                    }
                    else if(SingletonBehaviour<CameraSystem>.Instance.CutSceneCamera != null)
                    {
                        listener = SingletonBehaviour<CameraSystem>.Instance.CutSceneCamera.transform;
                    }
                }

                return listener;
            }
        }

        /// <summary>
        /// Overrides of Awake, LateUpdate and OnDestroy have to call the base version; otherwise
        /// the instance, the signal subscriptions or score playback are not set up.
        /// </summary>
        protected virtual void Awake()
        {
            Instance = this;
            RegisterSignalListeners();
            InitScoreHandling();
        }

        /// <summary>
        /// Runs after every Update, so all score signals raised during the frame's updates are
        /// weighed against each other before anything plays.
        /// </summary>
        protected virtual void LateUpdate()
        {
            PlaySelectedScoreNotificationSounds();
        }

        /// <summary>
        /// A manager that is gone stops listening, so the signals do not reach it with the next one.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Each removal here matches one AddListener in RegisterSignalListeners. A handler
            // added there without a removal here keeps being called on this destroyed object.
            Signal<OnAimData>.RemoveListener(HandleOnAim);
            Signal<OnDrawData>.RemoveListener(HandleOnDraw);
            Signal<OnReloadData>.RemoveListener(HandleOnReload);
            Signal<OnShootData>.RemoveListener(HandleOnShoot);
            Signal<OnProjectileHitData>.RemoveListener(HandleOnProjectileHit);
            Signal<OnProjectileExplodeData>.RemoveListener(HandleOnProjectileExplode);
            Signal<OnBulletHitData>.RemoveListener(HandleOnBulletHit);
            Signal<OnPlayerTakingFireData>.RemoveListener(HandleOnPlayerTakingFire);

            Signal<OnPlayerScoredData>.RemoveListener(HandleOnPlayerScored);
        }

        private void RegisterSignalListeners()
        {
            Signal<OnAimData>.AddListener(HandleOnAim);
            Signal<OnDrawData>.AddListener(HandleOnDraw);
            Signal<OnReloadData>.AddListener(HandleOnReload);
            Signal<OnShootData>.AddListener(HandleOnShoot);
            Signal<OnProjectileHitData>.AddListener(HandleOnProjectileHit);
            Signal<OnProjectileExplodeData>.AddListener(HandleOnProjectileExplode);
            Signal<OnBulletHitData>.AddListener(HandleOnBulletHit);
            Signal<OnPlayerTakingFireData>.AddListener(HandleOnPlayerTakingFire);

            Signal<OnPlayerScoredData>.AddListener(HandleOnPlayerScored);
        }

        /// <summary>
        /// Duplicate events in NotificationPriorities resolve to the last entry. Events not listed
        /// get priority 0 and AlwaysPlay false.
        /// </summary>
        private void InitScoreHandling()
        {
            m_scoreEventData = new Dictionary<ScoreSystem.Event, ScoreNotificationSoundEntry>();

            foreach(ScoreNotificationSoundEntry entry in NotificationPriorities)
            {
                m_scoreEventData[entry.Event] = entry;
            }

            foreach(ScoreSystem.Event e in System.Enum.GetValues(typeof(ScoreSystem.Event)))
            {
                if(!m_scoreEventData.ContainsKey(e))
                {
                    m_scoreEventData[e] = new ScoreNotificationSoundEntry(e);
                }
            }

            m_scoreNotificationSoundsSelectedThisFrame = new List<ScoreSystem.Event>();
        }

        /// <summary>
        /// An incoming event evicts selected entries of equal or lower priority that are not
        /// AlwaysPlay. It is itself dropped if a selected entry outranks it, unless it is
        /// AlwaysPlay. Example: with A at priority 2 selected, B at 3 evicts A, then C at 1 is
        /// dropped. The same event twice at equal priority leaves one copy, unless it is
        /// AlwaysPlay, in which case both are kept.
        /// </summary>
        private void HandleOnPlayerScored(OnPlayerScoredData p_data)
        {
            ScoreNotificationSoundEntry newEvent = m_scoreEventData[p_data.Event];
            bool shouldPlayNewEvent = true;

            for(int i = 0; i < m_scoreNotificationSoundsSelectedThisFrame.Count; ++i)
            {
                ScoreNotificationSoundEntry current = m_scoreEventData[m_scoreNotificationSoundsSelectedThisFrame[i]];
                if(newEvent.Priority >= current.Priority && !current.AlwaysPlay)
                {
                    m_scoreNotificationSoundsSelectedThisFrame.RemoveAt(i);
                    // Step back so that the element shifted into slot i is checked too.
                    --i;
                }
                else if(newEvent.Priority < current.Priority && !newEvent.AlwaysPlay)
                {
                    shouldPlayNewEvent = false;
                }
            }

            if(shouldPlayNewEvent)
            {
                m_scoreNotificationSoundsSelectedThisFrame.Add(p_data.Event);
            }
        }

        /// <summary>
        /// Plays the events in selection order, then clears the list so the next frame starts
        /// empty.
        /// </summary>
        private void PlaySelectedScoreNotificationSounds()
        {
            for(int i = 0; i < m_scoreNotificationSoundsSelectedThisFrame.Count; ++i)
            {
                PlayScoreNotificationSound(m_scoreNotificationSoundsSelectedThisFrame[i]);
            }

            m_scoreNotificationSoundsSelectedThisFrame.Clear();
        }

        /// <summary>
        /// Subscribed in RegisterSignalListeners; subclasses decide what each signal plays.
        /// </summary>
        protected abstract void HandleOnAim(OnAimData p_data);
        protected abstract void HandleOnDraw(OnDrawData p_data);
        protected abstract void HandleOnReload(OnReloadData p_data);
        protected abstract void HandleOnShoot(OnShootData p_data);
        protected abstract void HandleOnProjectileHit(OnProjectileHitData p_data);
        protected abstract void HandleOnProjectileExplode(OnProjectileExplodeData p_data);
        protected abstract void HandleOnBulletHit(OnBulletHitData p_data);
        protected abstract void HandleOnPlayerTakingFire(OnPlayerTakingFireData p_data);
        
        /// <summary>
        /// Direct playback entry points that subclasses implement. The player vocal ones take a
        /// skin sound pack that defaults to Default.
        /// </summary>
        internal abstract void PlayPlayerHitVocalSound(SkinSoundPackDefinition.SkinSoundPackType p_soundPack = SkinSoundPackDefinition.SkinSoundPackType.Default);
        internal abstract void PlayPlayerLowHealthSound(SkinSoundPackDefinition.SkinSoundPackType p_soundPack = SkinSoundPackDefinition.SkinSoundPackType.Default);
        internal abstract void StopPlayerLowHealthSound(SkinSoundPackDefinition.SkinSoundPackType p_soundPack = SkinSoundPackDefinition.SkinSoundPackType.Default);
        internal abstract void PlayPlayerDeathSound(SkinSoundPackDefinition.SkinSoundPackType p_soundPack = SkinSoundPackDefinition.SkinSoundPackType.Default);
        internal abstract void PlayFootstepSound(string p_groundTag, float p_volume, Transform p_origin, bool p_isSprinting = false);
        internal abstract void PlayPlayerHitImpactSound(Transform p_target, bool p_isAuto);
        internal abstract void PlayPlayerHitConfirmationSound();
        internal abstract void PlayPlayerGoBallisticSound();
        internal abstract void PlayPlayerCrouchSound(Transform p_origin);
        internal abstract void PlayPlayerJumpSound(Transform p_origin);
        internal abstract void PlayPlayerLandSound(Transform p_origin, string p_groundTag);
    }
}
