/*
 * Positions and shows the shared tooltip screen, swapping which content component is visible by
 * tooltip type. A dictionary built from the serialized list maps each type to its configuration,
 * which supplies the content, the background size and the offsets. The controller calls SetType
 * and then fills Content. Show then places the tooltip beside the owner, on whichever side keeps
 * it left of m_screenMiddleOffset, and points an arrow at the owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class TooltipView : BallisticScreen
{
    [SerializeField]
    private float m_screenMiddleOffset = 600.0f;
    /// <summary>
    /// Every placement forces the tooltip to this local z.
    /// </summary>
    [SerializeField]
    private float m_tooltipZPos = -700.0f;

    /// <summary>
    /// Indexed by TooltipArrowPosition, so the list order must be Left, Top, Right, Bottom.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_tooltipArrows;

    [SerializeField]
    private UISprite m_bgSprite;

    [SerializeField]
    private List<TooltipConfiguration> m_configurations;
    /// <summary>
    /// Built from m_configurations on the first Initialize.
    /// </summary>
    private Dictionary<TooltipType, TooltipConfiguration> m_configs;

    private TooltipConfiguration m_currentTooltipConfig;

    /// <summary>
    /// Assigned only in Show. When the controller calls SetType before Show, this still holds the
    /// previous owner.
    /// </summary>
    private GameObject m_owner;

    private bool m_initialized;
    /// <summary>
    /// The owner recorded at the last content clear done in SetType.
    /// </summary>
    private GameObject m_previousOwner;

    protected TooltipController m_controller { get { return (base.m_controller as TooltipController); } }
    /// <summary>
    /// Null until SetType has run, and Show needs it set.
    /// </summary>
    public TooltipComponent Content { get; private set; }

    protected override void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        // Guards against building the dictionary twice, which would make Add throw on the repeated
        // types.
        if (m_initialized)
        {
            return;
        }

        //Create Configs index
        m_configs = new Dictionary<TooltipType, TooltipConfiguration>();
        for (int i = 0; i < m_configurations.Count; i++)
        {
            // Dictionary.Add throws if two configurations share a Type.
            m_configs.Add(m_configurations[i].Type, m_configurations[i]);
        }

        m_initialized = true;
    }

    private TooltipConfiguration GetTooltipConfiguration(TooltipType p_type)
    {
        // Lets a lookup that comes before Awake still build the index.
        if (m_configs == null)
        {
            Initialize();
        }

        if (m_configs.ContainsKey(p_type))
        {
            return m_configs[p_type];
        }
        Debug.Log("[TooltipComponent.GetTooltipConfiguration] No configuration found for type!");
        // Callers get null here, so SetType needs a configuration for every type it is asked to
        // show.
        return null;
    }

    public void SetType(TooltipType p_type)
    {
        if (m_currentTooltipConfig != null)
        {
            // Clears only when no owner has been recorded yet or the owner has changed since the
            // last clear, so the same owner keeps its content.
            if (m_previousOwner == null || m_previousOwner != m_owner)
            {
                m_previousOwner = m_owner;
                ClearContents();
            }
        }

        m_currentTooltipConfig = GetTooltipConfiguration(p_type);
        Content = m_currentTooltipConfig.Content;
        // The background's scale is the tooltip size, and PositionTooltip later reads its x as the
        // tooltip width.
        m_bgSprite.transform.localScale = new Vector3(m_currentTooltipConfig.TooltipSize.x, m_currentTooltipConfig.TooltipSize.y, 1);
    }

    public void ClearContents()
    {
        // Nothing to clear before the configurations have been indexed.
        if (m_configs == null)
        {
            return;
        }
        // The bound is the dictionary's count while the index runs over the list, and these match
        // when every type is distinct.
        for (int i = 0; i < m_configs.Count; i++)
        {
            m_configurations[i].Content.gameObject.SetActive(false);
        }
    }

    public override void Hide()
    {
        base.Hide();
        // Hides the content components too, so a later Show activates only the current one.
        ClearContents();
    }

    public void Show(GameObject p_owner, Transform p_boundsDefiner)
    {
        m_owner = p_owner;
        // Positioning comes before showing, so the tooltip first appears at its final place.
        PositionTooltip(p_boundsDefiner);
        
        Content.Show(true);
        base.Show();
    }

    private void PositionTooltip(Transform p_boundsDefiner)
    {
        Transform target = m_owner.transform;
        // Starts at the owner's world position, and the side offset is then applied in local
        // space.
        transform.position = target.position;

        Bounds bounds = new Bounds();
        if (p_boundsDefiner == null)
        {
            // Without a bounds definer, the owner's NGUI widget bounds give its size.
            bounds = NGUIMath.CalculateRelativeWidgetBounds(target);
        }
        else
        {
            // Otherwise the definer's local x and y scale are used as the owner's size.
            bounds = new Bounds(target.position, new Vector3(p_boundsDefiner.localScale.x, p_boundsDefiner.localScale.y, 1));
        }

        float bkgWidth = m_bgSprite.transform.localScale.x;
        // The distance from the owner's centre to the tooltip's centre is half the owner's width
        // plus half the tooltip's width.
        Vector3 delta = new Vector3(bounds.extents.x + bkgWidth / 2, 0, 0);
        Vector3 prediction = transform.localPosition + delta;
        prediction.x += m_currentTooltipConfig.OffsetRight;

        // Example: local x 200, extents 50, width 300 and OffsetRight 20 give 200 + 200 + 20 =
        // 420, below 600, so the tooltip goes on the right. At local x 500 the prediction is 720,
        // so it moves to the left.
        if (prediction.x < m_screenMiddleOffset)
        {
            //Show on Right Side
            SetArrow(TooltipArrowPosition.Left);
        }
        else
        {
            //Show on Left Side
            prediction = transform.localPosition - delta;
            // The mirrored position subtracts the same distance and then OffsetLeft, with the
            // arrow on the tooltip's right edge pointing back at the owner.
            prediction.x -= m_currentTooltipConfig.OffsetLeft;
            SetArrow(TooltipArrowPosition.Right);
        }

        prediction.y += m_currentTooltipConfig.OffsetVertical;
        prediction.z = m_tooltipZPos;

        transform.localPosition = prediction;
    }

    private void SetArrow(TooltipArrowPosition p_arrow)
    {
        for (int i = 0; i < m_tooltipArrows.Count; i++)
        {
            // Activates only the arrow whose index equals the enum value. None, with value 4,
            // turns every arrow off when the list holds four entries.
            m_tooltipArrows[i].SetActive(((int)p_arrow) == i);
        }
    }

    public enum TooltipType
    {
        None,
        Weapon,
        Lockbox,
        Class,
        Boost,
        Skin,
        Vanity
    };

    /// <summary>
    /// The per-type settings: the content component to show, the background size, and the offsets
    /// added for right, left and vertical placement.
    /// </summary>
    [System.Serializable]
    public class TooltipConfiguration
    {
        public TooltipType Type;
        public TooltipComponent Content;
        public Vector2 TooltipSize;

        public float OffsetLeft;
        public float OffsetRight;

        public float OffsetVertical;
    }

    public enum TooltipArrowPosition
    {
        Left,
        Top,
        Right,
        Bottom,
        None
    }
}
