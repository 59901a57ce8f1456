/*
 * Shows a scrolling feed of HUD notifications: agent actions, self-caused deaths, and kills with a
 * weapon icon and a victim name. Each Notify call clones a hidden template row under a private
 * queue root, one row height below the last row, and raises a pending count. A coroutine started
 * at initialization uses up that count one row at a time, sliding the queue root up by a row
 * height along an animation curve. A hide timer is refreshed while rows slide and counts down when
 * idle. Update hides the view when the timer runs out, and destroys all rows once the view's alpha
 * tween has stayed near zero for over a tenth of a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationsHUDView : BallisticScreen
{
    [System.Serializable]
    public class _AgentPlayer
    {
        /// <summary>
        /// Template labels for the agent name; each row shows one of them, chosen by the agent's
        /// team.
        /// </summary>
        public UILabel AgentNameBlue;
        public UILabel AgentNameRed;
    }

    [System.Serializable]
    public class _ActionSelf
    {
        public GameObject Group;
        public UILabel ActionLabel;
    }

    [System.Serializable]
    public class _ActionVictim
    {
        public GameObject Group;
        public UISprite WeaponIcon;
        public UISprite WeaponIconGlow;
        public UILabel VictimNameBlue;
        public UILabel VictimNameRed;
    }

    /// <summary>
    /// Seconds the list stays up after the last slide ends; copied into m_timeToHide by Show and on
    /// every frame of a slide.
    /// </summary>
    [SerializeField]
    private float m_timeToShowList;

    [SerializeField]
    private GameObject m_notificationTemplate;
    [SerializeField]
    private float m_notificationHeight;
    [SerializeField]
    private float m_notificationShowTime;
    [SerializeField]
    private AnimationCurve m_notificationShowCurve;

    [SerializeField]
    private _AgentPlayer m_agentPlayer;
    [SerializeField]
    private _ActionSelf m_actionSelf;
    [SerializeField]
    private _ActionVictim m_actionVictim;

    [SerializeField]
    private AlphaBasedClipping m_compactView;
    [SerializeField]
    private AlphaBasedClipping m_expandedView;


    /// <summary>
    /// Every row created since the last ClearQueue, in creation order; rows are destroyed as a
    /// group, never one at a time.
    /// </summary>
    private List<GameObject> m_queue;
    /// <summary>
    /// Rows added but not yet slid into view; NewNotification adds one and QueueMoveRoutine removes
    /// one per slide.
    /// </summary>
    private int m_itemsToShow;
    private Transform m_queueRoot;
    /// <summary>
    /// Local position under the queue root for the next row; it starts one row height below the
    /// template and moves down one row height per row.
    /// </summary>
    private Vector3 m_nextNotificationPosition;
    /// <summary>
    /// Counts down in QueueMoveRoutine while nothing is pending; Update hides the view once it is
    /// negative.
    /// </summary>
    private float m_timeToHide;
    private bool m_initted;
    /// <summary>
    /// How long the alpha tween has been near zero while rows are still queued.
    /// </summary>
    private float m_timeInvisible;

    private TweenAlpha m_tween;

    /// <summary>
    /// Starts false, so SetCompactView(false) before any SetCompactView(true) returns without
    /// touching the clippers.
    /// </summary>
    private bool m_isCompact;

    public bool TestActionSelf;
    public bool TestActionVictim;
    
    protected new NotificationsHUDController m_controller
    {
        get { return base.m_controller as NotificationsHUDController; }
    }

    public override void Show()
    {
        // Restarting the hide countdown here keeps the list on screen for at least
        // m_timeToShowList seconds after each new row.
        ShowAndCheckVisibility(false);
        m_timeToHide = m_timeToShowList;
    }

    void Initialize()
    {
        // Runs once. It is called from Awake and again at the top of each Notify method, so rows
        // can be added even if Awake has not run yet.
        if ( m_initted )
            return;
        m_initted = true;
        // Activating the object first lets StartCoroutine below succeed, since Unity does not
        // start coroutines on inactive objects.
        gameObject.SetActive(true);
        m_queue = new List<GameObject>();
        // The template stays hidden and only its clones are shown; its child layout is the map
        // GetItem uses to find parts in each clone.
        m_notificationTemplate.SetActive(false);
        m_queueRoot = new GameObject("_queue_root").transform;
        m_queueRoot.parent = transform;
        m_queueRoot.localPosition = Vector3.zero;
        m_queueRoot.localScale = Vector3.one;
        m_tween = GetComponent<TweenAlpha>();
        // ClearQueue also sets the first row position, so it has to run after m_queue and
        // m_queueRoot exist.
        ClearQueue();
        StartCoroutine(QueueMoveRoutine());
    }

    protected override void Awake()
    {
        base.Awake();
        Initialize();
    }

    public void ClearQueue()
    {
        foreach ( GameObject go in m_queue )
        {
            if ( go != null )
                Destroy(go);
        }
        m_queue.Clear();
        // The root and the next position are reset together, so the first new row goes one height
        // below the template and lands exactly on the template's position after its slide.
        m_queueRoot.localPosition = Vector3.zero;
        m_nextNotificationPosition = m_notificationTemplate.transform.localPosition + m_notificationHeight * Vector3.down;
    }

    T GetItem<T>( GameObject p_object, GameObject p_item) where T : Component
    {
        return GetItem<T>(p_object, p_item.transform);
    }

    T GetItem<T>(GameObject p_object, Component p_item ) where T : Component
    {
        // Takes p_item's path under the template and finds the same path in the clone, so the
        // serialized template references can be reused for any cloned row.
        return p_object.transform.Find (TransformTools.GetPath( p_item, m_notificationTemplate.transform ) ).GetComponent<T>();
    }

    GameObject NewNotification(string p_name, string p_agentName, Team p_agentTeam)
    {
        GameObject go = Instantiate(m_notificationTemplate) as GameObject;
        go.name = p_name;
        go.transform.parent = m_queueRoot;
        go.transform.localScale = m_notificationTemplate.transform.localScale;
        go.transform.localPosition = m_nextNotificationPosition;
        // Example: with a height of 30 and the template at y 0, the first row goes to y -30 and
        // the second to y -60; each pending slide then lifts the root by 30.
        m_nextNotificationPosition += m_notificationHeight * Vector3.down;
        go.SetActive(true);
        m_queue.Add( go );
        // Each increment triggers one more slide in QueueMoveRoutine.
        m_itemsToShow++;

        UILabel label;
        if (p_agentTeam == Team.MFA)
        {
            label = GetItem<UILabel>(go, m_agentPlayer.AgentNameBlue);
        }
        else
        {
            label = GetItem<UILabel>(go, m_agentPlayer.AgentNameRed);
        }
        // Both name labels get the text, but only the one for the team is activated: the blue
        // label for MFA agents and the red label for any other team.
        GetItem<UILabel>(go, m_agentPlayer.AgentNameBlue).text = p_agentName;
        GetItem<UILabel>(go, m_agentPlayer.AgentNameRed).text = p_agentName;
        label.gameObject.SetActive(true);

        return go;
    }

    public void NotifyAction( string p_agent, Team p_team, NotificationsHUDController.ActionType p_action )
    {
        // Action types other than entering or leaving a room produce no row.
        switch (p_action)
        {
        case NotificationsHUDController.ActionType.EnteredRoom:
            NotifyActionSelf(p_agent, p_team, NGUILocalization.Localize("action_entered_room"));
            break;
        case NotificationsHUDController.ActionType.ExitedRoom:
            NotifyActionSelf(p_agent, p_team, NGUILocalization.Localize("action_exited_room"));
            break;
        }

    }

    public void NotifyDeath( string p_killer, Team p_killerTeam, NotificationsHUDController.DeathCategory p_weapon, string p_victim, Team p_victimTeam )
    {
        // Deaths with no separate killer appear as a single action line under the p_killer name;
        // all other categories show killer, weapon icon and victim.
        switch (p_weapon)
        {
        case NotificationsHUDController.DeathCategory.Fall:
            NotifyActionSelf(p_killer, p_killerTeam, NGUILocalization.Localize("died_fall"));
            break;
        case NotificationsHUDController.DeathCategory.Suicide:
            NotifyActionSelf(p_killer, p_killerTeam, NGUILocalization.Localize("died_suicide"));
            break;
        case NotificationsHUDController.DeathCategory.OutOfBounds:
            NotifyActionSelf(p_killer, p_killerTeam, NGUILocalization.Localize("died_outofbounds"));
            break;

        case NotificationsHUDController.DeathCategory.LastStand:
            NotifyActionSelf(p_killer, p_killerTeam, NGUILocalization.Localize("died_alone"));
            break;
        case NotificationsHUDController.DeathCategory.Smashed:
            NotifyActionSelf(p_killer, p_killerTeam, NGUILocalization.Localize("died_smashed"));
            break;

        case NotificationsHUDController.DeathCategory.ToxicGas:
            NotifyActionSelf(p_killer, p_killerTeam, NGUILocalization.Localize("died_toxicgas"));
            break;

        default:
            string weaponIcon = string.Empty;

            // Maps the category to a sprite name; both explosive categories share one icon, and
            // any category not listed falls back to the generic kill icon.
            switch ( p_weapon )
            {
            case NotificationsHUDController.DeathCategory.Explosive:
            case NotificationsHUDController.DeathCategory.Kamikaze:
                weaponIcon = "grenadier";
                break;
            case NotificationsHUDController.DeathCategory.Headshot:
                weaponIcon = "headshot";
                break;
            case NotificationsHUDController.DeathCategory.Longshot:
                weaponIcon = "longshot";
                break;
            case NotificationsHUDController.DeathCategory.MeleeSpecial:
                weaponIcon = "MeleeSpecial_HUD";
                break;
            case NotificationsHUDController.DeathCategory.Melee:
                weaponIcon = "Melee";
                break;
            default:
                weaponIcon = "kill";
                break;
            }
            NotifyActionVictim(p_killer, p_killerTeam, weaponIcon, p_victim, p_victimTeam);
            break;
        }
    }

    public void NotifyActionSelf( string p_agentName, Team p_agentTeam, string p_action )
    {
        Initialize();

        GameObject go = NewNotification("_notification_self", p_agentName, p_agentTeam);
        GetItem<Transform>(go, m_actionSelf.Group).gameObject.SetActive(true);
        GetItem<Transform>(go, m_actionVictim.Group).gameObject.SetActive(false);
        if (p_agentTeam == Team.MFA)
        {
            // The label's tween plays backward for MFA and forward for any other team, so each
            // side gets its own tween state.
            GetItem<UITweener>(go, m_actionSelf.ActionLabel).Play( false );
        }
        else
        {
            GetItem<UITweener>(go, m_actionSelf.ActionLabel).Play( true );
        }
        GetItem<UILabel>(go, m_actionSelf.ActionLabel).text = p_action;

        // Show runs after the row is built, so the hide timer restarts for this row.
        Show();
    }

    public void NotifyActionVictim( string p_agentName, Team p_agentTeam, string p_weaponType, string p_victimName, Team p_victimTeam )
    {
        Initialize();

        GameObject go = NewNotification("_notification_victim", p_agentName, p_agentTeam);
        GetItem<Transform>(go, m_actionSelf.Group).gameObject.SetActive(false);
        GetItem<Transform>(go, m_actionVictim.Group).gameObject.SetActive(true);

        bool red;
        if ( p_agentTeam == Team.MFA )
            red = false;
        else
            red = true;

        // The glow tween follows the killer's team: backward for MFA and forward otherwise.
        GetItem<UITweener>(go, m_actionVictim.WeaponIconGlow).Play(red);        

        GetItem<UISprite>(go, m_actionVictim.WeaponIcon).spriteName = p_weaponType;
        GetItem<UISprite>(go, m_actionVictim.WeaponIcon).MakePixelPerfect();
        // The generic kill icon takes the headshot glow sprite, and the comparison ignores case.
        // Example: kill gives headshot_glow, while longshot gives longshot_glow.
        if (p_weaponType.ToLower() == "kill")
        {
            p_weaponType = "headshot";
        }
        GetItem<UISprite>(go, m_actionVictim.WeaponIconGlow).spriteName = p_weaponType + "_glow";
        GetItem<UISprite>(go, m_actionVictim.WeaponIconGlow).MakePixelPerfect();

        UILabel label;
        // The victim label's colour follows the victim's team, independently of the killer's team.
        if ( p_victimTeam == Team.MFA )
        {
            label = GetItem<UILabel>(go, m_actionVictim.VictimNameBlue);
        }
        else
        {
            label = GetItem<UILabel>(go, m_actionVictim.VictimNameRed);
        }

        label.text = p_victimName;
        label.gameObject.SetActive(true);

        Show();
    }
	
    IEnumerator QueueMoveRoutine()
    {
        while ( true )
        {
            // wait until there's stuff to show
            while ( m_itemsToShow == 0 )
            {
                // The hide timer counts down only on idle frames.
                m_timeToHide -= Time.deltaTime;
                yield return null;
            }
            m_itemsToShow--;

            float elapsed = 0.0f;
            Vector3 from = m_queueRoot.transform.localPosition;
            // from and to are read again for each slide, so back-to-back slides chain on from
            // wherever the last one ended.
            Vector3 to = m_queueRoot.transform.localPosition + m_notificationHeight * Vector3.up;
            while ( elapsed < m_notificationShowTime )
            {
                elapsed += Time.deltaTime;
                // Elapsed over duration feeds the curve a value from 0 to about 1, and the curve's
                // output drives the lerp, so curve values outside 0 to 1 overshoot or undershoot
                // the target.
                float t = m_notificationShowCurve.Evaluate (elapsed / m_notificationShowTime);
                m_queueRoot.transform.localPosition = Vector3.Lerp (from, to, t);
                // Holding the hide timer full while sliding keeps the list visible through a burst
                // of rows.
                m_timeToHide = m_timeToShowList;
                yield return null;
            }
            // Snaps to the exact target, removing any curve or frame-step error before the next
            // slide.
            m_queueRoot.transform.localPosition = to;
        }
    }

    /// <summary>
    /// Enables each AlphaBasedClipping child, inactive ones included, whose TopRight equals that of
    /// the serialized compact or expanded view for the requested mode, and disables every other
    /// one. Matching compares TopRight values, not objects.
    /// </summary>
    public void SetCompactView( bool p_compact )
    {
        if (m_isCompact == p_compact)
            return;

        m_isCompact = p_compact;

        AlphaBasedClipping[] clippingViews = GetComponentsInChildren<AlphaBasedClipping>(true);
        foreach ( AlphaBasedClipping clipper in clippingViews )
        {
            if ( ( clipper.TopRight == m_compactView.TopRight && p_compact ) || ( clipper.TopRight == m_expandedView.TopRight && !p_compact ) )
            {
                clipper.enabled = true;
            }
            else
            {
                clipper.enabled = false;
            }
        }
    }
    

    void Update()
    {
        // Hides only when the countdown has expired and no slide is pending.
        if ( m_timeToHide < 0 && m_itemsToShow == 0 )
        {
            Hide();
        }
        // Once the alpha tween has stayed near zero with rows queued for over 0.1 seconds, the
        // rows are destroyed, so the next notification starts from an empty list.
        if ( m_queue.Count > 0 && m_tween.tweenFactor < 0.001f )
        {
            m_timeInvisible += Time.deltaTime;
            if ( m_timeInvisible > 0.1f )
            {
                ClearQueue();
            }
        }
        else
        {
            m_timeInvisible = 0;
        }

        // Inspector toggles that each post one sample row and then reset themselves.
        if (TestActionSelf)
        {
            TestActionSelf = false;
            NotifyActionSelf("Rook", (Team)Random.Range( 0, 2 ), "BROKE THE GAME");
        }
        if (TestActionVictim)
        {
            TestActionVictim = false;

            switch (Random.Range(0, 7))
            {
            case 0:
                NotifyActionVictim("Vesper", (Team)Random.Range(0, 2), "grenadier", "Rook", (Team)Random.Range(0, 2));
                break;
            case 1:
                NotifyActionVictim("Rook", (Team)Random.Range(0, 2), "headshot", "Quill", (Team)Random.Range(0, 2));
                break;
            case 2:
                NotifyActionVictim("Quill", (Team)Random.Range(0, 2), "longshot", "Vesper", (Team)Random.Range(0, 2));
                break;
            case 3:
                NotifyActionVictim("Vesper", (Team)Random.Range(0, 2), "MeleeSpecial_HUD", "Quill", (Team)Random.Range(0, 2));
                break;
            case 4:
                NotifyActionVictim("Quill", (Team)Random.Range(0, 2), "Melee", "Rook", (Team)Random.Range(0, 2));
                break;
            case 5:
                NotifyActionVictim("Rook", (Team)Random.Range(0, 2), "kill", "Moss", (Team)Random.Range(0, 2));
                break;
            }
        }
    }
}
