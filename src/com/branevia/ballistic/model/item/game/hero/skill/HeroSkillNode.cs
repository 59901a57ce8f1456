/*
 * Describes one serializable node of a hero skill tree: its skill, tree id, depth and position
 * within the tree, plus the skills listed as its parents.
 */
namespace com.branevia.ballistic.model.item.game.hero.skill
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	[Serializable]
	public class HeroSkillNode
	{
		/// <summary>
		/// This field lacks SerializeField, so Unity serialization skips it and the list must be
		/// filled in code. Parents are stored as HeroSkill values rather than node references, so
		/// finding a parent node means matching against SkillId.
		/// </summary>
		private List<HeroSkill> m_parentNodes;

		[SerializeField]
		private HeroSkill m_heroSkillId;

		[SerializeField]
		private int m_treeId;

		[SerializeField]
		private int m_depth;

		[SerializeField]
		private int m_inTreePosition;

		public HeroSkillNode()
		{
		}

		public List<HeroSkill> ParentNodes
		{
			get
			{
				return this.m_parentNodes;
			}
			set
			{
				this.m_parentNodes = value;
			}
		}

		public HeroSkill SkillId
		{
			get
			{
				return this.m_heroSkillId;
			}
			set
			{
				this.m_heroSkillId = value;
			}
		}

		public int TreeId
		{
			get
			{
				return this.m_treeId;
			}
			set
			{
				this.m_treeId = value;
			}
		}

		public int Depth
		{
			get
			{
				return this.m_depth;
			}
			set
			{
				this.m_depth = value;
			}
		}

		public int InTreePosition
		{
			get
			{
				return this.m_inTreePosition;
			}
			set
			{
				this.m_inTreePosition = value;
			}
		}
	}
}
