/*
 * Fills a grid with leaderboard rows cloned from a template and passes paging and jump requests to
 * the controller. Clear destroys the rows, disables the buttons listed in m_toggleWhileLoading and
 * sends OnClick to the processing call-in object. AddPlayer and ShowUnavailable each send OnClick
 * to the call-out object. AddPlayer also hides the unavailable warning, and ShowUnavailable shows
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RatingLeaderboardScreenView : BallisticScreen
{
    protected RatingLeaderboardScreenController m_controller
    {
        get
        {
            return base.m_controller as RatingLeaderboardScreenController;
        }
    }

    [SerializeField]
    UIGrid m_grid;
    [SerializeField]
    UIDraggablePanel m_panel;
    [SerializeField]
    RatingLeaderboardComponent m_reference;
    [SerializeField]
    GameObject m_processingCallIn;
    [SerializeField]
    GameObject m_processingCallOut;
    [SerializeField]
    UIButtonMultiTarget[] m_toggleWhileLoading;
    [SerializeField]
    GameObject m_unavailableWarning;
    protected override void Awake()
    {
        base.Awake();
        m_list = new List<RatingLeaderboardComponent>();

    }
    List<RatingLeaderboardComponent> m_list;
    public void AddPlayer(string p_name,int p_position,int p_rating,bool p_isMe = false,string p_leagueKey = "",Texture p_texture = null)
    {
        m_processingCallOut.SendMessage("OnClick");
        HideUnavailable();
        // Created here as well as in Awake, so a call that comes before Awake still has a list.
        if(m_list == null)
        {
            m_list = new List<RatingLeaderboardComponent>();

        }


        var component = Instantiate(m_reference) as RatingLeaderboardComponent;
        
        component.transform.parent = m_grid.transform;
        component.transform.localPosition = new Vector3(0,0,-10);
        component.transform.localScale = Vector3.one;
        component.SetName(p_name);
        component.SetPosition(p_position);
        component.SetRating(p_rating);
        component.IsMe(p_isMe);
        // Uses the count before this row is added: rows 0, 2, 4 and so on get the darkened
        // background, and rows 1, 3, 5 do not.
        component.BlackenBg(m_list.Count % 2 == 0);

        component.gameObject.SetActive(true);


        m_grid.repositionNow = true;

        m_list.Add(component);

    }



    public void Clear()
    {
        m_processingCallIn.SendMessage("OnClick"); 
        ToggleButtons(false);
        for ( int i = 0; i < m_list.Count ;i++)
        {
            Destroy(m_list[i].gameObject);
      
        }
        m_list.Clear();
    }

    public void ToggleButtons(bool p_active)
    {
        if(m_toggleWhileLoading != null)
        {
            for (var i = 0; i < m_toggleWhileLoading.Length; i++)
            {
                // The flag is inverted: ToggleButtons(false) disables every listed button.
                m_toggleWhileLoading[i].DisableButton(!p_active);
            }
        }
    }

    public void HideUnavailable()
    {
        if(m_unavailableWarning.activeSelf)
        {
            m_unavailableWarning.SetActive(false);
        }

        
    }

    public void ShowUnavailable()
    {
        m_processingCallOut.SendMessage("OnClick");
        m_unavailableWarning.SetActive(true);
    }
    public void GoToFirst()
    {
        m_controller.GoToFirst();
    }

    public void GoToMine()
    {
        m_controller.GoToMine();
    }

    public void ArrowNext()
    {
        // With no rows shown, the arrows send no page request.
        if (m_list.Count > 0 )
        {
            m_controller.NextPage();
        }
    }

    public void ArrowPrevious()
    {
        if (m_list.Count > 0)
        {
            m_controller.PreviousPage();
        }
        
    }
}
