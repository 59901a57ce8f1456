/*
 * Holds a player's rank in one perk and converts it to and from a compact string made of the skill
 * tree's first letter, the perk id, then the rank. The string constructor resolves the perk
 * through Specialization's registry, so that registry must be parsed first or the base perk ends
 * up null. Ranks set through SetRank or UpdateRank are clamped to 0..MaxRank.
 */
using System;
using UnityEngine;

namespace com.branevia.ballistic.specialization
{
	[Serializable]
	public class UserSpecialization
	{
		//////////////////////////////////////////////
		/// Private properties
		//////////////////////////////////////////////

		#region Private properties

		private Specialization m_baseSpecialization;
		private int m_currentRank;

		#endregion


		//////////////////////////////////////////////
		/// Public properties
		//////////////////////////////////////////////

		#region Public properties

		public Specialization BaseSpecialization { get { return m_baseSpecialization; } }

		public int CurrentRank { get { return m_currentRank; } }

		#endregion


		//////////////////////////////////////////////
		/// Public methods
		//////////////////////////////////////////////

		#region Public methods

		/**
		 * Compresses the full specialization data as a string in the following format: 
		 * skill tree initial, specialization id, current rank
		 **/
		public string GetStringData()
		{
			// If there is no base specialization
			if ( m_baseSpecialization == null ) { return string.Empty; }

			// The string.Empty terms force string concatenation, because a char plus an int alone
			// would add numerically. E.g. SUPRESSOR, id 12, rank 3 gives "s123".
			return m_baseSpecialization.Skill.ToString().ToLower()[ 0 ] + 				// s, i or f 
																			string.Empty +
				m_baseSpecialization.Id + 											// Specialization ID 
																			string.Empty +
				m_currentRank.ToString();											// Current rank
		}

		public void SetRank( int p_rank )
		{
			// Needs a base perk; e.g. with MaxRank 3, a rank of 5 becomes 3 and a rank of -1
			// becomes 0.
			m_currentRank = Mathf.Clamp( p_rank, 0, m_baseSpecialization.MaxRank );
		}

		public void UpdateRank( int p_amount )
		{
			SetRank( m_currentRank + p_amount );
		}

		public override string ToString()
		{
			return string.Format( "[UserSpecialization: BaseSpecialization={0}, CurrentRank={1}]", BaseSpecialization.ToString(), CurrentRank );
		}

		#endregion



		//////////////////////////////////////////////
		/// Constructors
		//////////////////////////////////////////////

		#region Constructors

		public UserSpecialization( UserSpecialization userSpecializationToClone )
		{
			// A null source leaves no base perk and rank 0.
			if( userSpecializationToClone == null ) { return; }
			m_baseSpecialization = userSpecializationToClone.BaseSpecialization;
			m_currentRank = userSpecializationToClone.CurrentRank;
		}

		public UserSpecialization( Specialization p_baseSpecialization )
		{
			m_baseSpecialization = p_baseSpecialization;
		}

		public UserSpecialization( Specialization p_baseSpecialization, int p_rank ) : this( p_baseSpecialization )
		{
			SetRank ( p_rank );
		}

		public UserSpecialization( string p_data )
		{
			if ( p_data == null || p_data.Length < 3 ) 
			{
				throw new Exception( "Invalid specialization data received." );
			}

			// The rank is the last character alone and the id is everything between, so "s123"
			// reads tree s, id 12, rank 3; the format carries only a single-digit rank.
			string specTree = p_data.Substring( 0, 1 );
			string specRank = p_data.Substring( p_data.Length - 1, 1 );
			string specId = p_data.Substring( 1, p_data.Length - 2 );

			// This default only satisfies definite assignment; every other letter throws.
			SkillTree type = SkillTree.SUPRESSOR;
			switch ( specTree )
			{
				case "s": type = SkillTree.SUPRESSOR;		break;
				case "i": type = SkillTree.INFILTRATOR;		break;
				case "f": type = SkillTree.FRONTLINER;		break;
				default: throw new Exception( "Invalid specialization data received." );
			}

			int currentPerkRank = 0;
			if ( !Int32.TryParse( specRank, out currentPerkRank ) ) 
			{
				throw new Exception( "Invalid specialization rank received." );
			}

			int perkId = 0;
			if ( !Int32.TryParse( specId, out perkId ) )
			{
				throw new Exception( "Invalid specialization id received." );
			}

			// Null when the tree isn't parsed yet or no perk has this id.
			m_baseSpecialization = Specialization.GetSpecialization( type, perkId );
			// Stored as parsed, without SetRank's clamp.
			m_currentRank = currentPerkRank;
		}

		#endregion
	}
}
