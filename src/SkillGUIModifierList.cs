using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero.skill;

/// <summary>
/// On-screen list of modifier changes (SkillGUIManager feeds it): each change is a SkillGUIInfoBit line that
/// vanishes after its time; a cumulative modifier keeps one line, by id, whose value is updated.
/// </summary>
public class SkillGUIModifierList : MonoBehaviour
{
	/// <summary>
	/// Prefab of one line.
	/// </summary>
	public SkillGUIInfoBit InfoBitPrefab;

	private List<SkillGUIInfoBit> m_bits = new List<SkillGUIInfoBit>();
	private Dictionary<string, SkillGUIInfoBit> m_cumulativeBits = new Dictionary<string, SkillGUIInfoBit>();

	private void Start()
	{
		SkillGUIManager.Instance.RegisterModifierList(this);
	}

	/// <summary>
	/// Shows a new line for p_time seconds.
	/// </summary>
	public void Add(SkillEnums.ModifierType p_modifier, float p_value, float p_time)
	{
		m_bits.Add(NewBit().Create(this, HeroSkill.None, p_modifier, p_value, p_time));
	}

	/// <summary>
	/// Updates the line of p_id, or shows a new one; it vanishes p_time seconds after its last update.
	/// </summary>
	public void AddCumulative(HeroSkill p_skill, SkillEnums.ModifierType p_modifier, string p_id, float p_value, float p_time)
	{
		SkillGUIInfoBit l_bit;
		if (m_cumulativeBits.TryGetValue(p_id, out l_bit))
		{
			l_bit.UpdateValue(p_value);
		}
		else
		{
			m_cumulativeBits.Add(p_id, NewBit().Create(this, p_skill, p_modifier, p_value, p_time, true, p_id));
		}
	}

	/// <summary>
	/// Forgets the cumulative line of p_id (the line destroys itself).
	/// </summary>
	public void DeleteBit(string p_id)
	{
		m_cumulativeBits.Remove(p_id);
	}

	/// <summary>
	/// Forgets the line (the line destroys itself).
	/// </summary>
	public void DeleteBit(SkillGUIInfoBit p_bit)
	{
		m_bits.Remove(p_bit);
	}

	private SkillGUIInfoBit NewBit()
	{
		SkillGUIInfoBit l_bit = (SkillGUIInfoBit)Instantiate(InfoBitPrefab);
		l_bit.transform.parent = transform;
		return l_bit;
	}
}
