/*
 * Drives a capture point billboard: each frame it turns toward the camera tagged "fpsCamera" and
 * maps its distance from that camera onto scale and transparency, while SetOwner swaps the texture
 * to match the owning side. The camera lookup is cached in a static field shared by every icon.
 * Setting the distance ratio feeds the scale and alpha setters, which write the cached transform
 * and the renderer's material, so Start must have run before Update touches them.
 */
using UnityEngine;
using com.branevia.ballistic.model;

public class CapturePointIcon : MonoBehaviour {

    private static Transform m_fpsCamera = null;
    public static Transform FpsCamera
    {
        get
        {
            // The tag search repeats on each access until a tagged camera exists; after that the
            // found transform is reused by all icons.
            if (null == m_fpsCamera)
            {
                GameObject cameraObject = GameObject.FindGameObjectWithTag("fpsCamera");
                if (null != cameraObject)
                {
                    m_fpsCamera = cameraObject.transform;
                }
            }
            return m_fpsCamera;
        }
    }
    private Transform m_transform;

    private Renderer m_renderer;
    private Color m_color;

    public Texture NeutralTexture;
    public Texture MfaTexture;
    public Texture SmokesTexture;

    public bool TextMeshFacing = false;

    public float MinDistance = 3;
    public float MaxDistance = 25;

    public float MinAlpha = 0.3f;
    public float MaxAlpha = 1.0f;

    public float MinScale = 1;
    public float MaxScale = 5;

    private float m_distanceRatio
    {
        set
        {
            // Clamping gives distances outside the range the end values; near icons end up small
            // and opaque, far icons large and faint.
            float temp = Mathf.Clamp(value, 0, 1);

            m_scale = Mathf.Lerp(MinScale, MaxScale, temp);
            m_alpha = Mathf.Lerp(MaxAlpha, MinAlpha, temp);
        }
    }

    private float m_scale
    {
        set
        {
            m_transform.localScale = new Vector3(value, value, value);
        }
    }
    private float m_alpha
    {
        set
        {
            // m_color is only read from the material in Start when a renderer exists, so without
            // one alpha is never applied.
            if (null == m_renderer)
                return;

            m_color.a = value;
            m_renderer.material.color = m_color;
        }
    }

	// Use this for initialization
	void Start ()
	{
	    m_renderer = renderer;
	    if (null != m_renderer)
	    {
	        m_color = m_renderer.material.color;
	    }
	    m_transform = transform;
	}

    void Awake()
    {
        if (null == FpsCamera)
            return;

    }
	
	// Update is called once per frame
	void Update ()
	{
	    if (null == FpsCamera)
	        return;

        FaceCamera();
        ComputeDistanceRatio();
	}

    void FaceCamera()
    {
        if (TextMeshFacing)
        {
            // Copies the camera's orientation, so a text mesh faces the viewer the same way the
            // screen does.
            m_transform.rotation = Quaternion.LookRotation(FpsCamera.forward, FpsCamera.up);
        }
        else
        {
            // Points the local up axis back toward the viewer, opposite the camera's forward,
            // which suits a flat mesh whose face points along its up axis.
            m_transform.rotation = Quaternion.LookRotation(FpsCamera.up, -FpsCamera.forward);
        }
    }

    void ComputeDistanceRatio()
    {
        float temp = MaxDistance - MinDistance;
        float comp = Vector3.Distance(FpsCamera.position, m_transform.position);

        // With MinDistance 3 and MaxDistance 25, a distance of 14 gives (14-3)/22 = 0.5, so scale
        // is 3 and alpha 0.65.
        m_distanceRatio = (comp - MinDistance) / temp;
    }

    public void SetOwner(PointOwner p_owner)
    {
        if (null == m_renderer)
            return;

        // Any owner value outside these three cases leaves the current texture in place.
        switch (p_owner)
        {
            case PointOwner.MFA:
                m_renderer.material.mainTexture = MfaTexture;
                break;

            case PointOwner.SMOKES:
                m_renderer.material.mainTexture = SmokesTexture;
                break;

            case PointOwner.NEUTRAL:
                m_renderer.material.mainTexture = NeutralTexture;
                break;
        }
    }
}
