/*
 * Fills a two-column scoreboard from lists of game clients, with p_blus in the left grid and
 * p_reds in the right grid. Start clones a hidden reference cell eight times into each grid.
 * UpdateBothLists runs Start first if needed, then writes each client into the cell at the same
 * index and hides the unused cells. Add-friend clicks from cells are passed on to the end-game
 * view given through SetView.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class ScoreBoardComponent : MonoBehaviour 
{
	protected GameModeType m_gameModeType;

	[SerializeField]
	protected UIGrid m_leftGrid;

	[SerializeField]
	protected UIGrid m_rightGrid;

	[SerializeField]
	protected ScoreTableCell m_reference;

	protected List<ScoreTableCell> m_leftCells;
	protected List<ScoreTableCell> m_rightCells;

	public Color NormalColor;
	public Color HighlightedColor;
	/// <summary>
	/// Row colour for party members; the local player's HighlightedColor takes priority over it.
	/// </summary>
	public Color PartyMemberColor = new Color( 0.298f, 0.733f, 0.184f );
	
	private EndGameScoreBoardView m_view;

	/// <summary>
	/// Lets Start run only once, even though UpdateBothLists may call it before Unity does.
	/// </summary>
	protected bool m_started = false;

    public void SetView(EndGameScoreBoardView p_view)
    {
        m_view = p_view;
    }

	protected virtual void Start() 
	{
		if ( m_started )
			return;
		m_reference.gameObject.SetActive( false );
		InitializeLists();

		m_started = true;
	}

	protected virtual void SetCellTransform( ScoreTableCell p_cell, UIGrid p_grid )
	{
		p_cell.transform.parent = p_grid.transform;
		p_cell.transform.localPosition = Vector3.zero;
		p_cell.transform.localRotation = Quaternion.identity;
		p_cell.transform.localScale = Vector3.one;
		p_cell.SetComponent (this);
	}



    protected virtual void InitializeLists()
    {
        // Existing lists are emptied rather than replaced.
        if (m_leftCells == null)
            m_leftCells = new List<ScoreTableCell>();
        else
            m_leftCells.Clear();

        if (m_rightCells == null)
            m_rightCells = new List<ScoreTableCell>();
        else
            m_rightCells.Clear();

		// Eight rows per side, so clients past the eighth get no cell.
		for (int i = 0; i < 8; ++i)
        {
			ScoreTableCell cell = GameObject.Instantiate( m_reference ) as ScoreTableCell;
			cell.name = m_leftCells.Count.ToString();	// well, m_rightCells.Count too
            SetCellTransform( cell, m_leftGrid );
            m_leftCells.Add(cell);

			cell = GameObject.Instantiate( m_reference ) as ScoreTableCell;
			cell.name = m_rightCells.Count.ToString();
            SetCellTransform( cell, m_rightGrid );
            m_rightCells.Add(cell);

            cell.name = m_leftCells.Count.ToString();
        }

        // Asks both grids to lay out the new cells.
        m_leftGrid.repositionNow = true;
        m_rightGrid.repositionNow = true;
    }
	public virtual void UpdateBothLists( List<GameClient> p_blus, List<GameClient> p_reds )
	{
		if ( !m_started )
			Start ();
        if (p_blus != null)
        {
            UpdatePlayerTable(p_blus, m_leftCells, -1);
        }

        if (p_reds != null)
        {
            UpdatePlayerTable(p_reds, m_rightCells, -1);
        }
	}

    public void OnAddFriendClick ( string p_rumKey )
    {
        if( m_view != null )
        {
            m_view.OnAddFriendClick( p_rumKey );
        }
        else
        {
            Debug.LogError( "ScoreBoardComponent::OnAddFriendClick This component doesn't have a view set." );
        }
    }

	public void UpdatePlayerTable (List<GameClient> p_clients, List<ScoreTableCell> p_cells, int p_startingPosition = -1)
    {
        {
            for (int i = 0; i < p_cells.Count; ++i)
            {

                if (p_cells[i] == null)
                {
                    continue;
                }
                // Cells past the client count are hidden, and a null client leaves its cell as it
                // was.
                if (i < p_clients.Count)
                {
                    if (p_clients[i] != null)
                    {
                        p_cells[i].gameObject.SetActive(true);
                        GameClient client = p_clients[i];

						Color tempColor = NormalColor;
                        if (client.isMe)
						{
							tempColor = HighlightedColor;
						}
						else if ( client.isOnMyParty )
						{
						    tempColor = PartyMemberColor;
						}
						
						// With the default p_startingPosition of -1, the position column shows the
						// hero level, or -1 when there is no loadout. Otherwise it shows a rank:
						// with a start of 10, index 0 shows 11.
						int position = p_startingPosition == -1 ? ( client.currentLoadout == null ? -1 : client.currentLoadout.HeroLevel ) : i + p_startingPosition + 1;
						
						p_cells[i].UpdateInfo(
							position,
							client.nickname,
							client.kills.ToString(),
							client.deaths.ToString(),
							client.score.ToString(),
							client.currentLoadout == null ? ( HeroClass )( -1 ) : client.currentLoadout.HeroClassSelected,
							tempColor
						);

                        if (p_cells[i].HasAddFriendButton())
                        {
							// The local player's own row is marked as self; other rows are checked
							// with the relationship manager for friendship and pending requests.
							if ( client.isMe )
							{
								p_cells[i].SetFriendStatus( client.RumPlayerGukey, true, false, true );
                            } 
							else 
							{
								bool isFriend = RelationshipManager.Instance.IsFriend( client.RumPlayerGukey );
								bool isFriendRequestPending = RelationshipManager.Instance.IsFriendRequestPending( client.RumPlayerGukey );
								p_cells[i].SetFriendStatus( client.RumPlayerGukey, false, isFriend, isFriendRequestPending );
                            }
						}
                    }
                }
                else
                {
                    p_cells[i].gameObject.SetActive(false);
                }
            }
        }
        // Both grids are repositioned, whichever list was passed in.
        m_leftGrid.repositionNow = true;
        m_rightGrid.repositionNow = true;
    }

    
}
