/*
 * Runs the capture-point HUD: two team score bars, a countdown timer, free-for-all score labels, a
 * row of capture-point icons and a queue of capture announcements. Points are cloned on demand
 * from a hidden template and lettered A, B, C… by index. They are kept in groups whose Spacing and
 * icon scales decide their target positions. Every frame, Update recomputes those targets, and
 * MovePoints eases each icon and its fill toward them. NotifyCapture only queues an announcement;
 * FeedbackUpdateRoutine plays the queued announcements one at a time from OnEnable until
 * OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CPModeHUDView : BallisticScreen
{
    #region Exposed members

    /// <summary>
    /// Inspector references for the capture announcement: call-in objects for each team, a shared
    /// call-out, the labels that receive the point letter, and Duration, the number of seconds the
    /// announcement stays up between its in and out animations.
    /// </summary>
    [System.Serializable]
    public class Feedbacks
    {
        public GameObject CallInRed;
        public GameObject CallInBlue;
        public GameObject CallOut;
        public GameObject BlueFeedbackRoot;
        public GameObject RedFeedbackRoot;

        public UILabel RedPointLabel;
        public UILabel BluePointLabel;

        public float Duration;
    }

    /// <summary>
    /// SetScore writes the Score label and the Fill and Glow fill amounts; UpdateBar eases
    /// CurrentScore toward TargetScore.
    /// </summary>
    [System.Serializable]
    public class Bar
    {
        public UISprite Fill;
        public UISprite Glow;

        public UILabel Score;

        [HideInInspector]
        public float CurrentScore;

        [HideInInspector]
        public float TargetScore;

        [HideInInspector]
        public float ScoreSpeed;

        [HideInInspector]
        public float LastUpdateTime;
    }

    /// <summary>
    /// The serialized fields point into one point's own hierarchy. The non-serialized fields are
    /// runtime state: Owner and IsClaimed come from the last SetPointStatus call, ClaimAmount is
    /// the fill target eased by MovePoints, and TargetPosition comes from RefreshPointsPositions.
    /// </summary>
    [System.Serializable]
    public class Point
    {
        public GameObject Root;
        public UITweener FirstTimeTween;
        public GameObject CallInEffectRed;
        public GameObject CallInEffectBlue;

        public UISprite FillBack;
        public UISprite FillFront;
        public UILabel Icon;

        public List<UITweener> TeamTweens;

        [System.NonSerialized]
        [HideInInspector]
        public bool IsClaimed;

        [System.NonSerialized]
        [HideInInspector]
        public bool IsShowing;

        [System.NonSerialized]
        [HideInInspector]
        public PointOwner Owner;

        [System.NonSerialized]
        [HideInInspector]
        public Team Contestant;

        [System.NonSerialized]
        [HideInInspector]
        public PointGroup Group;

        [System.NonSerialized]
        [HideInInspector]
        public float ClaimAmount;

        [System.NonSerialized]
        [HideInInspector]
        public Vector3 TargetPosition;
    }
    
    /// <summary>
    /// Root is the parent transform for the points in the group. Spacing is multiplied by the
    /// average x scale of two neighbouring points to give the gap between them.
    /// </summary>
    [System.Serializable]
    public class PointGroup
    {
        public GameObject Root;
        public float Spacing;
        public List<Point> Points;
    }

    /// <summary>
    /// Point holds the letter shown on the captured point's icon, copied when the announcement is
    /// queued.
    /// </summary>
    private struct FeedbackItem
    {
        public Team Team;
        public string Point;

        public FeedbackItem(Team p_team, string p_point)
        {
            this.Team = p_team;
            this.Point = p_point;
        }
    }

    #endregion

    #region Serialized members

    [SerializeField]
    private GameObject m_goCapturePoints;

    [SerializeField]
    private GameObject m_goFFA;

    [SerializeField]
    private List<UILabel> m_lblFFAScore;

    [SerializeField]
    private List<UILabel> m_lblFFAPosition;

    [SerializeField]
    private List<UILabel> m_timer;

    [SerializeField]
    private Feedbacks m_feedbacks;

    /// <summary>
    /// The public SetTeam recolours or replays these tweens for the local player's team.
    /// </summary>
    [SerializeField]
    private List<UITweener> TeamTweens;

    [SerializeField]
    private Bar m_redBar;

    [SerializeField]
    private Bar m_blueBar;

    /// <summary>
    /// Its Root is deactivated in Awake and cloned by AddPoint. Its other references are resolved
    /// to their counterparts inside each clone.
    /// </summary>
    [SerializeField]
    private Point m_pointTemplate;

    [SerializeField]
    private PointGroup m_redPoints;

    [SerializeField]
    private PointGroup m_bluePoints;

    [SerializeField]
    private PointGroup m_neutralPoints;

    /// <summary>
    /// Fraction of the remaining distance per second, scaled by frame time, used when MovePoints
    /// moves icons to their targets.
    /// </summary>
    [SerializeField]
    private float m_pointsMoveDamping;

    #endregion

    #region Private attributes

    /// <summary>
    /// Index i is the server's point index and carries the letter 'A' + i. Both AddPoint and the
    /// growth loops append to it in order.
    /// </summary>
    private List<Point> m_points;
    /// <summary>
    /// Filled by NotifyCapture, drained one item at a time by FeedbackUpdateRoutine, and cleared by
    /// Hide.
    /// </summary>
    private Queue<FeedbackItem> m_feedbackQueue;

    #region Testing stuff
    /// <summary>
    /// When set, Update pushes the Test* values through the public setters on every frame.
    /// </summary>
    public bool IsTesting;

    public Team TestTeam;
    public int TestTimer;
    public int TestRedScore;
    public int TestBlueScore;

    public bool TestPointStatus;
    public int TestPointIndex;
    public bool TestPointClaimed;
    public PointOwner TestPointOwner;
    public PointOwner TestPointContestant;
    public float TestPointClaimAmount;
    #endregion

    #endregion

    #region Public members

    #region Class private members

    protected CPModeHUDController m_controller { get { return base.m_controller as CPModeHUDController; } }

    #endregion

    /// <summary>
    /// Drops pending announcements so none play after hiding, then triggers the call-out through
    /// its OnClick handler. It does nothing if the view is already inactive in the hierarchy.
    /// </summary>
    public override void Hide()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (m_feedbackQueue != null)
        {
            m_feedbackQueue.Clear();
        }

        m_feedbacks.CallOut.SendMessage("OnClick");
    }

    private void UpdateBar(Bar p_bar)
    {
        float p_newScore = p_bar.CurrentScore + (p_bar.ScoreSpeed * Time.deltaTime);
        // Lerps with t = 0.5 × frame time. At 60 fps that is about 0.0083, so each frame closes
        // under 1% of the gap to TargetScore, and the result is clamped at zero.
        p_bar.CurrentScore = Mathf.Max(0, Mathf.Lerp(p_newScore, p_bar.TargetScore, 0.5f * Time.deltaTime));
        p_bar.Score.text = Mathf.RoundToInt(p_bar.CurrentScore).ToString();
    }

    public void SetFFAScore(int p_score, int p_position)
    {
        for (int i = 0; i < m_lblFFAPosition.Count; i++)
        {
            m_lblFFAPosition[i].text = p_position.ToString();
        }

        for (int j = 0; j < m_lblFFAScore.Count; j++)
        {
            m_lblFFAScore[j].text = p_score.ToString();
        }
    }

    public void SetScore(Team p_team, int p_score, float p_ratio)
    {
        Bar p_bar;
        // MFA drives the blue bar; any other team drives the red bar.
        if (p_team == Team.MFA)
        {
            p_bar = m_blueBar;
        }
        else
        {
            p_bar = m_redBar;
        }

        // Maps a ratio from 0 to 1 onto fills from 0.04 to 0.94, so a small nonzero score still
        // shows. For example, a ratio of 0.5 gives a fill of 0.49. Ratios of 0.001 or less give an
        // empty bar, and ratios of 0.999 or more give a full bar.
        float p_rectSize = Mathf.Lerp(0.04f, 0.94f, p_ratio);
        if (p_ratio <= 0.001f)
        {
            p_rectSize = 0;
        }
        if (p_ratio >= 0.999f)
        {
            p_rectSize = 1;
        }

        p_bar.Score.text = p_score.ToString();
        p_bar.Fill.fillAmount = p_rectSize;
        p_bar.Glow.fillAmount = p_rectSize;
    }

    public void SetTimer(int p_seconds)
    {
        // Negative time shows as 0:00. For example, 125 seconds becomes "2:05", because the
        // seconds are zero-padded to two digits.
        p_seconds = Mathf.Max(p_seconds, 0);
        foreach (UILabel p_label in m_timer)
        {
            p_label.text = string.Format("{0}:{1:00}", p_seconds / 60, p_seconds % 60);
        }
    }

    /// <summary>
    /// A TweenColor on a UISprite is not animated: the sprite takes the tween's from colour for MFA
    /// and its to colour otherwise. Other tweens play in reverse for MFA and forward for any other
    /// team.
    /// </summary>
    private void SetTeam(Team p_team, List<UITweener> p_teamTweens)
    {
        foreach (UITweener p_tween in p_teamTweens)
        {
            UISprite p_sprite = p_tween.GetComponent<UISprite>();
            if (p_sprite != null && p_tween is TweenColor)
            {
                if (p_team == Team.MFA)
                {
                    p_sprite.color = (p_tween as TweenColor).from;
                }
                else
                {
                    p_sprite.color = (p_tween as TweenColor).to;
                }

            }
            else if (p_team == Team.MFA)
            {
                p_tween.Play(false);
            }
            else
            {
                p_tween.Play(true);
            }
        }
    }

    public void SetTeam(Team p_team)
    {
        SetTeam(p_team, TeamTweens);
    }

    private int PointSortFunction(Point p_left, Point p_right)
    {
        // Orders points by their letter text, so A comes before B. This keeps layout order stable
        // however points joined the group.
        return p_left.Icon.text.CompareTo(p_right.Icon.text);
    }

    private void RefreshPointsPositions(PointGroup p_group)
    {
        p_group.Points.Sort(PointSortFunction);
        float p_width = 0;
        for (int i = 1; i < p_group.Points.Count; i++)
        {
            // Total row width is the sum, over each pair of neighbours, of Spacing times their
            // average x scale. This sum includes hidden points.
            p_width += p_group.Spacing * (p_group.Points[i - 1].FirstTimeTween.transform.localScale.x + p_group.Points[i].FirstTimeTween.transform.localScale.x) / 2;
        }

        // The red group starts at the origin and grows right, the blue group ends at the origin,
        // and any other group is centred. For example, three points of scale 1 with Spacing 40
        // give a width of 80, so a neutral row sits at −40, 0 and 40.
        Vector3 p_p0 = p_group == m_redPoints ?
            new Vector3(0f, 0f, 0f) :
            (p_group == m_bluePoints ?
                new Vector3(-p_width, 0f, 0f) :
                new Vector3(-p_width / 2, 0f, 0f));

        for (int i = 0; i < p_group.Points.Count; i++)
        {
            // Hidden points get no new target, and the next shown point is placed relative to the
            // last shown one.
            if (!p_group.Points[i].IsShowing)
            {
                continue;
            }

            if (i == 0)
            {
                p_group.Points[i].TargetPosition = p_p0;
            }
            else
            {
                float p_delta = p_group.Spacing;
                p_delta *= (p_group.Points[i - 1].FirstTimeTween.transform.localScale.x + p_group.Points[i].FirstTimeTween.transform.localScale.x) / 2;
                p_group.Points[i].TargetPosition = p_p0 + p_delta * Vector3.right;
            }
            p_p0 = p_group.Points[i].TargetPosition;
        }
    }

    private void MovePoints()
    {
        if (m_points == null)
        {
            return;
        }

        for (int i = 0; i < m_points.Count; i++)
        {
            // Exponential easing scaled by frame time. Positions use m_pointsMoveDamping, and
            // front fills move toward ClaimAmount at a fixed rate of 2.
            m_points[i].Root.transform.localPosition = Vector3.Lerp(m_points[i].Root.transform.localPosition, m_points[i].TargetPosition, m_pointsMoveDamping * Time.deltaTime);
            m_points[i].FillFront.fillAmount = Mathf.Lerp(m_points[i].FillFront.fillAmount, m_points[i].ClaimAmount, 2f * Time.deltaTime);
        }
    }

    private void RefreshPointsPositions()
    {
        RefreshPointsPositions(m_redPoints);
        RefreshPointsPositions(m_bluePoints);
        RefreshPointsPositions(m_neutralPoints);
    }

    public void SetPointStatus(int p_pointIndex, PointOwner p_owner, PointOwner p_contestant, float p_claimAmount)
    {
        // A claim of 1 or more means the capture is complete, so the call re-enters with the
        // contestant as owner and no claim in progress. For example, (2, NEUTRAL, MFA, 1) becomes
        // (2, MFA, MFA, 0).
        if (p_claimAmount >= 1f)
        {
            SetPointStatus(p_pointIndex, p_contestant, p_contestant, 0f);
            return;
        }

        if (m_points == null)
        {
            return;
        }

        // Creates any missing points up to the index, so an unseen index 3 on a list of two adds C
        // and D. Each AddPoint call sets its new point to neutral through this same method.
        while (p_pointIndex >= m_points.Count)
        {
            AddPoint();
        }
        Point p_point = m_points[p_pointIndex];
        bool p_claimed = p_owner != PointOwner.NEUTRAL;
        // p_show is always true, so every point passed here becomes visible.
        bool p_show = true;

        if (!p_point.IsShowing && p_show)
        {
            p_point.IsShowing = true;
        }
        else if (p_point.IsShowing && !p_show)
        {
            p_point.IsShowing = false;
        }

        // The target group is always the neutral one. A point moves, and the whole layout is
        // recomputed, only when its current group differs, which for a new point is while Group is
        // still null.
        PointGroup p_group = m_neutralPoints;
        if (p_group != p_point.Group)
        {
            if (p_point.Group != null)
            {
                p_point.Group.Points.Remove(p_point);
            }
            p_group.Points.Add(p_point);
            p_point.Group = p_group;
            p_point.Root.transform.parent = p_group.Root.transform;
            RefreshPointsPositions();
        }

        if (p_claimed)
        {
            p_point.FillBack.gameObject.SetActive(true);
            p_point.FillBack.fillAmount = 1f;
            // The point is retinted only when the owner differs from the one stored by the
            // previous call.
            if (p_owner != p_point.Owner)
            {
                SetTeam(p_owner == PointOwner.MFA ? Team.MFA : Team.SMOKE, p_point.TeamTweens);
            }
        }
        else
        {
            p_point.FillBack.gameObject.SetActive(false);
            p_point.FillBack.fillAmount = 0f;
        }

        
        if (p_claimAmount > 0)
        {
            p_point.FillFront.gameObject.SetActive(true);
            // Maps the claim from 0 to 1 onto a fill target from 0.1 to 0.95, so 0.5 gives 0.525.
            // MovePoints eases toward this target. The fill tween runs in reverse when MFA is
            // contesting and forward otherwise.
            p_point.ClaimAmount = Mathf.Lerp(0.1f, 0.95f, p_claimAmount);
            UITweener p_tween = p_point.FillFront.GetComponent<UITweener>();
            if (p_contestant == PointOwner.MFA)
            {
                p_tween.Play(false);
            }
            else
            {
                p_tween.Play(true);
            }
            p_point.FirstTimeTween.Play(true);
        }
        else
        {
            p_point.FillFront.fillAmount = 0f;
            p_point.FillFront.gameObject.SetActive(false);
            p_point.FirstTimeTween.Play(false);
        }

        // Fires a call-in effect when the claimed state flips or the owner changes while claimed.
        // Because only MFA selects the blue effect, a point that returns to neutral fires the red
        // one. Each effect fires only if it is active in the hierarchy.
        if (p_claimed != p_point.IsClaimed || (p_point.IsClaimed && p_point.Owner != p_owner))
        {
            if (p_owner == PointOwner.MFA)
            {
                if (p_point.CallInEffectBlue.activeInHierarchy)
                {
                    p_point.CallInEffectBlue.SendMessage("OnClick");
                }
            }
            else
            {
                if (p_point.CallInEffectRed.activeInHierarchy)
                {
                    p_point.CallInEffectRed.SendMessage("OnClick");
                }
            }
        }

        p_point.Owner = p_owner;
        p_point.IsClaimed = p_claimed;
    }

    /// <summary>
    /// Returns before Awake has created the queue or list. It adds points as needed so the index
    /// has a letter, and queues that letter for FeedbackUpdateRoutine to show later.
    /// </summary>
    public void NotifyCapture(int p_index, Team p_team)
    {
        if (m_feedbackQueue == null)
        {
            return;
        }

        if (m_points == null)
        {
            return;
        }

        while (p_index >= m_points.Count)
        {
            AddPoint();
        }
        m_feedbackQueue.Enqueue(new FeedbackItem(p_team, m_points[p_index].Icon.text));
    }

    /// <summary>
    /// Clones the template root and resolves each of the template's references through
    /// TransformTools.GetSame, using the clone, the template root and the template's own reference.
    /// </summary>
    private void AddPoint()
    {
        int p_newID = m_points.Count;
        Point p_newPoint = new Point();
        p_newPoint.Root = GameObject.Instantiate(m_pointTemplate.Root) as GameObject;
        p_newPoint.FirstTimeTween = TransformTools.GetSame<UITweener>(p_newPoint.Root, m_pointTemplate.Root, m_pointTemplate.FirstTimeTween);
        p_newPoint.CallInEffectRed = TransformTools.GetSame(p_newPoint.Root, m_pointTemplate.Root, m_pointTemplate.CallInEffectRed);
        p_newPoint.CallInEffectBlue = TransformTools.GetSame(p_newPoint.Root, m_pointTemplate.Root, m_pointTemplate.CallInEffectBlue);
        p_newPoint.FillBack = TransformTools.GetSame<UISprite>(p_newPoint.Root, m_pointTemplate.Root, m_pointTemplate.FillBack);
        p_newPoint.FillFront = TransformTools.GetSame<UISprite>(p_newPoint.Root, m_pointTemplate.Root, m_pointTemplate.FillFront);
        p_newPoint.Icon = TransformTools.GetSame<UILabel>(p_newPoint.Root, m_pointTemplate.Root, m_pointTemplate.Icon);
        // Index 0 becomes "A" and index 25 becomes "Z"; indices from 26 up give the characters
        // that follow 'Z'.
        p_newPoint.Icon.text = ((char)('A' + p_newID)).ToString();

        p_newPoint.TeamTweens = new List<UITweener>();
        foreach (UITweener p_tween in m_pointTemplate.TeamTweens)
        {
            p_newPoint.TeamTweens.Add(TransformTools.GetSame<UITweener>(p_newPoint.Root, m_pointTemplate.Root, p_tween));
        }

        m_points.Add(p_newPoint);
        p_newPoint.Root.name += "_" + p_newPoint.Icon.text;
        p_newPoint.Root.transform.parent = m_neutralPoints.Root.transform;
        p_newPoint.Root.transform.localPosition = Vector3.zero;
        p_newPoint.Root.transform.localScale = Vector3.one;
        // The clone is inactive because the template root was deactivated in Awake, so it is
        // switched on here.
        p_newPoint.Root.gameObject.SetActive(true);

        // Group is still null at this point, so this call adds the point to the neutral group and
        // lays the row out again.
        SetPointStatus(p_newID, PointOwner.NEUTRAL, PointOwner.NEUTRAL, 0f);
    }

    /// <summary>
    /// Starts a fresh list and creates p_numPoints points lettered from A.
    /// </summary>
    public void InitPoints(int p_numPoints)
    {
        m_points = new List<Point>();

        for (int i = 0; i < p_numPoints; i++)
        {
            AddPoint();
        }
    }

    #endregion

    #region Mono/NGUI

    protected override void Awake()
    {
        base.Awake();

        // When the template lists no team tweens, every TweenColor under its root is used except
        // the front fill's tween. SetPointStatus drives that tween separately from the contestant.
        if (m_pointTemplate.TeamTweens == null || m_pointTemplate.TeamTweens.Count == 0)
        {
            m_pointTemplate.TeamTweens = new List<UITweener>(m_pointTemplate.Root.GetComponentsInChildren<TweenColor>());
            m_pointTemplate.TeamTweens.Remove(m_pointTemplate.FillFront.GetComponent<UITweener>());
        }

        // Hides the template so only its clones appear. The list and queue are created here so the
        // public methods can run after Awake.
        m_pointTemplate.Root.SetActive(false);
        m_points = new List<Point>();
        m_feedbackQueue = new Queue<FeedbackItem>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Starts the announcement loop on every enable; OnDisable stops it with StopAllCoroutines.
        StartCoroutine(FeedbackUpdateRoutine());
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        StopAllCoroutines();

        if (m_feedbacks.CallOut != null && m_feedbacks.CallOut.activeInHierarchy)
        {
            // DontRequireReceiver avoids an error if the call-out has no OnClick receiver.
            m_feedbacks.CallOut.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    private IEnumerator FeedbackUpdateRoutine()
    {
        while (true)
        {
            // Polls once per frame until NotifyCapture queues something.
            while (m_feedbackQueue.Count == 0)
            {
                yield return null;
            }

            FeedbackItem p_item = m_feedbackQueue.Dequeue();
            if (p_item.Team == Team.MFA)
            {
                m_feedbacks.BluePointLabel.text = p_item.Point;
                m_feedbacks.CallInBlue.SendMessage("OnClick");
            }
            else
            {
                m_feedbacks.RedPointLabel.text = p_item.Point;
                m_feedbacks.CallInRed.SendMessage("OnClick");
            }

            // Wait for fall in animation to end
            yield return new WaitForSeconds(1.25f);

            // Wait for point view to end
            yield return new WaitForSeconds(m_feedbacks.Duration);

            m_feedbacks.CallOut.SendMessage("OnClick");

            // Wait for call out animation
            yield return new WaitForSeconds(1.25f);
        }
    }

    private void Update()
    {
        if (IsTesting)
        {
            // Make sure we have points to test
            if (m_points == null || m_points.Count == 0)
            {
                // Test mode needs something to show, so it creates points A to E.
                InitPoints(5);
            }

            // Set team
            this.SetTeam(TestTeam);

            // Set Timer
            SetTimer(TestTimer);

            // Set Scores
            SetScore(Team.MFA, TestBlueScore, (float)TestBlueScore / 200);
            SetScore(Team.SMOKE, TestRedScore, (float)TestRedScore / 200);

            if (TestPointStatus)
            {
                // Cleared before applying, so each tick of the checkbox sends a single status
                // update.
                TestPointStatus = false;

                // Set Points
                SetPointStatus(TestPointIndex, TestPointOwner, TestPointContestant, TestPointClaimAmount);
            }
        }
        // Runs whether or not testing is on, so icons keep easing toward the latest layout.
        RefreshPointsPositions();
        MovePoints();
    }
	#endregion
}
