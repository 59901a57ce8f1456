/*
 * Points prize: fixes the type tag to BALLISTIC_POINTS and carries an int value.
 */
namespace com.branevia.ballistic.model.settings.eventInfo.tournament.prize
{
	public class TournamentBallisticPointsPrizeEntry : TournamentPrizeEntry<int>
	{
		public TournamentBallisticPointsPrizeEntry(int tournamentPrizeValue) : base(TournamentPrizeType.BALLISTIC_POINTS, tournamentPrizeValue)
		{
			
		}
	}

}
