using UnityEngine;
using System.Collections.Generic;

using Branevia.Ballistic.Party;

/// <summary>
/// This class represents each member of the partylist in the UI
/// </summary>
public class PartyListComponentItem : MonoBehaviour
{
    /// <summary>
    /// Each StateChanger contains what should be set as active when that state occurs.
    /// </summary>
    [System.Serializable]
    private class StateChanger
    {
        public List<GameObject> TurnOn;
        public List<GameObject> TurnOff;
        public State Key = State.None;
    }

    [System.Serializable]
    private enum State
    {
        //Careful when adding more. You can't go above 5 without
        //changing [new ]SetState
        Host = 0,
        Myself,
        Pending,
        NotReady,
        Ready,
        None = 100
    }

    private State m_state;

    public bool Checked;

    private string m_name;

    private string m_gukey;

    private PartyListComponent m_component;

    [SerializeField]
    private List<StateChanger> m_stateChangers;

    [SerializeField]
    private UILabel m_lblName;

    [SerializeField]
    private GameObject m_goReady;

    [SerializeField]
    private GameObject m_goRemoveFriend;

    [SerializeField]
    private UIButtonMultiTarget m_btnReady;

    [SerializeField]
    private FriendIconComponent m_icon;

    /// <summary>
    /// Set name and label with the given string
    /// </summary>
    public void SetName(string p_name)
    {
        m_name = p_name;
        m_lblName.text = m_name;
    }

    /// <summary>
    /// For communication purposes
    /// </summary>
    public void SetComponent(PartyListComponent p_component)
    {
        m_component = p_component;
    }

    /// <summary>
    /// This function deactivates and activates all necessary gameObjects corresponding to a given state
    /// </summary>
    private void SetState(State p_state)
    {
        m_state = p_state;

        // m_stateChangers is indexed by the enum value, so entry N must hold the changer for the
        // state whose value is N. None (100) would index past any short list and throw rather than
        // reach the null check.
        StateChanger state = m_stateChangers[(int)m_state];
        if (state == null)
        {
            Debug.LogError("You need to set the state changers list to this gameObject.");
            return;
        }

        // This catches a list that is filled in but ordered differently from the enum. It logs and
        // leaves every object untouched instead of toggling the wrong set.
        if (state.Key != m_state)
        {
            Debug.LogError(string.Format("PartyListComponentItem::SetState Got wrong state changer. Wanted={0}, Got={1}. Try organizing state changers in the same order as the enum",
                m_state, state.Key));
            return;
        }

        // TurnOn runs before TurnOff, so an object listed in both ends up inactive.
        SetGameObjectsActive(true, state.TurnOn);
        SetGameObjectsActive(false, state.TurnOff);
    }

    /// <summary>
    /// Iterate through objects in p_list setting their ActiveSelf to p_value
    /// </summary>
    public void SetGameObjectsActive(bool p_value, List<GameObject> p_list)
    {
        // A null or empty list is a no-op. A null entry inside the list would still throw.
        if (p_list != null && p_list.Count > 0)
        {
            for (int i = 0; i < p_list.Count; i++)
            {
                p_list[i].SetActive(p_value);
            }
        }
    }

    /// <summary>
    /// Store the gukey and pass it on to the icon
    /// </summary>
    public void SetGukey(string p_gukey)
    {
        m_gukey = p_gukey;

        m_icon.SetGukey(p_gukey);
    }

    /// <summary>
    /// Set state of this item based on a given MemberState
    /// </summary>
    public void SetState(MemberState p_state, bool p_isMe, bool p_isHost)
    {
        // A Ready state on the local player changes nothing, so the item keeps whatever state it
        // showed before. MemberState.None is handled the same as NotReady, with a warning.
        switch (p_state)
        {
            case MemberState.None:
                {
                    Debug.LogWarning(string.Format("PartyListComponentItem::SetState {1} Couldn't treat state {0}. Treating as 'Not ready'",
                        p_state.ToString(), name));

                    // Self takes precedence over host, so a host viewing their own entry gets
                    // Myself.
                    if(p_isMe)
                    {
                        SetState(State.Myself);
                    }
                    else if(p_isHost)
                    {
                        SetState(State.Host);
                    }
                    else
                    {
                        SetState(State.NotReady);
                    }

                    break;
                }
            case MemberState.NotReady:
                {
                    if(p_isMe)
                    {
                        SetState(State.Myself);
                    }
                    else if(p_isHost)
                    {
                        SetState(State.Host);
                    }
                    else
                    {
                        SetState(State.NotReady);
                    }
                    break;
                }
            case MemberState.Invited:
                {
                    SetState(State.Pending);
                    break;
                }
            case MemberState.Ready:
                {
                    if(!p_isMe)
                    {
                        SetState(State.Ready);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Call component.OnKickFriend giving it this item's gukey as parameter
    /// </summary>
    private void OnKickFriend()
    {
        m_component.OnKickFriend(m_gukey);
    }

    /// <summary>
    /// Receives event from UIButton and then checks toggle to pass to component
    /// </summary>
    private void OnReadyToggleClick()
    {
        // The toggle has already flipped when this runs, so an active toggle means the player just
        // chose ready.
        if (m_btnReady.IsToggleActive)
        {
            m_component.SetReady();
        }
        else
        {
            m_component.SetNotReady();
        }
    }
}
