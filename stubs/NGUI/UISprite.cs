// Stand-in for the NGUI UI toolkit: UISprite, an atlas image widget (its state; nothing is drawn).
using UnityEngine;

/// <summary>An image from an atlas, named by spriteName; fillAmount is the shown part of a filled sprite.</summary>
public class UISprite : UIWidget
{
	/// <summary>How the sprite's image covers the widget.</summary>
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled
	}

	[SerializeField]
	private string m_spriteName = "";
	[SerializeField]
	private float m_fillAmount = 1f;

	/// <summary>How the image covers the widget (a plain sprite: Simple).</summary>
	public virtual Type type
	{
		get { return Type.Simple; }
	}

	public string spriteName
	{
		get { return m_spriteName; }
		set { m_spriteName = value; }
	}

	/// <summary>The shown part, 0 to 1.</summary>
	public float fillAmount
	{
		get { return m_fillAmount; }
		set { m_fillAmount = Mathf.Clamp01(value); }
	}
}
