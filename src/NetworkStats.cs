/*
 * Counts UDP and TCP packets sent and received, remembers when each channel last sent or received,
 * and measures frame rate. Other code calls UpdatePackets per packet and LogNetworkError on
 * failures, which prints those last-message times. Enable subscribes to server connect, where
 * Reset zeroes the totals, and starts the frame-rate interval that Update advances each frame.
 * Awake stores the component in the static Instance, so the most recently awoken one is the one
 * reached through it.
 */
using UnityEngine;
using System;

public class NetworkStats : MonoBehaviour, INetworkComponent
{
    #region NETWORK DATA
    /// <summary>
    /// Queued has no case in UpdatePackets, so it is never counted.
    /// </summary>
    public enum PacketStatus : int
    {
        Sent = 0,
        Received = 1,
        Queued = 2
    }
    public enum PacketType : int
    {
        Udp = 0,
        Tcp = 1
    }
    #endregion

    #region Constants
    private const float UPDATE_TIME = 2f;
    #endregion

    #region Statics
    public static NetworkStats                     Instance;
    #endregion
    
    #region Private members
    private NetworkManager              _networkController;
    // Various send/receieve counters
    private int                         _packetsSent;
    private int                         _udpPacketsSent;
    private int                         _tcpPacketsSent;
    private int                         _packetsReceived;
    private int                         _udpPacketsReceived;
    private int                         _tcpPacketsReceived;
   
    /// <summary>
    /// Per-channel counters bumped with each packet alongside the totals; Reset does not clear
    /// them.
    /// </summary>
    private int                         _tcpSendSecond;
    private float                       _tcpSendRate;
    private int                         _tcpReceiveSecond;
    private float                       _tcpReceiveRate;
    private int                         _udpSendSecond;
    private float                       _udpSendRate;
    private int                         _udpReceiveSecond;
    private float                       _udpReceiveRate;
    private float                       _secondTick;
    // Frames per second
    public float 			        FPS;
    /// <summary>
    /// Minimum seconds between frame-rate recomputations.
    /// </summary>
    public float 		            updateInterval = 0.5f;
    private float 			        _lastInterval; // Last interval end time
    private int 			        _frames = 0; // Frames over current interval
    
    /// <summary>
    /// Until a packet of that kind is recorded these hold DateTime.MinValue, which is what
    /// LogNetworkError prints for a silent channel.
    /// </summary>
    private DateTime                    _lastUdpSendTime;
    private DateTime                     _lastUdpReceiveTime;
    private DateTime                     _lastTcpSendTime;
    private DateTime                     _lastTcpReceiveTime;
    private int                         _clientPingLagCount;
    private int                         _clientFrameLagCount;
    #endregion

    #region Protected methods
    protected void Awake()
    {
        Instance = this;
        FPS = 0;
        _networkController = NetworkManager.networkManager;
    }
    #endregion

    #region On*
	public void Enable() 
	{
        _networkController.serverController.onConnectedToServer += ConnectedToServer;

        // Real time is used so the measurement is unaffected by Time.timeScale.
        _lastInterval = Time.realtimeSinceStartup;
        _frames = 0;
        
    }

    private void Update()
    {
        ComputeFramerate();
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Counts frames and, once more than updateInterval seconds have passed, divides them by the
    /// elapsed time: 31 frames over 0.52 s gives about 59.6. Until the first interval ends FPS
    /// stays at 0 from Awake.
    /// </summary>
    private void ComputeFramerate() {
        ++_frames;
        float timeNow = Time.realtimeSinceStartup;
        if( timeNow > _lastInterval + updateInterval )
        {
          FPS = _frames / (timeNow - _lastInterval);
          _frames = 0;
          _lastInterval = timeNow;
        }
       
    }
    #endregion
    #region Network Event Handling
    private void ConnectedToServer(ConnectToServerEvent evt)
    {
        Reset();
    }
    #endregion
    /// <summary>
    /// Clears only the six totals; last-message times, per-second counters and FPS are kept.
    /// </summary>
    public void Reset()
    {
        _packetsSent = 0;
        _udpPacketsSent = 0;
        _tcpPacketsSent = 0;
        _packetsReceived = 0;
        _udpPacketsReceived = 0;
        _tcpPacketsReceived = 0;
    }
    #region Public Methods
    public void LogNetworkError()
    {
        Debug.LogWarning(DateTime.Now.ToString() + (": NETWORK ERROR OCCURRED. LAST MESSAGES: TCP [R: " + _lastTcpReceiveTime.ToString() + " | S: " + _lastTcpSendTime + "] | UDP [R: " + _lastUdpReceiveTime.ToString() + " | S: " + _lastUdpSendTime + "]"));
    }
    /// <summary>
    /// Each Sent or Received call raises the channel total, the overall total and the per-second
    /// counter, and stamps the channel's last time with local DateTime.Now. Other statuses do
    /// nothing.
    /// </summary>
    public void UpdatePackets(PacketStatus p_status, PacketType p_type)
    {
        switch (p_type)
        {
            case PacketType.Udp:
                switch (p_status)
                {
                    case PacketStatus.Sent:
                        _udpPacketsSent++;
                        _packetsSent++;
                        _udpSendSecond++; 
                        _lastUdpSendTime = DateTime.Now;
                        break;
                    case PacketStatus.Received:
                        _udpPacketsReceived++;
                        _packetsReceived++;
                        _udpReceiveSecond++;
                        _lastUdpReceiveTime = DateTime.Now;
                        break;
                }
                break;
            case PacketType.Tcp:
                switch (p_status)
                {
                    case PacketStatus.Sent:
                        _tcpPacketsSent++;      
                        _packetsSent++;
                        _tcpSendSecond++;
                        _lastTcpSendTime = DateTime.Now;
                        break;
                    case PacketStatus.Received:
                        _tcpPacketsReceived++;
                        _packetsReceived++;
                        _tcpReceiveSecond++;
                        _lastTcpReceiveTime = DateTime.Now;
                        break;
                }
                break;
            default:
                break;
        }

    }
    #endregion
}
