/*
 * Drives one entry of the skill-notification list. It shows the bonus percentage, the localized
 * name and the skill icon, plus a progress bar for cumulative notices or a clock fill for timed
 * ones. Initialize links the entry to its view and plays the call-in, and UpdateInfo can be called
 * again to refresh the same entry, which restarts its timer. Update counts time while active and
 * calls End once the duration has passed, which asks the view to remove the entry by id. The exit
 * then runs through Terminate (call-out), CallOutFinished (which enables the scale tween) and
 * TweenFinished, which reports to the view and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

    public class SkillNotificationComponent : MonoBehaviour
    {
        [SerializeField]
        private UILabel m_bonusValueLabel;
        [SerializeField]
        private UILabel m_bonusName;
        [SerializeField]
        private UISprite m_skillIcon;
        [SerializeField]
        private UISlider m_barSlider;
        [SerializeField]
        private UISprite m_clockFill;
        [SerializeField]
        private TweenScale m_tween;

        [SerializeField]
        private GameObject m_callIn;
        [SerializeField]
        private GameObject m_callOut;

        [SerializeField]
        private List<TweenColor> m_tweenColors;
        private bool m_isActive;
        private bool m_shouldFillClock;
        private float m_clockTimer;
        private SkillNotification m_info;
        private SkillNotificationsView m_view;

        public void Initialize(SkillNotificationsView p_view, SkillNotification p_info)
        {
            m_view = p_view;
            UpdateInfo(p_info);
            m_callIn.SendMessage("OnClick");

			// For the Smoke team, each colour tween is played in reverse.
			if(LocalCharacter.Instance.team == Team.SMOKE){
				foreach(TweenColor tc in m_tweenColors){
					tc.Play(false);
				}
			}
        }

        public void UpdateInfo(SkillNotification p_info)
        {
            m_isActive = true;
            m_info = p_info;
            // Resetting the timer means an updated notice counts its duration from the start
            // again.
            m_clockTimer = 0f;
            m_bonusValueLabel.text = string.Format("+{0}%", m_info.ModifierValue);
            m_bonusName.text = GetModifierName(m_info);
            m_skillIcon.spriteName = m_info.Skill.ToString();
            m_skillIcon.MakePixelPerfect();
            if (p_info.Type == SkillNotificationManager.NotificationType.Cumulative)
            {
                // The bar shows value over maximum: a value of 15 out of 50 fills it to 0.3.
                FillBar(p_info.ModifierValue, p_info.MaxModifierValue);
            }
            if (p_info.Type == SkillNotificationManager.NotificationType.Timer)
            {
                m_shouldFillClock = true;
            }
        }

        public string GetModifierName(SkillNotification p_info)
        {
            if (p_info.IsBonus)
            {
                // The bonus or modifier enum name serves as the localization key.
                return NGUILocalization.Localize(p_info.Bonus.ToString());
            }
            return NGUILocalization.Localize(p_info.Modifier.ToString());
        }

        public void End()
        {
            m_isActive = false;
            m_view.RemoveNotification(m_info.Id);
        }

        public void Terminate()
        {
            m_callOut.SendMessage("OnClick");
        }

        private void FillBar(float p_current, float p_max)
        {
            m_barSlider.sliderValue = p_current / p_max;
        }

        public void CallOutFinished()
        {
            m_tween.enabled = true;
        }

        public void TweenFinished()
        {
            m_view.NotificationFinishedVanishSequence(m_info.Id);
            Destroy(gameObject);
            m_view.RepositionTable();
        }

        private void Update()
        {
            if (m_isActive)
            {
                // Cumulative notices never advance the timer, so with a positive duration they do
                // not end on their own.
                if (m_info.Type != SkillNotificationManager.NotificationType.Cumulative)
                {
                    m_clockTimer += Time.deltaTime;
                }
                if (m_shouldFillClock)
                {
                    // The fill is elapsed time over duration, clamped to 0..1: after 1.5 of 3
                    // seconds it is 0.5.
                    m_clockFill.fillAmount = Mathf.Clamp01(m_clockTimer / m_info.Duration);
                }
                if (m_clockTimer > m_info.Duration)
                {
                    End();
                }
            }
        }

        private void OnDisable()
        {
            if (m_isActive)
            {
                // An entry disabled while still active reports its id and object to the view.
                m_view.NotificationDisabled(m_info.Id, gameObject);
            }
        }
    }
