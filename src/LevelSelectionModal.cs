/*
 * Base level selection screen holding one bracket list per level bracket. Start gives each list
 * this view, bracket clicks report index 0 or 1 to the controller, and hero and level-range data
 * is pushed into the lists by index.
 */
using System;
using System.Collections.Generic;


using UnityEngine;

public class LevelSelectionModal : BallisticScreen, IBracketList
{
    [SerializeField]
    protected List<BracketListComponent> m_levelList;

    protected new LevelSelectionModalController m_controller
    {
        get { return base.m_controller as LevelSelectionModalController; }
    }

    protected override void Start()
    {
        base.Start();

        for (int i = 0; i < m_levelList.Count; i++)
        {
            m_levelList[i].SetView(this);
        }
    }

    public void OnFirstBracketClick()
    {
        m_controller.SelectedLevel(0);
    }

    public void OnSecondBracketClick()
    {
        m_controller.SelectedLevel(1);
    }

    public void SetHero(int p_bracket, string p_hero, int p_level)
    {
        // A null hero is silently ignored, and an index outside the lists logs an error;
        // SetMinMaxLevel does not make this range check.
        if (p_hero == null)
        {
            return;
        }

        if (p_bracket < 0 || p_bracket >= m_levelList.Count)
        {
            Debug.LogError("LevelSelectionModal::SetHero Couldn't find bracket by the index: " + p_bracket);
            return;
        }

        m_levelList[p_bracket].SetHero(p_hero, p_level);
    }

    public void SetMinMaxLevel(int p_which, int p_min, int p_max)
    {
        m_levelList[p_which].SetMinMaxLevel(p_min, p_max);
    }

    public void ClearView()
    {
        for (int i = 0; i < m_levelList.Count; i++)
        {
            m_levelList[i].ResetList();
        }
    }

    private void OnCancelClick()
    {
        // Cancel only hides the screen and does not notify the controller.
        Hide();
    }

    public void HandleLevelUp(string p_heroName)
    {
        m_controller.HandleLevelUp(p_heroName);
    }
}
