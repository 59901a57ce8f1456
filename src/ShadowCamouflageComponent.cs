using UnityEngine;

/// <summary>
/// Held by the Shadow hero's third-person body: the renderers hidden while the Shadow is
/// camouflaged.
/// </summary>
public class ShadowCamouflageComponent : MonoBehaviour
{
	public Renderer[] Renderers;

	public void GoInvisible()
	{
		SetVisible(false);
	}

	public void GoVisible()
	{
		SetVisible(true);
	}

	private void SetVisible(bool p_visible)
	{
		for (int i = 0; i < Renderers.Length; i++)
		{
			if (Renderers[i] != null)
			{
				Renderers[i].enabled = p_visible;
			}
		}
	}
}
