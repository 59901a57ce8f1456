/*
 * Shows stacked score and weapon-boost notification popups, plus show/hide call-outs for the
 * invincible, low-ammo and no-ammo states. NotifyScore and NotifyBoost start NotifyRoutine. It
 * builds localized text, pushes every popup already on screen up one VerticalSpacing step, and
 * clones NotificationRoot as a new popup at the bottom slot. After a short delay it sends OnClick
 * to the clone's CallIn. Update then watches each started popup and destroys it once one of its
 * direct children has gone inactive. The three collections are shared between the coroutine and
 * Update: m_activeActions, m_playingActions and m_heights.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Branevia.Ballistic.Utils.Localization;


public class ActionFeedbackHUDView : BallisticScreen {
    
    /// <summary>
    /// Selects how NotifyRoutine formats its text: Points uses a score-event key, WeaponBoost uses
    /// a nickname.
    /// </summary>
    private enum ActionFeedbackType
    {
        None,
        Points,
        WeaponBoost,
    }

	public GameObject CallIn;
	public GameObject NotificationRoot;
	public UILabel NotificationLabel;
	public List<UITweener> TeamTweens;
	public float VerticalSpacing;
	
    public GameObject InvincibleCallIn;
    public GameObject InvincibleCallOut;
    
    public GameObject LowAmmoCallIn;
    public GameObject LowAmmoCallOut;

    public GameObject NoAmmoCallIn;
    public GameObject NoAmmoCallOut;

    public UILabel LowAmmoLabel;

    /// <summary>
    /// Every spawned popup, used to shift older popups upward when a new one arrives; entries are
    /// removed in Update when the popup is destroyed.
    /// </summary>
    private List<GameObject> m_activeActions;
    /// <summary>
    /// Popups whose CallIn has been triggered; only these are checked for removal in Update.
    /// </summary>
    private List<GameObject> m_playingActions;
    
    /// <summary>
    /// Stack slot per popup, counted in VerticalSpacing steps above the template: 0 when spawned,
    /// plus 1 for each later notification.
    /// </summary>
    private Dictionary<GameObject, int> m_heights;
	
    /// <summary>
    /// Guards that stop a Show call from replaying its call-in while that state is already
    /// displayed.
    /// </summary>
    private bool m_showingInvincible;
    private bool m_showingLowAmmo;
    private bool m_showingNoAmmo;

    /// <summary>
    /// When IsTesting and DoTest are both set, Update sends two NotifyScore calls built from these
    /// Test values and clears DoTest.
    /// </summary>
    public bool IsTesting;
    public Team TestTeam;
    public ScoreSystem.Event TestEvent;
    public int TestXP;
    public int TestParam;
    public bool DoTest;
    
    protected ActionFeedbackHUDController m_controller
    {
        get { return base.m_controller as ActionFeedbackHUDController; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_activeActions = new List<GameObject>();
        m_playingActions = new List<GameObject>();

        m_heights = new Dictionary<GameObject, int>();
    }
    
    private void AnimationFinished()
    {
    }

    /// <summary>
    /// Returns the key suffix that NotifyRoutine prefixes with "action_". All three kill-streak
    /// events share "kill_streak_n", and their number comes from the count format argument. Events
    /// not listed give "action_unknown".
    /// </summary>
    private string GetLocalizationKeyForEvent(ScoreSystem.Event p_scoreEvent)
    {
        switch (p_scoreEvent)
        {
            default:
                return "unknown";

            case ScoreSystem.Event.MultiKill:
                return "multi_kill";

            case ScoreSystem.Event.DoubleKill:
                return "double_kill";

            case ScoreSystem.Event.TripleKill:
                return "triple_kill";

            case ScoreSystem.Event.HeadShot:
                return "headshot";

            case ScoreSystem.Event.Backstab:
                return "backstab";

            case ScoreSystem.Event.Kill:
                return "kill";

            case ScoreSystem.Event.KillAssist:
                return "kill_assist";

            case ScoreSystem.Event.CriticalKillAssist:
                return "critical_kill_assist";

            case ScoreSystem.Event.KillStreak5:
                return "kill_streak_n";

            case ScoreSystem.Event.KillStreak10:
                return "kill_streak_n";

            case ScoreSystem.Event.KillStreak25:
                return "kill_streak_n";

            case ScoreSystem.Event.ExpertKill:
                return "expert_kill";

            case ScoreSystem.Event.DefenseKill:
                return "defense_kill";

            case ScoreSystem.Event.MarksmanHeadshot:
                return "marksman_headshot";

            case ScoreSystem.Event.AvengerKill:
                return "avenger_kill";

            case ScoreSystem.Event.SaviorKill:
                return "savior_kill";
        }
    }

    public void NotifyScore(Team p_team, ScoreSystem.Event p_event, int p_points, int p_killStreakAmount)
	{
        // Coroutines cannot be started on an inactive GameObject, so notifications are dropped
        // while the HUD is hidden.
        if(gameObject.activeInHierarchy == false)
            return;
		StartCoroutine(NotifyRoutine(p_team, GetLocalizationKeyForEvent(p_event), p_points, p_killStreakAmount, ActionFeedbackType.Points));
	}

    public void NotifyBoost(Team p_team, string p_nickname, int p_points, int p_killStreakAmount)
    {
        if (gameObject.activeInHierarchy == false)
            return;
        // The nickname travels in the notification-text argument and becomes the first format
        // argument of the boost string.
        StartCoroutine(NotifyRoutine(p_team, p_nickname, p_points, p_killStreakAmount, ActionFeedbackType.WeaponBoost));
    }

    private IEnumerator NotifyRoutine(Team p_team, string p_notification, int p_points, int p_count, ActionFeedbackType p_type)
	{
        string notificationText = string.Empty;
        switch (p_type)
        {
            case ActionFeedbackType.Points:
                // Example: KillStreak5 with count 5 localizes "action_kill_streak_n" and puts 5
                // into {0}. It then appends a space and "action_plus_points" formatted with the
                // points. With a count of 0 or less, the localized text is used unformatted.
                notificationText = NGUILocalization.Localize("action_" + p_notification);
                if (p_count > 0)
                {
                    notificationText = string.Format(notificationText, p_count);
                }
                notificationText = notificationText + ' ' + string.Format(NGUILocalization.Localize("action_plus_points"), p_points);
                break;

            case ActionFeedbackType.WeaponBoost:
                // A count above 1 picks the plural string. Both forms get the nickname as {0} and
                // the points as {1}.
                if (p_count > 1)
                    notificationText = string.Format(NGUILocalization.Localize("weapon_boost_notification_plural"), p_notification, p_points);
                else
                    notificationText = string.Format(NGUILocalization.Localize("weapon_boost_notification"), p_notification, p_points);
                break;
        }
        

        // Duration of the upward shift tween; the call-in delay below is derived from it.
        const float MOVE_TIME = 0.3f;
        
		// Example: popups at heights 0 and 1 move to 1 and 2 spacing steps above the template over
		// 0.3 s. Destroyed entries read as null and are skipped.
		foreach(var activeAction in m_activeActions)
		{
            if (activeAction == null)
            {
                continue;
            }
			m_heights[activeAction]++;
			TweenPosition.Begin(activeAction, MOVE_TIME, NotificationRoot.transform.localPosition + m_heights[activeAction] * VerticalSpacing * Vector3.up);
		}

        // The clone takes the template's parent and local transform, so it appears in slot 0 where
        // the older popups just moved away from.
        GameObject action = Instantiate(NotificationRoot) as GameObject;
		action.transform.parent = NotificationRoot.transform.parent;
		action.transform.localPosition = NotificationRoot.transform.localPosition;
		action.transform.localRotation = NotificationRoot.transform.localRotation;
		action.transform.localScale = NotificationRoot.transform.localScale;
		
        TransformTools.GetSame<UILabel>(action, NotificationRoot, NotificationLabel).text = notificationText;
		foreach(var tween in TeamTweens)
		{
			if(tween == null)
                continue;
		    UITweener tweener = TransformTools.GetSame<UITweener>(action, NotificationRoot, tween); 
			// Team colour is chosen by tween direction: MFA plays each team tween in reverse, any
			// other team plays it forward.
			if(p_team ==  Team.MFA)
			    tweener.Play(false);
			else
			    tweener.Play(true);
        }
        
		// The popup is registered before the delay, so a notification arriving during the wait
		// also pushes it up.
		m_activeActions.Add(action);
		m_heights[action] = 0;
		
		// Waits 0.2 s, 0.1 s before the shift tween ends, then starts the clone's call-in
		// animation.
		yield return new WaitForSeconds(MOVE_TIME - 0.1f);
		
		TransformTools.GetSame(action, NotificationRoot, CallIn).SendMessage("OnClick");
        m_playingActions.Add(action);
    }

    /// <summary>
    /// Each Show is ignored while its state is already shown. Each Hide always sends its call-out
    /// and clears the flag, even if the state was never shown.
    /// </summary>
    public void ShowInvincible()
    {
        if (gameObject.activeInHierarchy == false)
            return;
        if (m_showingInvincible)
            return;
        m_showingInvincible = true;

        InvincibleCallIn.SendMessage("OnClick");
    }

    public void HideInvincible()
    {
        if (gameObject.activeInHierarchy == false)
            return;
        InvincibleCallOut.SendMessage("OnClick");
        m_showingInvincible = false;
    }

    public void ShowLowAmmo()
    {
        if (gameObject.activeInHierarchy == false)
            return;
        if (m_showingLowAmmo)
            return;
        m_showingLowAmmo = true;

        // The low-ammo text is rebuilt on every show by formatting the label's UILocalize string
        // with the localized name of the current Reload key binding.
        LowAmmoLabel.text = string.Format(NGUILocalization.Localize(LowAmmoLabel.GetComponent<UILocalize>().key), LocalizationFacade.GetLocalizedKeyNameByKeyCode(OptionControls.GetKeyCode(KeyType.Reload))); 
        LowAmmoCallIn.SendMessage("OnClick");
    }

    public void HideLowAmmo()
    {
        if (gameObject.activeInHierarchy == false)
            return;
        LowAmmoCallOut.SendMessage("OnClick");
        m_showingLowAmmo = false;
    }

    public void ShowNoAmmo()
    {
        if (gameObject.activeInHierarchy == false)
            return;
        if (m_showingNoAmmo)
            return;
        m_showingNoAmmo = true;

        NoAmmoCallIn.SendMessage("OnClick");
    }

    public void HideNoAmmo()
    {
        if (gameObject.activeInHierarchy == false)
            return;
        NoAmmoCallOut.SendMessage("OnClick");
        m_showingNoAmmo = false;
    }

    private void Update()
    {
        if (IsTesting && DoTest)
        {
            DoTest = false;
            NotifyScore(TestTeam, TestEvent, TestXP, TestParam);
            NotifyScore(TestTeam, TestEvent, TestXP, TestParam);
        }

        // Scans each playing popup's direct children. At the first inactive child, the popup is
        // removed from both lists and destroyed, and i steps back because RemoveAt shifted the
        // later entries down.
        for (int i = 0; i < m_playingActions.Count; ++i)
        {
            foreach (Transform child in m_playingActions[i].transform)
            {
                if (child.gameObject.activeSelf == true)
                    continue;

                m_activeActions.Remove(m_playingActions[i]);
                Destroy(m_playingActions[i]);
                m_playingActions.RemoveAt(i);
                i--;
                break;
            }
        }
    }
}
