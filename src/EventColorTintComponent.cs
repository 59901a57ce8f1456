/*
 * Tints the UI widget, particle system and animated material components on the same GameObject
 * with the current season event colour whenever the object is enabled. DoTint takes the primary
 * or, with m_useSecondary set, the secondary colour from SeasonManager and writes its RGB into
 * each component found, while each component keeps its own alpha. Components are found with
 * GetComponent and cached in the fields below.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.config.events;

public class EventColorTintComponent : MonoBehaviour 
{
	[SerializeField]
	private bool m_useSecondary = false;
    
	#region private-properties
    
	// Cached components
    private UIWidget m_nguiWidget = null;
    private ParticleSystem m_particle = null;
	private AnimatedMaterialProperty m_animatedMaterial = null;
	private AnimatedLockboxMaterialProperty m_animatedMaterialDual = null;

	#endregion

	#region monobehaviour
    
    private void OnEnable()
	{
		DoTint();
	}

	private void DoTint()
	{
		Color tint = SeasonManager.Instance.GetCurrentEventColor();
		Color prevColor = tint;

		if(m_useSecondary)
		{
			tint = SeasonManager.Instance.GetCurrentEventColorSecondary();
		}

		// Each block runs only while its cached field is still null, so a component found once is
		// not tinted again on a later enable, while a missing one is looked up again each time.
		if(m_nguiWidget == null)
		{
			m_nguiWidget = this.gameObject.GetComponent<UIWidget>();
			if(m_nguiWidget != null)
			{
				prevColor = m_nguiWidget.color;
				m_nguiWidget.color = new Color(tint.r, tint.g, tint.b, prevColor.a);
			}
		}

		if(m_particle == null)
		{
			m_particle = this.gameObject.GetComponent<ParticleSystem>();
			if(m_particle != null)
			{
				prevColor = m_particle.startColor;
				m_particle.startColor = new Color(tint.r, tint.g, tint.b, prevColor.a);
			}
		}

		if(m_animatedMaterial == null)
		{
			m_animatedMaterial = this.gameObject.GetComponent<AnimatedMaterialProperty>();
			if(m_animatedMaterial != null)
			{
				prevColor = m_animatedMaterial.ColorValue;
				m_animatedMaterial.ColorValue = new Color(tint.r, tint.g, tint.b, prevColor.a);
			}
		}
		
		if(m_animatedMaterialDual == null)
		{
			m_animatedMaterialDual = this.gameObject.GetComponent<AnimatedLockboxMaterialProperty>();
			if(m_animatedMaterialDual != null)
			{
				prevColor = m_animatedMaterialDual.ColorValue;
				// Both colour slots get the same RGB, and each keeps its own alpha: an alpha of
				// 0.3 in ColorValue2 stays 0.3.
				m_animatedMaterialDual.ColorValue = new Color(tint.r, tint.g, tint.b, prevColor.a);

				prevColor = m_animatedMaterialDual.ColorValue2;
				m_animatedMaterialDual.ColorValue2 = new Color(tint.r, tint.g, tint.b, prevColor.a);
			}
		}
	}
    
    #endregion
}
