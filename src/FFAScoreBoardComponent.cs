/*
 * Fills a free-for-all scoreboard by merging two score-ordered client lists into one ranking and
 * splitting it across left and right cell columns. The merge also records the local player's rank
 * for GetPlayerPosition.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Ffa score board component.
/// </summary>
public class FFAScoreBoardComponent : ScoreBoardComponent
{
    /// <summary>
    /// The player position.
    /// </summary>
    private int m_playerPosition;

    /// <summary>
    /// Returns 1 until a merge has found the local player. After that, the recorded rank stays
    /// until a later merge finds them elsewhere.
    /// </summary>
    public int GetPlayerPosition()
    {
        if (m_playerPosition == 0)
        {
            m_playerPosition = 1;
        }
        return m_playerPosition;
    }

    /// <summary>
    /// The blue list is treated as the local player's list and the red list as everyone else.
    /// </summary>
    public override void UpdateBothLists(List<GameClient> p_blus, List<GameClient> p_reds)
    {
        if (!m_started)
        {
            Start();
        }
        UpdateFFAList(p_blus, p_reds);
    }

    private void UpdateFFAList(List<GameClient> p_me, List<GameClient> p_rest)
    {
        List<GameClient> sortedList = GetSortedListByScore(p_me, p_rest);
        List<GameClient> clientsLeft = new List<GameClient>();
        List<GameClient> clientsRight = new List<GameClient>();

        if (sortedList != null)
        {
            for (int i = 0; i < sortedList.Count; i++)
            {
                // The first m_leftCells.Count ranked clients fill the left column and the rest go
                // right. With 6 left cells and 10 clients, ranks 1 to 6 go left and 7 to 10 go
                // right.
                if (i < m_leftCells.Count)
                {
                    clientsLeft.Add(sortedList[i]);
                }
                else
                {
                    clientsRight.Add(sortedList[i]);
                }
            }
        }
        UpdatePlayerTable(clientsLeft, m_leftCells);
        UpdatePlayerTable(clientsRight, m_rightCells, m_leftCells.Count);
    }

    /// <summary>
    /// Merges two lists that must each already be sorted by descending score, and equal scores
    /// favour p_me. For example, p_me [50] and p_rest [70, 40] give 70, 50, 40, and position 2 if
    /// the 50 client is the local player. A null list returns the other unchanged without updating
    /// the position.
    /// </summary>
    public List<GameClient> GetSortedListByScore(List<GameClient> p_me, List<GameClient> p_rest)
    {
        if (p_me == null)
        {
            return p_rest;
        }
        if (p_rest == null)
        {
            return p_me;
        }
        List<GameClient> list = new List<GameClient>();

        var meIterator = 0;
        var restIterator = 0;

        while(meIterator < p_me.Count && restIterator < p_rest.Count)
        {
            if(p_me[meIterator].score >= p_rest[restIterator].score)
            {
                list.Add(p_me[meIterator]);
                meIterator++;
            }
            else
            {
                list.Add(p_rest[restIterator]);
                restIterator++;
            }
        }

        if (meIterator < p_me.Count)
        {
            for(var i = meIterator; i < p_me.Count; i++)
            {
                list.Add(p_me[i]);
            }
        }
        else if (restIterator < p_rest.Count)
        {
            for (var i = restIterator; i < p_rest.Count; i++)
            {
                list.Add(p_rest[i]);
            }
        }

        for (var i = 0; i < list.Count; i++)
        {
            if (list[i].isMe)
            {
                m_playerPosition = i + 1;
                break;
            }
        }

        return list;
    }
}
