/*
 * Awake disables the component when rootForBounds is unset. Start stores the gap between the
 * camera's starting y and the content's top edge. Each Update recomputes the content bounds and
 * places the camera between the top edge plus that gap and the bottom edge minus it, at the scroll
 * bar's value. When RefreshBarSize is set, the bar size is recomputed on enable and whenever the
 * content height changes.
 */
using UnityEngine;

/// <summary>
/// Moves the camera vertically across the bounds of rootForBounds following the scroll bar value,
/// optionally resizing the scroll bar to match the visible proportion.
/// </summary>

[RequireComponent(typeof(Camera))]

public class UIDraggableCameraPercentage : IgnoreTimeScale
{
	public Transform        rootForBounds;
	public Vector2          scale = Vector2.one;
	public UIScrollBar      ScrollBar;
	public float            MinBarSize = 0.1f;
	public float            MaxBarSize = 0.6f;
	public bool             RefreshBarSize;

	private Transform       mTrans;
	private Bounds          mBounds;
	private Vector2         mLastBarQtty;
	private float           m_startingLocalY;
	private Bounds          m_lastBounds;

	void Awake()
	{
		mTrans = transform;
		if (rootForBounds == null)
		{
			Debug.LogError(NGUITools.GetHierarchy(gameObject) + " needs the 'Root For Bounds' parameter to be set", this);
			enabled = false;
			return;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		if (RefreshBarSize)
        {
            RecalculateBarSize();
        }
	}

	void Start()
	{
		m_startingLocalY = transform.localPosition.y;

		//Slow if we have a big box collider, we don't event need that precision
		Bounds        cornerBounds = NGUIMath.CalculateRelativeWidgetBounds(rootForBounds);
		// Example: with the camera at y 100 and the bounds' max.y at 300, the stored offset is
		// -200. Scroll value 0 then puts the camera back at 300 - 200 = 100.
		m_startingLocalY -= cornerBounds.max.y;
	}

	void Update()
	{
		Bounds _b = NGUIMath.CalculateRelativeWidgetBounds(rootForBounds);

		// m_lastBounds starts with zero size, so the first Update with any content height triggers
		// a recalculation.
		if (m_lastBounds.size.y != _b.size.y && RefreshBarSize)
		{
            RecalculateBarSize();
        }
		
		mTrans.localPosition = new Vector3(mTrans.localPosition.x, Mathf.Lerp(_b.max.y + m_startingLocalY, _b.min.y - m_startingLocalY, ScrollBar.scrollValue), mTrans.localPosition.z);

		m_lastBounds = _b;
	}

	private void RecalculateBarSize()
	{
        Bounds cornerBounds     = NGUIMath.CalculateAbsoluteWidgetBounds(rootForBounds);
        Bounds BarBounds        = NGUIMath.CalculateAbsoluteWidgetBounds(ScrollBar.transform);

        // Example: a bar 200 high over content 1000 high gives 0.2. Content only 100 high gives 2,
        // which the clamp limits to MaxBarSize, 0.6 by default.
        float     proportion    = BarBounds.size.y / cornerBounds.size.y;
        proportion              = Mathf.Clamp(proportion, MinBarSize, MaxBarSize);
        ScrollBar.barSize       = proportion;
	}
}
