/*
 * Fades this object by how far its position lies outside the rectangle spanned by BottomLeft and
 * TopRight, and pushes that alpha into an optional TweenAlpha. It recomputes on Start, on enable,
 * and whenever the position or either corner reference changes.
 */
using UnityEngine;

public class AlphaBasedClipping : MonoBehaviour
{
	public Transform BottomLeft;
	public Transform TopRight;
	public float Softness;
	public TweenAlpha Tweener;

	Vector3 m_lastPos;
	float m_timeInvisible;
	Transform m_oldBottomLeft;
	Transform m_oldTopRight;
	
	float UpdateAlpha()
	{
		float alpha = 1.0f;
		
        float cX = transform.position.x;
        float cY = transform.position.y;
        float xLT = BottomLeft.position.x;
        float yLT = BottomLeft.position.y;
        float xRB = TopRight.position.x;
        float yRB = TopRight.position.y;
		
		// Each edge gives 1 plus the signed distance inside it over Softness, and the lowest wins.
		// With Softness 2 and cX one unit left of xLT, this gives 0.5. Fully inside, every term is
		// above 1, so alpha stays 1. The result is not clamped below zero.
		alpha = Mathf.Min(alpha, 1.0f + (cX - xLT) / Softness);
		alpha = Mathf.Min(alpha, 1.0f + (xRB - cX) / Softness);
		alpha = Mathf.Min(alpha, 1.0f + (cY - yLT) / Softness);
		alpha = Mathf.Min(alpha, 1.0f + (yRB - cY) / Softness);
		
		if(Tweener)
		{
			Tweener.to = alpha;
			Tweener.Sample(Tweener.tweenFactor, false);			
		}
		
		return alpha;
	}
	
	void Start()
	{
		// Converts Softness into world units once, using the vertical world scale, to match the
		// world positions it divides.
		Softness *= transform.lossyScale.y;
		UpdateAlpha();
	}
	
	void OnEnable()
	{
		UpdateAlpha();
	}
	
	void Update()
	{
        if (transform.position != m_lastPos || BottomLeft != m_oldBottomLeft || TopRight != m_oldTopRight)
		{
			m_lastPos = transform.position;
			m_oldBottomLeft = BottomLeft;
			m_oldTopRight = TopRight;
			UpdateAlpha();
		}
	}
}
