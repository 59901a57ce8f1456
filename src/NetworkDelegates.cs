/// <summary>
/// Callback signatures for network events. Each takes at most one event object, and
/// OnGameModeEmptyGame is the only one with no parameter. Parameter types mostly follow the
/// callback name, but not in every case: OnConnectedToServer takes ConnectToServerEvent,
/// OnLeaveRoom takes LeaveRoomEventData, and OnPointCapture takes CapturePointEvent. Together they
/// cover connection, login and errors; channels, rooms and room ownership; match flow such as
/// start, restart, game mode info, update and end; combat events such as hits, deaths, spawns,
/// grenades and weapon change, pick and drop; team and class changes, chat, ping, kicks, vote kicks
/// and server custom messages.
/// </summary>
public delegate void OnChannelListReceived(ChannelListReceivedEvent evt);

public delegate void OnChatReceived(ChatReceivedEvent chatReceivedEvent);

public delegate void OnClassChanged(ClassChangedEvent evt);

public delegate void OnClientListReceived(ClientListReceivedEvent clientListReceivedEvent);

public delegate void OnClockReady(ClockReadyEvent clockReadyEvent);

public delegate void OnConnectedToServer(ConnectToServerEvent connectToServerEvent);

public delegate void OnConnectionFailed(ConnectionFailedEvent evt);

public delegate void OnDie(DieEvent userDieEvent);

public delegate void OnDisconnectedFromServer(DisconnectedFromServerEvent evt);

public delegate void OnEnterRoom(EnterRoomEvent enterRoomEvent);

public delegate void OnGameClientInitialize(GameClientInitializeEvent gameClientInitialize);

public delegate void OnGameClientReady(GameClientReadyEvent p_evt);

public delegate void OnGameModeEmptyGame();

public delegate void OnGameModeEnd(GameModeEndEvent p_evt);

public delegate void OnGameModeEvent(GameModeEvent p_evt);

public delegate void OnGameModeInfoReceived(RequestGameModeInfoEvent p_evt);

public delegate void OnGameModeUpdate(GameModeUpdateEvent p_evt);

public delegate void OnGameRestart(GameRestartEvent gameRestartEvent);

public delegate void OnGameStart(GameStartEvent gameStartEvent);

public delegate void OnGrenadeExplode(GrenadeExplodeEvent grenadExplodeEvent);

public delegate void OnGrenadeLaunch(GrenadeLaunchEvent grenadeLaunchEvent);

public delegate void OnKickPlayer(KickPlayerEvent p_evt);

public delegate void OnKicked(KickedEvent p_evt);

public delegate void OnLeaveChannel(LeaveChannelEvent p_evt);

public delegate void OnLeaveRoom(LeaveRoomEventData enterRoomEvent);

public delegate void OnLoginEvent(LoginEvent p_evt);

public delegate void OnNetworkError(NetworkErrorEvent evt);

public delegate void OnPointCapture(CapturePointEvent evt);

public delegate void OnPrivateChatReceived(PrivateChatReceivedEvent chatReceivedEvent);

public delegate void OnReadyToSpawn(ReadyToSpawnEvent userReadyToSpawnEvent);

public delegate void OnRoomCreated(RoomCreatedEvent p_evt);

public delegate void OnRoomDestroyed(RoomDestroyedEvent p_evt);

public delegate void OnRoomDetailsUpdateFailed(RoomDetailsUpdateFailedEvent p_evt);

public delegate void OnRoomDetailsUpdated(RoomDetailsUpdatedEvent p_evt);

public delegate void OnRoomListReceived(RoomListReceivedEvent evt);

public delegate void OnRoomOwnerChanged(RoomOwnerChangedEvent roomOwnerChangedEvent);

public delegate void OnServerCustomMessage(ServerCustomMessage p_evt);

public delegate void OnSpawn(SpawnEvent userSpawnEvent);

public delegate void OnSwapTeams(SwapTeamsEvent evt);

public delegate void OnUpdatePing(UpdateClientPingEvent p_evt);

public delegate void OnUserHit(UserHitEvent userHitEvent);

public delegate void OnUserJoinTeam(UserJoinTeamEvent userJoinTeamEvent);

public delegate void OnUserListChanged(UserListChangedEvent userListChangedEvent);

public delegate void OnUserStateUpdate(UserStateUpdateEvent userStateUpdateEvent);

public delegate void OnVoteKick(VoteKickEvent voteKickEvent);

public delegate void OnWeaponChange(WeaponChangeEvent weaponChangedEvent);

public delegate void OnWeaponDrop(WeaponDropEvent evt);

public delegate void OnWeaponPick(WeaponPickEvent evt);
