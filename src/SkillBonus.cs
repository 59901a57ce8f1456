using System.Collections.Generic;

/// <summary>
/// The bonuses of one SkillEnums.BonusType. Bonuses do not stack: every added value is kept in a list and the
/// greatest one is the bonus, so removing it brings back the next greatest.
/// </summary>
public class SkillBonus
{
	private List<float> m_bonuses = new List<float>();

	/// <summary>
	/// The greatest bonus in the list, or 0 when it is empty.
	/// </summary>
	public float getBonus()
	{
		if (m_bonuses.Count == 0)
		{
			return 0f;
		}

		float l_greatest = m_bonuses[0];
		for (int i = 1; i < m_bonuses.Count; i++)
		{
			if (m_bonuses[i] > l_greatest)
			{
				l_greatest = m_bonuses[i];
			}
		}
		return l_greatest;
	}

	public void addBonus(float p_value)
	{
		m_bonuses.Add(p_value);
	}

	/// <summary>
	/// Takes one occurrence of the value off the list; a value not in it changes nothing.
	/// </summary>
	public void removeBonus(float p_value)
	{
		m_bonuses.Remove(p_value);
	}

	public void resetBonus()
	{
		m_bonuses.Clear();
	}
}
