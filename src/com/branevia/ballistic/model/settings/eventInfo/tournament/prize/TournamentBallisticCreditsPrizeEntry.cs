/*
 * Credits prize: fixes the type tag to BALLISTIC_CREDITS and carries an int value.
 */
namespace com.branevia.ballistic.model.settings.eventInfo.tournament.prize
{
	public class TournamentBallisticCreditsPrizeEntry : TournamentPrizeEntry<int>
	{
		public TournamentBallisticCreditsPrizeEntry(int tournamentPrizeValue) : base(TournamentPrizeType.BALLISTIC_CREDITS, tournamentPrizeValue)
		{
			
		}
	}

}
