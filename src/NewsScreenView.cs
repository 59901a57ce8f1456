/*
 * Builds a list of notification rows in a table: friend requests, server messages and
 * skill-reassignment prompts, each cloned from a hidden template row. Every Add method first makes
 * sure Start has run, then checks one shared dictionary so a key is listed once. It then names the
 * clone from a descending counter, parents it under the table and asks the table to reposition.
 * Rows call back through SetView: FriendRequest and GoToSkills pass on to the controller, and
 * ClearRequestList destroys every row and shows the empty-list label again.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewsScreenView : BallisticScreen
{
    protected NewsScreenController m_controller
    {
        get
        {
            return base.m_controller as NewsScreenController;
        }
    }

    /// <summary>
    /// Maps a key to its row for all three kinds at once, so a hero name equal to a friend key or
    /// to a message text counts as already listed.
    /// </summary>
    Dictionary<string, SystemNotificationComponent> m_requestList;

    [SerializeField]
    SystemNotificationComponent m_friendRequestReference;

    [SerializeField]
    SystemNotificationComponent m_serverNotificationReference;
    
    [SerializeField]
    SystemNotificationComponent m_reassignSkillsNotificationReference;

    [SerializeField]
    UITable m_table;
    /// <summary>
    /// Set at the end of Start. The Add and Clear methods call Start themselves when they run
    /// before Unity does, and this flag stops the setup from running twice.
    /// </summary>
    bool m_started = false;
    [SerializeField]
    CounterComponent m_counter;
    [SerializeField]
    UILabel m_lblNoNotifications;
    [SerializeField]
    UIButtonMultiTarget m_closeButton;
    /// <summary>
    /// Called by a friend-request row with the accept or decline choice; nothing is sent when no
    /// controller is attached.
    /// </summary>
    public void FriendRequest(string p_gukey,bool p_accepted)
    {
        if(m_controller != null)
        {
            m_controller.FriendRequest(p_gukey,p_accepted);
        }
    }
    protected override void Start()
    {
        if(m_started)
        {
            return;
        }
        base.Start();
        m_requestList = new Dictionary<string, SystemNotificationComponent>();
        // The templates serve only as sources for Instantiate, so they are hidden here and each
        // clone is switched on by itself.
        m_friendRequestReference.gameObject.SetActive(false);
        m_serverNotificationReference.gameObject.SetActive(false);
        m_reassignSkillsNotificationReference.gameObject.SetActive(false);
        
        m_lblNoNotifications.enabled = true;

        m_started = true;
    }

    /// <summary>
    /// Counts down from 10000 as rows are added and is never reset, so row names run 9999_...,
    /// 9998_... and so on. While the counter stays at four digits, a table ordered by name lists
    /// newer rows first.
    /// </summary>
    int requestCount = 10000;
    public void AddFriendRequest(string p_gukey, string p_screenName)
    {
        if (!m_started)
        {
            Start();
        }
        // One row per user key; a repeat request leaves the list unchanged.
        if (m_requestList.ContainsKey(p_gukey))
        {
            return;
        }
        var request = Instantiate(m_friendRequestReference) as SystemNotificationComponent;
        requestCount--;
        request.name = requestCount + "_" + p_screenName;
        request.transform.parent = m_table.gameObject.transform;
        request.transform.localPosition = new Vector3(-675.0f, -177.0f, -15f);
        request.transform.localRotation = Quaternion.identity;
        request.transform.localScale = new Vector3(1, 1, 1);
        

        request.SetUser(p_gukey);
        request.SetName(p_screenName);
        request.SetView(this);
        request.gameObject.SetActive(true);

        // Only a row added to an empty list hides its division bar; every later row keeps its bar.
        if (m_requestList.Count == 0)
        {
            request.DivisionBar.enabled = false;
        }

        m_requestList.Add(p_gukey, request);
        m_table.repositionNow = true;
        m_lblNoNotifications.enabled = false;

        
    }

    public void AddServerNotification(string p_key)
    {
        if (!m_started)
        {
            Start();
        }
        // The message text is also the key, so an identical message already listed is not added again.
        if (m_requestList.ContainsKey(p_key))
        {
            return;
        }
        var request = Instantiate(m_serverNotificationReference) as SystemNotificationComponent;
        requestCount--;
        request.name = requestCount + "_" + p_key;
        request.transform.parent = m_table.gameObject.transform;
        request.transform.localPosition = new Vector3(-675.0f, -177.0f, -15f);
        request.transform.localRotation = Quaternion.identity;
        request.transform.localScale = new Vector3(1, 1, 1);


        request.SetMessage(p_key);
        request.SetView(this);
        request.gameObject.SetActive(true);

        if (m_requestList.Count == 0)
        {
            request.DivisionBar.enabled = false;
        }

        m_requestList.Add(p_key, request);
        m_table.repositionNow = true;
        m_lblNoNotifications.enabled = false;


    }
    public void AddReassignSkillsNotification(string p_hero)
    {
        if (!m_started)
        {
            Start();
        }
        // A hero already listed returns before the controller's notification count is raised. A
        // new hero raises it, which the friend and server kinds do not do.
        if (m_requestList.ContainsKey(p_hero))
        {
            //Hero notification is already there.
            return;
        }
        //add to the total notification count.
        m_controller.IncreaseNotificationCounter();
        var request = Instantiate(m_reassignSkillsNotificationReference) as SystemNotificationComponent;
        requestCount--;
        request.name = requestCount + "_" + p_hero;
        request.transform.parent = m_table.gameObject.transform;
        request.transform.localPosition = new Vector3(-675.0f, -177.0f, -15f);
        request.transform.localRotation = Quaternion.identity;
        request.transform.localScale = new Vector3(1, 1, 1);
        request.SetSprite(p_hero);
        request.SetHeroSkills(p_hero);
        request.SetView(this);
        request.gameObject.SetActive(true);

        if (m_requestList.Count == 0)
        {
            request.DivisionBar.enabled = false;
        }

        m_requestList.Add(p_hero, request);
        m_table.repositionNow = true;
        m_lblNoNotifications.enabled = false;
    }

    public void ClearRequestList()
    {
        if (!m_started)
        {
            Start();
        }
        var enumerator = m_requestList.GetEnumerator();
        while(enumerator.MoveNext() == true)
        {
            Destroy(enumerator.Current.Value.gameObject);

        }

        // The counter is not reset here, so names keep descending after a clear.
        m_requestList.Clear();
        m_lblNoNotifications.enabled = true;
        
    }


    public void SetCounterNumber(int p_number)
    {
        m_counter.SetNumber(p_number);
    }

    public void SortList()
    {
        m_table.repositionNow = true;
    }

    public void ShowCounter()
    {
        m_counter.Show();
    }

    public void HideCounter()
    {
        m_counter.Hide();
    }

    public void GoToSkills(string p_hero)
    {
        // Only the dictionary entry is dropped, so the same hero can be added again later; the row
        // object stays in the table. After the controller call, the close button receives an
        // OnClick message.
        m_requestList.Remove(p_hero);
        m_controller.GoToSkills(p_hero);
        m_closeButton.SendMessage("OnClick");
    }
}
