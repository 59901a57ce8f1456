/*
 * Runs the add-friend popup: it switches the view between states, looks a player up by screen name
 * and, on a hit, either reports an existing friendship or sends an offer. SearchUser subscribes
 * HandleSearchComplete to the platform search event before starting the search, and the handler
 * unsubscribes on its first call. The last screen name and gukey are kept for the view to read
 * back.
 */
using com.branevia.platform;

public class AddFriendModalController : BallisticScreenController
{
    #region members

    private string m_screenName;

    private string m_gukey;

    #endregion

    #region properties

    protected AddFriendModal m_view
    {
        get { return base.m_view as AddFriendModal; }
    }

    protected override string Path
    {
        get { return "_poupup_add_friends"; }
    }

    #endregion

    #region methods

    /// <summary>
    /// Resets to the search state first, so a reopened popup starts fresh rather than showing the
    /// last result.
    /// </summary>
    public override void Show()
    {
        m_view.SetState(AddFriendModal.ModalState.SearchPlayer);
        base.Show();
    }

    public void ExcludeFriend(string p_gukey, string p_screenName)
    {
        m_gukey = p_gukey;
        m_screenName = p_screenName;

        m_view.SetState(AddFriendModal.ModalState.ExcludeFriend);

        // Shows only when hidden; an already open popup just changes state.
        if (!m_view.IsVisible)
        {
            base.Show();
        }
    }
    

    public void SearchUser(string p_screenName)
    {
        m_screenName = p_screenName;

        PlatformManager.Instance.onPlayerSearchComplete += HandleSearchComplete;

        PlatformManager.Instance.SearchRumPlayerGukey(p_screenName);
    }

    private void HandleSearchComplete(bool p_success, string p_guKey)
    {
        PlatformManager.Instance.onPlayerSearchComplete -= HandleSearchComplete;

        // Results arriving after the popup closed are dropped, after the unsubscribe above has
        // already run.
        if (!m_view.IsVisible)
        {
            return;
        }

        if (p_success)
        {
            m_gukey = p_guKey;
            if (RelationshipManager.Instance.IsFriend(p_guKey))
            {
                m_view.SetState(AddFriendModal.ModalState.AlreadyYourFriend);
            }
            else
            {
                m_view.SetState(AddFriendModal.ModalState.RequestSent);
                RelationshipManager.Instance.OfferRumbleFriendship(p_guKey);
            }
        }
        else
        {
            m_view.SetState(AddFriendModal.ModalState.PlayerNotFound);
        }
    }

    public string GetPlayerScreenName()
    {
        return m_screenName;
    }

    public string GetPlayerGukey()
    {
        return m_gukey;
    }

    public void OnExcludeFriendClick()
    {
        throw new System.NotImplementedException("We don't have a requisition to exclude friendship");
    }

    #endregion
}
