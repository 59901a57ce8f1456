/*
 * Resizes this object's local scale, or its BoxCollider, every frame (also in edit mode) to follow
 * a source rectangle taken from the panel container, else the widget container, else the UI
 * camera's pixel rect. If none of these is set, nothing changes. The chosen style turns the
 * rectangle's width and height into a target size. Awake and Start must run first, since Update
 * uses the transform, animation, camera and root they cache.
 */
using UnityEngine;

/// <summary>
/// Stretchable collider. You can use it to keep the collider stretched to the size of the
/// specified widget or viewport.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/StretchCollider")]
public class UIStretchCollider : MonoBehaviour
{
	public enum Style
	{
		None,
		Horizontal,
		Vertical,
		Both,
		BasedOnHeight,
		FillKeepingRatio,
		FitInternalKeepingRatio,
	}

	public Camera	uiCamera;
	public UIWidget	widgetContainer;
	public UIPanel	panelContainer;
	public Style	style			= Style.None;
	public bool		ignoreAnimation	= false;

	public Vector2	relativeSize	= Vector2.one;
	public Vector2	initialSize		= Vector2.one;
	public Vector2	pixelBorder		= Vector2.zero;
	public bool		stretchToInnerSize = false;
	public bool		scaleCollider = false;

	Transform	mTrans;
	UIRoot		mRoot;
	Animation	mAnim;
	Rect		mRect;

	/// <summary>
	/// It's faster to cache this component as it doesn't change.
	/// </summary>

	void Awake ()
	{
		mAnim = animation;
		mRect = new Rect();
		mTrans = transform;
	}

	/// <summary>
	/// Cache the cameras that will be used for culling.
	/// </summary>

	void Start ()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
	}

	/// <summary>
	/// Perform the calculations and change the sprite.
	/// </summary>

	void Update ()
	{
		// While an attached animation is playing, the scale is left alone unless ignoreAnimation
		// is set.
		if (!ignoreAnimation && mAnim != null && mAnim.isPlaying)
			return;

		if (style != Style.None)
		{
			float adjustment = 1f;

			if (panelContainer != null)
			{
				if (panelContainer.clipping == UIDrawCall.Clipping.None)
				{
					// An unclipped panel is treated as the whole screen, centred on the origin.
					mRect.xMin = -Screen.width * 0.5f;
					mRect.yMin = -Screen.height * 0.5f;
					mRect.xMax = -mRect.xMin;
					mRect.yMax = -mRect.yMin;
				}
				else
				{
					// The clip range holds centre x, y and size z, w, so the corner is the centre
					// minus half the size.
					Vector4 cr = panelContainer.clipRange;
					mRect.x = cr.x - cr.z * 0.5f;
					mRect.y = cr.y - cr.w * 0.5f;
					mRect.width = cr.z;
					mRect.height = cr.w;
				}
			}
			else if (widgetContainer != null)
			{
				Transform trans = widgetContainer.cachedTransform;
				Vector3 ls = trans.localScale;
				Vector3 lp = trans.localPosition;
				Vector3 size = widgetContainer.relativeSize;
				Vector3 offset = widgetContainer.pivotOffset;
				// Scaling the pivot offset (with y lowered by one) by the widget's size and scale
				// moves the local position to the rectangle's corner.
				offset.y -= 1f;
				offset.x *= widgetContainer.relativeSize.x * ls.x;
				offset.y *= widgetContainer.relativeSize.y * ls.y;
				mRect.x = lp.x + offset.x;
				mRect.y = lp.y + offset.y;

				if(stretchToInnerSize)
				{
					UILabel lbl = widgetContainer as UILabel;
					if(lbl != null)	//	check if it's label for resize
					{
						// A label is measured by its printed text size instead of the widget's
						// relative size.
						size = lbl.font.CalculatePrintedSize(lbl.processedText, lbl.supportEncoding, lbl.symbolStyle);
					}
				}

				mRect.width = size.x * ls.x;
				mRect.height = size.y * ls.y;
			}
			else if (uiCamera != null)
			{
				mRect = uiCamera.pixelRect;
				if (mRoot != null) adjustment = mRoot.pixelSizeAdjustment;
			}
			else
			{
				return;
			}

			float w = mRect.width;
			float h = mRect.height;

			if (adjustment != 1f && h > 1f)
			{
				// Only the camera branch can change adjustment, so mRoot is set here. For example,
				// h 1536 with an active height of 768 halves both w and h.
				float pixelAdjustment = mRoot.activeHeight / h;
				w *= pixelAdjustment;
				h *= pixelAdjustment;
			}
			
			Vector3 targetSize = mTrans.localScale;

			if (scaleCollider)
			{
				BoxCollider bc = collider as BoxCollider;
				if (bc) targetSize = bc.size;
			}

			if (style == Style.BasedOnHeight)
			{
				targetSize.x = relativeSize.x * h;
				targetSize.y = relativeSize.y * h;
			}
			else if (style == Style.FillKeepingRatio)
			{
				// For example, an initial size of 4 by 3 in a 1600 by 900 rect: 1.33 is below
				// 1.78, so the width fills at 1600 and the height becomes 1200, covering the rect.
				float widgetRatio = w / h;
				float initialRatio = initialSize.x / initialSize.y;

				if (initialRatio < widgetRatio)
				{
					float ratio = w / initialSize.x;
					targetSize.x = w;
					targetSize.y = initialSize.y * ratio;
				}
				else
				{
					float ratio = h / initialSize.y;
					targetSize.x = initialSize.x * ratio;
					targetSize.y = h;
				}
			}
			else if (style == Style.FitInternalKeepingRatio)
			{
				// With the same 4 by 3 in 1600 by 900, 1.33 is not above 1.78, so the height fits
				// at 900 and the width becomes 1200, inside the rect.
				float widgetRatio = w / h;
				float initialRatio = initialSize.x / initialSize.y;

				if (initialRatio > widgetRatio)
				{
					float ratio = w / initialSize.x;
					targetSize.x = w;
					targetSize.y = initialSize.y * ratio;
				}
				else
				{
					float ratio = h / initialSize.y;
					targetSize.x = initialSize.x * ratio;
					targetSize.y = h;
				}
			}
			else
			{
				if (style == Style.Both || style == Style.Horizontal)
					targetSize.x = relativeSize.x * w + (pixelBorder.x);

				if (style == Style.Both || style == Style.Vertical)
					targetSize.y = relativeSize.y * h + (pixelBorder.y);
			}

			if (mTrans.localScale != targetSize)
			{
				if (scaleCollider)
				{
					BoxCollider bc = collider as BoxCollider;
					if (bc)
					{
						bc.size = targetSize;
						Vector3 center = bc.center;
						// Setting each stretched axis's centre to minus half its size spans the
						// box from minus size to zero on that axis.
						if (style == Style.Both || style == Style.Horizontal)
							center.x = -targetSize.x * 0.5f;
						if (style == Style.Both || style == Style.Vertical)
							center.y = -targetSize.y * 0.5f;
						bc.center = center;
					}
				}
				else
				{
					mTrans.localScale = targetSize;
				}
			}
		}
	}
}
