/*
 * Shows the custom game map queue in a fixed set of slots, each with a label, a close button, an
 * item object and an optional separator line. CustomMapController passes its whole queue to
 * UpdateQueue after each change. UpdateQueue labels and shows one slot per entry and hides the
 * rest, and the empty sign tracks whether any slot is visible. A close click comes back through
 * HandleCloseClick to the controller, which removes the entry and redraws.
 */
using System;
using System.Collections.Generic;
using com.branevia.fps.maps;
using UnityEngine;

public class CustomMapQueueView : BallisticScreen
{
    [Serializable]
    public class MapQueueItem
    {
        public UILabel MapSelectedLabel;
        public UIButtonMultiTarget closeButton;
        public GameObject item;
        public GameObject inbetweenLine;
    }

    [SerializeField]
    private List<MapQueueItem> MapsQueue; 
    [SerializeField]
    private GameObject EmptySign;

    public UILabel EmptyQueuText;

    /// <summary>
    /// Entry type of the controller's queue list: one map and the mode it is to be played in.
    /// </summary>
    public class MapEnqueued
    {
        public GameMap mapIdentifier;
        public GameModeType modeIdentifier;
    }

    protected CustomMapController m_controller
    {
        get { return base.m_controller as CustomMapController; }
    }

    /// <summary>
    /// Every slot starts hidden and the empty sign is shown, so the view reads as empty until the
    /// first UpdateQueue.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        for (int i = 0; i < MapsQueue.Count; i++)
        {
            MapsQueue[i].item.SetActive(false);
            if (MapsQueue[i].inbetweenLine)
            {
                MapsQueue[i].inbetweenLine.SetActive(false);
            }
        }
        EmptySign.SetActive(true);
        EmptyQueuText.text = NGUILocalization.Localize("empty_queue") + "\n" + NGUILocalization.Localize("select_the_map");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void UpdateQueue(List<MapEnqueued> p_mapList)
    {
        // Entries past the number of slots are not shown; e.g. three entries in five slots show
        // slots 0 to 2 and hide slots 3 and 4.
        for (int i = 0; i < MapsQueue.Count; i++)
        {
            if (i < p_mapList.Count)
            {
                AddItem(i);
                string MapName = MapInfo.GetLocalizedName(p_mapList[i].mapIdentifier);
                // The localization key is built from the lower-cased enum name, so a mode whose
                // ToString is Foo looks up mode_foo_name.
                string MapMode = NGUILocalization.Localize("mode_" + p_mapList[i].modeIdentifier.ToString().ToLower() + "_name");
                MapsQueue[i].MapSelectedLabel.text = MapName + "\n" + MapMode.ToUpper();
            }
            else
            {
                RemoveItem(i);
            }
        }
    }

    public void HandleCloseClick(int index)
    {
        if (m_controller == null)
        {
            Debug.LogWarning("No controller set for CustomMapQueueView");
            return;
        }
        m_controller.RemoveMapFromQueue(index);
    }

    private void AddItem(int index)
    {
        MapsQueue[index].item.SetActive(true);
        if (MapsQueue[index].inbetweenLine)
        {
            MapsQueue[index].inbetweenLine.SetActive(true);
        }
        EmptySign.SetActive(false);
    }

    private void RemoveItem(int index)
    {
        MapsQueue[index].item.SetActive(false);
        if (MapsQueue[index].inbetweenLine)
        {
            MapsQueue[index].inbetweenLine.SetActive(false);
        }

        // The empty sign comes back only if no slot is still active after this one is hidden;
        // activeInHierarchy also reads items under inactive parents as inactive.
        bool resultActive = true;
        for (int i = 0; i < MapsQueue.Count; i++)
        {
            if (MapsQueue[i].item.activeInHierarchy)
            {
                resultActive = false;
                break;
            }
        }
        EmptySign.SetActive(resultActive);
    }
}
