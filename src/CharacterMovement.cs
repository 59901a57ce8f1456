/*
 * Turns keyboard and mouse input into first-person movement on top of BasicMovement and mirrors
 * the resulting state into the PlayerController on the same object. Each Update records the
 * position and lets StateConsistency choose speed and capsule height from the controller's flags.
 * It then applies mouse look in Rotate, handles walking, jumping, sprint stamina and crouching in
 * Movement, picks a clip in Animate, and runs the base update. The measured velocity goes back
 * into playerCharacter.movementVector, which Move reads on the next frame to set isMoving, so that
 * flag lags one frame. Rotate needs mouseMovementReference, which Start finds by tag.
 */
using System.Linq;
using UnityEngine;

public class CharacterMovement : BasicMovement
{
    [HideInInspector]
    public PlayerController playerCharacter;
    [HideInInspector]
    public Transform mouseMovementReference;
    [HideInInspector]
    public Transform cameras;

    public float deceleration;
    public float acceleration;
    public float airDeceleration;
    public float airAcceleration;
    public float sprintSpeed;
    public float aimingSpeed;

    public float sprintDuration;
    public float sprintRecoverDuration;

    public float crouchSpeed;
    public float aimingCrouchSpeed;
    public float standingHeight;
    public float crouchHeight;
    public float airCrouchHeight;
    public float yRotationLimit;
    public float mouseSensitivity;
    public float mouseAimingSensitivity;
    public float mouseSensitivityMultiplier;

    public bool isRecoveringStamina;

    public AnimationClip idleAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip sprintAnimation;
    public AnimationClip aimingIdleAnimation;
    public AnimationClip aimingWalkAnimation;

    private Vector3 _rotation;
    private Vector3 _previousRotation;

    private float _currentCrouchHeight;

    private Vector3 _intendedDir;
    private Vector3 _currentIntendedDir;

    private float _decelerationLerpTimer;

    private float _xAngle;
    private float _yAngle;
    private float _currentSpeed;

    private float _doubleForwardTimer;
    private bool _doubleForwardRunning;
    private float _sprintTimer;
    private float _recoverSprintTimer;

    private Vector3 _inputVector;

    private Transform _animatedCamera;

    private Vector3 _oldPosition;

    //v3 rotations
    private Transform _stageCamera;
    private Vector3 _axis;
    private Vector3 _keyInputVector;
    private GameObject _stageFXCamera;

    private float _cHeight;
    private float _nHeight;
    private float _difference;
    private RaycastHit _hit;
    private Vector3 _localAuxVector3;
    private Vector3 _centerWorldPoint;
    private float _distance;
    private bool _wasGrounded;

    private void Start()
    {
        playerCharacter = GetComponent<PlayerController>();
        mouseMovementReference = GameObject.FindGameObjectWithTag("mouseMovementReference").transform;
    }

    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        _wasGrounded = true;

        // Awake runs before Start, where this field is looked up by tag, so it is null here unless
        // another script assigned it, and the reset is skipped.
        if (mouseMovementReference != null)
        {
            mouseMovementReference.localRotation = Quaternion.identity;
        }

        // Seeding the accumulated yaw with the current facing keeps the first Rotate call from
        // snapping the body to angle 0.
        _rotation.x = transform.rotation.eulerAngles.y;
        _rotation.y = 0;

        if (_stageCamera == null)
        {
            _stageCamera = GameObject.FindGameObjectWithTag("stageCamera").transform;
        }

        if (cameras == null)
        {
            cameras = GameObject.FindGameObjectWithTag("camerasParent").transform;
        }

        if (!cameras.gameObject.activeInHierarchy)
        {
            cameras.gameObject.SetActive(true);
        }


        if (_animatedCamera == null)
        {
            Transform[] tCastAux = GetComponentsInChildren<Transform>();
            // Takes the first descendant named "camera" in GetComponentsInChildren order; if there
            // is none, _animatedCamera stays null and ResetCameras does nothing.
            var tCast = from t in tCastAux where t.name == "camera" select t;
            if (tCast != null && tCast.Count() > 0)
            {
                _animatedCamera = tCast.ElementAt(0);
            }
        }
    }

    /// <summary>
    /// Parents the camera rig under the animated camera with a zeroed local pose so it follows that
    /// transform, and snaps post_production_camera onto the rig the same way, looking it up by name
    /// until it is found.
    /// </summary>
    public void ResetCameras()
    {
        if (_animatedCamera != null)
        {
            if (cameras.parent != _animatedCamera)
            {
                cameras.parent = _animatedCamera;
            }
            cameras.localPosition = Vector3.zero;
            cameras.localRotation = Quaternion.identity;
            if (_stageFXCamera == null)
            {
                _stageFXCamera = GameObject.Find("post_production_camera");
            }
            if (_stageFXCamera != null)
            {
                if (_stageFXCamera.transform.parent != cameras)
                {
                    _stageFXCamera.transform.parent = cameras;
                }
                _stageFXCamera.transform.localPosition = Vector3.zero;
                _stageFXCamera.transform.localRotation = Quaternion.identity;
            }
        }
    }
    public override void Update()
    {
        _oldPosition = transform.position;
        StateConsistency();

        //Mouse delta
        _keyInputVector.x = Input.GetAxis("Mouse X");
        _keyInputVector.y = Input.GetAxis("Mouse Y");
        _keyInputVector.z = 0;
        //Rotate with mouse
        Rotate(_keyInputVector);
        Movement();

        Animate();

        base.Update();

        // Moving 0.1 units during a 0.02 s frame gives 5 units per second before XMath.XZPosition;
        // Move compares the magnitude of the stored value with 0.5.
        playerCharacter.movementVector = XMath.XZPosition((transform.position - _oldPosition) / Time.deltaTime);
    }

    private void Movement()
    {
        //Get input for movement
        _inputVector.x = Input.GetAxis("Horizontal");
        _inputVector.y = 0;
        _inputVector.z = Input.GetAxis("Vertical");
        // Normalizing stops diagonals from being faster, since (1, 0, 1) becomes about (0.71, 0,
        // 0.71), but it also stretches a small smoothed axis value to full length; zero input
        // stays zero.
        _inputVector.Normalize();

        Move(_inputVector);

        //Jump
        if (Input.GetKeyDown(KeyCode.Space) && !playerCharacter.isJumping)
        {
            if (playerCharacter.isCrouching)
            {
                // Jumping from a crouch needs headroom: four upward rays of length standingHeight
                // start at the head, offset diagonally by radius (about 1.41 × radius from the
                // axis), and any hit cancels the jump.
                Ray checker = new Ray(head + (transform.right + transform.forward) * radius, transform.up);
                if (!Physics.Raycast(checker, standingHeight, World.AllPlayerCollisionLayers))
                {
                    checker = new Ray(head + (-transform.right + transform.forward) * radius, transform.up);
                    if (!Physics.Raycast(checker, standingHeight, World.AllPlayerCollisionLayers))
                    {
                        checker = new Ray(head + (transform.right - transform.forward) * radius, transform.up);
                        if (!Physics.Raycast(checker, standingHeight, World.AllPlayerCollisionLayers))
                        {
                            checker = new Ray(head + (-transform.right - transform.forward) * radius, transform.up);
                            if (!Physics.Raycast(checker, standingHeight, World.AllPlayerCollisionLayers))
                            {
                                Jump();
                            }
                        }
                    }
                }
            }
            else
            {
                Jump();
            }
        }

        //Sprint if double forward, or x number of seconds forward while running  
        SprintDoubleForward();

        //Decelerate normally
        Walk();

        //Sprint if LeftShift pressed
        if (Input.GetKey(KeyCode.LeftShift) || _doubleForwardRunning)
        {
            Sprint();
        }

        // The flag is read from the lockout before the lines below refresh it, so it turns on one
        // frame after recovery starts, and the Sprint call above still sees the older value.
        if (_recoverSprintTimer > 0)
        {
            isRecoveringStamina = true;
        }
        else
        {
            isRecoveringStamina = false;
        }

        // With sprintDuration 3 and sprintRecoverDuration 2, the frame on which _sprintTimer
        // passes 3 loads the lockout with 2. The else branch then lowers both timers, and about
        // two seconds later the lockout reaches 0 with _sprintTimer near 1, so an immediate next
        // sprint lasts about 2 s.
        if (_sprintTimer > sprintDuration)
        {
            _recoverSprintTimer = sprintRecoverDuration;
        }

        // StaminaCheck
        if (playerCharacter.isSprinting && _recoverSprintTimer == 0)
        {
            _sprintTimer += Time.deltaTime;
        }
        else
        {
            _sprintTimer -= Time.deltaTime;
            _recoverSprintTimer -= Time.deltaTime;
        }
        // Clamping at 0 is what lets the exact == 0 tests here and in Sprint pass after a
        // countdown overshoots zero.
        _sprintTimer = Mathf.Clamp(_sprintTimer, 0f, 100f);
        _recoverSprintTimer = Mathf.Clamp(_recoverSprintTimer, 0f, 100f);

        //Crouch mode
        if (Input.GetKey(KeyCode.LeftControl))
        {
            // StandUp runs on every frame that Left Control is up, so a character whose head is
            // blocked stays crouched and stands on the first frame its rays are clear.
            Crouch();
        }
        else
        {
            StandUp();
        }
    }

    private void SprintDoubleForward()
    {
        //Reset sprint timer if side movement
        if (Mathf.Abs(Input.GetAxis("Horizontal")) > 0.1f)
        {
            _doubleForwardTimer = 0;
        }
        else
        {
            // One W tap adds 0.5, and a tap only adds while the charge is at most 0.5. A second
            // tap passes 0.8 only if the first tap's charge still exceeds 0.3. The charge loses
            // about deltaTime of itself per frame, so 0.5 falls to 0.3 in roughly half a second,
            // and the taps must fall within that window; sideways input resets the charge.
            if (Input.GetKeyDown(KeyCode.W) && _doubleForwardTimer <= 0.5f)
            {
                _doubleForwardTimer += 0.5f;
            }
        }

        if (_doubleForwardTimer > 0.8f)
        {
            _doubleForwardRunning = true;
        }

        //Reset running
        if (Input.GetKeyUp(KeyCode.W))
        {
            _doubleForwardRunning = false;
        }
        if (Mathf.Abs(Input.GetAxis("Horizontal")) > 0.1f)
        {
            _doubleForwardRunning = false;
        }

        _doubleForwardTimer = Mathf.Lerp(_doubleForwardTimer, 0, Time.deltaTime);
    }

    /// <summary>
    /// Runs before any input is read. It derives _currentSpeed from the aiming, sprinting and
    /// crouching flags, treats being off the ground as jumping and cancels aiming and sprinting in
    /// the air, and eases the height toward its target.
    /// </summary>
    private void StateConsistency()
    {
        //Define state / animations

        if (playerCharacter.isAiming)
        {
            _currentSpeed = aimingSpeed;
        }
        else if (playerCharacter.isSprinting)
        {
            _currentSpeed = sprintSpeed;
        }
        else
        {
            _currentSpeed = speed;
        }

        if (isGrounded)
        {
            _currentCrouchHeight = crouchHeight;

            playerCharacter.isJumping = false;
            if (playerCharacter.isCrouching && _currentSpeed != crouchSpeed)
            {
                if (playerCharacter.isAiming)
                {
                    _currentSpeed = aimingCrouchSpeed;
                }
                else
                {
                    _currentSpeed = crouchSpeed;
                }
            }

            if (!_wasGrounded)
            {
                _wasGrounded = true;
            }
        }
        else
        {
            if (_wasGrounded)
            {
                _wasGrounded = false;
            }
            _currentCrouchHeight = airCrouchHeight;

            playerCharacter.isJumping = true;
            playerCharacter.isAiming = false;
            playerCharacter.isSprinting = false;
        }

        _cHeight = height;
        if (playerCharacter.isCrouching)
        {
            // Closes 10 × deltaTime of the remaining gap per frame, about 17 % at 60 fps.
            height = Mathf.Lerp(height, _currentCrouchHeight, 10 * Time.deltaTime);
        }
        else
        {
            height = Mathf.Lerp(height, standingHeight, 10 * Time.deltaTime);
        }
        _nHeight = height;
        _difference = _nHeight - _cHeight;

        // Shifting center by half the height change, and on the ground shifting the position by
        // the full change, keeps the point at position + center - height / 2 in place. Crouching
        // from 2 to 1 at 60 fps: height becomes 1.833 and the difference -0.167, so center rises
        // 0.083 and the position drops 0.167, and that point moves -0.167 + 0.083 + 0.083 = 0.
        _localAuxVector3.x = 0;
        _localAuxVector3.y = -_difference * 0.5f;
        _localAuxVector3.z = 0;
        center += _localAuxVector3;

        if (isGrounded)
        {
            _localAuxVector3.y = _difference;
            transform.position += _localAuxVector3;
        }
        else
        {
            // In the air the position is not shifted. Instead, a ray from the center's world
            // point, reaching half the height plus 0.08, looks for ground, and a hit lifts the
            // body until the point half the height below the center sits 0.08 above the hit.
            _centerWorldPoint = transform.TransformPoint(center);
            _distance = height * 0.5f + 0.08f;
            if (Physics.Raycast(_centerWorldPoint, -Vector3.up,out _hit, _distance, World.AllPlayerCollisionLayers))
            {
                if (Mathf.Abs(_centerWorldPoint.y - _hit.point.y) < _distance)
                {
                    _localAuxVector3 = Vector3.zero;
                    _localAuxVector3.y = _distance - Mathf.Abs(_centerWorldPoint.y - _hit.point.y);
                    transform.position += _localAuxVector3;
                }
            }
        }

        if (!playerCharacter.isMoving)
        {
            playerCharacter.isSprinting = false;
        }

        //Check stamina
        if (isRecoveringStamina)
        {
            playerCharacter.isSprinting = false;
        }

    }

    public void Crouch()
    {
        if (!playerCharacter.isJumping)
        {
            if (playerCharacter.isAiming)
            {
                _currentSpeed = aimingCrouchSpeed;
            }
            else
            {
                _currentSpeed = crouchSpeed;
            }
        }
        playerCharacter.isCrouching = true;
        playerCharacter.isSprinting = false;
    }

    /// <summary>
    /// Stands up only if all five upward rays of length standingHeight miss: one from the head and
    /// four from diagonal offsets of controller.radius. They pass no layer mask, so they test
    /// Unity's default raycast layers, and any hit returns with isCrouching still true.
    /// </summary>
    public void StandUp()
    {
        Ray checker = new Ray(head, transform.up);
        if (Physics.Raycast(checker, standingHeight))
        {
            return;
        }
        checker.origin = head + (transform.right + transform.forward) * controller.radius;
        if (Physics.Raycast(checker, standingHeight))
        {
            return;
        }
        checker.origin = head + (-transform.right + transform.forward) * controller.radius;
        if (Physics.Raycast(checker, standingHeight))
        {
            return;
        }
        checker.origin = head + (transform.right - transform.forward) * controller.radius;
        if (Physics.Raycast(checker, standingHeight))
        {
            return;
        }
        checker.origin = head + (-transform.right - transform.forward) * controller.radius;
        if (Physics.Raycast(checker, standingHeight))
        {
            return;
        }

        if (playerCharacter.isAiming)
        {
            _currentSpeed = aimingSpeed;
        }
        else
        {
            _currentSpeed = speed;
        }
        playerCharacter.isCrouching = false;
    }

    public void Sprint()
    {
        // running holds when the stamina lockout is over, isJumping is false and this frame's
        // sideways input is zero.
        bool running = (_doubleForwardRunning && _recoverSprintTimer == 0.0f && !playerCharacter.isJumping && _inputVector.x == 0.0f) ||
                       (_recoverSprintTimer == 0.0f && !playerCharacter.isJumping && _inputVector.x == 0.0f);

        if (!playerCharacter.isMoving)
        {
            return;
        }

        // When this is called from Movement, Walk has just cleared isSprinting, so this returns
        // whenever running is false.
        if (playerCharacter.isSprinting == running)
        {
            return;
        }

        if (playerCharacter.isCrouching)
        {
            return;
        }

        if (playerCharacter.isReloading)
        {
            return;
        }

        if (playerCharacter.isShooting)
        {
            return;
        }

        if (isRecoveringStamina)
        {
            return;
        }

        if (playerCharacter.isJumping)
        {
            return;
        }

        if (Vector3.Dot(movement, transform.forward) < 0.0f)
        {
            return;
        }

        if (Input.GetAxis("Horizontal") != 0.0f)
        {
            return;
        }

        // Sprinting cancels aiming; StateConsistency replaces this speed at the start of the next
        // frame, choosing sprintSpeed again from the isSprinting flag set here.
        if (running)
        {
            playerCharacter.isSprinting = true;
            _currentSpeed = sprintSpeed;

            playerCharacter.isAiming = false;
        }
    }

    public void Walk()
    {
        playerCharacter.isSprinting = false;
        if (playerCharacter.isAiming)
        {
            _currentSpeed = aimingSpeed;
        }
        else
        {
            _currentSpeed = speed;
        }
    }

    public void Rotate(Vector3 p_axis)
    {
        _yAngle = p_axis.y;
        _xAngle = p_axis.x;

        _axis = new Vector3(_xAngle, _yAngle, 0);

        // The public multiplier is overwritten on every call: it is mouseAimingSensitivity while
        // aiming and 1 otherwise.
        mouseSensitivityMultiplier = playerCharacter.isAiming ? mouseAimingSensitivity : 1.0f;

        _axis *= mouseSensitivity * mouseSensitivityMultiplier;

        //Rotate horizontally
        //If rotation is stuck, set it to its latest value (without this, the X rotation axis sometimesm dissapears)
        if (_axis.x != 0)
        {
            _previousRotation.x = _axis.x;
        }
        else
        {
            _previousRotation.x = 0;
        }

        _rotation.x += _previousRotation.x;
        transform.rotation = Quaternion.AngleAxis(_rotation.x, Vector3.up); //player char

        // Rotate vertically
        if (_axis.y != 0)
        {
            _previousRotation.y = _axis.y;
        }
        else
        {
            _previousRotation.y = 0;
        }
        // Positive Mouse Y lowers the angle, which tilts the view up about the right axis. With
        // sensitivity 3, a value of 2 subtracts 6 degrees, and the clamp keeps the total within
        // ±yRotationLimit.
        _rotation.y -= _previousRotation.y;

        _rotation.y = Mathf.Clamp(_rotation.y, -yRotationLimit, yRotationLimit);

        mouseMovementReference.localRotation = Quaternion.AngleAxis(_rotation.y, Vector3.right);
    }

    public override void Move(Vector3 p_movement)
    {
        _decelerationLerpTimer += Time.deltaTime;

        if ((Mathf.Abs(p_movement.x) > 0.01f || Mathf.Abs(p_movement.z) > 0.01f) && Mathf.Abs(slopeCompensation.x) < 0.01f && Mathf.Abs(slopeCompensation.z) < 0.01f)
        {
            // Input is followed only while slopeCompensation is negligible. Each frame closes
            // deltaTime × acceleration of the gap, one sixth for acceleration 10 at 60 fps, and
            // _currentIntendedDir keeps the result as the start of any deceleration.
            _intendedDir = _currentIntendedDir = Vector3.Lerp(_intendedDir, transform.TransformDirection(p_movement) * _currentSpeed, Time.deltaTime * acceleration);
            _decelerationLerpTimer = 0;
        }
        else
        {
            // Linear decay: with deceleration 0.2, the vector is half of _currentIntendedDir 0.1 s
            // after input stops and zero from 0.2 s on. A deceleration of 0 makes the ratio
            // infinite, which Clamp01 turns into an immediate stop.
            float lerpVal = Mathf.Clamp01(_decelerationLerpTimer / deceleration);
            _intendedDir = _currentIntendedDir + (Vector3.zero - _currentIntendedDir) * lerpVal;
        }

        base.Move(_intendedDir);
        playerCharacter.isMoving = playerCharacter.movementVector.magnitude > 0.5f;

        Vector3 newVelocity = velocity;
        // If intent and actual velocity differ by more than about 26 degrees (dot 0.9), or either
        // is zero, intent is replaced by velocity. Only the acceleration branch carries that
        // forward, since deceleration rebuilds from _currentIntendedDir.
        if (Vector3.Dot(_intendedDir.normalized, newVelocity.normalized) <= 0.9f)
        {
            _intendedDir = velocity;
        }
    }

    /// <summary>
    /// Estimates the contact's surface normal by casting from mouseMovementReference toward the
    /// contact point, up to 100 units, on the player collision layers.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit2)
    {
        RaycastHit hit;
        Vector3 outVector = Vector3.zero;
        if (Physics.Raycast(mouseMovementReference.position, hit2.point - mouseMovementReference.position, out hit, 100, World.AllPlayerCollisionLayers))
        {
            outVector = hit.normal;
        }

        // A normal y below 0.01 (walls, overhangs, or no hit, which leaves the vector zero) gives
        // no compensation, and so does 0.7 or above. Between them, slopes steeper than about 46
        // degrees ease the value toward three times the normal's horizontal part, and Move ignores
        // input once either horizontal part reaches 0.01.
        if (outVector.y < 0.01f)
        {
            slopeCompensation = Vector3.zero;
        }
        else if (outVector.y < 0.7f)
        {
            outVector.y = 0;
            slopeCompensation = Vector3.Lerp(slopeCompensation, outVector * 3, Time.deltaTime);
        }
        else
        {
            slopeCompensation = Vector3.zero;
        }
    }

    /// <summary>
    /// Crossfades one clip per frame based on moving, sprinting and aiming, and leaves animation
    /// untouched while shooting, reloading or dead.
    /// </summary>
    private void Animate()
    {
        if (playerCharacter.isShooting)
        {
            return;
        }

        if (playerCharacter.isReloading)
        {
            return;
        }

        if (playerCharacter.isShooting)
        {
            return;
        }

        if (playerCharacter.isDead)
        {
            return;
        }

        if (playerCharacter.isMoving)
        {
            if (playerCharacter.isSprinting)
            {
                playerCharacter.animatedComponent.CrossFade(sprintAnimation.name, 0.1f);
            }
            else if (playerCharacter.isAiming)
            {
                playerCharacter.animatedComponent.CrossFade(aimingWalkAnimation.name, 0.1f);
            }
            else
            {
                playerCharacter.animatedComponent.CrossFade(walkAnimation.name, 0.1f);
            }
        }
        else
        {
            if (playerCharacter.isAiming)
            {
                playerCharacter.animatedComponent.CrossFade(aimingIdleAnimation.name, 0.1f);
            }
            else
            {
                playerCharacter.animatedComponent.CrossFade(idleAnimation.name, 0.2f);
            }
        }
    }
}
