/*
 * Exposes tournament controls on a level selection modal. It treats the last entry of the
 * inherited level list as the tournament entry and swaps that entry with a no-tournaments
 * placeholder.
 */
using UnityEngine;

public class TournamentLevelSelectionModal : LevelSelectionModal {
    [SerializeField]
    protected GameObject m_goNoTournaments;
    
    /// <summary>
    /// The as-cast yields null when the base controller is of another type.
    /// </summary>
    protected TournamentLevelSelectionModalController m_controller {
        get {
            return base.m_controller as TournamentLevelSelectionModalController;
        }
    }
    
    public void OnTournamentBracketClick() {
        m_controller.SelectedTournament();
    }
    
    public void EnableTournamentButton(bool p_value) {
        m_levelList[m_levelList.Count - 1].EnableSelectButton(p_value);
    }
    
    public void IsTournamentAvailable(bool p_value) {
        m_goNoTournaments.SetActive(!p_value);
        m_levelList[m_levelList.Count - 1].gameObject.SetActive(p_value);
    }
}
