// Stand-in for the NGUI UI toolkit: UITexture, a widget showing a whole texture (its state; nothing is drawn).
using UnityEngine;

/// <summary>A widget showing a texture: its own mainTexture, else its material's.</summary>
public class UITexture : UIWidget
{
	[SerializeField]
	private Material m_material;
	[SerializeField]
	private Texture m_mainTexture;

	public Material material
	{
		get { return m_material; }
		set { m_material = value; }
	}

	/// <summary>The texture shown: the one set here, else the material's main texture.</summary>
	public Texture mainTexture
	{
		get
		{
			if (m_mainTexture != null)
			{
				return m_mainTexture;
			}
			return m_material == null ? null : m_material.mainTexture;
		}
		set { m_mainTexture = value; }
	}

	/// <summary>Sizes the widget to the texture's pixels (when it has one), then snaps it to whole pixels.</summary>
	public override void MakePixelPerfect()
	{
		Texture l_texture = mainTexture;
		if (l_texture != null)
		{
			cachedTransform.localScale = new Vector3(l_texture.width, l_texture.height, 1f);
		}
		base.MakePixelPerfect();
	}
}
