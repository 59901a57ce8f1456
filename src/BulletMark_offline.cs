/*
 * Fades out and removes a mark object. After a random lifetime drawn from lifeTime, it lowers the
 * alpha of a white color each frame and writes that color to the renderer's material. It destroys
 * the GameObject once alpha drops below zero. DestroyMark skips the wait and starts the same fade
 * at once.
 */
using UnityEngine;

public class BulletMark_offline : MonoBehaviour
{
	private const string ColorPropertie = "_Color";
	
	public Vector2 decalSize = new Vector2(0.2f, 0.2f);
	public Vector2 lifeTime = new Vector2(15.0f, 15.0f);
	public Vector2 tiling;
	public Vector2 offset;

	public float fadeTime = 0.5f;
	public bool autoDestroy = true;
	public Material decalMaterial;
	
	private float _fadeSpeed = 0;
	private float _timer = 0;
	private float _alpha = 0;
	private bool _fading = false;
	private Color _color;
	
	private void Start()
	{
		// Gives the fade rate in alpha per second. With the default fadeTime of 0.5 this is 2, so
		// alpha falls from 1 to 0 in half a second.
		_fadeSpeed = 1f / fadeTime;
		_timer = Random.Range(lifeTime.x, lifeTime.y);
		_alpha = 1;
		_color = Color.white;
	}
	
	// Update is called once per frame
	void Update ()
	{		
		if (autoDestroy && _fading == false && _timer > 0)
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

			// The material color is replaced with white at the current alpha, so any tint on the
			// material is lost while fading. Materials without a _Color property are skipped, but
			// the mark still fades on its timer and is destroyed.
			if (this.renderer != null && this.renderer.material != null && this.renderer.material.HasProperty(ColorPropertie))
				this.renderer.material.SetColor(ColorPropertie, _color);

			if (_alpha < 0)
			{
				GameObject.Destroy(this.gameObject);
				_fading = false;
				autoDestroy = false;
			}
		}
	}

	public void DestroyMark()
	{
		if (_fading == true)
		{
			return;
		}

		_alpha = 1;
		_fading = true;
	}
}
