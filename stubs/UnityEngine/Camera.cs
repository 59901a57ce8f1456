// Stand-in for the game engine's scripting API (UnityEngine): Camera (projection between world, screen and viewport) and RenderingPath.
using System;

namespace UnityEngine
{
	/// <summary>How a camera renders (kept, nothing is drawn).</summary>
	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2
	}

	/// <summary>
	/// A camera. It draws nothing, but its projection is real: world, screen (pixels, from the bottom left of the
	/// screen, z = distance in front of the camera) and viewport points convert from its transform, field of view
	/// (or orthographic size), aspect and pixel rect on the Screen.
	/// </summary>
	public class Camera : Behaviour
	{
		#region State

		[SerializeField]
		private float m_fieldOfView = 60f;
		[SerializeField]
		private float m_nearClipPlane = 0.3f;
		[SerializeField]
		private float m_farClipPlane = 1000f;
		[SerializeField]
		private float m_orthographicSize = 5f;
		[SerializeField]
		private bool m_orthographic;
		[SerializeField]
		private Rect m_rect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField]
		private int m_cullingMask = -1;
		[SerializeField]
		private RenderingPath m_renderingPath = RenderingPath.UsePlayerSettings;
		[SerializeField]
		private Shader m_replacementShader;
		[SerializeField]
		private string m_replacementTag = "";

		#endregion

		#region Cameras

		/// <summary>The first enabled camera tagged "MainCamera" on an active object (null when none).</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera l_camera in Runtime.AllLive<Camera>())
				{
					if (l_camera.enabled && l_camera.CompareTag("MainCamera"))
					{
						return l_camera;
					}
				}
				return null;
			}
		}

		/// <summary>The camera rendering right now: always null, as nothing is rendered.</summary>
		public static Camera current
		{
			get { return null; }
		}

		#endregion

		#region Settings

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView
		{
			get { return m_fieldOfView; }
			set { m_fieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return m_nearClipPlane; }
			set { m_nearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_farClipPlane; }
			set { m_farClipPlane = value; }
		}

		/// <summary>Half the height of the view in world units when orthographic.</summary>
		public float orthographicSize
		{
			get { return m_orthographicSize; }
			set { m_orthographicSize = value; }
		}

		public bool isOrthoGraphic
		{
			get { return m_orthographic; }
			set { m_orthographic = value; }
		}

		/// <summary>The part of the screen the camera covers, normalized (0..1).</summary>
		public Rect rect
		{
			get { return m_rect; }
			set { m_rect = value; }
		}

		public int cullingMask
		{
			get { return m_cullingMask; }
			set { m_cullingMask = value; }
		}

		public RenderingPath renderingPath
		{
			get { return m_renderingPath; }
			set { m_renderingPath = value; }
		}

		/// <summary>The part of the screen the camera covers, in pixels.</summary>
		public Rect pixelRect
		{
			get
			{
				float l_width = Screen.width;
				float l_height = Screen.height;
				return new Rect(m_rect.x * l_width, m_rect.y * l_height, m_rect.width * l_width, m_rect.height * l_height);
			}
		}

		public float pixelWidth
		{
			get { return pixelRect.width; }
		}

		public float pixelHeight
		{
			get { return pixelRect.height; }
		}

		/// <summary>Width over height of the camera's pixel rect.</summary>
		public float aspect
		{
			get
			{
				Rect l_pixels = pixelRect;
				return l_pixels.height == 0f ? 1f : l_pixels.width / l_pixels.height;
			}
		}

		#endregion

		#region Rendering (nothing is drawn)

		/// <summary>Renders the camera: the stand-in draws nothing.</summary>
		public void Render()
		{
		}

		/// <summary>Keeps the shader the camera would render with instead of the objects' own.</summary>
		public void SetReplacementShader(Shader p_shader, string p_replacementTag)
		{
			m_replacementShader = p_shader;
			m_replacementTag = p_replacementTag;
		}

		#endregion

		#region Projection

		/// <summary>A world point to screen pixels; z is its distance in front of the camera in world units.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p_position)
		{
			Vector3 l_viewport = WorldToViewportPoint(p_position);
			Rect l_pixels = pixelRect;
			return new Vector3(l_pixels.x + l_viewport.x * l_pixels.width, l_pixels.y + l_viewport.y * l_pixels.height, l_viewport.z);
		}

		/// <summary>A screen point (pixels, z = distance in front of the camera) to world space.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p_position)
		{
			Rect l_pixels = pixelRect;
			float l_x = l_pixels.width == 0f ? 0f : (p_position.x - l_pixels.x) / l_pixels.width;
			float l_y = l_pixels.height == 0f ? 0f : (p_position.y - l_pixels.y) / l_pixels.height;
			return ViewportToWorld(l_x, l_y, p_position.z);
		}

		/// <summary>A world point to the viewport (0..1 across the camera's rect); z is its distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 p_position)
		{
			Vector3 l_local = Quaternion.Inverse(transform.rotation) * (p_position - transform.position);
			float l_halfHeight = HalfHeightAt(l_local.z);
			float l_halfWidth = l_halfHeight * aspect;
			float l_x = l_halfWidth == 0f ? 0f : l_local.x / l_halfWidth;
			float l_y = l_halfHeight == 0f ? 0f : l_local.y / l_halfHeight;
			return new Vector3(0.5f + 0.5f * l_x, 0.5f + 0.5f * l_y, l_local.z);
		}

		private Vector3 ViewportToWorld(float p_x, float p_y, float p_depth)
		{
			float l_halfHeight = HalfHeightAt(p_depth);
			float l_halfWidth = l_halfHeight * aspect;
			Vector3 l_local = new Vector3((2f * p_x - 1f) * l_halfWidth, (2f * p_y - 1f) * l_halfHeight, p_depth);
			return transform.position + transform.rotation * l_local;
		}

		/// <summary>Half the view's height at a distance in front of the camera.</summary>
		private float HalfHeightAt(float p_depth)
		{
			if (m_orthographic)
			{
				return m_orthographicSize;
			}
			return p_depth * Mathf.Tan(0.5f * m_fieldOfView * Mathf.Deg2Rad);
		}

		#endregion
	}
}
