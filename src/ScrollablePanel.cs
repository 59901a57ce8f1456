/*
 * Scrolls a container of evenly spaced elements one step at a time, keeping an offset that is the
 * index of the first visible element. The offset stays between 0 and the element count minus the
 * elements on screen. The container sits at its start position shifted by offset times Step along
 * the chosen axis, reached either with a position tween or set at once. Every change refreshes the
 * two arrow buttons and raises onScroll, and a linked sibling panel can be made to follow the same
 * offset. Public calls run Initialize first, so they work before Start.
 */
using UnityEngine;
using System;

public class ScrollablePanel : MonoBehaviour
{
    public enum ScrollDirection
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Distance in local units between consecutive elements along the scroll axis.
    /// </summary>
    public int Step;
    [SerializeField]
    protected int m_elementCount;
    protected int m_currentOffset;
    public Transform Container;
    [SerializeField]
    protected UIButtonMultiTarget m_leftButton;
    [SerializeField]
    protected UIButtonMultiTarget m_rightButton;
    [SerializeField]
    protected ScrollablePanel m_brotherToSync;
    /// <summary>
    /// Container position at offset zero; every scroll position is measured from it.
    /// </summary>
    protected Vector3 m_startPosition;
    protected bool m_initialized;
    protected TweenPosition m_tween;

    [SerializeField]
    protected ScrollDirection m_direction;

    [SerializeField]
    protected bool m_positiveMovement;

    [SerializeField]
    protected int m_maxElementsOnScreen = 1;

    [SerializeField]
    protected float m_tweenDuration = 0.15f;

    public event Action<ScrollablePanel, int> onScroll;

    public float ScrollDuration { get { return m_tweenDuration; } }

    public int GetCurrentOffset()
    {
        return m_currentOffset;
    }

    protected virtual void Start()
    {
        Initialize();
    }

    protected void OnEnable()
    {
        UpdateButtons();
    }

    public void SetNumberOfElements(int p_elementCount)
    {
        m_elementCount = p_elementCount;
        // If the list shrank below the visible window, the offset is pulled back: with 5 elements,
        // 3 on screen and offset 4, the panel jumps with animation to 2.
        if (p_elementCount < m_currentOffset + m_maxElementsOnScreen)
        {
            JumpTo(Mathf.Max(p_elementCount - m_maxElementsOnScreen, 0), true);
        }
        else
        {
            UpdateButtons();
        }
    }

    public void Initialize()
    {
        // Runs once; the first call fixes the start position, so later moves of the container are
        // not taken as a new origin.
        if (m_initialized)
        {
            return;
        }
        m_initialized = true;
        m_currentOffset = 0;
        if (Container == null)
        {
            // Without an assigned container, a new child with an identity transform is created and
            // the start position is zero.
            GameObject container = new GameObject("container");
            Container = container.transform;
            Container.parent = transform;
            Container.localPosition = Vector3.zero;
            Container.localRotation = Quaternion.identity;
            Container.localScale = Vector3.one;
            m_startPosition = Vector3.zero;
        }
        else
        {
            m_startPosition = Container.localPosition;
        }

        UpdateButtons();
    }

    public void ResetPanel()
    {
        Initialize();
        if (m_tween != null)
        {
            // A running tween is destroyed so it cannot move the container after the reset.
            Destroy(m_tween);
        }
        if (m_brotherToSync != null)
        {
            // The sibling is sent to offset 0 without animation.
            m_brotherToSync.JumpTo(0);
        }
        m_elementCount = 0;
        m_currentOffset = 0;
        Container.localPosition = m_startPosition;
        UpdateButtons();
    }

    public void AddElement()
    {
        Initialize();
        m_elementCount++;
        UpdateButtons();
    }

    public void JumpTo(int p_idx, bool p_animate = false)
    {
        // Negative indexes are ignored, while indexes that are too large are clamped below.
        if (p_idx < 0)
        {
            return;
        }
        Initialize();
        // With 10 elements and 3 on screen, JumpTo(9) gives an offset of 7.
        m_currentOffset = Mathf.Max(0, Mathf.Min(p_idx, m_elementCount - m_maxElementsOnScreen));
        if (p_animate)
        {
            AnimateContainer();
        }
        else
        {
            if (m_tween != null)
            {
                // Stops any running tween, which would otherwise keep moving the container away
                // from the position set below.
                Destroy(m_tween);
            }

            Vector3 offsetVector = Vector3.zero;
            if (m_direction == ScrollDirection.Horizontal)
            {
                offsetVector.x = m_currentOffset * Step;
            }
            else
            {
                offsetVector.y = m_currentOffset * Step;
            }
            // Positive movement flips the sign: with Step 100 and horizontal offset 3, x ends at
            // start minus 300 normally and start plus 300 when m_positiveMovement is set.
            Container.localPosition = m_startPosition - (m_positiveMovement ? -offsetVector : offsetVector);
        }
        UpdateButtons();
        OnScroll();
    }

    public void MoveForward()
    {
        Initialize();
        // Stops at the last full window: with 5 elements and 3 on screen, offset 2 cannot advance.
        if (m_currentOffset + m_maxElementsOnScreen >= m_elementCount)
        {
            return;
        }

        m_currentOffset++;
        AnimateContainer();
        UpdateButtons();
        OnScroll();
    }

    public void MoveBackward()
    {
        Initialize();
        if (m_currentOffset <= 0)
        {
            return;
        }

        m_currentOffset--;
        AnimateContainer();
        UpdateButtons();
        OnScroll();
    }

    protected virtual void OnScroll()
    {
        if (onScroll != null)
        {
            onScroll(this, m_currentOffset);
        }
    }

    protected void AnimateContainer()
    {
        Vector3 offsetVector = Vector3.zero;
        if (m_direction == ScrollDirection.Horizontal)
        {
            offsetVector.x = m_currentOffset * Step;
        }
        else
        {
            offsetVector.y = m_currentOffset * Step;
        }
        // Uses the same target formula as the non-animated path in JumpTo, so both agree on where
        // an offset lands.
        m_tween = TweenPosition.Begin(Container.gameObject, m_tweenDuration, m_startPosition - (m_positiveMovement ? -offsetVector : offsetVector));
        if (m_brotherToSync != null)
        {
            // The sibling jumps without animation; a non-animated JumpTo does not call
            // AnimateContainer, so the sync does not bounce back to this panel.
            m_brotherToSync.JumpTo(m_currentOffset);
        }
    }

    protected void UpdateButtons()
    {
        // Inactive buttons are left as they are; OnEnable runs this again when the panel itself is
        // enabled.
        if (m_leftButton != null && m_leftButton.gameObject.activeInHierarchy)
        {
            m_leftButton.isEnabled = (m_currentOffset > 0);
        }
        if (m_rightButton != null && m_rightButton.gameObject.activeInHierarchy)
        {
            // The right arrow is enabled only while elements lie beyond the visible window.
            m_rightButton.isEnabled = (m_currentOffset + m_maxElementsOnScreen < m_elementCount);
        }
    }
}
