/*
 * Scrolls the renderer's main texture by Step once for each full Period of elapsed time, carrying
 * leftover time forward and wrapping both offset components into [0, 1).
 */
using UnityEngine;

public class MaterialOffsetAnimator : MonoBehaviour {
	
	public Vector2 Step;
	public float Period;
	
	float m_lastTime;
	float m_timer;

	void Update () 
	{
		float delta = Time.time - m_lastTime;
		m_lastTime = Time.time;
		m_timer += delta;
		
		while (m_timer > Period)
		{
			m_timer -= Period;
			
			Vector2 offset = renderer.material.mainTextureOffset + Step;
			offset.x = Mathf.Repeat(offset.x, 1.0f);
			offset.y = Mathf.Repeat(offset.y, 1.0f);
			renderer.material.mainTextureOffset = offset;
		}
	}
}
