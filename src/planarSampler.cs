/// <summary>
/// Helper class to sample planar curves
/// </summary>
[System.Serializable]
public class PlanarSampler
{
    [UnityEngine.HideInInspector]
    [UnityEngine.SerializeField]
    private float m_xDelta;
    
    [UnityEngine.HideInInspector]
    [UnityEngine.SerializeField]
    private float m_inverseXDelta;
    
    [UnityEngine.HideInInspector]
    [UnityEngine.SerializeField]
    private float m_minX;
    /// <summary>
    /// Property to get/set the min x sample value
    /// </summary>
    public float MinX
    {
        get { return m_minX; }
        set
        {
            m_minX = value;
            UpdateXDelta();
        }
    }

    /// <summary>
    /// Max X value
    /// </summary>
    [UnityEngine.SerializeField]
    [UnityEngine.HideInInspector]
    private float m_maxX;
    /// <summary>
    /// Property to get/set the max x sample value
    /// </summary>
    public float MaxX
    {
        get { return m_maxX; }
        set
        {
            m_maxX = value;
            UpdateXDelta();
        }
    }

    /// <summary>
    /// Y delta value
    /// </summary>
    [UnityEngine.SerializeField]
    [UnityEngine.HideInInspector]
    private float m_yDelta;
    
    /// <summary>
    /// Min Y value (initial sample value)
    /// </summary>
    [UnityEngine.HideInInspector]
    [UnityEngine.SerializeField]
    private float m_minY;
    /// <summary>
    /// Property to get/set the min y sample values, returns min sample value
    /// </summary>
    public float MinY
    {
        get { return m_minY; }
        set
        {
            m_minY = value;
            UpdateYDelta();
        }
    }

    /// <summary>
    /// Max Y value (final sample value)
    /// </summary>
    [UnityEngine.SerializeField]
    [UnityEngine.HideInInspector]
    private float m_maxY;
    /// <summary>
    /// Property to get/set the max y sample values, returns max sample value
    /// </summary>
    public float MaxY
    {
        get { return m_maxY; }
        set
        {
            m_maxY = value;
            UpdateYDelta();
        }
    }

    /// <summary>
    /// Updates delta for x
    /// </summary>
    void UpdateXDelta()
    {
        m_xDelta = m_maxX - m_minX;
        
        // Equal MinX and MaxX give an infinite inverse; Evaluate's clamps return the end values
        // before it is used.
        m_inverseXDelta = 1.0f / m_xDelta;
    }

    /// <summary>
    /// Updates delta for y
    /// </summary>
    void UpdateYDelta()
    {
        m_yDelta = m_maxY - m_minY;
    }

    /// <summary>
    /// Evaluates sampler for desired value, in this case, Y
    /// </summary>
    /// <param name="p_xValue">X value to be evaluated</param>
    /// <returns>Y value of desired curve</returns>
    public float Evaluate(float p_xValue)
    {
        // Clamps outside the range, then interpolates linearly, e.g. x 0..10 to y 0..100 gives 25
        // at x 2.5.
        if(p_xValue <= m_minX)
            return m_minY;
        else if(p_xValue >= m_maxX)
            return m_maxY;

        return (p_xValue - m_minX) * m_inverseXDelta * m_yDelta + m_minY;
    }
}
