/*
 * Turns a flare to face the main camera every frame and fades the alpha of its material's
 * _MainColor. The alpha goes down when the flare is off screen or when a ray from the camera to
 * the flare hits layerCollision. Otherwise it goes up. The camera and its transform are picked up
 * lazily, so the first frame with a camera only caches the transform.
 */
using UnityEngine;

public class Flare3D: MonoBehaviour
{
    public float timeToHide = 0.1f;
    public LayerMask layerCollision;

    private Transform _transform;
    private Transform _camTransform;
    private Material _material;
    private Vector2 _tileTransparentObject;
    private bool _hitting;
    private Camera _cam;

	void Start ()
	{
        _transform = transform;
        _material = renderer.material;
        _cam = Camera.main;
	}
	
	void Update ()
	{
        if (_cam == null)
        {
            _cam = Camera.main;
        }

        if (_camTransform == null)
        {
            if (_cam != null)
            {
                _camTransform = _cam.transform;
            }
            // Returning here skips one frame after the camera becomes available.
            return;
        }

        _transform.rotation = Quaternion.LookRotation(_camTransform.position - _transform.position, _camTransform.up);

        if (_cam == null)
            return;

        Vector3 screenWP = _cam.WorldToScreenPoint(_transform.position);

        // A flare outside the screen bounds is treated as hidden.
        if (screenWP.x > 0 && screenWP.x < Screen.width && screenWP.y > 0 && screenWP.y < Screen.height)
        {
            // For a perspective camera, a depth of 0 maps back to the camera's own position, so
            // the ray runs from the camera to the flare.
            screenWP = _cam.ScreenToWorldPoint(new Vector3(screenWP.x, screenWP.y, 0));

            _hitting = CastRaycast(screenWP);
        }
        else
        {
            _hitting = true;
        }

        var cor3D = _material.GetColor("_MainColor");
        // Alpha moves by deltaTime/timeToHide each frame, clamped to 0–1. With timeToHide at 0.1,
        // a full fade takes 0.1 s.
        _material.SetColor("_MainColor", new Color(cor3D.r, cor3D.g, cor3D.b, Mathf.Clamp(cor3D.a + (_hitting ? -(1 / timeToHide) * Time.deltaTime : 1 / timeToHide * Time.deltaTime), 0, 1)));
    }

    bool CastRaycast(Vector3 p_position)
    {
        var dir = _transform.position - p_position;
        // The ray length stops at the flare, so colliders behind it are not counted.
        var cast = Physics.Raycast(p_position, dir, Vector3.Distance(p_position, _transform.position), layerCollision);
        if (cast)
        {
            return true;
        }
        return false;
    }
}
