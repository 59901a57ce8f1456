/*
 * Fills the pre-match briefing screen with the map name, mode name and description, map image,
 * team size, a scoreboard and team-switch controls, reading all of it from a BriefingController.
 * Awake builds the map-to-texture table from MapPresets. Start then calls FillMapInfo, which
 * relies on that table. UpdateScoreTable picks the free-for-all or team scoreboard on its first
 * call and passes both player lists to it. OnEnable refreshes the change-team buttons every time
 * the screen is enabled, so they match the user's current team and whether switching is allowed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BriefingView : BallisticScreen
{
	#region Private Members

    [SerializeField]
    private UILabel m_lblMaxPlayers;

    [SerializeField]
    private UILabel m_lblGameModeDescription;

    public TeamScoreBoardComponent TeamScoreTable;
    public FFAScoreBoardComponent FFAScoreTable;

    /// <summary>
    /// Stays null until the first UpdateScoreTable call selects it. After that the choice is never
    /// revisited, even if the game mode reported by the controller changes.
    /// </summary>
    private ScoreBoardComponent m_currentScoreBoard;

    public UILabel MapNameLabel;
    public UILabel GameModeLabel;

    public Renderer MapImage;
    public List<CustomMapView.MapOption> MapPresets;

    [SerializeField]
    private Texture m_txtAlpha;

    [SerializeField]
    private Texture m_txtBeta;

    public GameObject ChangeToRedButton;

    public GameObject ChangeToBluButton;

    public GameObject ChangeTeamButtonsParent;

    public GameObject PlayingBlueTeamObj;

    public GameObject PlayingRedTeamObj;

    private GameModeType m_gameMode;

    private GameMap m_map;

    /// <summary>
    /// Filled once in Awake from MapPresets. FillMapInfo checks it before falling back to the alpha
    /// or beta textures.
    /// </summary>
    private Dictionary<GameMap, Texture> m_mapTexDictionary;

	#endregion

    #region Public Properties

    /// <summary>
    /// Uses `as`, so this is null when the assigned controller is not a BriefingController, and
    /// every call made through it would then throw.
    /// </summary>
    protected BriefingController m_controller { get { return base.m_controller as BriefingController; } }

    #endregion

    #region Public methods

    protected override void OnEnable()
    {
        base.OnEnable();

        UpdateChangeTeamButton();
    }

    protected override void Awake()
    {
        base.Awake();

        BuildMapTexDictionary();
    }

    protected override void Start()
    {
        FillMapInfo();
    }

    public void ChangeTeams()
    {
        m_controller.ChangeTeams();
    }

    public void UpdateScoreTable(List<GameClient> p_bluList, List<GameClient> p_redList)
    {
        // Lazily selects the scoreboard on first use, which also enables that board's GameObject
        // and disables the other one.
        if (m_currentScoreBoard == null)
        {
            SetCurrentScoreboard();
        }

        m_currentScoreBoard.UpdateBothLists(p_bluList, p_redList);
    }

    public void FillMapInfo()
    {
        m_gameMode = m_controller.GetGameMode();
        m_map = m_controller.GetMap();

        // Builds localization keys from lower-cased enum names. For example,
        // GameModeType.FreeForAll gives the key "mode_freeforall_name" on the next line.
        MapNameLabel.text = NGUILocalization.Localize("map_name_" + m_map.ToString().ToLower()).ToUpper();
        GameModeLabel.text = NGUILocalization.Localize("mode_" + m_gameMode.ToString().ToLower() + "_name").ToUpper();

        // Checks in this order: a preset texture for the exact map, then the alpha texture, then
        // the beta texture, and finally the alpha texture with a warning.
        if (m_mapTexDictionary.ContainsKey(m_map))
        {
            MapImage.material.SetTexture("_MainTex", m_mapTexDictionary[m_map]);
        }
        else if (m_controller.IsCurrentMapAlpha())
        {
            MapImage.material.SetTexture("_MainTex", m_txtAlpha);
        }
        else if (m_controller.IsCurrentMapBeta())
        {
            MapImage.material.SetTexture("_MainTex", m_txtBeta);
        }
        else
        {
            Debug.LogWarning("BriefingView::FillMapInfo Current map is nor alpha or beta but doesn't have a MapPreset. Using alpha texture.");
            MapImage.material.SetTexture("_MainTex", m_txtAlpha);
        }
        
        int p_numTeamPlayers = m_controller.GetMaxPlayersPerTeam();
        // Uses the same per-team count for both sides, so 8 becomes "8 v 8".
        m_lblMaxPlayers.text = (p_numTeamPlayers).ToString() + " v " + (p_numTeamPlayers).ToString();
        
        m_lblGameModeDescription.text = NGUILocalization.Localize("mode_" + m_gameMode.ToString().ToLower() + "_description");
    }

    private void SetCurrentScoreboard()
    {
        bool isFFA = m_controller.GetGameMode() == GameModeType.FreeForAll;

        if (isFFA)
        {
            m_currentScoreBoard = this.FFAScoreTable;
        }
        else
        {
            m_currentScoreBoard = this.TeamScoreTable;
        }

        // Only the selected board's GameObject stays active, so exactly one scoreboard is visible.
        this.FFAScoreTable.gameObject.SetActive(isFFA);
        this.TeamScoreTable.gameObject.SetActive(!isFFA);
    }

    private void BuildMapTexDictionary()
    {
        // Build map texture lookup table
        m_mapTexDictionary = new Dictionary<GameMap, Texture>();

        foreach (CustomMapView.MapOption mapOption in MapPresets)
        {
            // Dictionary.Add throws if two presets name the same map, so each map may appear only
            // once in MapPresets.
            m_mapTexDictionary.Add(mapOption.Map, mapOption.MapTexture);
        }
    }

    public void SetStartingTeam()
    {
        // Team.MFA is shown as the blue side; every other team is shown as red.
        if (m_controller.GetUserTeam() == Team.MFA)
        {
            PlayingBlueTeamObj.SetActive(true);
            PlayingRedTeamObj.SetActive(false);
        }
        else
        {
            PlayingBlueTeamObj.SetActive(false);
            PlayingRedTeamObj.SetActive(true);
        }
    }

    public void InitializeChangeTeamArrow(bool p_play)
    {
        if (p_play)
        {
            // Plays the default clip of the Animation component on ChangeTeamButtonsParent, so
            // that object must carry one.
            ChangeTeamButtonsParent.GetComponent<Animation>().Play();
        }
    }

    public void UpdateChangeTeamButton()
    {
        if (m_controller.CanUserSwitchTeams())
        {
            ChangeTeamButtonsParent.SetActive(true);

            // Shows only the button that leads to the other side: an MFA user sees "to red", and
            // anyone else sees "to blue".
            if (m_controller.GetUserTeam() == Team.MFA)
            {
                ChangeToRedButton.SetActive(true);
                ChangeToBluButton.SetActive(false);
            }
            else
            {
                ChangeToBluButton.SetActive(true);
                ChangeToRedButton.SetActive(false);
            }
        }
        else
        {
            // Hides the parent and also both child buttons, so their state is reset before the
            // parent is shown again.
            ChangeTeamButtonsParent.SetActive(false);
            ChangeToBluButton.SetActive(false);
            ChangeToRedButton.SetActive(false);
        }
    }

    #endregion
}
