/*
 * Holds the match-results menu's three labels and forwards the Play Again, Shop and Quit button
 * presses to the controller.
 */
using System;

using UnityEngine;

public class MenuMatchResultsView : BallisticScreen
{
    [SerializeField]
    private UILabel m_lblPlayAgain;

    [SerializeField]
    private UILabel m_lblMatchResults;

    [SerializeField]
    private UILabel m_lblQuit;

    protected MenuMatchResultsController m_controller { get { return base.m_controller as MenuMatchResultsController; } }

	public void SetTournament(bool p_isTournament)
	{
		// Labels are localized and upper-cased; the tournament flag switches the title and quit
		// texts.
		m_lblPlayAgain.text = NGUILocalization.Localize("next_match").ToUpper();
		m_lblMatchResults.text = NGUILocalization.Localize(p_isTournament ? "tournament" : "_match_results").ToUpper();
		m_lblQuit.text = NGUILocalization.Localize(p_isTournament ? "menu_quit_tournament" : "menu_quit_match").ToUpper();
	}

	public void SetParty(bool p_hasParty)
	{
		// With a party, Play Again leads to the lobby and Quit leaves the party; the title label
		// is left unchanged.
		m_lblPlayAgain.text = NGUILocalization.Localize(p_hasParty ? "menu_go_to_lobby" : "next_match").ToUpper();
		m_lblQuit.text = NGUILocalization.Localize(p_hasParty ? "menu_quit_party" : "menu_quit_match").ToUpper();
	}

    public void PlayAgain()
    {
        m_controller.PlayAgain();
    }

    public void Shop()
    {
        m_controller.Shop();
    }

    public void QuitMatch()
    {
        m_controller.QuitMatch();
    }
}
