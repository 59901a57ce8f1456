/*
 * Lets the player browse maps, pick a game mode and queue the pair with CustomMapController. Each
 * time the view is enabled, FillMapList rebuilds the shown MapList from a backup copy made once at
 * start, using MapManager's state for each map. The next and previous buttons and each map's own
 * check button all go through ActivateMap. ActivateMap keeps currentIndex as the single shared
 * selection and updates the texture, name label, under-construction marker and mode buttons. A
 * mode button click sends the selected map and that mode to the controller's queue.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using com.branevia.ballistic.model.settings.serverMapConfiguration;
using com.branevia.fps.maps;

public class CustomMapView : BallisticScreen
{

    [Serializable]
    public class MapOption 
    {
        public GameMap Map;
        public Texture MapTexture;
        public UIButtonMultiTarget CheckButton;
        public MapState State;

        /// <summary>
        /// Any state other than READY counts as test, which shows the under-construction marker in
        /// ActivateMap.
        /// </summary>
        public bool IsTest { get { return State != MapState.READY; } }
    }

    [Serializable]
    public class ButtonGameMode
    {
        public GameModeType GameMode;
        public UIButtonMultiTarget Button;
    }

    public UIButtonColorMultiTarget NextButton;
    public UIButtonColorMultiTarget PreviousButton;


    public UILabel MapNameLabel;
    public UILabel MapNumPlayersLabel;
    [SerializeField]
    GameObject m_goUnderConstructionMap;


    [SerializeField]
    private Texture m_alphaTexture;
    [SerializeField]
    private Texture m_betaTexture;

    /// <summary>
    /// MapList is the list on screen and is rebuilt on each enable; m_mapList is the full
    /// serialized list, copied once in MakeBackupList and never filtered.
    /// </summary>
    [SerializeField]
    private  List<MapOption> MapList;
    List<MapOption> m_mapList;

    [SerializeField]
    private List<ButtonGameMode> GameModeButtons; 

    public MeshRenderer MapMaterial;
    private int currentIndex = 0;
    bool m_started = false;

    protected CustomMapController m_controller
    {
        get { return base.m_controller as CustomMapController; }
    }
    [SerializeField]
    private UIGrid m_grid;

    /// <summary>
    /// Unity calls OnEnable before Start, and OnEnable calls Start itself, so the m_started flag
    /// keeps setup from running twice.
    /// </summary>
    protected override void Start()
    {
        if (m_started)
            return;
        base.Start();
        MakeBackupList();
        AddListeners();
        m_started = true;

    }
    void MakeBackupList()
    {
        m_mapList = new List<MapOption>();
        for (int i = 0; i < MapList.Count; i++)
        {
            m_mapList.Add(MapList[i]);
        }
    }

    void CheckAvailableMaps()
    {
        FillMapList();
        m_grid.repositionNow = true;
        // Shifts the grid left by half the span between its first and last cells; e.g. 5 maps with
        // cellWidth 100 give x = -200.
        m_grid.transform.localPosition = new Vector3(-((MapList.Count - 1) * m_grid.cellWidth / 2), m_grid.transform.localPosition.y, m_grid.transform.localPosition.z);

        MapList[currentIndex].CheckButton.ActiveToggle();
        MapNameLabel.text = MapInfo.GetLocalizedName(MapList[currentIndex].Map);


        SetMapAvailableModes();
    }
    void FillMapList()
    {
        for (int i = 0; i < m_mapList.Count; i++)
        {
            m_mapList[i].CheckButton.gameObject.SetActive(false);
        }
        MapList.Clear();

        for (int i = 0; i < m_mapList.Count; i++)
        {

            // Maps that MapManager has no info for are left out; the state read here replaces the
            // serialized state.
            MapInfo mapInfo = MapManager.Instance.GetMap(m_mapList[i].Map);
            if (mapInfo != null)
            {
                m_mapList[i].State = mapInfo.State;

                // Maps in internal testing are not shown in the picker.
                if (m_mapList[i].State == MapState.INTERNAL_TESTING_ALPHA || m_mapList[i].State == MapState.INTERNAL_TESTING_BETA)
                    continue;

                // Only a map without its own texture gets the shared alpha or beta placeholder,
                // and the assignment stays on the backup entry for later enables.
                if (m_mapList[i].MapTexture == null)
                {
                    if (m_mapList[i].State == MapState.ALPHA || m_mapList[i].State == MapState.INTERNAL_TESTING_ALPHA)
                    {
                        m_mapList[i].MapTexture = m_alphaTexture;
                    }
                    else if (m_mapList[i].State == MapState.BETA || m_mapList[i].State == MapState.INTERNAL_TESTING_BETA)
                    {
                        m_mapList[i].MapTexture = m_betaTexture;
                    }
                }

                MapList.Add(m_mapList[i]);
            }

        }
        // The last backup entry is marked READY and added at the end, whatever its lookup gave.
        m_mapList[m_mapList.Count - 1].State = MapState.READY;
        MapList.Add(m_mapList[m_mapList.Count - 1]);
        // All buttons were hidden first, so only maps that made it into MapList end up visible.
        for (int i = 0; i < MapList.Count; i++)
        {
            MapList[i].CheckButton.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Map buttons are hooked up from MapList at start, which still holds the full serialized list
    /// then.
    /// </summary>
    void AddListeners()
    {
        NextButton.OnClickEvent += ClickingNext;
        PreviousButton.OnClickEvent += ClickingPrevious;

        for (int i = 0; i < GameModeButtons.Count; i++)
        {
            GameModeButtons[i].Button.OnClickEvent += HandleModeButtonClick;
        }

        for (int i = 0; i < MapList.Count; i++)
        {
            MapList[i].CheckButton.OnClickEvent += ClickingSpecific;
        }
    }

    public void HandleModeButtonClick(UIButtonColorMultiTarget p_button)
    {
        if (m_controller == null)
        {
            Debug.LogWarning("No controller set for CustomMapView");
            return;
        }

        int index = -1;
        for (int i = 0; i < GameModeButtons.Count; i++)
        {
            if (GameModeButtons[i].Button == p_button)
            {
                index = i;
                break;
            }
        }

        m_controller.AddMapToQueue(MapList[currentIndex].Map, GameModeButtons[index].GameMode);
    }

    /// <summary>
    /// Wraps around; e.g. with 4 maps, next from index 3 goes to 0.
    /// </summary>
    public void ClickingNext(UIButtonColorMultiTarget p_button)
    {
        int nextIndex = currentIndex + 1;
        if (nextIndex >= MapList.Count)
        {
            nextIndex = 0;
        }

        ActivateMap(nextIndex);

    }
    /// <summary>
    /// Wraps to the last map; e.g. with 4 maps, previous from index 0 goes to 3.
    /// </summary>
    public void ClickingPrevious(UIButtonColorMultiTarget p_button)
    {
        int nextIndex = currentIndex - 1;
        if (nextIndex < 0)
        {
            nextIndex = MapList.Count - 1;
        }

        ActivateMap(nextIndex);
    }
    public void ClickingSpecific(UIButtonColorMultiTarget p_button)
    {
        ActivateMap(FindButtonIndex(p_button), true);
    }
    void ActivateMap(int p_index)
    {
        ActivateMap(p_index, false);
    }
    /// <summary>
    /// isSpecific marks a click on the map's own check button; that toggle is then not activated
    /// here.
    /// </summary>
    void ActivateMap(int p_index, bool isSpecific)
    {
        if (p_index == currentIndex) return;

        Texture p_tex = MapList[p_index].MapTexture;
        // A map with no texture falls back to the alpha placeholder and logs a warning.
        if (p_tex == null)
        {
            Debug.LogWarning("CustomMapView::ActivateMap Current Map " + MapList[p_index].Map + " has no texture set and it's not alpha or beta. MapState is: " + MapList[p_index].State);
            p_tex = m_alphaTexture;
        }
        MapMaterial.materials[0].SetTexture("_MainTex", p_tex);
        // The old toggle is turned off before currentIndex moves, because it is found through
        // currentIndex.
        MapList[currentIndex].CheckButton.DeactiveToggle();


        if (!isSpecific)
            MapList[p_index].CheckButton.ActiveToggle();

        m_goUnderConstructionMap.gameObject.SetActive(MapList[p_index].IsTest);
       
        currentIndex = p_index;
        MapNameLabel.text = MapInfo.GetLocalizedName(MapList[currentIndex].Map);
        SetMapAvailableModes();
    }
    public void SetMapAvailableModes()
    {
        for (int i = 0; i < GameModeButtons.Count; i++)
        {
            // The ANY entry enables every mode; other maps ask MapManager which modes they allow.
            if (MapList[currentIndex].Map == GameMap.ANY || MapManager.Instance.GetMap(MapList[currentIndex].Map).IsModeAvaliable(GameModeButtons[i].GameMode))
            {
                GameModeButtons[i].Button.DisableButton(false);
            }
            else
            {
                GameModeButtons[i].Button.DisableButton(true);
            }
        }

        if (MapList[currentIndex].Map != GameMap.ANY)
        {
            // Players per team use integer division of the map's maximum; e.g. 12 gives 6 v 6 and
            // 9 gives 4 v 4.
            int playerPerTeam = MapManager.Instance.GetMap(MapList[currentIndex].Map).MaxPlayers / 2;
            MapNumPlayersLabel.text = playerPerTeam.ToString() + " v " + playerPerTeam.ToString();
        }
        else
        {
            MapNumPlayersLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Returns the button's index in MapList, or 0 with an error log when it is not there.
    /// </summary>
    private int FindButtonIndex(UIButtonColorMultiTarget p_button)
    {
        bool found = false;
        int i = 0;

        for (; i < MapList.Count; i++)
        {
            if (MapList[i].CheckButton == p_button)
            {
                found = true;
                break;
            }
        }

        if (found)
        {
            return i;
        }
        else
        {
            Debug.LogError("Button not found at Custom Map for some really obscure reason, ask Sam");
            return 0;
        }
    }

    /// <summary>
    /// Refreshes the map list on every enable and reselects the current map's toggle.
    /// </summary>
    protected override void OnEnable()
    {
        if (!m_started)
            Start();
        base.OnEnable();
        CheckAvailableMaps();
        MapList[currentIndex].CheckButton.ActiveToggle();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        MapList[currentIndex].CheckButton.DeactiveToggle();
    }

    /// <summary>
    /// Removes the handlers added in AddListeners; map buttons are taken from the current MapList.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        NextButton.OnClickEvent -= ClickingNext;
        PreviousButton.OnClickEvent -= ClickingPrevious;
        for (int i = 0; i < MapList.Count; i++)
        {
            MapList[i].CheckButton.OnClickEvent -= ClickingSpecific;
        }
        for (int i = 0; i < GameModeButtons.Count; i++)
        {
            GameModeButtons[i].Button.OnClickEvent -= HandleModeButtonClick;
        }
    }

    public void StartCustomMatch()
    {
        if (m_controller == null)
        {
            Debug.LogWarning("No controller set for CustomMapView");
            return;
        }
        m_controller.StartCustomMatch();
    }
}
