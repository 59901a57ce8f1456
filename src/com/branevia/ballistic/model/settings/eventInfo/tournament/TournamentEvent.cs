/*
 * Models a tournament event as an EventInfo tagged Tournament, plus eligibility lists: hero
 * classes, mode/map pairs, level ranges, rating ranges and prizes. Small entry classes each hold
 * one pair or one range. TournamentEvent stores the caller's lists by reference, so later edits to
 * those lists show through, and only the hero and level-range lists can be replaced after
 * construction.
 */
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.settings.eventInfo;
using com.branevia.ballistic.model.settings.eventInfo.tournament.prize;

namespace com.branevia.ballistic.model.settings.eventInfo.tournament
{
	#region AvailableGameModeGameMap class(es)
	public class GameModeGameMapEntry
	{
		private GameModeType	availableGameMode;
		private GameMap			availableGameMap;

		/// <summary>
		/// Leaves mode and map at their type defaults, and no member here can fill them later.
		/// </summary>
		public GameModeGameMapEntry()
		{
			
		}
		public GameModeGameMapEntry(GameModeType availableGameMode, GameMap availableGameMap)
		{
			this.availableGameMode = availableGameMode;
			this.availableGameMap = availableGameMap;
		}

		public GameModeType AvailableGameMode
		{
			get
			{
				return availableGameMode;
			}
		}

		public GameMap AvailableGameMap
		{
			get
			{
				return availableGameMap;
			}
		}
	}
	#endregion

	#region AvailableLevelRange class
	public class LevelRangeEntry
	{
		private int levelBottomRange;
		private int levelTopRange;

		/// <summary>
		/// Bounds are kept exactly as passed; this class does not check that bottom is at most top.
		/// </summary>
		public LevelRangeEntry(int levelBottomRange, int levelTopRange)
		{
			this.levelBottomRange = levelBottomRange;
			this.levelTopRange = levelTopRange;
		}

		public int LevelBottomRange
		{
			get
			{
				return levelBottomRange;
			}
		}

		public int LevelTopRange
		{
			get
			{
				return levelTopRange;
			}
		}
	}
	#endregion

	#region AvailableRatingRange class
	/// <summary>
	/// Same shape as LevelRangeEntry but holds rating bounds; nothing checks their order.
	/// </summary>
	public class RatingRangeEntry
	{
		private int			ratingBottomRange;
		private int			ratingTopRange;

		public RatingRangeEntry(int ratingBottomRange, int ratingTopRange)
		{
			this.ratingBottomRange = ratingBottomRange;
			this.ratingTopRange = ratingTopRange;
		}

		public int RatingBottomRange
		{
			get
			{
				return ratingBottomRange;
			}
		}

		public int RatingTopRange
		{
			get
			{
				return ratingTopRange;
			}
		}
	}
	#endregion

	public class TournamentEvent : EventInfo
	{
		private List<HeroClass>							availableHeroList;
		private List<GameModeGameMapEntry>				availableGameModeGameMapList;
		private List<LevelRangeEntry>					availableLevelRangeList;
		private List<RatingRangeEntry>					availableRatingRangeList;
		/// <summary>
		/// Holds prizes of mixed value types through ITournamentPrizeEntry, such as an int-valued
		/// credits prize next to a string-valued item prize.
		/// </summary>
		private List<ITournamentPrizeEntry>				availableTournamentPrizeList;

		/// <summary>
		/// Passes EventInfoType.Tournament to the base, so every instance reports that type
		/// whatever its arguments.
		/// </summary>
		public TournamentEvent(List<HeroClass> availableHeroList, 
							   List<GameModeGameMapEntry> availableGameModeGameMapList, 
							   List<LevelRangeEntry> availableLevelRangeList, 
							   List<RatingRangeEntry> availableRatingRangeList, 
							   List<ITournamentPrizeEntry> availableTournamentPrizeList, 
							   int uniqueIdentifier, 
							   List<TimeRangeEntry> timeRangeList) : base(EventInfoType.Tournament, uniqueIdentifier, timeRangeList)
		{
			this.availableHeroList = availableHeroList;
			this.availableGameModeGameMapList = availableGameModeGameMapList;
			this.availableLevelRangeList = availableLevelRangeList;
			this.availableRatingRangeList = availableRatingRangeList;
			this.availableTournamentPrizeList = availableTournamentPrizeList;
		}

		/// <summary>
		/// One of two lists with a setter; the other lists are fixed after construction.
		/// </summary>
		public List<HeroClass> AvailableHeroList 
		{
			get
			{
				return availableHeroList;
			}
			set
			{
				availableHeroList = value;
			}
		}

		public List<GameModeGameMapEntry> AvailableGameModeGameMapList 
		{
			get
			{
				return availableGameModeGameMapList;
			}
		}

		public List<LevelRangeEntry> AvailableLevelRangeList 
		{
			get
			{
				return availableLevelRangeList;
			}
			set
			{
				availableLevelRangeList = value;
			}
		}

		public List<RatingRangeEntry> AvailableRatingRangeList 
		{
			get
			{
				return availableRatingRangeList;
			}
		}

		public List<ITournamentPrizeEntry> AvailableTournamentPrizeList 
		{
			get
			{
				return availableTournamentPrizeList;
			}
		}
	}
}
