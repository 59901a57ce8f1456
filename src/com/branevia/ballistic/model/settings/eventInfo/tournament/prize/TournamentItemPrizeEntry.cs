/*
 * Item prize: tags itself as ITEM and carries its value as a string.
 */
namespace com.branevia.ballistic.model.settings.eventInfo.tournament.prize
{
	public class TournamentItemPrizeEntry : TournamentPrizeEntry<string>
	{
		public TournamentItemPrizeEntry(string tournamentPrizeValue) : base(TournamentPrizeType.ITEM, tournamentPrizeValue)
		{
			
		}
	}

}
