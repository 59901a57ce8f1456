/*
 * Snaps a UI object's local position and scale to whole screen pixels under an NGUI UIRoot. Start
 * records the object's and its parent's local directions for world right, up and forward. It also
 * records the original position and scale projected onto the object's own axes. Update rebuilds
 * localPosition and localScale only when Screen.height differs from the last height it handled.
 * Axes enabled by ControlX and ControlY use the pixel values in Position and Size plus the
 * corrections. Other axes, and z, keep their original values.
 */
using UnityEngine;

public class PixelPerfectSprite : MonoBehaviour 
{
	public bool ControlX;
	public bool ControlY;
	
	public float PositionPixelCorrection;
	public float SizePixelCorrection;
	
	public Vector3 Position;
	public Vector3 Size;
	
	private UIRoot m_root;

	private Vector3 m_right;
	private Vector3 m_up;
	private Vector3 m_forward;
	
	
	private Vector3 m_parentRight;
	private Vector3 m_parentUp;
	private Vector3 m_parentForward;
	
	
	private Vector3 m_originalPosition;
	private Vector3 m_originalScale;

	void Start()
	{
		m_right = transform.InverseTransformDirection(Vector3.right).normalized;
		m_up = transform.InverseTransformDirection(Vector3.up).normalized;
		m_forward = transform.InverseTransformDirection(Vector3.forward).normalized;


		m_parentRight = transform.parent.InverseTransformDirection(Vector3.right).normalized;
		m_parentUp = transform.parent.InverseTransformDirection(Vector3.up).normalized;
		m_parentForward = transform.parent.InverseTransformDirection(Vector3.forward).normalized;
		
		
		// The original values are stored along the object's own axes so they can be rebuilt on
		// whichever axes are not controlled.
		m_originalPosition.x = Vector3.Dot(transform.localPosition, m_right);
		m_originalPosition.y = Vector3.Dot(transform.localPosition, m_up);
		m_originalPosition.z = Vector3.Dot(transform.localPosition, m_forward);
		
		m_originalScale.x = Vector3.Dot(transform.localScale, m_right);
		m_originalScale.y = Vector3.Dot(transform.localScale, m_up);
		m_originalScale.z = Vector3.Dot(transform.localScale, m_forward);
		
	}

	/// <summary>
	/// Screen.height is never -1, so the first Update with a root always recomputes.
	/// </summary>
	private float m_lastHeight = -1;
	
	void Update () 
	{
		if (m_root == null)
		{
			// The search repeats every frame until a UIRoot is found. Without one, the transform
			// is never changed.
			m_root = NGUITools.FindInParents<UIRoot>(this.gameObject) as UIRoot;
		
		}
		
		if (this.m_root != null && this.m_lastHeight != Screen.height)
		{	
			m_lastHeight = Screen.height;
		
			
			// This is UI units per screen pixel. For example, activeHeight 720 on a 1080-pixel
			// screen gives 0.667.
			float pixelSize = m_root.activeHeight / m_lastHeight;
			
			Vector3 position = Vector3.zero;
			Vector3 size = Vector3.zero;
			
			Vector3 parentPosition = transform.parent.position;
			
			// The parent's world position is scaled by the root's x scale and then divided by
			// pixelSize to put it in pixel units.
			parentPosition *= m_root.transform.localScale.x;
			
			parentPosition /= pixelSize;
			
			Vector3 parentNearestPixel = Vector3.zero;
			
			// Signed fractional pixel of the parent: 12.3 gives 0.3 and -12.3 gives -0.3. It is
			// subtracted so the child cancels the parent's sub-pixel offset.
			parentNearestPixel.x = Mathf.Sign(parentPosition.x) * Mathf.Repeat (Mathf.Abs(parentPosition.x), 1.0f);
			parentNearestPixel.y = Mathf.Sign(parentPosition.y) * Mathf.Repeat (Mathf.Abs(parentPosition.y), 1.0f);
			
			if (this.ControlX)
			{
				// Example: with pixelSize 0.5, Position.x 10, a parent fraction of 0.3 and no
				// correction, the offset is 0.5 × 9.7 = 4.85 along the parent's right.
				position += pixelSize * (Position.x - parentNearestPixel.x + this.PositionPixelCorrection) * m_parentRight;
				size += pixelSize * (Size.x + this.SizePixelCorrection) * m_right;
			}
			else
			{
				position += m_originalPosition.x * m_parentRight;
				size += m_originalScale.x * m_right;
			}

			if (this.ControlY)
			{
				position += pixelSize * (Position.y - parentNearestPixel.y + this.PositionPixelCorrection) * m_parentUp;
				size += pixelSize * (Size.y + this.SizePixelCorrection)  * m_up;
			}
			else
			{
				position += m_originalPosition.y * m_parentUp;
				size += m_originalScale.y * m_up;
			}
			
			position += m_originalPosition.z * m_parentForward;
			
			size += m_originalScale.z * m_forward;

			transform.localPosition = position;
			transform.localScale = size;

		}
		
	}
}
