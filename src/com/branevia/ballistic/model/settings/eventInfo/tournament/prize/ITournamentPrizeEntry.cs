namespace com.branevia.ballistic.model.settings.eventInfo.tournament.prize
{
	/// <summary>
	/// A tournament prize of any value type, as listed by a tournament event; the typed entries derive from
	/// TournamentPrizeEntry&lt;T&gt;.
	/// </summary>
	public interface ITournamentPrizeEntry
	{
	}
}
