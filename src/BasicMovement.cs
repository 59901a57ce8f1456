/*
 * Drives a CharacterController each frame from a horizontal input vector set through Move and a
 * vertical speed set through Jump and gravity. Update blends ground or air movement and integrates
 * the vertical part. It can also pull the character toward a displaced compensation collider and
 * steer around nearby solid characters before calling controller.Move and recording the grounded
 * state. LateUpdate, when moving platforms are supported, adds the last frame's displacement of
 * the non-static surface under the feet and then finds that surface again. The movement field is
 * shared: callers write x and z, while Update, ApplyVerticalMovement, Jump and the hop branch of
 * AvoidPlayers write y.
 */
using UnityEngine;
using System;
using Ballistic.Signalling;

// Controls the movement of a character
[Serializable]
public class BasicMovement: MonoBehaviour
{
    // Reference to the char controller
	private CharacterController _controller;
	public CharacterController controller 
	{ 
		get 
		{ 
			// Cached lazily on first access; if GetComponent finds nothing, the lookup is repeated
			// on every later access.
			if (_controller == null) _controller = GetComponent<CharacterController>();
			return _controller; 
		} 
	}
	
	// Controller's reference to the char
	private Transform _transform;
	/// <summary>
	/// Hides Component.transform with a cached copy so the hot paths below do not query the engine
	/// property each time.
	/// </summary>
	public new Transform transform { get { if (_transform == null) _transform = base.transform; return _transform; } }
	
	// Controller's game object
	private GameObject _gameObject;
	public new GameObject gameObject { get { if (_gameObject == null) _gameObject = base.gameObject; return _gameObject; } }
	
	public float height { get { return controller.height; } set { controller.height = value; } }
	public float radius { get { return controller.radius; } set { controller.radius = value; } }
	public Vector3 center { get { return controller.center; } set { controller.center = value; } }
    /// <summary>
    /// Bottom of the capsule in world space: position plus center minus half the height. Example:
    /// position y 0, center y 1, height 2 gives feet at y 0.
    /// </summary>
    public Vector3 feet { get { return transform.position + controller.center - 0.5f * controller.height * Vector3.up; } }
	/// <summary>
	/// Measures height straight up from the transform position and ignores center, so it matches
	/// the capsule top only when center.y equals half the height; the setter moves the transform so
	/// this point lands on the given value.
	/// </summary>
	public Vector3 head { get { return transform.position + Vector3.up * height; } set { transform.position = value - Vector3.up * height; }  }
	
	// Platform movement support 
	// platform where the character is standing 
	protected Transform activeGround;
    /// <summary>
    /// Position of activeGround recorded in LateUpdate; the next LateUpdate subtracts it from the
    /// platform's new position to get that frame's platform displacement.
    /// </summary>
    private Vector3 m_lastPlatformPosition;

    /// <summary>
    /// x and z are horizontal speeds per second; y is the vertical speed. Update multiplies all of
    /// them by the frame delta before moving.
    /// </summary>
    [HideInInspector] public Vector3 movement;
    /// <summary>
    /// Added to the vertical speed over airtime in ApplyVerticalMovement, so a negative value pulls
    /// down; GetJumpVerticalSpeed uses its absolute value.
    /// </summary>
    [SerializeField] public float gravity;
	
	public float speed;
	public float jumpHeight;

    protected bool m_isFalling;

    /// <summary>
    /// The Jump* settings apply in the air after Jump, and the Fall* settings after walking off a
    /// ledge. Drag is subtracted per second from the length of inAirDirection, InertiaFactor scales
    /// that carried momentum, and AirControlFactor scales live input.
    /// </summary>
    public float JumpInertiaFactor;
    public float JumpAirControlFactor;
    public float JumpDrag;

    public float FallInertiaFactor;
    public float FallAirControlFactor;
    public float FallDrag;

    public bool ShouldAvoidPlayers;
    /// <summary>
    /// Avoidance tuning: skin is the extra gap kept past touching, the hop values set the upward
    /// speed, the lateral momentum and the input share while hopping over a character, and MaxHops
    /// sets how many consecutive hops pass before a random direction is tried.
    /// </summary>
    public float PlayerAvoidanceSkinWidth = 0.02f;
    public float PlayerAvoidanceHopUpForce = 2.3f;
    public float PlayerAvoidanceHopLateralForce = 1.4f;
    public float PlayerAvoidanceHopAirControlFactor = 0.1f;
    public int PlayerAvoidanceMaxHops = 5;
    public int PlayerAvoidanceIterations = 3;

	// Support variables for the platform movement and others
	public bool supportMovingPlatforms;
	/// <summary>
	/// Position before and after the moves in Update; velocity is derived from these two.
	/// </summary>
	Vector3 lastPosition;
	Vector3 nextPosition;
	/// <summary>
	/// Holds the grounded state from the previous Update despite its name.
	/// </summary>
	bool m_PreviousGroundPosition;
	
	bool _isMoving;
	bool _isGrounded;
    bool _isKinematic;
	
	/// <summary>
	/// Horizontal momentum captured at takeoff (Jump or walking off an edge) or set by a hop; it
	/// decays by drag each airborne frame.
	/// </summary>
	protected Vector3 inAirDirection;

    private Vector3 currentGlobalPosition;
    private Vector3 currentLocalPosition;

    /// <summary>
    /// Platform displacement applied to the character in the current LateUpdate.
    /// </summary>
    private Vector3 PlatformCompensationDummy;
    /// <summary>
    /// Its offset from its local origin signals a push; Update eases the character toward it and
    /// keeps its shape matched to the controller.
    /// </summary>
    public CapsuleCollider PlatformCompensationCollider;

    /// <summary>
    /// Added to both the horizontal and the vertical displacement in Update.
    /// </summary>
    protected Vector3 slopeCompensation;
    
    private Vector3 currentDirection;

    private Vector3 actualMovement;
    protected Vector3 movementAdjust;

    /// <summary>
    /// True from the first hop over a character until the character is grounded again; while set,
    /// the air movement uses PlayerAvoidanceHopAirControlFactor instead of the jump or fall
    /// factors.
    /// </summary>
    private bool m_avoidingVerticalCollision;
    private int m_avoidingVerticalCollisionHopCount;
	
	public event Action OnJump;

    private StateSync m_stateSync;
    
    public Vector3 velocity
    {
        get
        {
            // Uses the current Time.deltaTime, while Update scales movement by the offline
            // filtered delta or the match delta time, so the two can differ; it reflects only the
            // last Update that ran.
            return (nextPosition - lastPosition) / Time.deltaTime;
        }
    }
    
    public bool isMoving
    {
        get
        {
            // Recomputed from x and z on each read. Setting true changes nothing in movement, so a
            // later read can still return false.
            _isMoving = movement.x != 0 || movement.z != 0;
            return _isMoving;
        }
        set
        {
            if (!value)
            {
                movement.x = movement.z = 0;
            }
            _isMoving = value;
        }
    }
    
    public bool isGrounded
    {
        get
        {
            return _isGrounded;
        }
    }

	public bool hitGround
	{
		get
		{
			// True only when the state stored before the latest Move differs and the character is
			// now grounded, i.e. on the landing frame.
			bool groundedLastFrame = m_PreviousGroundPosition;
			bool newGroundedState = true;
			
			return (groundedLastFrame != _isGrounded && _isGrounded == newGroundedState);
		}
	}

    public bool isKinematic
    {
        get
        {
			return _isKinematic;
        }
        set
        {
            _isKinematic = value;
            // Turning kinematic zeroes all movement, including y. Update then returns early, so
            // position, grounding and the previous-ground state stop updating.
            if (_isKinematic)
            {
                movement = Vector3.zero;
            }
        }
    }

    protected bool IsBeingPushed
    {
        // A push is signalled by an offset greater than 0.01 units (squared length 0.0001).
        get { return PlatformCompensationCollider.transform.localPosition.sqrMagnitude > 0.0001f; }
    }

    /// <summary>
    /// Vertical integration state: whether gravity has started this airborne stretch, the seconds
    /// spent airborne, and the launch speed that gravity is added to.
    /// </summary>
    private bool applyinggravity;
    private float m_unGroundedTime;
    private float m_jumpStartSpeed;	

    /// <summary>
    /// Each pass finds the solid character within 5 units whose predicted contact point is nearest.
    /// It replaces the horizontal movement with one that ends just outside that character, then
    /// recurses with the adjusted movement while such a slide is found, up to p_iterations passes.
    /// Zero iterations returns the input unchanged.
    /// </summary>
    private Vector3 AvoidPlayers(Vector3 p_movement, int p_iterations)
    {
        if (p_iterations == 0)
        {
            return p_movement;
        }

        // Set characters capsule dimensions
        Vector3 currentCapsuleLowerBound = transform.position + controller.center - 0.5f * controller.height * Vector3.up;
        Vector3 currentCapsuleUpperBound = currentCapsuleLowerBound + controller.height * Vector3.up;

        // Ignore the difference in height between two enemies and steps.
        // This is only to check for movement friendly objects.
        int granularity = 1;
        // With granularity 1 the inner loop runs once and tests only the capsule position at the
        // end of this frame's displacement.
        Vector3 displacementDuringThisFrame = 1f / granularity * p_movement;
        float radius = controller.radius;

        // The shortest distance the result could be from starting place
        float shortestDistanceFromStart = Single.PositiveInfinity;

        // Use the guess a best way to go around the collision
        Vector3 sensibleMovementResult = p_movement;

        // Touching the ground ends any hop sequence.
        if (isGrounded)
        {
            m_avoidingVerticalCollision = false;
        }

        Collider[] enemies = Physics.OverlapSphere(transform.position, 5f, World.enemyLayer | World.AllPlayerCollisionLayers);
        for (int i = 0; i < enemies.Length; i++)
        {
            bool isFakeEnemy = enemies[i].CompareTag("fakeEnemy");

            FPSCharacter fpsCharacter = enemies[i].GetComponent<FPSCharacter>();
            // Skips colliders without an FPSCharacter in a solid state, unless they are tagged
            // fakeEnemy.
            if ((fpsCharacter == null || !fpsCharacter.state.IsSolid) && !isFakeEnemy)
            {
                continue;
            }

            var enemyCollider = enemies[i] as CapsuleCollider;

            // A non-capsule hit aborts avoidance for the whole call and returns the original
            // movement, not just this collider.
            if (enemyCollider == null)
            {
                Debug.LogWarning("[AvoidPlayers] OverlapSphere returned true for something in the Enemy layer that's not a CapsuleCollider!");
                return p_movement;
            }
            
            // Set the other one capsules dimensions
            Vector3 otherCapsuleLowerBound = enemyCollider.transform.position + enemyCollider.center - 0.5f * enemyCollider.height * Vector3.up;
            Vector3 otherCapsuleUpperBound = otherCapsuleLowerBound + enemyCollider.height * Vector3.up;

            // Move along displacement checking for future collision
            for (int j = 1; j <= granularity; j++)
            {
                bool collision = false;
                Vector3 closestPointInOtherCapsule = Vector3.zero;

                // Calculate future position
                Vector3 movedCurrentCapsuleLowerBound = currentCapsuleLowerBound + j * displacementDuringThisFrame;
                Vector3 movedCurrentCapsuleUpperBound = currentCapsuleUpperBound + j * displacementDuringThisFrame;

                // Is in sync vertically?
                bool futureIsAbove = otherCapsuleLowerBound.y > movedCurrentCapsuleUpperBound.y;

                if (futureIsAbove)
                {
                    // Is above us, leave him alone
                }
                else if (otherCapsuleUpperBound.y < movedCurrentCapsuleLowerBound.y)
                {
                    // Fake enemies below are ignored; the continue moves to the next inner-loop
                    // step, which ends the loop here.
                    if (isFakeEnemy)
                        continue;

                    // Is below us
                    collision = Vector3.SqrMagnitude(otherCapsuleUpperBound - movedCurrentCapsuleLowerBound)
                        < (radius + enemyCollider.radius) * (radius + enemyCollider.radius);

                    if(collision)
                        closestPointInOtherCapsule = movedCurrentCapsuleLowerBound + radius * (otherCapsuleUpperBound - movedCurrentCapsuleLowerBound).normalized;
                }
                else
                {
                    // Relatively in sync
                    Vector3 d = otherCapsuleLowerBound - movedCurrentCapsuleLowerBound;
                    d.y = 0;
                    collision = d.sqrMagnitude < (radius + enemyCollider.radius) * (radius + enemyCollider.radius);

                    if(collision)
                        closestPointInOtherCapsule = otherCapsuleLowerBound - enemyCollider.radius * d.normalized;

                    if (!collision)
                    {
                        Vector3 playerFuturePosition = transform.position + p_movement;
                        Vector3 vectorFromEnemiesCenter = playerFuturePosition - enemyCollider.transform.position;
                        vectorFromEnemiesCenter.y = 0;
                    }
                }

                // Squared distance from the current position to the contact point; only a
                // collision nearer than the best so far is handled.
                float distanceOfClosestPointInOtherCapsule =
                    Vector3.SqrMagnitude(closestPointInOtherCapsule-transform.position);

                if (collision &&
                    distanceOfClosestPointInOtherCapsule < shortestDistanceFromStart)
                {
                    Vector3 hipotheticalAvoidance = closestPointInOtherCapsule - enemyCollider.transform.position;
                    hipotheticalAvoidance.y = 0;

                    // Slide case. Example: other radius 0.5, ours 0.5, skin 0.02, and a contact
                    // point on the other's surface so the offset length is 0.5: the factor
                    // 1.02/0.5 = 2.04 puts the new position 1.02 from the other's center. The
                    // vertical movement is kept.
                    if (isGrounded || otherCapsuleUpperBound.y > movedCurrentCapsuleLowerBound.y)
                    {
                        Vector3 unitVector = ((enemyCollider.radius + radius + PlayerAvoidanceSkinWidth) / enemyCollider.radius) * hipotheticalAvoidance;
                        Vector3 newPosition = enemyCollider.transform.position + unitVector;
                        Vector3 newMovement = newPosition - transform.position;
                        newMovement.y = p_movement.y;

                        shortestDistanceFromStart = distanceOfClosestPointInOtherCapsule;
                        sensibleMovementResult = newMovement;
                    }
                    else
                    {
                        if(!m_avoidingVerticalCollision)
                        {
                            m_avoidingVerticalCollisionHopCount = 0;
                            inAirDirection = hipotheticalAvoidance.normalized * PlayerAvoidanceHopLateralForce;
                        }
                        m_avoidingVerticalCollision = true;

                        m_avoidingVerticalCollisionHopCount++;
                        if(m_avoidingVerticalCollisionHopCount == PlayerAvoidanceMaxHops)
                        {
                            m_avoidingVerticalCollisionHopCount = 0;
                            Vector3 newRandomDirection = UnityEngine.Random.onUnitSphere;
                            newRandomDirection.y = 0;

                            inAirDirection = newRandomDirection.normalized * PlayerAvoidanceHopLateralForce;
                        }
                        movement.y = PlayerAvoidanceHopUpForce;
                    }

                    break;
                }
            }
        }

        // Recursion happens only when a slide result was chosen.
        if (shortestDistanceFromStart < Single.PositiveInfinity)
        {
            // Rerun your calculation to see if you have a better solution that takes these
            // previous moves into account
            return AvoidPlayers(sensibleMovementResult, p_iterations - 1);
        }

        // There was a collision, but nothing can be done about it
        // or there was no collision		
        return sensibleMovementResult;
    }

    public virtual void Update()
    {
        // Kinematic characters skip all movement and grounded bookkeeping.
        if (isKinematic)
        {
            return;
        }

        // Walking off an edge: the character was grounded last frame, is not now, and is not
        // moving up. It is marked falling with no launch speed and keeps its current horizontal
        // input as momentum; Jump sets a positive y, so jumps do not enter here.
        if (m_PreviousGroundPosition != _isGrounded &&
            _isGrounded == false &&
            movement.y <= 0)
        {
            m_isFalling = true;
            m_jumpStartSpeed = 0;

            inAirDirection.x = movement.x;
            inAirDirection.z = movement.z;
        }

        // Stored before controller.Move updates _isGrounded; the walk-off check above and
        // hitGround both compare against it.
        m_PreviousGroundPosition = _isGrounded;

        if (isGrounded)
        {
            actualMovement = movement;
        }
        else
        {
            // Airborne: the fall settings replace the jump settings when the character left the
            // ground without jumping.
            float jumpAirDrag = JumpDrag;
            float jumpAirInertiaFactor = JumpInertiaFactor;
            float airControlFactor = JumpAirControlFactor;

            if (m_isFalling)
            {
                jumpAirDrag = FallDrag;
                jumpAirInertiaFactor = FallInertiaFactor;
                airControlFactor = FallAirControlFactor;
            }

            // Drag shrinks the momentum length linearly and never below zero. Example: length 5,
            // drag 10, dt 0.1 gives 4, so the vector is scaled by 0.8.
            float magnitude = inAirDirection.magnitude;
            if (magnitude > 0.001f)
            {
                float newMag = Mathf.Max(0, magnitude - jumpAirDrag * Time.deltaTime);
                inAirDirection *= newMag / magnitude;
            }
            else
            {
                inAirDirection = Vector3.zero;
            }
            if (m_avoidingVerticalCollision)
            {
                actualMovement = inAirDirection + PlayerAvoidanceHopAirControlFactor * movement;
            }
            else
            {
                actualMovement = (jumpAirInertiaFactor * inAirDirection) + (airControlFactor * movement);
            }
            actualMovement.y = movement.y;
        }

        // Captured before both the push move and the main move, so velocity covers both.
        lastPosition = transform.position;

        // Offline mode uses the filtered delta time,
        // online mode uses the match delta time.
        float delta;

        if (LocalCharacter.OFFLINE_MODE)
        {
            delta = BraneviaTime.filteredDeltaTime;
        }
        else
        {
            delta = m_stateSync.GetMatchDeltaTime();
        }

        // Horizontal displacement is (movement plus slope compensation) times delta. The vertical
        // part is then replaced by the slope term plus ApplyVerticalMovement, which also updates
        // movement.y.
        Vector3 accumulatedMovement = (actualMovement + slopeCompensation) * delta;
        accumulatedMovement.y = slopeCompensation.y * delta + ApplyVerticalMovement(delta);

        // The character moves a fraction of 25*dt toward the collider horizontally through
        // controller.Move, so collisions still apply. The collider is then shifted back by the
        // distance actually travelled, and its height is aligned to the character. Example: dt
        // 0.02 covers half the gap each frame.
        if (IsBeingPushed)
        {
            Vector3 destination = Vector3.Lerp(transform.position, PlatformCompensationCollider.transform.position, 25 * Time.deltaTime);

            Vector3 horizontalDisplacement = destination - transform.position;
            horizontalDisplacement.y = 0;

            Vector3 previousPositio = transform.position;

            controller.Move(horizontalDisplacement);

            Vector3 reverseDisplacement = transform.position - previousPositio;

            Vector3 cacheTransformPosition = PlatformCompensationCollider.transform.position;
            cacheTransformPosition -= reverseDisplacement;
            cacheTransformPosition.y = transform.position.y;
            PlatformCompensationCollider.transform.position = cacheTransformPosition;
        }

        // Keeps the compensation collider at the controller's vertical center and 0.1 shorter than
        // it.
        Vector3 center = PlatformCompensationCollider.center;
        center.y = controller.center.y;
        PlatformCompensationCollider.center = center;
        PlatformCompensationCollider.height = controller.height - 0.1f;

        // Avoidance adjusts the final per-frame displacement, after the push.
        if (ShouldAvoidPlayers)
        {
            accumulatedMovement = AvoidPlayers(accumulatedMovement, PlayerAvoidanceIterations);
        }

        controller.Move(accumulatedMovement);
        nextPosition = transform.position;
        _isGrounded = controller.isGrounded;
		
		// While grounded, a steady downward speed makes ApplyVerticalMovement press into the
		// ground each frame and satisfies the walk-off check's movement.y <= 0.
		if (_isGrounded)
		{
			// our special direction to compensate issues when going down stairs
			// this value will not affect move direction and speed.
			movement.y = -12.0f;
		}
	}

    private void OnEnable()
    {
        // Clears any platform from before the disable so a stale displacement is not applied;
        // StateSync supplies the online delta time used in Update.
        activeGround = null;
        m_stateSync = GetComponent<StateSync>();
    }

	void LateUpdate()
	{
		// The order matters: apply the displacement of the platform found last frame, then cast
		// 0.4 down from 0.2 above the feet (reaching 0.2 below them). Only a non-static hit
		// becomes activeGround and has its position recorded, so static ground never adds
		// compensation.
		if (supportMovingPlatforms)
		{
			if (activeGround == null)
			{
				PlatformCompensationDummy = Vector3.zero;
			}
			else
			{
				PlatformCompensationDummy = activeGround.position - m_lastPlatformPosition;
				m_lastPlatformPosition = activeGround.position;
			}
            transform.position += PlatformCompensationDummy;
			activeGround = null;
			RaycastHit hitInfo;
			if (Physics.Raycast(feet + Vector3.up * .2f, Vector3.down, out hitInfo, .4f, World.AllPlayerCollisionLayers) &&
                hitInfo.transform.gameObject.isStatic == false)
			{
				activeGround = hitInfo.transform;
                m_lastPlatformPosition = activeGround.position;
			}
		}
	}

    // sets movement.y. returns how much in y the character will move during
    // this time slice 
    private float ApplyVerticalMovement(float deltaTime)
    {
        // Grounded: airtime resets and the current vertical speed (the hold-down value or a fresh
        // jump speed) is used directly.
        if (isGrounded)
        {
            m_unGroundedTime = 0;
            applyinggravity = false;
            return movement.y * deltaTime;
        }
        else
        {
            if (!applyinggravity && movement.y < 0)
            {
                movement.y = 0;
            }

            m_unGroundedTime += deltaTime;
            // The speed is recomputed from the launch speed and the total airtime instead of being
            // accumulated. Example: launch 5, gravity -20, airtime 0.1 gives 3; walking off an
            // edge has launch 0.
            movement.y = m_jumpStartSpeed + gravity * m_unGroundedTime;

            applyinggravity = true;

            // Example: speed 3, dt 0.1, gravity -20 gives 0.3 - 0.1 = 0.2 this frame.
            return movement.y * deltaTime + 0.5f * gravity * deltaTime * deltaTime;
        }
    }

    // Sets character's movement direction
    // Y axes is computed using jump directives
    public virtual void Move(Vector3 p_movement)
    {
        // The y of the argument is ignored; vertical speed comes only from jumping and gravity.
        movement.x = p_movement.x;
		movement.z = p_movement.z;	
    }

    public float GetJumpVerticalSpeed()
    {
        // Launch speed that just reaches jumpHeight under this gravity: sqrt(2·h·|g|). Example: h
        // 1, g -20 gives about 6.32.
        return Mathf.Sqrt(2 * jumpHeight * Mathf.Abs(gravity));
    }

    public float GetGravity()
    {
        return gravity;
    }

    /// <summary>
    /// Does not check grounding. It captures the current horizontal input as momentum, sets the
    /// launch and vertical speeds, selects the jump air settings, and raises OnJump.
    /// </summary>
    public virtual void Jump()
    {
        inAirDirection.x = movement.x;
        inAirDirection.z = movement.z;

		m_jumpStartSpeed = movement.y = GetJumpVerticalSpeed();

        m_isFalling = false;

        if (OnJump != null)
        {
            OnJump();
        }
    }
}
