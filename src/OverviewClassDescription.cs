/*
 * Fills a hero class panel with a localized description, the level, current and next-level XP
 * labels and an XP bar scaled by progress; each part is skipped when its reference is unassigned.
 */
using System;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;

public class OverviewClassDescription : MonoBehaviour 
{
	[SerializeField]
	private UILabel m_lblLevel;
	
	[SerializeField]
	private UILocalize m_lblDescription;
	
	[SerializeField]
	private UILabel m_lblCurrentLevelXP;
	
	[SerializeField]
	private UILabel m_lblNextLevelXP;
	
	[SerializeField]
	private Transform m_xpBar;

	public void Activate()
	{
		NGUITools.SetActive(this.gameObject, true);
	}

	public void Deactivate()
	{
		NGUITools.SetActive(this.gameObject, false);
	}

	public void SetHeroData(HeroClass p_heroClass, int p_level, int p_currentXP, int p_nextLevelXP)
	{
		if(m_lblDescription != null)
		{
			m_lblDescription.key = "item_" + p_heroClass.ToString().ToLower() + "_description";
			m_lblDescription.Localize();
		}

		if(m_lblLevel != null)
		{
			m_lblLevel.text = p_level.ToString();
		}

		if(m_lblCurrentLevelXP != null)
		{
			m_lblCurrentLevelXP.text = p_currentXP.ToString();
		}
		
		if(m_lblNextLevelXP != null)
		{
			m_lblNextLevelXP.text = p_nextLevelXP.ToString();
		}

		if(m_xpBar != null)
		{
			// A next-level XP of 0 is treated as 1 to avoid dividing by zero. Example: 50 of 200
			// XP gives 0.25, so the x scale becomes 0.251 * 264 = 66.264; the added 0.001 keeps a
			// zero ratio at 0.264 rather than 0.
			float ratio = (float)p_currentXP / (float)(p_nextLevelXP == 0 ? 1 : p_nextLevelXP);
			m_xpBar.localScale = new Vector3((ratio + 0.001f) * 264, m_xpBar.localScale.y, m_xpBar.localScale.z );
		}
	}
}
