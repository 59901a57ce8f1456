/*
 * Keeps two lists of entries keyed by a user key string: chat friends and suggested friends. Each
 * entry is cloned from a hidden reference template under its own grid. Methods that touch the
 * lists first run Start if it has not run, because they can be called before Unity starts the
 * component; m_started limits Start's setup to one run. Clicks and add or delete requests from the
 * entries are relayed to the controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendsScreenView : BallisticScreen
{
    [SerializeField]
    private UIButtonMultiTarget m_friendsTab;
    [SerializeField]
    private UIButtonMultiTarget m_suggestedTab;

    [SerializeField]
    private FriendListItemTemplate m_friendReference;
    [SerializeField]
    private UIGrid m_friendPanel;

    [SerializeField]
    private SuggestedFriendListItemTemplate m_suggestedFriendReference;
    [SerializeField]
    private UIGrid m_suggestedFriendPanel;

    private Dictionary<string, FriendListItemTemplate> m_friendList;
    private Dictionary<string, SuggestedFriendListItemTemplate> m_suggestedFriendList;

    /// <summary>
    /// Set by the first Start. Later calls return early, so the dictionaries built there are never
    /// replaced.
    /// </summary>
    private bool m_started;
	
	protected FriendsScreenController m_controller
    {
        get { return base.m_controller as FriendsScreenController; }
    }

    /// <summary>
    /// The Add and Clear methods can call this directly before Unity does, and the guard turns the
    /// second call into a no-op.
    /// </summary>
    protected override void Start()
    {
        if (m_started)
        {
            return;
        }

        base.Start();

        m_started = true;

        m_friendReference.gameObject.SetActive(false);

        m_friendList = new Dictionary<string, FriendListItemTemplate>();
        m_suggestedFriendList = new Dictionary<string, SuggestedFriendListItemTemplate>();

        m_friendReference.gameObject.SetActive(false);
        m_suggestedFriendReference.gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds a chat friend entry. Dictionary.Add throws if p_gukey is already present.
    /// </summary>
    public void AddChatUser(string p_gukey, string p_screenName, PlayerStatus.Status p_status, int p_league)
    {
        if (!m_started)
        {
            Start();
        }

        FriendListItemTemplate newFriend = Instantiate(m_friendReference) as FriendListItemTemplate;
		
		// The prefix is the count before adding, so the third friend is named 2_ followed by the
		// screen name.
		newFriend.name = m_friendList.Count + "_" + p_screenName;
		
		newFriend.transform.parent = m_friendPanel.gameObject.transform;
		// Starts at y 215 and steps down 65 per existing entry, so the third friend sits at y 85.
		// The reposition requested below may then move it.
		newFriend.transform.localPosition = new Vector3(-192, 215 - m_friendList.Count * 65, -10);
		newFriend.transform.localRotation = Quaternion.identity;
        newFriend.transform.localScale = new Vector3(1, 1, 1);

        newFriend.SetUser(p_gukey);
        newFriend.SetName(p_screenName);
        newFriend.SetStatus(p_status);
        newFriend.SetLeague(p_league);
        newFriend.SetView(this);

        newFriend.gameObject.SetActive(true);

        m_friendList.Add(p_gukey, newFriend);

        m_friendPanel.repositionNow = true;
    }

    /// <summary>
    /// Adds an entry to the suggested list and grid. As in AddChatUser, a p_gukey that is already
    /// present makes Dictionary.Add throw.
    /// </summary>
    public void AddFacebookUser(string p_gukey, string p_screenName, int p_league)
    {
        if (!m_started)
        {
            Start();
        }

        SuggestedFriendListItemTemplate newFriend = Instantiate(m_suggestedFriendReference) as SuggestedFriendListItemTemplate;

        newFriend.name = m_suggestedFriendList.Count + "_" + p_screenName;

        newFriend.transform.parent = m_suggestedFriendPanel.gameObject.transform;
        newFriend.transform.localPosition = new Vector3(-192, 215 - m_friendList.Count * 65, -10);
        newFriend.transform.localRotation = Quaternion.identity;
        newFriend.transform.localScale = new Vector3(1, 1, 1);

        newFriend.SetUser(p_gukey);
        newFriend.SetName(p_screenName);
        newFriend.SetLeague(p_league);
        newFriend.SetView(this);

        newFriend.gameObject.SetActive(true);

        m_suggestedFriendList.Add(p_gukey, newFriend);

        m_suggestedFriendPanel.repositionNow = true;
    }
	
	/// <summary>
	/// Destroys every chat friend entry and empties the map. No grid reposition is requested here.
	/// </summary>
	public void ClearChatUserList()
	{
        if (!m_started)
        {
            Start();
        }

		foreach (KeyValuePair<string, FriendListItemTemplate> pair in m_friendList)
		{
			Destroy(pair.Value.gameObject);
		}
		
		m_friendList.Clear();
	}

    /// <summary>
    /// Destroys every suggested entry and empties that map.
    /// </summary>
    public void ClearSuggestedList()
    {
        if (!m_started)
        {
            Start();
        }

        foreach (KeyValuePair<string, SuggestedFriendListItemTemplate> pair in m_suggestedFriendList)
        {
            Destroy(pair.Value.gameObject);
        }

        m_suggestedFriendList.Clear();
    }

    public void OnTemplateClick(string p_gukey)
    {
        m_controller.OnTemplateClick(p_gukey);
    }

    /// <summary>
    /// Unlike the other relays, this one does nothing when the controller is null.
    /// </summary>
    public void AddFriend(string p_gukey)
    {
        if (m_controller != null)
        {
            m_controller.AddFriend(p_gukey);
        }
    }

    /// <summary>
    /// Lets entries ask for the suggested grid to be laid out again.
    /// </summary>
    public void UpdateSuggestedGrid()
    {
        m_suggestedFriendPanel.repositionNow = true;
    }

    void OnAddFriendClick()
    {
        m_controller.OnAddFriendClick();
    }

    public void OnDeleteFriend(string p_gukey, string p_screenName)
    {
        m_controller.OnDeleteFriend(p_gukey, p_screenName);
    }
}
