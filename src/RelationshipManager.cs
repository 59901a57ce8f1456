/*
 * Keeps the local player's friend relationships, sorted by RelatioshipType into lists of
 * RumAccount, and keeps them in step with the friendship service provider chosen in Initialize.
 * Requests go out through the provider and results come back through its events. A friend-list
 * reply clears every category, refills rumble and social friends, then asks for the invite list,
 * whose reply refills pending and proposed. Accept, decline and offer send the reply or invite and
 * drop the account from its local list at once. Each change that reaches OnRelationshipUpdate
 * hands subscribers the rumble-friend list, and leaving a room triggers a fresh request once
 * ReattachListeners has hooked the room events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.platform.rapi;
using Branevia.Ballistic.Social.Friendship;
using Branevia.Ballistic.Social.Friendship.Event;
using Branevia.Integration.Rumble;
using Branevia.Ballistic.Social.Friendship.V2;

public class RelationshipManager : MonoBehaviour
{
    /// <summary>
    /// Values are the keys of m_friends; none is what GetFriendRelation returns for a key found in
    /// no list, and a none key is skipped if present.
    /// </summary>
    public enum RelatioshipType
    {
        none = -1,
        rumbleFriend = 0,
        pending = 1,
        recentlyPlayed = 2,
        socialFriend = 3,
        proposed = 4
    }

    /// <summary>
    /// Set in Awake, so Instance stays null until this component has awoken, and a later Awake
    /// replaces it.
    /// </summary>
    private static RelationshipManager m_instance;

    /// <summary>
    /// Raw lists from the last successful service replies; m_pendingInvites is what Accept and
    /// Decline search to find an invite's own key.
    /// </summary>
    private List<SocialFriend> m_socialFriends;
    private List<RumFriendship> m_rumFriends;
    private List<RumFriendship> m_sentInvites;
    private List<RumFriendship> m_pendingInvites;

    /// <summary>
    /// A category's list is created on the first AddFriend for it, so GetFriendList returns null
    /// for any category never added to.
    /// </summary>
    private Dictionary<RelatioshipType, List<RumAccount>> m_friends;

    private IFriendshipServiceProvider m_friendshipServiceProvider;

    private RelationshipManager()
    {
        m_friends = new Dictionary<RelatioshipType, List<RumAccount>>();
    }

    public event Action<List<RumAccount>> onRelationshipUpdate;

    public static RelationshipManager Instance { get { return m_instance; } }

    private void Awake()
    {
        m_instance = this;

        // Keeps the manager and its lists alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Returns early when a provider already exists or the player key is missing, so it can be
    /// retried until sign-in completes; until it succeeds, every request method quietly does
    /// nothing.
    /// </summary>
    public void Initialize() 
    {
        if(m_friendshipServiceProvider != null)
        {
            return;
        }
    
        if (PlatformCanvas.Instance.RAPI == null || PlatformCanvas.Instance.RAPI.Player == null || string.IsNullOrEmpty(PlatformCanvas.Instance.RAPI.Player.PlayerGukey)) 
        {
            return;
        }

        // The feature flag picks the V2 or V1 provider; both get the same player key, access token
        // and channel.
        if (PlatformCanvas.Instance.RAPI.FeatureFlags.FriendsV2Enabled)
        {
            m_friendshipServiceProvider = new FriendsV2Provider(PlatformCanvas.Instance.RAPI.Player.PlayerGukey, null, PlatformCanvas.Instance.RAPI.Player.PlayerAccessToken, PlatformCanvas.Instance.RAPI.General.Channel);
        }
        else
        {
            m_friendshipServiceProvider = new FriendsV1Provider(PlatformCanvas.Instance.RAPI.Player.PlayerGukey, null, PlatformCanvas.Instance.RAPI.Player.PlayerAccessToken, PlatformCanvas.Instance.RAPI.General.Channel);
        }

        // Handlers are attached only here, and the early return above keeps them from being
        // attached twice to one provider.
        m_friendshipServiceProvider.FriendRemoved += OnFriendRemoved;
        m_friendshipServiceProvider.FriendshipStatusReceived += OnFriendshipStatusReceived;
        m_friendshipServiceProvider.FriendsListReceived += OnFriendListReceived;
        m_friendshipServiceProvider.InviteListReceived += OnInviteListReceived;
        m_friendshipServiceProvider.PlayerBlocked += OnPlayerBlocked;
        m_friendshipServiceProvider.PlayerBlockRemoved += OnPlayerBlockRemoved;
        m_friendshipServiceProvider.PlayerInvited += OnPlayerInvited;
        m_friendshipServiceProvider.RepliedToInvite += OnRepliedToInvite;
    }

    public void RequestFriendList() 
    {
        if (m_friendshipServiceProvider == null) 
        {
            return;
        }

        m_friendshipServiceProvider.RequestFriendsList();
    }

    public void RequestPendingInviteList() 
    {
        if (m_friendshipServiceProvider == null)
        {
            return;
        }

        m_friendshipServiceProvider.RequestInviteList();
    }

    /// <summary>
    /// Matches pending invites where the key is either sender or receiver, accepts using the
    /// invite's own key, and drops the sender from pending locally; the new friend appears only
    /// after OnRepliedToInvite triggers a fresh friend-list request.
    /// </summary>
    public void AcceptRumbleFriendship(string p_playerId)
    {
        foreach(RumFriendship r in m_pendingInvites)
        {
            if(r.FromPlayer.Gukey.Equals(p_playerId) || r.ToPlayer.Gukey.Equals(p_playerId))
            {
                AcceptFriendship(r.Gukey);
                RemoveFriend(RelatioshipType.pending, r.FromPlayer);
            }
        }
    }

    /// <summary>
    /// Same matching as accepting, but replies with a refusal; a successful reply still reloads the
    /// friend list through OnRepliedToInvite.
    /// </summary>
    public void DeclineRumbleFriendship(string p_playerId)
    {
        foreach (RumFriendship r in m_pendingInvites)
        {
            if (r.FromPlayer.Gukey.Equals(p_playerId) || r.ToPlayer.Gukey.Equals(p_playerId))
            {
                DeclineFriendship(r.Gukey);
                RemoveFriend(RelatioshipType.pending, r.FromPlayer);
            }
        }
    }

    /// <summary>
    /// Removes the account from socialFriend at once; it is added as proposed only when
    /// PlayerInvited reports success.
    /// </summary>
    public void OfferRumbleFriendship(string p_playerId)
    {
        OfferFriendship(p_playerId);
        RemoveFriend(RelatioshipType.socialFriend, RumAccount.GetAccount(p_playerId));
    }

    public List<RumAccount> GetFriendList(RelatioshipType relationshipType)
    {
        return m_friends.ContainsKey(relationshipType) ? m_friends[relationshipType] : null;
    }

    public bool IsFriend(string p_rumKey)
    {
        RelatioshipType relation = GetFriendRelation(p_rumKey);
        return relation == RelatioshipType.rumbleFriend || relation == RelatioshipType.socialFriend;
    }

    public bool IsFriendRequestPending(string p_rumKey)
    {
        RelatioshipType relation = GetFriendRelation(p_rumKey);
        return relation == RelatioshipType.pending;
    }

    /// <summary>
    /// Scans each category and returns the first whose list holds an account with this key,
    /// compared with ==, or none when no list matches; IsFriend and IsFriendRequestPending both
    /// build on this.
    /// </summary>
    public RelatioshipType GetFriendRelation(string p_rumKey) 
    {
        foreach(KeyValuePair<RelatioshipType, List<RumAccount>> entry in m_friends) 
        {
            if (entry.Value == null)
            {
                continue;
            }

            for(int i = 0; i < entry.Value.Count; i++)
            {
                if(entry.Value[i].Gukey == p_rumKey && entry.Key != RelatioshipType.none)
                {

                    return entry.Key;
                }
            }
        }

        return RelatioshipType.none;
    }

    /// <summary>
    /// Leaving a room starts a friend-list refresh; entering one cancels a refresh that was
    /// scheduled through Invoke.
    /// </summary>
    public void ReattachListeners()
    {
        NetworkManager.networkManager.roomController.onEnterRoom += OnEnterRoom;
        NetworkManager.networkManager.roomController.onLeaveRoom += OnLeaveRoom;
    }

    /// <summary>
    /// Drops every subscriber of onRelationshipUpdate at once.
    /// </summary>
    public void ResetListeners()
    {
        onRelationshipUpdate = null;
    }

    private void RefreshRelationshipList()
    {
        RequestFriendList();
    }

    /// <summary>
    /// Empties each list but keeps its category key, so GetFriendList then returns empty lists
    /// rather than null.
    /// </summary>
    private void ClearLists()
    {
        foreach(List<RumAccount> list in m_friends.Values)
        {
            list.Clear();
        }
    }

    private bool AlreadyListed(RumAccount p_account)
    {
        foreach(List<RumAccount> list in m_friends.Values) 
        {
            if(list.Contains(p_account))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The category list is created before the null and duplicate checks, so even a null call makes
    /// that category exist; unlike RemoveFriend, no update event is raised.
    /// </summary>
    private void AddFriend(RelatioshipType p_relationshipType, RumAccount p_friend) 
    {
        if(!m_friends.ContainsKey(p_relationshipType))
        {
            m_friends.Add(p_relationshipType, new List<RumAccount>());
        }

        if(p_friend == null || m_friends[p_relationshipType].Contains(p_friend))
        {
            return;
        }

        m_friends[p_relationshipType].Add(p_friend);
    }

    /// <summary>
    /// Raises the update event only when an account was actually removed.
    /// </summary>
    private void RemoveFriend(RelatioshipType p_relationshipType, RumAccount p_friend)
    {
        if(!m_friends.ContainsKey(p_relationshipType))
        {
            return;
        }

        if(p_friend == null || !m_friends[p_relationshipType].Contains(p_friend))
        {
            return;
        }

        m_friends[p_relationshipType].Remove(p_friend);
        OnRelationshipUpdate();
    }

    private void AcceptFriendship(string p_accountGukey)
    {
        if (m_friendshipServiceProvider == null)
        {
            return;
        }

        m_friendshipServiceProvider.ReplyToFriendship(p_accountGukey, true);
    }

    private void DeclineFriendship(string p_accountGukey)
    {
        if (m_friendshipServiceProvider == null)
        {
            return;
        }

        m_friendshipServiceProvider.ReplyToFriendship(p_accountGukey, false);
    }

    private void OfferFriendship(string p_accountGukey)
    {
        if (m_friendshipServiceProvider == null)
        {
            return;
        }

        m_friendshipServiceProvider.InvitePlayer(p_accountGukey);
    }

    /// <summary>
    /// Only the rumbleFriend list is passed on, which is null if that category was never created.
    /// </summary>
    private void OnRelationshipUpdate()
    {
        if (onRelationshipUpdate != null)
        {
            onRelationshipUpdate(GetFriendList(RelatioshipType.rumbleFriend));
        }
    }

    private void OnFriendListReceived(object p_sender, FriendListReceivedEventArgs p_args)
    {
        if(!p_args.Success)
        {
            return;
        }

        // Clears pending and proposed too; they are refilled when the invite-list request below is
        // answered.
        ClearLists();

        m_rumFriends = p_args.RumbleFriends;
        m_socialFriends = p_args.SocialFriends;

        if(m_rumFriends != null) 
        {
            foreach(RumFriendship f in m_rumFriends)
            {
                // Rumble friends are taken from each friendship's ToPlayer.
                AddFriend(RelatioshipType.rumbleFriend, f.ToPlayer);
            }
        }

        if (m_socialFriends != null)
        {
            foreach (SocialFriend s in m_socialFriends)
            {
                // Skips social friends with no rumble account or already in any category, so a
                // player who is both a rumble and a social friend stays under rumbleFriend only.
                if (s.RumbleAccount == null || AlreadyListed(s.RumbleAccount))
                {
                    continue;
                }

                AddFriend(RelatioshipType.socialFriend, s.RumbleAccount);
            }
        }
        

        // Subscribers are notified now with friends only, and again once the invite list arrives.
        RequestPendingInviteList();

        OnRelationshipUpdate();
    }

    /// <summary>
    /// A successful reply reloads the whole friend list so an accepted invite shows up as a friend.
    /// </summary>
    private void OnRepliedToInvite(object p_sender, RepliedToInviteEventArgs p_args)
    {
        if (!p_args.Success)
        {
            return;
        }

        RequestFriendList();
    }

    private void OnPlayerInvited(object p_sender, PlayerInvitedEventArgs p_args)
    {
        if (!p_args.Success)
        {
            return;
        }

        // Adds to proposed without raising the update event.
        AddFriend(RelatioshipType.proposed, RumAccount.GetAccount(p_args.TargetRumPlayerGukey));
    }

    private void OnPlayerBlockRemoved(object p_sender, PlayerBlockRemovedEventArgs p_args)
    {
    }

    private void OnPlayerBlocked(object p_sender, PlayerBlockedEventArgs p_args)
    {
    }

    /// <summary>
    /// Adds on top of the current lists without clearing them; the clearing happens in
    /// OnFriendListReceived, which is what requests this list.
    /// </summary>
    private void OnInviteListReceived(object p_sender, InviteListReceivedEventArgs p_args)
    {
        if (!p_args.Success)
        {
            return;
        }
        
        m_sentInvites = p_args.SentInvites;
        m_pendingInvites = p_args.PendingInvites;

        if (m_pendingInvites != null)
        {
            foreach (RumFriendship p in m_pendingInvites)
            {
                Debug.Log("Pending invite from: " + p.FromPlayer);
                // Pending invites are listed by sender, while sent invites below are listed by
                // recipient.
                AddFriend(RelatioshipType.pending, p.FromPlayer);
            }
        }

        if (m_sentInvites != null)
        {
            foreach (RumFriendship p in m_sentInvites)
            {
                AddFriend(RelatioshipType.proposed, p.ToPlayer);
            }
        }

        OnRelationshipUpdate();
    }

    private void OnFriendshipStatusReceived(object p_sender, FriendshipStatusReceivedEventArgs p_args)
    {
    }

    private void OnFriendRemoved(object p_sender, FriendRemovedEventArgs p_args)
    {
    }

    private void OnLeaveRoom(LeaveRoomEventData leaveRoomEvent)
    {
        RefreshRelationshipList();
    }

    /// <summary>
    /// IsInvoking guards the cancel so it runs only when a delayed RefreshRelationshipList is
    /// actually waiting.
    /// </summary>
    private void OnEnterRoom(EnterRoomEvent onEnterRoomEvent)
    {
        if (IsInvoking("RefreshRelationshipList"))
        {
            CancelInvoke("RefreshRelationshipList");
        }
    }
}
