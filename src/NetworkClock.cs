/*
 * Keeps an estimate of the server's clock by adding a millisecond offset to the local UTC clock.
 * On connect it hooks the engine's plugin and error events, turns on the periodic timer and starts
 * a burst. A burst sends one request to the NT plugin at a time, and each reply's server stamp and
 * round trip become a sample, until ten samples fix the offset and raise the ready event. Every
 * sixty seconds Update reports the average ping to the plugin, and optionally to the game client,
 * then starts a new burst unless only pings are wanted. Initialize must run before Enable, which
 * needs the server controller.
 */
using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.Core;
using UnityEngine;
using System.Linq;


public class NetworkClock : MonoBehaviour, INetworkComponent
{
    // ============================================================================================= CONSTS
    public class ServerConstants
    {
        /// <summary>
        /// Number of kept samples that ends a burst and locks in the offset; replies dropped for a
        /// non-positive round trip do not count toward it.
        /// </summary>
        public const int MaxTimeTestLoops = 10;
        /// <summary>
        /// Key under which a plugin reply carries the server time stamp; replies without it are
        /// still counted as received packets but are otherwise ignored.
        /// </summary>
        public const string MessageTimeStamp = "k";
    }
    // ============================================================================================= CONSTS
    private const float AUTO_UPDATE_TIME = 60.0f; // 60 SECONDS for pings

    /// <summary>
    /// Distance between the last kept ping of the latest recalculation and the average ping; reset
    /// to zero at each sync.
    /// </summary>
    public float pingError = 0;
    public float averagePing = 0;
    /// <summary>
    /// Only set when a burst locks in, so Ping keeps the previous burst's value while a new one
    /// runs.
    /// </summary>
    private float m_currentPing = 0;
    public long ServerTime
    {
        // Example: a local time of 1,000,000 ms with an offset of 4000 gives a server time of
        // 1,004,000.
        get { return LocalTime + _syncTimeDelta; }
    }
    public float Ping
    {
        get { return m_currentPing; }
    }
    private NetworkStats _networkStats
    {
        get { return NetworkManager.networkManager.networkStats; }
    }
    public event OnClockReady onClockReady;
    public event OnNetworkError onNetworkError;
    private NetworkBaseServer _serverController;
    private ElectroServer _esPeer;
    /// <summary>
    /// Samples of the current burst in arrival order; recalculation sorts a copy, not this list.
    /// </summary>
    private List<NetworkDeltaTime> _deltas;
    private PluginRequest _timeRequest;
    private bool _bursting = false;
    private bool _lockedInServerTime = false;
    public bool LockedInServerTime
    {
        get { return _lockedInServerTime; }
    }
    /// <summary>
    /// True while a request is in flight; it keeps the burst to a single outstanding request so
    /// each reply pairs with _timeRequestSent.
    /// </summary>
    private bool _responsePending = false;
    private long _timeRequestSent = 0;
    /// <summary>
    /// Milliseconds added to LocalTime; it keeps its old value while a new burst starts, until the
    /// first new sample replaces it.
    /// </summary>
    public long _syncTimeDelta = 0;
    private bool m_updateGameClientOnSync = false;
    private static long LocalTime
    {
        get
        {
            // Technically this assumes the clock is set to UTC time !!!
            return (long)((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds);
        }
    }
    // ================================================= This could be used to display on the front end
    // if we wanted to show this event
    public float time = 0;
    // =================================================
    private bool m_runPingOnly = false;
    /// <summary>
    /// Must be called before Enable; the flag decides whether each periodic ping report also goes
    /// to the game controller.
    /// </summary>
    public void Initialize( NetworkBaseServer p_server, bool p_updateGameClientOnSync )
    {
        m_updateGameClientOnSync = p_updateGameClientOnSync;
        _serverController = p_server;
    }
    private void Awake()
    {
        // One request object, with empty parameters, is reused for every time request in a burst.
        _timeRequest = new PluginRequest();
        _timeRequest.PluginName = "NT";
        _timeRequest.Parameters = new EsObject();

        _deltas = new List<NetworkDeltaTime>();
    }
    public void Enable()
    {
        // Each call adds another pair of handlers, so repeated calls would run the handlers more
        // than once per event.
        _serverController.onConnectedToServer += ConnectedToServer;
        _serverController.onDisconnectedFromServer += DisconnectedFromServer;
    }

    private void OnLevelWasLoaded( int p_level )
    {
        // Dropping all subscribers on every level load means listeners must subscribe again after
        // a load.
        onClockReady = null;
        onNetworkError = null;
    }
    private void OnApplicationQuit()
    {
        Stop();
    }
    private void Update()
    {
        time = ServerTime;

        // The countdown is paused during a burst, so the sixty seconds are counted from when the
        // burst ends.
        if (!_autoUpdating || _bursting)
        {
            return;
        }

        _autoUpdateTimer -= Time.deltaTime;

        // Because SetAutoUpdate starts the timer at zero, the first frame it runs after enabling,
        // for example right after the connect burst, sends a report and starts another sync.
        if (_autoUpdateTimer <= 0.0f)
        {
            _autoUpdateTimer = AUTO_UPDATE_TIME;

            // Every 60 seconds we want to update the server time (with our current ping) and the 
            // client (via event) with our current ping to display in the UI.
            UpdatePingOnServer();

            if (!m_runPingOnly)
            {
                Sync();
            }
        }
    }
    private void UpdatePingOnServer()
    {
        if( m_updateGameClientOnSync )
        {
            UpdateGameClient();
        }
        UpdateTimePlugin();
    }
    private void UpdateGameClient()
    {
        UpdateClientPingEvent evt = new UpdateClientPingEvent();
        evt.ping = averagePing;
        NetworkManager.networkManager.gameController.RaiseNetworkEvent(evt);
    }
    private void UpdateTimePlugin()
    {
        EsObject obj = new EsObject();
        // The average ping goes under key 2 of a fresh request, separate from the reusable time
        // request.
        obj.setFloat( "2" , averagePing );
        PluginRequest msg = new PluginRequest(){PluginName = "NT" , Parameters = obj };

        try
        {
            _esPeer.Engine.Send(msg);
            _networkStats.UpdatePackets(NetworkStats.PacketStatus.Sent, NetworkStats.PacketType.Tcp);
        }
        catch (Exception e)
        {
            // A failed send ends both the burst and the periodic updates; only a later reconnect
            // or SetAutoUpdate call turns the timer back on.
            Stop();
            if (onNetworkError != null)
            {
                onNetworkError(new NetworkErrorEvent(e.StackTrace));
            }
        }
    }
    public void ForceSync()
    {
        if (_bursting)
        {
            return;
        }

        // Restarting the countdown puts the next periodic sync a full sixty seconds after this
        // one.
        _autoUpdateTimer = AUTO_UPDATE_TIME;
        Sync();
    }
    public void Sync()
    {
        // A burst already running is left alone rather than restarted.
        if (!_serverController.isConnected || _esPeer == null || _bursting)
        {
            return;
        }

        if (_deltas == null)
        {
            _deltas = new List<NetworkDeltaTime>();
        }
        else
        {
            _deltas.Clear();
        }
        // Unlocking lets each new sample rewrite the offset again; ServerTime keeps the old offset
        // until the first reply arrives.
        _lockedInServerTime = false;
        _bursting = true;
        _responsePending = false;
        _timeRequestSent = 0L;

        averagePing = 0f;
        pingError = 0f;
        RequestServerTime();
    }
    private void ConnectedToServer(ConnectToServerEvent evt)
    {
        // If no peer is available, events stay unhooked and auto update stays off until the next
        // connect.
        _esPeer = _serverController.GetESPeer();
        if (_esPeer == null)
        {
            return;
        }
        _esPeer.Engine.PluginMessageEvent += PluginMessageEvt;
        _esPeer.Engine.GenericErrorResponse += OnGenericError;

        SetAutoUpdate(true);
        // A burst cut by the disconnect or a server switch never ends, so it is dropped here.
        _bursting = false;
        Sync();
    }
    private void DisconnectedFromServer(DisconnectedFromServerEvent evt)
    {
        // Only the periodic timer stops here; the offset and samples are kept, so ServerTime keeps
        // running on the last estimate.
        SetAutoUpdate(false);
    }
    /// ============================ 60 seconds per ping update
    private bool _autoUpdating = false;
    private float _autoUpdateTimer = 0.0f;
    public void SetAutoUpdate(bool p_state, bool p_runPingOnly = false)
    {
        m_runPingOnly = p_runPingOnly;

        // Only a change of state restarts the timer, while the ping-only flag is replaced on every
        // call.
        if (p_state == _autoUpdating)
        {
            return;
        }

        _autoUpdating = p_state;
        _autoUpdateTimer = 0.0f;
    }

    public void Stop()
    {
        // Only bursts and the timer are halted; the offset, samples and event handlers are kept.
        _bursting = false;
        SetAutoUpdate(false);
    }
    private void OnGenericError(GenericErrorResponse response)
    {
        Stop();
    }

    #region Private Methods
    private void PluginMessageEvt(PluginMessageEvent evt)
    {
        // The receive time is read before any checks so the work below does not add to the
        // measured round trip.
        long clientReceiveTime = LocalTime;

        // Replies are taken only while a request is pending or a burst is on, and only from the NT
        // plugin.
        if (!_responsePending && !_bursting)
        {
            return;
        }

        if (evt.PluginName != "NT")
        {
            return;
        }

        _networkStats.UpdatePackets(NetworkStats.PacketStatus.Received, NetworkStats.PacketType.Tcp);

        EsObject response = evt.Parameters;

        if (response.variableExists( ServerConstants.MessageTimeStamp ))
        {
            _responsePending = false;
            
            long serverTime = response.getLong( ServerConstants.MessageTimeStamp, 0L );
            // A zero stamp counts as no stamp: no sample is added and no further request is sent.
            if (serverTime != 0L)
            {
                AddTimeDelta(_timeRequestSent, clientReceiveTime, serverTime);

                // The count is of kept samples, so a reply dropped for a non-positive round trip
                // leads to one more request instead of ending the burst.
                if( _deltas.Count >= ServerConstants.MaxTimeTestLoops )
                {
                    _bursting = false;
                    return;
                }

                RequestServerTime();
            }
        }
    }

    // ************************************** Time Processing Methods
    private void AddTimeDelta(long clientSendTime, long clientReceiveTime, long serverTime)
    {
        // note; getting the ping here with this subraction assumes that Network client and server both work off the same clock time
        // note; if this is unreliable the ping can be calcuared inside the ttng server and returned back to the network client
        long pingTime = clientReceiveTime - clientSendTime;
        // A zero or negative round trip, for example from both reads landing in the same
        // millisecond, gives no usable sample.
        if (pingTime <= 0)
        {
            return;
        }
        long serverTimeFromClient = serverTime - clientReceiveTime;
        // Offset estimate: server stamp minus receive time, plus half the round trip. Example:
        // sent at 1000, received at 1100, server stamp 5050 gives 5050 - 1100 + 50 = 4000.
        long timeDelta = serverTimeFromClient + pingTime / 2;

        NetworkDeltaTime delta = new NetworkDeltaTime(pingTime, timeDelta);
        _deltas.Add(delta);

        // The estimate is recomputed after every sample, so ServerTime improves during the burst
        // instead of waiting for the tenth reply.
        RecalculateServerTime();
    }

    // This method is removing any packets that are too out of the scope of our sort array. 
    // Packets of and odd size will sometimes be erroneous
    private static NetworkDeltaTime[] PruneOutliers(IEnumerable<NetworkDeltaTime> deltas, float medianPing, float threshold)
    {
        if (deltas == null)
        {
            throw new ArgumentNullException();
        }

        float maxPing = medianPing * threshold;
        // TakeWhile stops at the first entry over the limit and drops everything after it, so the
        // result depends on input order. Example: median 40 and threshold 1.5 give a limit of 60;
        // pings 30, 40, 50, 70 keep the first three.
        List<NetworkDeltaTime> prunedTimes = deltas.TakeWhile(t => t.PingTime <= maxPing).ToList();

        return prunedTimes.ToArray();
    }
    private void RecalculateServerTime()
    {
        // A sorted copy is worked on so _deltas keeps arrival order for counting.
        NetworkDeltaTime[] deltas = new NetworkDeltaTime[_deltas.Count];
        _deltas.CopyTo(deltas);
        Array.Sort( deltas );
        
        // The median is taken over all samples before pruning, so one very slow reply moves the
        // limit little.
        float medianPing = DetermineMedianPing(deltas);
        deltas = PruneOutliers(deltas, medianPing, 1.5f);

        averagePing = DetermineAveragePing(deltas);
        if (!_lockedInServerTime)
        {
            float newTimeSyncDelta = DetermineAverageTimeSync(deltas);
            _syncTimeDelta = Mathf.RoundToInt(newTimeSyncDelta);
            // Locking happens when the tenth sample arrives; until then each sample rewrites the
            // offset.
            _lockedInServerTime = (_deltas.Count == ServerConstants.MaxTimeTestLoops);
            if (_lockedInServerTime)
            {
                // Ping is refreshed only here, from the pruned average of the full burst.
                m_currentPing = averagePing;

                if (onClockReady != null)
                {
                    onClockReady(new ClockReadyEvent { CurrentTime = ServerTime });
                }
            }
        }
    }

    private static float DetermineAverageTimeSync(NetworkDeltaTime[] deltas)
    {
        if (deltas == null)
        {
            return 0f;
        }
        // Sum and average are taken as floats, and the caller rounds the result to whole
        // milliseconds.
        float sum = deltas.Sum(t => t.TimeSyncDelta);
        return (sum / deltas.Length);
    }
    private float DetermineAveragePing(NetworkDeltaTime[] deltas)
    {
        if (deltas == null)
        {
            throw new ArgumentNullException();
        }
        float sum = deltas.Sum(t => t.PingTime);
        float average = (sum / deltas.Length);
        // Side effect: pingError is set from the last kept entry. Example: pings 30, 40, 50
        // average 40 and give a pingError of 10.
        pingError = Math.Abs(deltas[deltas.Length - 1].PingTime - average);
        return average;
    }

    /// <param name="deltas">Should be a pre-sorted deltas of all our time data</param>
    /// <returns>Median ping </returns>

    // Median value achieved after array is sorted
    private static float DetermineMedianPing(NetworkDeltaTime[] deltas)
    {
        if (deltas == null)
        {
            throw new ArgumentNullException();
        }
        int midPoint;
        // Example: four entries give midPoint 1 and the mean of entries 1 and 2; five entries give
        // midPoint 2. The only caller passes at least one entry, since a sample has just been
        // added.
        if ((deltas.Length % 2) == 0)
        {
            midPoint = deltas.Length / 2 - 1;
            return (deltas[midPoint].PingTime + deltas[midPoint + 1].PingTime) / 2;
        }
        midPoint = Mathf.FloorToInt(deltas.Length / 2f);
        return deltas[midPoint].PingTime;
    }

    #endregion

    private void RequestServerTime()
    {
        // At most one request is in flight; the next one is sent from the reply handler.
        if (_responsePending)
        {
            return;
        }

        if (_esPeer == null)
        {
            Stop();
            return;
        }
        try
        {
            _responsePending = true;
            // The send time is stamped just before Send so the round trip covers the network trip
            // and the server's handling.
            _timeRequestSent = LocalTime;

            _esPeer.Engine.Send(_timeRequest);
            _networkStats.UpdatePackets(NetworkStats.PacketStatus.Sent, NetworkStats.PacketType.Tcp);
        }
        catch (Exception e)
        {
            Stop();
            if (onNetworkError != null)
            {
                onNetworkError(new NetworkErrorEvent(e.StackTrace));
            }
        }
    }

    
}
