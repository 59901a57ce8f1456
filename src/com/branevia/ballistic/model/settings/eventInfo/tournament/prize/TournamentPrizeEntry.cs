/*
 * Generic prize base that pairs a type tag with a value of type T. Subclasses fix both, and the
 * ITournamentPrizeEntry interface lets prizes with int and string values share one list.
 */
namespace com.branevia.ballistic.model.settings.eventInfo.tournament.prize
{
	public abstract class TournamentPrizeEntry<T> : ITournamentPrizeEntry
	{
		private TournamentPrizeType tournamentPrizeType;
		private T tournamentPrizeValue;

		public TournamentPrizeEntry(TournamentPrizeType tournamentPrizeType, T tournamentPrizeValue)
		{
			this.tournamentPrizeType = tournamentPrizeType;
			this.tournamentPrizeValue = tournamentPrizeValue;
		}

		public TournamentPrizeType TournamentPrizeType 
		{
			get
			{
				return tournamentPrizeType;
			}
		}

		public T TournamentPrizeValue 
		{
			get
			{
				return tournamentPrizeValue;
			}
		}
	}
}
