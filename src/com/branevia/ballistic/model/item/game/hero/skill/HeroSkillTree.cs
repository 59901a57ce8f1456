/*
 * Holds a serializable list of skill nodes with add and remove helpers. Adding creates the list if
 * it is missing, and removing from a missing list does nothing.
 */
namespace com.branevia.ballistic.model.item.game.hero.skill
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	[Serializable]
	public class HeroSkillTree
	{
		[SerializeField]
		private List<HeroSkillNode> m_skillNodes;

		public HeroSkillTree()
		{
		}

		public List<HeroSkillNode> SkillNodes
		{
			get
			{
				return this.m_skillNodes;
			}
			set
			{
				this.m_skillNodes = value;
			}
		}

		public void addSkillNode(HeroSkillNode skillNode)
		{
			if (this.m_skillNodes == null)
			{
				this.m_skillNodes = new List<HeroSkillNode>();
			}
			this.m_skillNodes.Add(skillNode);
		}

		public void removeSkillNode(HeroSkillNode skillNode)
		{
			if (this.m_skillNodes == null)
			{
				return;
			}
			// Remove matches by reference, since HeroSkillNode does not override Equals, and
			// removes only the first match.
			this.m_skillNodes.Remove(skillNode);
		}
	}
}
