/*
 * Keeps a networked character's PlayerState in sync, in one of two roles chosen by isSender. A
 * sender copies its skill damage reductions and the match timestamp into its own state every
 * frame, then pushes that state through the game controller. A receiver listens for state, death
 * and weapon-change events for its owner and keeps the received states newest-first in a bounded
 * buffer. Each frame the receiver shows the state from a delay behind the match clock. It
 * interpolates between the two buffered states around that time, snaps when the newest state is
 * too far away, or extrapolates from the newest one. Receiver work waits until Initialize has set
 * m_initialized and subscribed the handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StateSync : MonoBehaviour
{
    /// <summary>
    /// Capacity of the receive buffer: once full, each newer state pushes out the oldest.
    /// </summary>
    public const int StateBufferSize = 20;

    public bool isSender;
    /// <summary>
    /// Set by the first state received after a reset and cleared on death or disable; a receiver's
    /// Update only applies states while this is true.
    /// </summary>
    public bool syncStarted;

    /// <summary>
    /// Per-client rates, set back to 0 for every new room (NetworkRoomController.LogNewZoneAndRoom).
    /// Empty until a caller sizes it.
    /// </summary>
    public static float[] rpss = new float[0];

    #region Sender

    private FPSCharacter fpsCharacter;
    private NetworkCharacter networkCharacter;

    #endregion

    #region Receiver

    /// <summary>
    /// Number of buffered states received since the last reset, capped at the buffer's count; it
    /// bounds the interpolation search.
    /// </summary>
    private int _timeStampCount = 0;
    private List<PlayerState> _stateBuffer;
    /// <summary>
    /// Delays in match milliseconds between the match clock and the time being shown; friends and
    /// enemies use different delays.
    /// </summary>
    public double InterpolationWindowForFriend = 250;
    public double InterpolationWindowForEnemy = 100;
    public double InterpolationWindowWhenPlayerDead = 350;
    /// <summary>
    /// If the newest received position is farther than this from the shown position, the receiver
    /// snaps instead of interpolating.
    /// </summary>
    public float DistanceForForcedUpdate;
    /// <summary>
    /// Current delay in milliseconds: set to the enemy value in Awake, then refreshed every 0.3 s
    /// by InterpolationWindowAdaptRoutine.
    /// </summary>
    private double _interpolationBackTime;
    /// <summary>
    /// How far, in milliseconds, past the newest state's time the receiver still moves the
    /// character along its moveDirection.
    /// </summary>
    public double MaxExtrapolationTime = 250;
    /// <summary>
    /// Multiplied by Time.deltaTime to give the per-frame blend toward the extrapolated pose.
    /// </summary>
    public float ExtrapolationLerpSpeed = 1.0f;

    #endregion

    #region Common

    /// <summary>
    /// Latest state accepted by ReceiveEvent; UpdateState does nothing until one arrives.
    /// </summary>
    private PlayerState _state;
    private bool canSendState = false;

    #endregion

    #region Time

    private bool m_initialized = false;
	private bool m_hasReceivedChangeWeaponEvent = false;

	/// <summary>
	/// -1 means no measurement yet, so the first call reports a zero delta.
	/// </summary>
	private int m_lastTimeFrameCount = -1;
    private double m_lastTimeMeasured;
    private float m_deltaTime;
    /// <summary>
    /// Samples the match timestamp at most once per frame and returns the change in seconds; for
    /// example, 10480 then 10500 gives 20 ms, returned as 0.02. A gap over 1000 ms counts as 0, so
    /// a stall or clock jump never causes a big step.
    /// </summary>
    public float GetMatchDeltaTime()
    {
        if (m_lastTimeFrameCount != Time.frameCount)
        {
            uint timestamp = NetworkGameController.MatchTimestamp;
            if (m_lastTimeFrameCount == -1) { m_deltaTime = 0f; } // in the first frame the jump would be huge
            else
            {
                m_deltaTime = (float)(timestamp - m_lastTimeMeasured);
                if (m_deltaTime > 1000f) { m_deltaTime = 0f; } // won't jump more than a second
            }
            m_lastTimeFrameCount = Time.frameCount;
            m_lastTimeMeasured = timestamp;
        }
        return .001f * m_deltaTime;
    }

    /// <summary>
    /// Returns the timestamp from the last GetMatchDeltaTime sample, or 0 if nothing has been
    /// sampled; calling this alone never refreshes it.
    /// </summary>
    public double GetMatchAccumulatedTime()
    {
        return m_lastTimeMeasured;
    }

    #endregion

    /// <summary>
    /// In offline mode the component is destroyed, but Unity's Destroy waits until the end of the
    /// frame, so the rest of this method still runs.
    /// </summary>
    private void Initialize()
    {
        if (LocalCharacter.OFFLINE_MODE)
        {
            UnityEngine.Object.Destroy(this);
        }

        fpsCharacter = GetComponent<FPSCharacter>();
        // Null when the FPSCharacter is not a NetworkCharacter; UpdateState reads
        // LastWeaponChangeTimestamp through this reference.
        networkCharacter = fpsCharacter as NetworkCharacter;

        if (isSender == false)
        {
            _stateBuffer = new List<PlayerState>(StateSync.StateBufferSize);
            _timeStampCount = 0;
            syncStarted = false;

            // These subscriptions are undone in OnDisable when not offline.
            NetworkManager.networkManager.gameController.onUserStateUpdate += ReceiveEvent;
            NetworkManager.networkManager.gameController.onDie += OnUserDie;
			NetworkManager.networkManager.gameController.onWeaponChange += HandleOnWeaponChange; 

            Branevia.Ballistic.AntiCheat.PlayerStateValidator.ResetPacketCount(fpsCharacter.ownerID);
        }
        else
        {
            canSendState = true;
        }

        m_initialized = true;
    }

    /// <summary>
    /// isSender is read when the component is enabled, so the adapt routine starts only if the
    /// receiver role is already set by then.
    /// </summary>
    private void OnEnable()
    {
        if (isSender == false)
        {
            StartCoroutine(InterpolationWindowAdaptRoutine());
        }
    }

    private void Awake()
    {
        _interpolationBackTime = InterpolationWindowForEnemy;
    }

    private IEnumerator InterpolationWindowAdaptRoutine()
    {
        const float checkDelay = .3f;

        // A random start offset spreads out the checks of many characters so they don't all run in
        // the same frame.
        yield return new WaitForSeconds(UnityEngine.Random.value * checkDelay);

        while (m_initialized == false || LocalCharacter.Instance == null)
        {
            yield return null;
        }

        while (true)
        {
            // Teammates are shown with the friend delay and everyone else with the enemy delay,
            // checked again every 0.3 s so team changes are picked up.
            if (fpsCharacter.team == LocalCharacter.Instance.team)
            {
                _interpolationBackTime = InterpolationWindowForFriend;
            }
            else
            {
                _interpolationBackTime = InterpolationWindowForEnemy;
            }
            yield return new WaitForSeconds(checkDelay);
        }
    }

    private void Update()
    {
        if (isSender == false)
        {
            if (syncStarted)
            {
                UpdateState();
            }
        }
        else
        {
            if (canSendState)
            {
                // The sender puts its current skill reductions into the outgoing state so
                // receivers can copy them straight from the buffer.
                fpsCharacter.state.Skills.DamageReduction = fpsCharacter.Skills.GetDamageReduction();
                fpsCharacter.state.Skills.FrontalDamageReduction = fpsCharacter.Skills.GetFrontalDamageReduction();
                fpsCharacter.state.Skills.ExplosiveDamageReduction = fpsCharacter.Skills.GetExplosiveDamageReduction();
                fpsCharacter.state.Skills.HeadDamageReduction = fpsCharacter.Skills.GetBodypartDamageReduction(BodyElement.HEAD);
                fpsCharacter.state.Skills.ChestDamageReduction = fpsCharacter.Skills.GetBodypartDamageReduction(BodyElement.CHEST);
                // Rounded from the last sampled match time, so it repeats while GetMatchDeltaTime
                // hasn't been called in a newer frame.
                fpsCharacter.state.timeStamp = (uint)Math.Round(GetMatchAccumulatedTime());

                NetworkManager.networkManager.gameController.UpdateState(fpsCharacter.state, GameController.gameController.currentMap.bounds, false);
            }
        }
    }

    private void OnDisable()
    {
        // Removing a handler that was never added leaves a C# event unchanged, so this is harmless
        // for senders.
        if (LocalCharacter.OFFLINE_MODE == false)
        {
            NetworkManager.networkManager.gameController.onUserStateUpdate -= this.ReceiveEvent;
            NetworkManager.networkManager.gameController.onDie -= this.OnUserDie;
            NetworkManager.networkManager.gameController.onWeaponChange -= this.HandleOnWeaponChange;
        }

        syncStarted = false;
        canSendState = false;
        if (_stateBuffer != null)
        {
            _stateBuffer.Clear();
        }
        _timeStampCount = 0;

        if (isSender == false)
        {
            return;
        }

        if (fpsCharacter == null)
        {
            return;
        }

        if (fpsCharacter.animatedComponent == null)
        {
            return;
        }

        // Senders also stop every clip on the animation component; receivers return before
        // reaching this.
        foreach (AnimationState state in fpsCharacter.animatedComponent)
        {
            if (state == null) { continue; }
            if (state.clip == null) { continue; }

            fpsCharacter.animatedComponent.Stop(state.clip.name);
        }
    }

    /// <summary>
    /// Writes the received data into the character's state each frame. It picks one of three ways
    /// to place the character: interpolate, snap, or extrapolate. It then copies the other flags
    /// and the skills from the newest state (index 0).
    /// </summary>
    private void UpdateState()
    {
        if (_state == null)
        {
            return;
        }

        if (fpsCharacter.state == null)
        {
            // A character with no state takes the latest received one before the interpolation
            // writes below.
            fpsCharacter.state = _state;
        }

        if (_stateBuffer == null)
        {
            return;
        }
        if (_stateBuffer.Count <= 0)
        {
            return;
        }
        if (_stateBuffer[0] == null)
        {
            return;
        }

        double matchTimestamp = NetworkGameController.MatchTimestamp;
        // Example: match clock 10000 with a delay of 100 gives an interpolation time of 9900, and
        // with a maximum of 250 an extrapolation limit of 9650.
        double interpolationTimestamp = matchTimestamp - _interpolationBackTime;
        double extrapolationTimestamp = ((matchTimestamp - _interpolationBackTime) - MaxExtrapolationTime);
        bool update = false;
        if (Vector3.SqrMagnitude(_stateBuffer[0].position - fpsCharacter.state.position) > DistanceForForcedUpdate * DistanceForForcedUpdate)
        {
            update = true;
        }

        // Interpolation is possible only while the newest state is later than the time being
        // shown; otherwise the buffer has run out.
        if (update == false && _stateBuffer[0].timeStamp > interpolationTimestamp)
        {
            // The buffer is newest-first, so the loop finds the first state at or before the
            // interpolation time, or the oldest counted state, and pairs it with the next newer
            // one at i - 1.
            for (int i = 0; i < _timeStampCount; i++)
            {
                if (_stateBuffer[i].timeStamp > interpolationTimestamp && i != _timeStampCount - 1)
                {
                    continue;
                }

                PlayerState bufferState_nextResult = _stateBuffer[Mathf.Max(i - 1, 0)];
                PlayerState bufferState_prevResult = _stateBuffer[i];

                double lenght_prevResult_nextResult = bufferState_nextResult.timeStamp - bufferState_prevResult.timeStamp;
                float lerpTime = 0;
                if (lenght_prevResult_nextResult > 0.0001f)
                    lerpTime = (float)((interpolationTimestamp - bufferState_prevResult.timeStamp) / lenght_prevResult_nextResult);

                fpsCharacter.state.position = Vector3.Lerp(bufferState_prevResult.position, bufferState_nextResult.position, lerpTime);
                fpsCharacter.state.rotation = Quaternion.Slerp(bufferState_prevResult.rotation, bufferState_nextResult.rotation, lerpTime);
                fpsCharacter.state.lookDirection = Vector3.Lerp(bufferState_prevResult.lookDirection, bufferState_nextResult.lookDirection, lerpTime);
                fpsCharacter.state.moveDirection = Vector3.Lerp(bufferState_prevResult.moveDirection, bufferState_nextResult.moveDirection, lerpTime);
                fpsCharacter.state.currentLife = Mathf.Lerp(bufferState_prevResult.currentLife, bufferState_nextResult.currentLife, lerpTime);
                // Flags can't be blended, so they come from whichever of the two states is nearer
                // in time.
                if (lerpTime > 0.5f)
                {
                    fpsCharacter.state.StateBitMask = bufferState_nextResult.StateBitMask;
                }
                else
                {
                    fpsCharacter.state.StateBitMask = bufferState_prevResult.StateBitMask;
                }
                break;
            }
        }
        else
        {
            if (update == true)
            {
                fpsCharacter.state.position = _stateBuffer[0].position;
                fpsCharacter.state.rotation = _stateBuffer[0].rotation;
            }
            else
            {
                // Extrapolating
                Vector3 extrapolatedPosition = _stateBuffer[0].position;
                // Example: interpolation time 9900 and newest state at 9800 give 0.1 s along
                // moveDirection. States older than the extrapolation limit are not pushed forward;
                // the character only blends toward their position.
                if (_stateBuffer[0].timeStamp > extrapolationTimestamp)
                {
                    float displacement = (float)(0.001f * (matchTimestamp - _interpolationBackTime - _stateBuffer[0].timeStamp));
                    extrapolatedPosition = _stateBuffer[0].position + (displacement * _stateBuffer[0].moveDirection);
                }
                fpsCharacter.state.position = Vector3.Lerp(fpsCharacter.state.position, extrapolatedPosition, ExtrapolationLerpSpeed * Time.deltaTime);
                fpsCharacter.state.rotation = Quaternion.Slerp(fpsCharacter.state.rotation, _stateBuffer[0].rotation, ExtrapolationLerpSpeed * Time.deltaTime);
            }

            fpsCharacter.state.StateBitMask = _stateBuffer[0].StateBitMask;
            // A grounded character always takes the received height, so smoothing never lifts it
            // off the ground.
            if (fpsCharacter.state.GetState(PlayerState.State.IsGrounded))
            {
                fpsCharacter.state.position.y = _stateBuffer[0].position.y;
            }
            fpsCharacter.state.lookDirection = _stateBuffer[0].lookDirection;
            fpsCharacter.state.moveDirection = _stateBuffer[0].moveDirection;
            fpsCharacter.state.currentLife = _stateBuffer[0].currentLife;
        }

        bool isShooting = _stateBuffer[0].GetState(PlayerState.State.IsShooting);

        // Example: weapon changed at 5000 means shooting is hidden for states stamped before 5050,
        // to cover weapon animation that may be out of sync.
        if (_stateBuffer[0].timeStamp < networkCharacter.LastWeaponChangeTimestamp + WEAPON_CHANGE_SHOOTING_DELAY)
        {
            isShooting = false;
        }

        fpsCharacter.state.SetState(PlayerState.State.IsShooting, isShooting);

	    if (isShooting)
        {
            // Shot origin and direction are copied only while shooting, so the last values stay
            // otherwise.
            fpsCharacter.state.shootOrigin = _stateBuffer[0].shootOrigin;
            fpsCharacter.state.shootDirection = _stateBuffer[0].shootDirection;
        }

        fpsCharacter.state.SetState(PlayerState.State.IsKamikazing, _stateBuffer[0].GetState(PlayerState.State.IsKamikazing));
        fpsCharacter.state.SetState(PlayerState.State.IsLastStanding, _stateBuffer[0].GetState(PlayerState.State.IsLastStanding));
        fpsCharacter.state.Skills = _stateBuffer[0].Skills;
    }

    /// <summary>
    /// When the owner dies, syncing stops and the buffer empties, so the next state received starts
    /// fresh; any ghost object is destroyed.
    /// </summary>
    private void OnUserDie(DieEvent evt)
    {
        if (evt.SenderId == fpsCharacter.ownerID)
        {
            syncStarted = false;
            _timeStampCount = 0;
            if (_stateBuffer != null) { _stateBuffer.Clear(); }
            Branevia.Ballistic.AntiCheat.PlayerStateValidator.ResetPacketCount(fpsCharacter.ownerID);

            if (ghostCharacter != null)
            {
                Destroy(ghostCharacter);
            }
        }
    }

    // There are some issues during weapon animation, so we give a grace period where weapon animation might be wrong due to sync issues
    private const int WEAPON_CHANGE_SHOOTING_DELAY = 50;
	
	private void HandleOnWeaponChange(WeaponChangeEvent evt)
	{
		if (evt.SenderId != fpsCharacter.ownerID ) {
			return;
		}
		
		// The anti-cheat packet count is reset only while this flag is still false, so only the
		// first weapon change of the owner resets it.
		if (m_hasReceivedChangeWeaponEvent == false) {
            Branevia.Ballistic.AntiCheat.PlayerStateValidator.ResetPacketCount(fpsCharacter.ownerID);
        }
            
    	m_hasReceivedChangeWeaponEvent = true;
	}

    public GameObject ghostCharacter = null;
    public bool beGhost = false;
    public Vector3 bodyPosition;
    public int ghostPacketsLeft = 0;
    public string ghostPositionSpawnName;

    /// <summary>
    /// Accepts a state only from this character's owner. The first state after a reset clears old
    /// data and restarts syncing, and the buffer is created if Initialize hasn't run.
    /// </summary>
    public void ReceiveEvent(UserStateUpdateEvent p_event)
    { 
        if (fpsCharacter.ownerID != p_event.SenderId)
        {
            return;
        }

        if (_stateBuffer == null)
        {
            _stateBuffer = new List<PlayerState>(StateSync.StateBufferSize);
        }

        if (syncStarted == false)
        {
            _stateBuffer.Clear();
            _timeStampCount = 0;
            syncStarted = true;
        }

		PlayerState newPlayerState = p_event.newState;

        if (_stateBuffer.Count <= 0)
        {
			_stateBuffer.Add(newPlayerState);
        }
		else if (newPlayerState.timeStamp > _stateBuffer[0].timeStamp) {

            // To insert at the front, the list grows by a copy of its last item while below
            // capacity, and every item moves back one place. When the buffer is full, the oldest
            // item is overwritten.
            if (_stateBuffer.Count < StateBufferSize)
            {
                _stateBuffer.Add(_stateBuffer[_stateBuffer.Count - 1]);
            }

            for (int i = _stateBuffer.Count - 1; i >= 1; --i)
            {
                _stateBuffer[i] = _stateBuffer[i - 1];
            }
            _stateBuffer[0] = newPlayerState;
        }
      
        _timeStampCount = Mathf.Min(_timeStampCount + 1, _stateBuffer.Count);

        _state = newPlayerState;

        // The validator sees the whole newest-first buffer, including the state just inserted.
        Branevia.Ballistic.AntiCheat.PlayerStateValidator.Validate(
            fpsCharacter.ownerID, 
            fpsCharacter.currentLoadout, 
            _stateBuffer, 
            this.transform);
    }
}
