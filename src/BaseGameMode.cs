/*
 * Runs the client side of a two-team match mode (MFA and SMOKE) as a Unity component. Start
 * destroys the GameObject when gameMode differs from the selected type. Otherwise it builds team
 * data and spawn points, subscribes to the game controller and requests game mode info. The reply
 * makes GameModeInfoReceived request the client list, and ClientListReceived then sets the state
 * to Ready. GameModeActionReceived routes server actions to the info, update, end and empty-game
 * handlers, which raise the public events. Once Ready, Update counts down the timers and manages
 * the local player's spawn flags; the static GameEndData marks a finished match.
 */
using System.Collections.Generic;
using System.Linq;
using com.branevia.ballistic.gameplay.spawn;
using com.branevia.ballistic.model.item.player;
using UnityEngine;

public partial class BaseGameMode : MonoBehaviour
{
    private const float SuicideDelay = 5.0f;
    private const float ChangeTeamDelay = 10.0f;

    /// <summary>
    /// Static, so it outlives this component. Non-null means the match is over, which GameEnd
    /// reports and which makes Update return early. Start clears it and GameModeEnd sets it.
    /// </summary>
    public static GameModeEndEvent GameEndData = null;
    public static bool PlayAgain = false;

    public TeamData mfaData;
    public TeamData smokesData;
    /// <summary>
    /// Server clock value taken from game mode info; currentTime scales its difference from
    /// ServerTime by 0.001, treating it as milliseconds.
    /// </summary>
    public long startTime;
    /// <summary>
    /// Replaced by each UpdateGameMode message and counted down by frame time in Update between
    /// messages.
    /// </summary>
    private float m_timeLeft;
    /// <summary>
    /// Set from a ReadyToSpawn event or zeroed by the spawn methods. Update subtracts frame time
    /// with no clamp, so the value drops below zero once the delay has passed.
    /// </summary>
    private float m_nextWaveTimeLeft;
    public GameModeState state;
    public GameModeInfo gameModeInfo;
    public GameClient localClient;

    [HideInInspector]
    public bool friendlyFire = true;

    public PlayerLoadout selectedLoadout;

    /// <summary>
    /// Both roster lists stay null until a non-empty client list arrives; the join and list-change
    /// handlers do nothing until then.
    /// </summary>
    protected List<GameClient> m_bluTeamPlayers;
    protected List<GameClient> m_redTeamPlayers;
    protected float serverSchedulerTimer;
    protected bool updateReadySpawn;
    /// <summary>
    /// Exposed as SpawnEnabled. EnableSpawn sets it, and both DisableSpawn and Update clear it once
    /// the local client has spawned.
    /// </summary>
    protected bool readyToSpawn;
    public bool spawning;
    private bool m_spawnLocked;

    public event OnGameModeEnd onGameEnd;
    public event OnClientListReceived onClientListReceived;
    public event OnGameModeUpdate onGameModeUpdate;
    public event System.Action<GameModeData> onGameModeInfoReceived;
    public event OnGameModeEmptyGame onEmptyGame;

    public static bool GameEnd
    {
        get
        {
            return GameEndData != null;
        }
    }

    virtual public GameModeType gameMode
    {
        get
        {
            return GameModeType.Any;
        }
    }

    public float TimeLeft
    {
        get
        {
            return m_timeLeft;
        }
    }

    public float WaveTimeLeft
    {
        get
        {
            return m_nextWaveTimeLeft;
        }
    }

    protected virtual int currentTime
    {
        get
        {
            // Whole seconds since startTime, truncated and never negative: a ServerTime of
            // 1,065,400 with a startTime of 1,000,000 gives 65.4, which is cast to 65. A
            // ServerTime behind startTime gives 0.
            return Mathf.Max((int)((NetworkManager.networkManager.clock.ServerTime - this.startTime) * 0.001f), 0);
        }
    }
    public bool SpawnEnabled
    {
        get
        {
            return this.readyToSpawn;
        }
    }

    private ReadyToSpawnRequestEvent _readyToSpawnEvent;

    virtual protected void Start()
    {
        // A mismatch destroys the GameObject before any team data or subscriptions are made, so
        // that instance never handles controller events.
        if (GameController.gameModeType != gameMode)
        {
            Destroy(gameObject);
            return;
        }

        m_nextWaveTimeLeft = 0f;

        // Clears an end marker left from a previous match, because while it is set Update returns
        // before counting down.
        GameEndData = null;
        this._readyToSpawnEvent = new ReadyToSpawnRequestEvent();
        this.spawning = false;
        this.serverSchedulerTimer = 2f;
        this.updateReadySpawn = false;
        this.readyToSpawn = false;
        this.localClient = com.branevia.platform.UserProfile.LocalGameClient;
        // Team data must exist before InitializeSpawnPoints adds points to it; the info reply
        // later merges server values into these same objects.
        this.mfaData = new TeamData(Team.MFA);
        this.smokesData = new TeamData(Team.SMOKE);
        InitializeSpawnPoints();
        NetworkManager.networkManager.gameController.onClientListReceived += this.ClientListReceived;
        NetworkManager.networkManager.gameController.onUserJoinTeam += this.UserJoinTeam;
        NetworkManager.networkManager.gameController.onUserListChanged += this.UserListChanged;
        NetworkManager.networkManager.gameController.onReadyToSpawn += this.UserReadyToSpawn;
        NetworkManager.networkManager.gameController.onGameModeEvent += this.GameModeActionReceived;
        this.state = GameModeState.WaitingGameModeInfo;
        NetworkManager.networkManager.gameController.RaiseNetworkEvent(new RequestGameModeInfoEvent());
    }

    protected void InitializeSpawnPoints()
    {
        {
            // A child named SpawnPoints must exist, or the chained Find call throws. Only the
            // per-team child, named by Team.ToString, may be absent, which leaves that team with
            // no spawn points. Only direct children of the team node are added.
            Transform mfaSpawnPoints = transform.Find("SpawnPoints").Find(Team.MFA.ToString());
            if (mfaSpawnPoints != null)
            {
                for (int i = 0; i < mfaSpawnPoints.childCount; i++)
                {
                    Transform child = mfaSpawnPoints.GetChild(i);
                    mfaData.AddSpawnPoint(child);
                }
            }
        }
        {
            Transform smokesSpawnPoints = transform.Find("SpawnPoints").Find(Team.SMOKE.ToString());
            if (smokesSpawnPoints != null)
            {
                for (int i = 0; i < smokesSpawnPoints.childCount; i++)
                {
                    Transform child = smokesSpawnPoints.GetChild(i);
                    smokesData.AddSpawnPoint(child);
                }
            }
        }
    }

    virtual protected void Update()
    {
        if (GameEnd)
        {
            return;
        }

        float dt = Time.deltaTime;

        m_timeLeft -= dt;
        m_nextWaveTimeLeft -= dt;

        if (this.state != GameModeState.Ready)
        {
            return;
        }

        if (this.localClient == null)
        {
            return;
        }
        // Once the client has spawned, both flags are cleared so the next death starts with
        // spawning disabled. While the client is not spawned, CheckSpawn runs every frame.
        if (this.localClient.spawned)
        {
            if (this.readyToSpawn)
            {
                this.readyToSpawn = false;
            }

            if (this.spawning)
            {
                this.spawning = false;
            }
        }
        else
        {
            CheckSpawn();
        }
    }

    virtual protected void OnDisable()
    {
        onGameEnd = null;
        onClientListReceived = null;
        onGameModeUpdate = null;
        onGameModeInfoReceived = null;
    }

    public void UpdateSpawn()
    {
        this.updateReadySpawn = true;
        m_nextWaveTimeLeft = 0f;
        CheckSpawn();
    }

    public bool IsSpawnLocked()
    {
        return m_spawnLocked;
    }

    public void LockSpawn(bool p_locked)
    {
        m_spawnLocked = p_locked;
    }

    public void EnableSpawn()
    {
        if (m_spawnLocked)
        {
            return;
        }

        // A locked spawn makes this whole call a no-op; DisableSpawn and UpdateSpawn ignore the
        // lock.
        readyToSpawn = true;
        updateReadySpawn = true;
        m_nextWaveTimeLeft = 0f;
        CheckSpawn();
    }

    public void DisableSpawn()
    {
        this.readyToSpawn = false;
        this.updateReadySpawn = true;
        m_nextWaveTimeLeft = 0f;
        CheckSpawn();
    }

    virtual protected bool ShootCheck(Team p_shooterTeam, Team p_victimTeam)
    {
        // With friendly fire on, every hit is allowed. With it off, only hits between different
        // teams count, so MFA on SMOKE gives true and MFA on MFA gives false.
        if (friendlyFire)
        {
            return true;
        }
        if (p_shooterTeam != p_victimTeam)
        {
            return true;
        }

        return false;
    }

    virtual public void UserKilled(Team p_team)
    {
        // p_team is the victim's team: an MFA death scores a point for SMOKE, and the reverse. Any
        // other team value changes nothing.
        if (p_team == Team.MFA)
        {
            smokesData.points++;
        }
        else if (p_team == Team.SMOKE)
        {
            mfaData.points++;
        }
    }

    virtual public void UserSpawn(Team p_team)
    {
        // Each spawn costs the spawning team one ticket, and there is no lower bound on the count
        // here.
        if (p_team == Team.MFA)
        {
            mfaData.remainingTickets--;
        }
        else if (p_team == Team.SMOKE)
        {
            smokesData.remainingTickets--;
        }
    }

    virtual internal List<SpawnLocation> GetSpawnLocationPriorityList(Team p_team)
    {
        // The list is built for localClient. Teams other than MFA and SMOKE get null here, while
        // GetSpawnLocationById throws for them.
        if (p_team == Team.MFA)
        {
            return mfaData.GetSpawnLocationPriorityList(localClient);
        }
        else if (p_team == Team.SMOKE)
        {
            return smokesData.GetSpawnLocationPriorityList(localClient);
        }

        return null;
    }

    virtual internal SpawnLocation GetSpawnLocationById(Team p_team, string p_locationId)
    {
        switch (p_team)
        {
            case Team.MFA: return mfaData.GetSpawnLocationById(p_locationId);
            case Team.SMOKE: return smokesData.GetSpawnLocationById(p_locationId);
            default: throw new System.ArgumentOutOfRangeException("Team data not implemented for passed in team: " + p_team.ToString());
        }
    }

    virtual public bool IsEnemy(GameClient p_client1, GameClient p_client2)
    {
        // A client is never its own enemy, even with a different team value. Otherwise two clients
        // are enemies only when their teams differ. Both arguments must be non-null.
        if (p_client1.gameClientId == p_client2.gameClientId)
        {
            return false;
        }

        if (p_client1.team != p_client2.team)
        {
            return true;
        }

        return false;
    }

    public override string ToString()
    {
        string output = string.Empty;

        output += "GAME MODE DATA\n";
        output += "MFA DATA: " + mfaData.ToString() + "\n";
        output += "SMOKES DATA: " + smokesData.ToString() + "\n";
        output += "FRIENDLY FIRE? " + this.friendlyFire + "\n";

        return output;
    }

    private void UserReadyToSpawn(ReadyToSpawnEvent p_evt)
    {
        if (p_evt.readyToSpawn)
        {
            m_nextWaveTimeLeft = p_evt.nextWaveSpawnDelay;
        }
        else
        {
            m_nextWaveTimeLeft = 0f;
        }
    }

    virtual protected void ClientListReceived(ClientListReceivedEvent p_evt)
    {
        if (GameController.gameController == null)
        {
            return;
        }

        // This registers the mode with the controller when none is set, and it does so even if the
        // list below is empty.
        if (GameController.gameController.gameMode == null)
        {
            GameController.gameController.gameMode = this;
        }
        // A null or empty list returns before the state change, so the mode stays in
        // WaitingClientList and no event is raised.
        if (p_evt.GameClientList == null || p_evt.GameClientList.Count <= 0)
        {
            return;
        }
        // Rosters are rebuilt from scratch on every list, which replaces earlier join and leave
        // changes. Clients on other teams go in neither list.
        this.m_bluTeamPlayers = p_evt.GameClientList.Where(gameClient => gameClient.team == Team.MFA).ToList();
        this.m_redTeamPlayers = p_evt.GameClientList.Where(gameClient => gameClient.team == Team.SMOKE).ToList();
        foreach (var currentClient in p_evt.GameClientList)
        {
            // The first client flagged isMe replaces localClient; if none is flagged, the one from
            // Start is kept.
            if (currentClient.isMe)
            {
                localClient = currentClient;
                break;
            }
        }
        this.state = GameModeState.Ready;
        if (onClientListReceived != null)
        {
            onClientListReceived(p_evt);
        }
    }

    virtual protected void UserJoinTeam(UserJoinTeamEvent p_evt)
    {
        if (m_bluTeamPlayers == null || m_redTeamPlayers == null)
        {
            return;
        }

        // The sender is removed from both lists before being added, so a team switch or a repeated
        // event leaves a single entry. A team other than MFA or SMOKE leaves the sender in neither
        // list.
        this.m_bluTeamPlayers.RemoveAll(g => g.gameClientId == p_evt.SenderId);
        this.m_redTeamPlayers.RemoveAll(g => g.gameClientId == p_evt.SenderId);
        if (p_evt.team == Team.MFA)
        {
            this.m_bluTeamPlayers.Add(p_evt.Sender);
        }
        else if (p_evt.team == Team.SMOKE)
        {
            this.m_redTeamPlayers.Add(p_evt.Sender);
        }
    }

    virtual protected void UserListChanged(UserListChangedEvent p_evt)
    {
        if (m_bluTeamPlayers == null || m_redTeamPlayers == null)
        {
            return;
        }

        // Only room joins and room leaves change the rosters. Other update types are ignored.
        if (p_evt.updateType == UserUpdateType.UserJoinedRoom)
        {
            if (p_evt.gameClient.team == Team.MFA)
            {
                this.m_bluTeamPlayers.Add(p_evt.gameClient);
            }
            else if (p_evt.gameClient.team == Team.SMOKE)
            {
                this.m_redTeamPlayers.Add(p_evt.gameClient);
            }
        }
        else if (p_evt.updateType == UserUpdateType.UserLeftRoom)
        {
            this.m_bluTeamPlayers.RemoveAll((g) => g.gameClientId == p_evt.gameClient.gameClientId);
            this.m_redTeamPlayers.RemoveAll((g) => g.gameClientId == p_evt.gameClient.gameClientId);
        }
    }

    virtual protected void GameModeEnd(GameModeEndEvent p_evt)
    {
        NetworkManager.networkManager.gameController.FreezePlayerList();
        GameEndData = p_evt;
        PlayAgain = false;
        SingletonBehaviour<SoundSystem>.Instance.PlayMatchAboutToEndTrack(false);
        // The end track receives a win flag, found by comparing the winner with the local client's
        // team, along with the winning team.
        SingletonBehaviour<SoundSystem>.Instance.PlayEndMatchTrack(p_evt.WinnerTeam == GameController.localGameClient.team, p_evt.WinnerTeam);

        foreach (var currentPlayer in NetworkManager.networkManager.gameController.clientsList)
        {
            currentPlayer.spawned = false;
        }

        if (onGameEnd != null)
        {
            onGameEnd(p_evt);
        }
    }

    virtual protected void GameModeUpdate(GameModeUpdateEvent p_evt)
    {
        this.mfaData.remainingTickets = p_evt.gameModeInfo.mfaData.remainingTickets;
        this.smokesData.remainingTickets = p_evt.gameModeInfo.smokesData.remainingTickets;
        this.mfaData.points = p_evt.gameModeInfo.mfaData.points;
        this.smokesData.points = p_evt.gameModeInfo.smokesData.points;
        m_timeLeft = p_evt.TimeLeft;

        // Skipped when either team has zero starting tickets, which would divide by zero.
        if (mfaData.startTickets != 0 && smokesData.startTickets != 0)
        {
            // True once a team has lost at least 80% of its starting tickets: 200 starting with 30
            // left gives 0.85, which qualifies, while 50 left gives 0.75, which does not. The
            // track also plays when m_timeLeft is 60 or less.
            bool ticketsMfa = 1f - (float)mfaData.remainingTickets / (float)mfaData.startTickets >= 0.8f;
            bool ticketsSmokes = 1f - (float)smokesData.remainingTickets / (float)smokesData.startTickets >= 0.8f;
            if (m_timeLeft <= 60 || ticketsMfa || ticketsSmokes)
            {
                SingletonBehaviour<SoundSystem>.Instance.PlayMatchAboutToEndTrack(true);
            }
        }

        if (this.onGameModeUpdate != null)
        {
            this.onGameModeUpdate(p_evt);
        }

        NetworkGameController.lastGameModeUpdateEvent = p_evt;
    }

    virtual protected void GameModeActionReceived(GameModeEvent p_evt)
    {
        var parameters = p_evt.parameters;
        // A message without parameters is ignored whatever its action. The invalid spawn, hit and
        // kill actions are accepted but do nothing here.
        if (parameters == null)
        {
            return;
        }

        switch (p_evt.action)
        {
            case GameModeAction.RequestGameModeInfo:
                {
                    GameModeInfoReceived(new RequestGameModeInfoEvent(parameters));
                    break;
                }

            case GameModeAction.GameModeEnd:
                {
                    GameModeEnd(new GameModeEndEvent(parameters));
                    break;
                }

            case GameModeAction.InvalidSpawn:
                break;

            case GameModeAction.InvalidHit:
                break;

            case GameModeAction.InvalidKill:
                break;

            case GameModeAction.UpdateGameMode:
                {
                    GameModeUpdate(new GameModeUpdateEvent(parameters));
                    break;
                }
            case GameModeAction.GameModeEmptyGame:
                {
                    this.GameModeEmptyGame();
                    break;
                }
        }
    }

    private void GameModeInfoReceived(RequestGameModeInfoEvent response)
    {
        this.friendlyFire = response.gameModeInfo.friendlyFire;
        // Server team values are merged into existing TeamData when it is present, which keeps the
        // spawn points added in Start. A null team entry is replaced by the server's object.
        if (this.mfaData == null)
        {
            this.mfaData = response.gameModeInfo.mfaData;
        }
        else
        {
            this.mfaData.UpdateValues(response.gameModeInfo.mfaData);
        }
        if (this.smokesData == null)
        {
            this.smokesData = response.gameModeInfo.smokesData;
        }
        else
        {
            this.smokesData.UpdateValues(response.gameModeInfo.smokesData);
        }
        this.startTime = response.gameModeInfo.startTime;

        // Second step of setup: the state moves on and the client list is requested before
        // listeners hear about the info.
        state = GameModeState.WaitingClientList;
        NetworkManager.networkManager.gameController.RequestGameClientsInRoom();

        if (this.onGameModeInfoReceived != null)
        {
            this.onGameModeInfoReceived(response.gameModeInfo);
        }
    }

    private void GameModeEmptyGame()
    {
        if(onEmptyGame != null)
        {
            onEmptyGame();
        }
    }
}
