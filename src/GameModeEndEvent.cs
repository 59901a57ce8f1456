using System.Collections.Generic;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;

/// <summary>
/// Built from the server's end-of-match message. Wallet and hero data are copied at construction,
/// so they show the values from before the match results are applied.
/// </summary>
public class GameModeEndEvent : INetworkEvent {
	public GameModeEndEvent () {
		gameModeInfo = null;
	}

	public GameModeEndEvent(Electrotank.Electroserver5.Api.EsObject p_data) : this () {
		// Reading game mode Information
		if (p_data.variableExists("gd"))
		{
			gameModeInfo = new GameModeData(p_data.getEsObject("gd"));
		}

		// Store current currencies
		m_oldCurrencyData = new Dictionary<InGameCurrency, long>();
		// Every currency in the enum gets an entry, even ones the wallet reports as zero.
		foreach (InGameCurrency currency in System.Enum.GetValues(typeof(InGameCurrency)))
		{
			m_oldCurrencyData.Add(currency, UserProfile.Instance.UserData.Wallet.GetCurrency(currency));
		}

		// Store old hero stat
		List<PlayerHero> playerHeroList = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
		PreviousHeroData = new Dictionary<HeroClass, EndGameHeroData>();
		for (int i = 0; i < playerHeroList.Count; i++)
		{
			// Several player heroes can share one hero class. Only the first one in the list is
			// kept for that class.
			if (!PreviousHeroData.ContainsKey(((playerHeroList[i].BaseGameItem as Hero).UniqueIdentifier)))
			{
				PreviousHeroData.Add(((playerHeroList[i].BaseGameItem as Hero).UniqueIdentifier), new EndGameHeroData(playerHeroList[i]));
			}
		}

		// A missing "w" reads as false, so SMOKES is reported as the winner.
		WinnerTeam = p_data.getBoolean("w", false) ? Team.MFA : Team.SMOKE;
		// CurrentPlayerRating stays 0 when "pr" is absent.
		if (p_data.variableExists("pr"))
		{
			CurrentPlayerRating = p_data.getInteger("pr");
		}
		if (p_data.variableExists("pst"))
		{
			playerStatistics = buildPlayerStatistics(p_data.getEsObject("pst"));
		}

		if (p_data.variableExists("pt"))
		{
			heroStatistics = buildHeroStatistics(p_data.getEsObjectArray("pt"));
		}
		TimeToRestartMatch = p_data.getFloat("rt", 60f); // default to 60 seconds
	}

	/// <summary>
	///  Property returns the winner team
	/// </summary>
	public Team WinnerTeam { get; private set; }

	/// <summary>
	/// Property gets current player Rating
	/// </summary>
	public int CurrentPlayerRating { get; private set; }

	/// <summary>
	/// Gets the amount of a currency (type InGameCurrency,) Before the Game end. Normally you need to update your counters after the match. So use this to get the old value of the said currency.
	/// </summary>
	/// <param name="p_currency">The type of currency.</param>
	public long GetPreviousAmountForCurrent(InGameCurrency p_currency)
	{
		// The dictionary is null when the event was made with the parameterless constructor, so
		// callers get 0.
		if (m_oldCurrencyData == null || !m_oldCurrencyData.ContainsKey(p_currency))
		{
			return 0;
		}
		return m_oldCurrencyData[p_currency];
	}

	private PlayerStatistics buildPlayerStatistics(Electrotank.Electroserver5.Api.EsObject esObject)
	{
		PlayerStatistics ps = new PlayerStatistics(esObject);
		return ps;
	}

	private Dictionary<HeroClass, HeroStatistics> buildHeroStatistics(Electrotank.Electroserver5.Api.EsObject[] esObject)
	{
		Dictionary<HeroClass, HeroStatistics> hss = new Dictionary<HeroClass, HeroStatistics>();
		for (int i = 0; i < esObject.Length; i++)
		{
			HeroStatistics hs = new HeroStatistics(esObject[i]);
			// Heroes reported by the server but not held locally are skipped.
			PlayerHero playerHero = (PlayerHero)PlayerItemContainer.Instance.GetPlayerItem(hs.HeroId);
			if (playerHero == null)
			{
				continue;
			}

			// The indexer overwrites, so a later entry for the same hero class replaces an earlier
			// one.
			hss[(playerHero.BaseGameItem as Hero).UniqueIdentifier] = hs;
		}

		return hss;
	}

	/// <summary>
	/// Valid only when the message carried "gd".
	/// </summary>
	public bool IsValid ()
	{
		return gameModeInfo != null;
	}

	public Electrotank.Electroserver5.Api.EsObject ToEsObject()
	{
		// This event is only received. Turning it back into a message throws.
		throw new System.NotSupportedException ();
	}


	public GameModeData gameModeInfo;
	public PlayerStatistics playerStatistics;
	public Dictionary<HeroClass, HeroStatistics> heroStatistics;
	public float TimeToRestartMatch;

	private Dictionary<InGameCurrency, long> m_oldCurrencyData;

	public Dictionary<HeroClass, EndGameHeroData> PreviousHeroData;
}
