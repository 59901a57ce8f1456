/*
 * Holds the custom game map queue and keeps three views in step with it: the map picker as the
 * main view, the queue list and the start menu. Mode clicks in the picker add entries, and close
 * clicks in the queue remove entries by index. Each accepted change redraws the queue view and
 * sets whether the start button is enabled. StartCustomMatch copies the queue into matchmaking and
 * starts the first game.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomMapController : BallisticScreenController
{
    private CustomMapQueueView m_queueView;
    private CustomGameMenuView m_menuView;

    private List<CustomMapQueueView.MapEnqueued> m_mapList;

    #region Paths
    protected override string Path { get { return "maps_and_modes"; } }
    private string CustomMapQueuePath { get { return "maps_queue"; } }
    private string CustomGameMenuPath { get { return "_menu_custom_game"; } }
    #endregion

    protected CustomMapView m_view { get { return base.m_view as CustomMapView; } }

    protected override void InitializeView()
    {
        base.InitializeView();
        // Both side views need this controller set before their clicks can reach it; until then
        // their handlers only log a warning.
        m_queueView = GetView(CustomMapQueuePath, null) as CustomMapQueueView;
        m_queueView.SetController(this);
        m_menuView = GetView(CustomGameMenuPath, null) as CustomGameMenuView;
        m_menuView.SetController(this);
    }

    public void StartCustomMatch()
    {
        if (m_mapList == null || m_mapList.Count == 0)
        {
            Debug.Log("Map queue is empty");
            return;
        }

        // The matchmaking queue is cleared first, so only these entries are played, in list order.
        QCApplication.Instance.Matchmaking.ClearQueue();
        for (int i = 0; i < m_mapList.Count; i++)
        {
            QCApplication.Instance.Matchmaking.AddToQueue(m_mapList[i].mapIdentifier, m_mapList[i].modeIdentifier);
        }

        QCApplication.Instance.Matchmaking.ProcessNextQueuedGame();
    }


    public void AddMapToQueue(GameMap p_map, GameModeType p_mode)
    {
        if (m_mapList == null)
            m_mapList = new List<CustomMapQueueView.MapEnqueued>();

        // Adds are capped at five entries; a sixth is dropped without a redraw, though the start
        // button is still enabled.
        if (m_mapList.Count < 5)
        {
            CustomMapQueueView.MapEnqueued entry = new CustomMapQueueView.MapEnqueued();
            entry.mapIdentifier = p_map;
            entry.modeIdentifier = p_mode;
            m_mapList.Add(entry);
            m_queueView.UpdateQueue(m_mapList);
        }
        
        m_menuView.SetStartButtonEnable(true);
    }

    public void RemoveMapFromQueue(int index)
    {
        if (m_mapList.Count <= 0)
        {
            Debug.Log("Map queue is already empty");
            return;
        }

        if (m_mapList[index] != null)
        {
            m_mapList.RemoveAt(index);
            m_queueView.UpdateQueue(m_mapList);
        }

        // The start button is turned off only once the last entry has been removed.
        if (m_mapList.Count == 0)
        {
            m_menuView.SetStartButtonEnable(false);
        }
    }
}
