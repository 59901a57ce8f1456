/*
 * Keeps two lists of game clients, one for Team.MFA and one for Team.SMOKE, in step with events
 * from the network game controller, and republishes both through OnGameClientListUpdate after
 * every change. Setup is lazy: Start and both list properties run Initialize, which fills the
 * lists from the controller's clientsList and subscribes the handlers once. Full client lists,
 * team joins and deaths republish sorted by descending score. Room joins, leaves and spawns
 * republish in the current order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ScoreBoardUpdater : MonoBehaviour
{
    /// <summary>
    /// Raised with the blue list first and the red list second. Handlers get the same List
    /// instances this class keeps editing, not copies.
    /// </summary>
    public event Action<List<GameClient>, List<GameClient>> OnGameClientListUpdate;
    private List<GameClient> m_bluTeam;
    private List<GameClient> m_redTeam;
    /// <summary>
    /// Guards Initialize so the lists are built and the controller handlers subscribed only once.
    /// </summary>
    private bool m_initialized;

    public List<GameClient> BluTeam
    {
        get
        {
            // Runs setup on first read, so a caller that reaches the list before Start still gets
            // a filled list rather than null.
            Initialize();

            return m_bluTeam;
        }
    }

    public List<GameClient> RedTeam
    {
        get
        {
            Initialize();

            return m_redTeam;
        }
    }

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        if (m_initialized)
        {
            return;
        }

        // Set before the work below, so a listener that reads BluTeam or RedTeam during the
        // broadcast in ResetPlayerLists returns at once instead of re-entering setup.
        m_initialized = true;

        // The lists must exist before ResetPlayerLists clears and fills them.
        m_bluTeam = new List<GameClient>();
        m_redTeam = new List<GameClient>();
        ResetPlayerLists();

        NetworkManager.networkManager.gameController.onClientListReceived += ClientListReceived;
        NetworkManager.networkManager.gameController.onUserListChanged += UserListChanged;
        NetworkManager.networkManager.gameController.onDie += UserDied;
        NetworkManager.networkManager.gameController.onUserJoinTeam += JoinTeam;
        NetworkManager.networkManager.gameController.onSpawn += HandlePlayerSpawn;
    }

    void ClientListReceived(ClientListReceivedEvent clientListReceivedEvent)
    {
        // A full client list discards incremental changes and rebuilds both teams from scratch.
        ResetPlayerLists();

    }

    private void ResetPlayerLists()
    {
        m_bluTeam.Clear();
        // Only MFA and SMOKE clients are kept here. A client with any other team value stays out
        // of both lists until a later event adds it.
        m_bluTeam.AddRange(NetworkManager.networkManager.gameController.clientsList.Where(gameClient => gameClient.team == Team.MFA));
        m_redTeam.Clear();
        m_redTeam.AddRange(NetworkManager.networkManager.gameController.clientsList.Where(gameClient => gameClient.team == Team.SMOKE));

        UpdateScoreTableBroadcast(true);
    }

    void JoinTeam(UserJoinTeamEvent userJoinTeamEvent)
    {
        if (userJoinTeamEvent.succes)
        {
            // Removing by id from both lists first keeps a player who switches teams, or whose
            // join arrives twice, from appearing more than once.
            m_bluTeam.RemoveAll(g => g.gameClientId == userJoinTeamEvent.SenderId);
            m_redTeam.RemoveAll(g => g.gameClientId == userJoinTeamEvent.SenderId);

            if (userJoinTeamEvent.team == Team.MFA)
            {
                m_bluTeam.Add(userJoinTeamEvent.Sender);
            }
            else
            {
                // Any team other than MFA lands in the red list.
                m_redTeam.Add(userJoinTeamEvent.Sender);
            }
            //resend list and sort
            UpdateScoreTableBroadcast(true);
        }
    }

    void HandlePlayerSpawn(SpawnEvent spawnEvent)
    {
        
        // A spawn changes no membership, so the lists are rebroadcast unsorted.
        UpdateScoreTableBroadcast(false);
    }

    void UserListChanged(UserListChangedEvent userListChangedEvent)
    {
        // Any update type other than UserJoinedRoom is treated as a removal, by client id, from both teams.
        if (userListChangedEvent.updateType == UserUpdateType.UserJoinedRoom)
        {
            if (userListChangedEvent.gameClient.team == Team.MFA)
            {
                m_bluTeam.Add(userListChangedEvent.gameClient);
            }
            else
            {
                // As in JoinTeam, any team other than MFA goes to the red list.
                m_redTeam.Add(userListChangedEvent.gameClient);
            }
        }
        else
        {
            m_bluTeam.RemoveAll(g => g.gameClientId == userListChangedEvent.gameClient.gameClientId);
            m_redTeam.RemoveAll(g => g.gameClientId == userListChangedEvent.gameClient.gameClientId);
        }

        //resend list but dont sort, sorting is done when someone kills
        UpdateScoreTableBroadcast(false);
    }

    

    void UserDied(DieEvent dieEvent)
    {
        // A death can change scores, so both lists are re-sorted before broadcasting.
        UpdateScoreTableBroadcast(true);
    }

    private void UpdateScoreTableBroadcast(bool p_sort)
    {
        if (p_sort)
        {
            // Comparing p2 to p1 gives descending order: scores 5, 12, 8 become 12, 8, 5.
            // List.Sort is not stable, so players with equal scores may swap places between
            // broadcasts.
            m_bluTeam.Sort((p1, p2) => p2.score.CompareTo(p1.score));
            m_redTeam.Sort((p1, p2) => p2.score.CompareTo(p1.score));
        }

        // Null when nothing has subscribed, in which case the update is dropped.
        if (OnGameClientListUpdate != null)
        {
            OnGameClientListUpdate(m_bluTeam, m_redTeam);
        }
    }
}
