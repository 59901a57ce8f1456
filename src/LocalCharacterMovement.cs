using System;
using UnityEngine;
using com.branevia.ballistic.model.item.game.weapon;

/// <summary>
/// Moves the local soldier each frame from the player's controls (OptionControls): mouse look, walking
/// at the hero's speeds, sprint limited by stamina, jump (costing stamina, weaker when repeated),
/// crouch, and falling damage; BasicMovement does the physical move. It keeps the character's state
/// flags and velocity up to date for the network.
/// </summary>
public class LocalCharacterMovement : BasicMovement
{
	#region Settings
	/// <summary>
	/// Highest look angle up or down, in degrees.
	/// </summary>
	public float YRotationLimit = 85f;

	/// <summary>
	/// Degrees turned per unit of mouse input.
	/// </summary>
	public float MouseSensitivity = 1f;

	/// <summary>
	/// Falls from higher than this (units) hurt, by FallDamagePerUnit life points per unit beyond it.
	/// </summary>
	public float FallDamageMinHeight = 6f;
	public float FallDamagePerUnit = 10f;
	#endregion

	#region Events
	/// <summary>
	/// The player tried to sprint or jump without enough stamina.
	/// </summary>
	public event Action onStaminaUseAttempt;

	/// <summary>
	/// Stamina ran out; it must recharge fully before it can be used again.
	/// </summary>
	public event Action onStaminaDepleted;

	/// <summary>
	/// Stamina is full again after running out.
	/// </summary>
	public event Action onStaminaRecharged;
	#endregion

	#region Public members
	/// <summary>
	/// The pivot of the view (looks up and down); the arms and cameras hang from it.
	/// </summary>
	[NonSerialized]
	public Transform mouseMovementReference;

	/// <summary>
	/// The parent of the player's cameras, carried by the arms' animated camera bone.
	/// </summary>
	[NonSerialized]
	public Transform cameras;

	/// <summary>
	/// Stamina left, in seconds of sprint.
	/// </summary>
	[HideInInspector]
	public float currentStamina;

	/// <summary>
	/// How many death pits the player stands in; no jumping out of them.
	/// </summary>
	[HideInInspector]
	public int DeathPitCount;

	/// <summary>
	/// The movement input of this frame, in the character's space (x right, z forward), at most 1 long.
	/// </summary>
	public Vector3 inputVector
	{
		get { return m_inputVector; }
	}

	/// <summary>
	/// The look input of this frame, in degrees (x to the right, y up).
	/// </summary>
	public Vector2 RotationDelta
	{
		get { return m_rotationDelta; }
	}

	/// <summary>
	/// Stamina when full: the hero's sprint duration.
	/// </summary>
	public float totalStamina
	{
		get { return HasSkills ? m_character.Skills.GetStamina() : 0f; }
	}

	public bool IsStartingSprint
	{
		get { return m_sprinting; }
	}
	#endregion

	#region Private members
	private LocalCharacter m_character;
	private Vector3 m_inputVector;
	private Vector2 m_rotationDelta;
	private Vector3 m_externalMovement;
	private float m_yaw;
	private float m_pitch;
	private bool m_sprinting;
	private bool m_crouching;
	private bool m_staminaDepleted;
	private int m_consecutiveJumps;
	private float m_lastLandingTime = float.NegativeInfinity;
	private float m_highestAirborneY;
	#endregion

	private void Awake()
	{
		m_character = GetComponent<LocalCharacter>();
		mouseMovementReference = base.transform.Find("mouseMovementReference");
	}

	/// <summary>
	/// At spawn: puts the cameras back on the arms' animated camera, the view straight ahead, and
	/// the stamina full.
	/// </summary>
	public void ResetCameras()
	{
		m_sprinting = false;
		m_staminaDepleted = false;
		m_consecutiveJumps = 0;
		currentStamina = totalStamina;
		m_yaw = transform.rotation.eulerAngles.y;
		m_pitch = 0f;
		if (mouseMovementReference != null)
		{
			mouseMovementReference.localRotation = Quaternion.identity;
		}

		if (cameras == null)
		{
			GameObject l_cameras = GameObject.FindGameObjectWithTag("camerasParent");
			if (l_cameras == null)
			{
				return;
			}
			cameras = l_cameras.transform;
		}

		foreach (Transform l_child in GetComponentsInChildren<Transform>(true))
		{
			if (l_child.name == "camera")
			{
				cameras.parent = l_child;
				cameras.localPosition = Vector3.zero;
				cameras.localRotation = Quaternion.identity;
				break;
			}
		}
	}

	/// <summary>
	/// Adds a movement (units per second, world space) to this frame's, e.g. the drag of a death pit.
	/// </summary>
	public void Move(Vector3 p_movement, bool p_additive)
	{
		if (p_additive)
		{
			m_externalMovement += p_movement;
		}
		else
		{
			Move(p_movement);
		}
	}

	public void InterruptSprint()
	{
		m_sprinting = false;
	}

	public void RechargeFullStamina()
	{
		currentStamina = totalStamina;
		if (m_staminaDepleted)
		{
			m_staminaDepleted = false;
			if (onStaminaRecharged != null)
			{
				onStaminaRecharged();
			}
		}
	}

	public override void Update()
	{
		if (!HasSkills || m_character.isDead)
		{
			return;
		}

		PlayerState l_state = m_character.state;
		bool l_held = l_state.GetState(PlayerState.State.IsLastStanding) || l_state.GetState(PlayerState.State.IsKamikazing);

		Look();

		m_inputVector = l_held ? Vector3.zero : new Vector3(OptionControls.GetAxis(AxisType.Horizontal), 0f, OptionControls.GetAxis(AxisType.Vertical));
		if (m_inputVector.sqrMagnitude > 1f)
		{
			m_inputVector.Normalize();
		}

		UpdateCrouch();
		UpdateSprint(l_state, l_held);
		UpdateStamina();
		if (!l_held)
		{
			TryJump();
		}

		Vector3 l_movement = transform.TransformDirection(m_inputVector) * CurrentSpeed(l_state) + m_externalMovement;
		m_externalMovement = Vector3.zero;
		Move(l_movement);

		base.Update();

		UpdateFall();

		m_character.movementVector = XMath.XZPosition(velocity);
		l_state.moveDirection = m_character.movementVector;
		l_state.lookDirection = mouseMovementReference != null ? mouseMovementReference.forward : transform.forward;
		l_state.SetState(PlayerState.State.IsMoving, m_character.movementVector.magnitude > 0.5f);
		l_state.SetState(PlayerState.State.IsSprinting, m_sprinting);
		l_state.SetState(PlayerState.State.IsCrouching, m_crouching);
		l_state.SetState(PlayerState.State.IsGrounded, isGrounded);
		l_state.SetState(PlayerState.State.IsJumping, !isGrounded);
	}

	#region Steps
	private void Look()
	{
		float l_multiplier = 1f;
		WeaponController l_weapon = m_character.currentWeapon;
		if (l_weapon != null && l_weapon.aimController != null && l_weapon.aimController.isAiming && l_weapon.aimController.aimData.mouseSensitivityAiming > 0f)
		{
			l_multiplier = l_weapon.aimController.aimData.mouseSensitivityAiming;
		}

		m_rotationDelta = new Vector2(OptionControls.GetAxis(AxisType.MouseX), OptionControls.GetAxis(AxisType.MouseY)) * MouseSensitivity * l_multiplier;

		m_yaw += m_rotationDelta.x;
		transform.rotation = Quaternion.AngleAxis(m_yaw, Vector3.up);

		m_pitch = Mathf.Clamp(m_pitch - m_rotationDelta.y, -YRotationLimit, YRotationLimit);
		if (mouseMovementReference != null)
		{
			mouseMovementReference.localRotation = Quaternion.AngleAxis(m_pitch, Vector3.right);
		}
	}

	/// <summary>
	/// Crouches while the key is held; stands up only with room above. The capsule shrinks or grows
	/// toward the hero's height with the feet kept in place.
	/// </summary>
	private void UpdateCrouch()
	{
		if (OptionControls.GetKey(KeyType.Crouch))
		{
			m_crouching = true;
		}
		else if (m_crouching && !Physics.Raycast(feet + Vector3.up * 0.1f, Vector3.up, m_character.Skills.GetStandingHeight(), World.AllPlayerCollisionLayers))
		{
			m_crouching = false;
		}

		float l_target = !m_crouching ? m_character.Skills.GetStandingHeight() : (isGrounded ? m_character.Skills.GetCrouchHeight() : m_character.Skills.GetAirCrouchHeight());
		float l_previous = height;
		height = Mathf.Lerp(height, l_target, 10f * Time.deltaTime);
		float l_difference = height - l_previous;
		center += new Vector3(0f, -0.5f * l_difference, 0f);
		if (isGrounded)
		{
			transform.position += new Vector3(0f, l_difference, 0f);
		}
	}

	/// <summary>
	/// Sprints while the key is held going straight forward on the ground, standing, not reloading,
	/// shooting nor aiming, with stamina to spend.
	/// </summary>
	private void UpdateSprint(PlayerState p_state, bool p_held)
	{
		bool l_wants = OptionControls.GetKey(KeyType.Sprint);
		if (OptionControls.GetKeyDown(KeyType.Sprint) && (m_staminaDepleted || currentStamina <= 0f) && onStaminaUseAttempt != null)
		{
			onStaminaUseAttempt();
		}

		m_sprinting = l_wants && !p_held && isGrounded && !m_crouching && !m_staminaDepleted && currentStamina > 0f
			&& m_inputVector.z > 0f && Mathf.Abs(m_inputVector.x) < 0.1f
			&& !p_state.GetState(PlayerState.State.IsReloading)
			&& !p_state.GetState(PlayerState.State.IsShooting)
			&& !p_state.GetState(PlayerState.State.IsAiming);
	}

	/// <summary>
	/// Sprinting spends a second of stamina per second; otherwise it comes back, full in the hero's
	/// recover duration. Running out stops the sprint until stamina is full again.
	/// </summary>
	private void UpdateStamina()
	{
		float l_total = totalStamina;
		if (m_sprinting)
		{
			currentStamina -= Time.deltaTime;
			if (currentStamina <= 0f)
			{
				currentStamina = 0f;
				m_sprinting = false;
				m_staminaDepleted = true;
				if (onStaminaDepleted != null)
				{
					onStaminaDepleted();
				}
			}
			return;
		}

		float l_duration = m_character.Skills.GetStaminaRecoverDuration();
		currentStamina = l_duration > 0f ? Mathf.Min(l_total, currentStamina + l_total / l_duration * Time.deltaTime) : l_total;
		if (m_staminaDepleted && currentStamina >= l_total)
		{
			m_staminaDepleted = false;
			if (onStaminaRecharged != null)
			{
				onStaminaRecharged();
			}
		}
	}

	/// <summary>
	/// Jumps on the key, from the ground and out of death pits, for the hero's jump stamina cost. A
	/// jump within the jump cooldown of the last landing counts as consecutive; past the hero's
	/// consecutive jumps without penalty, it goes lower and with less momentum.
	/// </summary>
	private void TryJump()
	{
		if (!OptionControls.GetKeyDown(KeyType.Jump) || !isGrounded || DeathPitCount > 0)
		{
			return;
		}

		HeroPropertyController l_skills = m_character.Skills;
		float l_cost = l_skills.GetStaminaCostPerJump();
		if (m_staminaDepleted || currentStamina < l_cost)
		{
			if (onStaminaUseAttempt != null)
			{
				onStaminaUseAttempt();
			}
			return;
		}

		m_consecutiveJumps = Time.time - m_lastLandingTime <= l_skills.GetJumpCooldownTime() ? m_consecutiveJumps + 1 : 1;
		bool l_penalty = m_consecutiveJumps > l_skills.GetConsecutiveJumpsWithoutPenalty();

		jumpHeight = l_skills.GetJumpHeight() * (l_penalty ? l_skills.GetPenaltyJumpHeightModifier() : 1f);
		currentStamina -= l_cost;
		m_sprinting = false;
		m_highestAirborneY = transform.position.y;
		Jump();

		if (l_penalty)
		{
			inAirDirection *= l_skills.GetPenaltyJumpAirDirectionModifier();
		}
	}

	/// <summary>
	/// Keeps the top of the fall while airborne; landing from too high sends the fall damage to the
	/// server as a hit on oneself.
	/// </summary>
	private void UpdateFall()
	{
		if (!isGrounded)
		{
			m_highestAirborneY = Mathf.Max(m_highestAirborneY, transform.position.y);
			return;
		}

		if (!hitGround)
		{
			m_highestAirborneY = transform.position.y;
			return;
		}

		m_lastLandingTime = Time.time;
		float l_fall = m_highestAirborneY - transform.position.y;
		m_highestAirborneY = transform.position.y;
		if (l_fall <= FallDamageMinHeight || LocalCharacter.OFFLINE_MODE)
		{
			return;
		}

		UserHitEvent l_event = new UserHitEvent();
		l_event.bodyPartHit = 0;
		l_event.damage = (l_fall - FallDamageMinHeight) * FallDamagePerUnit * m_character.Skills.GetFallingDamageReduction();
		l_event.headshot = false;
		l_event.shooterPosition = Vector3.zero;
		l_event.victimGameClientId = m_character.ownerID;
		l_event.victimPosition = Vector3.zero;
		l_event.weaponCategory = WeaponCategory.Fall;
		l_event.weaponId = string.Empty;
		l_event.weaponModel = "fall";
		NetworkManager.networkManager.gameController.RaiseNetworkEvent(l_event);
	}
	#endregion

	/// <summary>
	/// The hero's speed for the current pose: sprinting, crouching, aiming (or both) or walking.
	/// </summary>
	private float CurrentSpeed(PlayerState p_state)
	{
		HeroPropertyController l_skills = m_character.Skills;
		bool l_aiming = p_state.GetState(PlayerState.State.IsAiming);
		if (m_sprinting)
		{
			return l_skills.GetSprintMoveSpeed();
		}
		if (m_crouching)
		{
			return l_aiming ? l_skills.GetCrouchAimMoveSpeed() : l_skills.GetCrouchMoveSpeed();
		}
		return l_aiming ? l_skills.GetAimMoveSpeed() : l_skills.GetMoveSpeed();
	}

	private bool HasSkills
	{
		get { return m_character != null && m_character.Skills != null && m_character.Skills.HasStarted(); }
	}
}
