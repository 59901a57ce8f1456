/*
 * Fades the alpha of a mark's material colour to zero and then destroys its GameObject. The fade
 * starts in one of two ways: when autoDestroy is set and a random lifetime drawn in Start runs
 * out, or when DestroyMark is called. Update counts the timer down only while no fade is running.
 */
using UnityEngine;

public class BulletMark : MonoBehaviour
{
    private const string ColorPropertie = "_Color";

    public bool autoDestroy;
    public bool Permanent;
    public Vector2 lifeTime = new Vector2(15, 15);
    public Vector2 decalSize = new Vector2(0.2f, 0.2f);
    public float fadeTime = 0.5f;

    private float _fadeSpeed;

    private float _timer;
    private float _alpha;
    private bool _fading;
    private Color _color;

	// Use this for initialization
	void Start ()
	{
        // A fadeTime of 0.5 gives a speed of 2 alpha per second, so the fade lasts 0.5 s. A
        // fadeTime of 0 gives an infinite speed, and the mark goes in a single frame.
        _fadeSpeed = 1 / fadeTime;
        // The default range of 15 to 15 always gives exactly 15 seconds.
        _timer = Random.Range(lifeTime.x, lifeTime.y);
        _alpha = 1;
        _color = Color.white;
	}

    void Update()
    {
        if (autoDestroy && !_fading && _timer > 0)
        {
            _timer -= Time.deltaTime;

            if (_timer <= 0)
            {
                _fading = true;
            }
        }

        if (_fading)
        {
            _alpha -= Time.deltaTime * _fadeSpeed;
            _color.a = _alpha;
            if (renderer != null && renderer.material != null && renderer.material.HasProperty(ColorPropertie))
            {
                renderer.material.SetColor(ColorPropertie, _color);
            }
            // Destroy only takes effect at the end of the frame, so the flags are cleared to stop
            // further fading until then.
            if (_alpha < 0)
            {
                Destroy(this.gameObject);
                _fading = false;
                autoDestroy = false;
            }
        }
    }

    public void DestroyMark()
    {
        if (_fading)
        {
            return;
        }

        // The fade restarts from full opacity. The call is ignored if a fade is already running.
        _alpha = 1;
        _fading = true;
    }
}
