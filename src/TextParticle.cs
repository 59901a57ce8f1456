/*
 * Floating text that stays still until Emit is called, then moves every frame. Gravity lowers its
 * vertical speed, and drag eases its horizontal speed toward zero. Setup must run first: it sets
 * the velocities, fills in the text and schedules destruction.
 */
using UnityEngine;

public class TextParticle : MonoBehaviour 
{
	public TextMesh TxtMesh;
	public UILabel TxtLabel;
	
	private bool p_emitting = false;
	private bool p_left = false;
	
	private float m_gravity = 10.0f;
	private float m_xDrag = 10.0f;
	private float m_yVel = 10.0f;
	private float m_xVel = 10.0f;
	
	public void Setup(string p_text , Color p_color, TextParticleController.ParticleType p_type, 
						float p_startYVel, float p_gravity, float p_destroyTime, float p_drag = 0.0f, float p_xVel = 0.0f)
	{
		m_yVel = p_startYVel;
		m_gravity = p_gravity;
		m_xDrag = p_drag;
		m_xVel = p_xVel;
		
		// The drift direction is fixed here from the starting sign; a horizontal speed of zero
		// counts as rightward.
		if(m_xVel < 0.0f)
		p_left = true;
		
		if(TxtMesh == null)
		TxtMesh = this.gameObject.GetComponent<TextMesh>();
						
		// Falls back to TxtLabel when the object has no TextMesh; only the TextMesh branch sets
		// the color.
		if(TxtMesh == null)
		{
			TxtLabel.text = p_text;
		}
		else
		{
			TxtMesh.color = p_color;
			TxtMesh.text = p_text;
		}
		
		// The destroy timer starts at Setup, not at Emit.
		Destroy(this.gameObject , p_destroyTime);
	}	
	
	public void Emit()
	{
		p_emitting = true;
	}
	
	public void Update()
	{
		if(!p_emitting)
		return;
		
		UpdateVertical();
		UpdateHorizontal();
		
		// Velocities are updated before the position, so each frame moves by the new speed times
		// the frame time.
		float posYNew = this.transform.position.y + m_yVel * Time.deltaTime;
		float posXNew = this.transform.position.x + m_xVel * Time.deltaTime;
					
		this.transform.position = new Vector3(posXNew , posYNew , this.transform.position.z);
	}
	
	public void UpdateVertical()
	{	
		m_yVel -= m_gravity * Time.deltaTime;		
	}
	
	public void UpdateHorizontal()
	{
		if(p_left)
		{
			// Drag applies only while the object still moves in its starting direction. For
			// example, with xVel -0.05, drag 10 and a frame time of 0.016, one step gives +0.11;
			// that value no longer passes either test and stays as it is.
			if(m_xVel < 0.0f)
			m_xVel += m_xDrag * Time.deltaTime;
		}
		else
		{
			if(m_xVel > 0.0f)
			m_xVel -= m_xDrag * Time.deltaTime;
		}
	}
}
