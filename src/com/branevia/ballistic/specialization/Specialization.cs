/*
 * Describes one perk of a skill tree, built from a backend EsObject keyed by one-letter fields,
 * and keeps a static registry of every parsed perk grouped by skill tree.
 * ParseAvailableSpecializations fills the registry, and GetSpecializationTreeForSkill and
 * GetSpecialization read it, returning null until a parse has added that tree. Each instance takes
 * its icons and texts from a PerkInformation looked up through PlayerStatsManager at construction.
 * It also derives its display name and model name from the perk type the first time they are read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Electrotank.Electroserver5.Api;

namespace com.branevia.ballistic.specialization
{
	[Serializable]
	public class Specialization
	{
		#region Redis

		/// <summary>
		/// One-letter keys that the constructor reads from the backend EsObject.
		/// </summary>
		private const string SPEC_NAME							= "n";
		private const string SPEC_SKILL_TREE					= "s"; // byte
		private const string SPEC_ID							= "i"; // byte
		private const string SPEC_MAX_RANK						= "m"; // byte
		private const string SPEC_POINTS_ON_PREVIOUS_TIER_TO_ENABLE = "p"; // byte
		/// <summary>
		/// Read with getByte, like the other numeric keys.
		/// </summary>
		private const string SPEC_TIER = "t";

		#endregion


		//////////////////////////////////////////////
		/// Private properties
		//////////////////////////////////////////////

		#region Private properties

		private Type m_perkType;
		private SkillTree m_skill;
		private int m_id;
		private string m_friendlyName;
		private int m_maxRank;
		private int m_pointsOnPreviousTierToEnable;
		private string m_model;
		private int m_tier;
		private PerkInformation m_perkInformation;

		#endregion


		//////////////////////////////////////////////
		/// Public properties
		//////////////////////////////////////////////

		#region Public properties

		public Type PerkType { get { return m_perkType; } }

		public SkillTree Skill { get { return m_skill; } }

		public int Id { get { return m_id; } }

		/// <summary>
		/// Built once from the enum name, e.g. HOLD_GROUND gives "HOLD GROUND".
		/// </summary>
		public string FriendlyName 
		{ 
			get 
			{ 
				if( String.IsNullOrEmpty(m_friendlyName) ) 
				{
					m_friendlyName = m_perkType.ToString().Replace("_", " ");
				}
					
				return m_friendlyName; 
			} 
		}

		public int MaxRank { get { return m_maxRank; } }

		public int PointsOnPreviousTierToEnable { get { return m_pointsOnPreviousTierToEnable; } }

		/// <summary>
		/// Lowercased enum name, cached on first read, e.g. GO_BALLISTIC gives "go_ballistic".
		/// </summary>
		public string Model 
		{
			get 
			{ 
				if( String.IsNullOrEmpty(m_model) )
				{
					m_model = m_perkType.ToString().ToLower();
				}
				return m_model; 
			}
		}

		public int Tier
		{
			get { return m_tier; }
		}

		public Texture2D IconNone
		{
			get { return m_perkInformation.IconNone; }
		}

		public Texture2D IconToggle
		{
			get { return m_perkInformation.IconToggle; }
		}

		public Texture2D HudIcon
		{
			get { return m_perkInformation.HudIcon; }
		}

		public string Description
		{
			get { return m_perkInformation.Description; }
		}

		/// <summary>
		/// Ranks are 1-based: with three RankDescription entries, rank 1 reads index 0 and rank 3
		/// reads index 2, while rank 0 or rank 4 returns null.
		/// </summary>
		public string[] GetEffectsForRank( int p_rank )
		{
			p_rank--;
			if( p_rank < 0 || p_rank >= m_perkInformation.RankDescription.Length )
			{
				return null;
			}

			return m_perkInformation.RankDescription[p_rank].Effects;
		}

		#endregion


		// enums
		public enum Type // Must be the same name as its counterpart in the backend( unity streamline specializations table )
		{
			WEAPON_SPECIALIZATION,
			HOLD_GROUND,
			AMMO_PACK,
			SCAVENGER,
			WEAPON_EXPERTISE,
			STEADY_ARMS,
			GUNAHOLIC,
			GRENADIER,
			GUN_CARE,
			TACTICAL_ADVANCE,
			BLOODLUST,
			TRUE_GRIT,
			EVASION,
			RECKLESSNESS,
			SCRAMBLE_SIGNAL,
			GO_BALLISTIC,
			HARDINESS,
			DEADLY_MUNITIONS,
			INCITE,
			MARTYRDOM,
			BATTLE_SCARS,
			STURDY,
			STEEL_DETERMINATION,
			LAST_STAND,
			SAFE_FALL,
			COMMS_LINK,
			STEALTH,
			EXTREME_ENDURANCE,
			EAGLE_EYE,
			THRILL_SEEKER,
			DOUBLE_TAP,
			CAMOUFLAGE,
			SWIFTNESS,
			FOCUSED_AIM,
			VENGEFUL_DESIRE,
			ASSASSIN,

		};

		/// <summary>
		/// Effect lines shown for a single rank.
		/// </summary>
		[Serializable]
		public class PerkEffect
		{
			public string[] Effects;
		}

		/// <summary>
		/// Per-perk display data; RankDescription entry i describes rank i + 1.
		/// </summary>
		[Serializable]
		public class PerkInformation
		{
			public Type SpecializationType;
			public Texture2D IconNone;
			public Texture2D IconToggle;
			public Texture2D HudIcon;
			public string Description;
			public PerkEffect[] RankDescription;
		}


		// contructors
		public Specialization( EsObject p_data )
		{
			// The parse ignores case, so a backend name in any case matches; a name with no enum
			// member makes Enum.Parse throw.
			m_perkType = (Type)Enum.Parse( typeof(Type), p_data.getString( SPEC_NAME ), true );
			m_skill = (SkillTree)p_data.getByte( SPEC_SKILL_TREE );
			m_id = p_data.getByte( SPEC_ID );
			m_maxRank = p_data.getByte( SPEC_MAX_RANK );
			m_pointsOnPreviousTierToEnable = p_data.getByte( SPEC_POINTS_ON_PREVIOUS_TIER_TO_ENABLE );
			m_tier = p_data.getByte( SPEC_TIER );
			// Looked up once here; the icon and description properties all read through this
			// object.
			m_perkInformation = PlayerStatsManager.Instance.GetPerkInformation( m_perkType );
		}

		// Public methods
		public override string ToString()
		{
			return string.Format( "[Specialization: PerkType={0}, Skill={1}, Id={2}, FriendlyName={3}, MaxRank={4}, PointsOnPreviousTierToEnable={5}, Tier={6}, Model={7}, Icon={8}]",
			                      PerkType, Skill, Id, FriendlyName, MaxRank, PointsOnPreviousTierToEnable, Tier, Model, IconNone );
		}


		/// <summary>
		/// Maps each skill tree to its perks in parse order; null until the first non-empty parse.
		/// </summary>
		private static Dictionary<SkillTree, List< Specialization >> m_specialization;


		public static void ParseAvailableSpecializations( EsObject[] p_data )
		{
			// Null or empty input leaves the registry untouched.
			if ( p_data == null || p_data.Length <= 0 ) { return; }

			if ( m_specialization == null )
			{
				m_specialization = new Dictionary<SkillTree, List<Specialization> >();
			}

			for( int i = 0; i < p_data.Length; i++ )
			{
				EsObject spec = p_data[ i ];

				// Null entries are skipped; later calls append to the lists already built.
				if ( spec == null ) { continue; }
				Specialization newSpecialization = new Specialization( spec );

				if ( !m_specialization.ContainsKey( newSpecialization.Skill ) )
				{
					m_specialization.Add( newSpecialization.Skill, new List< Specialization >() );
				}

				m_specialization[ newSpecialization.Skill ].Add( newSpecialization );
			}
		}

		public static List< Specialization > GetSpecializationTreeForSkill( SkillTree p_skill )
		{
			if( m_specialization == null ) { return null; }
			if( !m_specialization.ContainsKey( p_skill ) ) { return null; }

			// Returns the stored list itself, so a caller's changes alter the registry.
			return m_specialization[ p_skill ];
		}

		public static Specialization GetSpecialization( SkillTree p_skill, int p_id )
		{
			List< Specialization > specializationTree = GetSpecializationTreeForSkill( p_skill );
			if( specializationTree == null ) { return null; }

			// Linear scan in which the first perk with a matching Id wins.
			foreach( Specialization spec in specializationTree )
			{
				if( spec == null ) { continue; }

				if( spec.Id == p_id ) return spec;
			}
			return null;
		}
	}

	/// <summary>
	/// Serializable pairing of a perk type with one icon texture.
	/// </summary>
	[Serializable]
	public class PerkIcon
	{
		public Specialization.Type PerkType;
		public Texture2D Icon;
	}
}
