/*
 * Drives additive camera animation layers from the local character's look and movement input each
 * frame. Awake looks up every clip state, sets layers and blend modes, and gives each aim and
 * strafe entry its unit direction. Initialize sets m_movement and hooks the jump event; LateUpdate
 * does nothing while m_movement is null. Each LateUpdate feeds the rotation delta to the four aim
 * entries and the input vector to the four strafe entries, scrubbing paused clips by hand. It then
 * handles landing, crouch and stand crossfades, run weight, and shoot weight and recoil, and calls
 * Sample so the blended pose applies at once.
 */
using System.Collections;
using UnityEngine;

public class CameraAimSway : MonoBehaviour
{
	[System.Serializable]
	public class AimDirectionEntry
	{
		public AnimationClip Clip;

		/// <summary>
		/// Scales the rotation input along Direction into a per-frame normalized-time step.
		/// </summary>
		public float Sensitivity = 0.01f;

		/// <summary>
		/// Read only in Awake when the TimeBasedFilter is built, so changing it afterwards has no
		/// effect.
		/// </summary>
		public float SpeedFilterDelay = 0.1f;

		/// <summary>
		/// Lerp rate per second at which the clip weight falls back to zero while recovering.
		/// </summary>
		public float RecoverSpeed = 5f;

		[HideInInspector]
		public Vector2 Direction;

		[HideInInspector]
		public float CurrentValue;

		[HideInInspector]
		public AnimationState AnimState;

		[HideInInspector]
		public float MinMoveWindow;

		[HideInInspector]
		public float MaxMoveWindow;

		[HideInInspector]
		public float TimeWithoutMoving;

		[HideInInspector]
		public float TotalMouseMovement;

		[HideInInspector]
		public TimeBasedFilter SpeedFilter;
	}

	[System.Serializable]
	public class StrafeDirectionEntry
	{
		public AnimationClip Clip;

		public float RecoverSpeed = 5f;

		[HideInInspector]
		public Vector3 Direction;

		[HideInInspector]
		public float CurrentValue;

		[HideInInspector]
		public AnimationState AnimState;
	}

	/// <summary>
	/// Seconds QuickDrawRoutine waits before it may stop the draw clip; HolsterWeapon also returns
	/// this value.
	/// </summary>
	public const float QUICK_DRAW_WARMUP_TIME = 0.0666666701f;

	/// <summary>
	/// Assigned in Awake, so it holds the most recently awakened instance.
	/// </summary>
	public static CameraAimSway Instance;

	public AimDirectionEntry AimLeft;

	public AimDirectionEntry AimRight;

	public AimDirectionEntry AimDown;

	public AimDirectionEntry AimUp;

	/// <summary>
	/// Evaluated at the aim clip's current normalized time. A filtered speed below this value sends
	/// the sway back toward rest, so a curve that rises with time needs faster movement to push the
	/// clip further.
	/// </summary>
	public AnimationCurve AimRecoverThreshold;

	public AnimationClip JumpAnimation;

	public AnimationClip LandAnimation;

	public StrafeDirectionEntry StrafeLeft;

	public StrafeDirectionEntry StrafeRight;

	public StrafeDirectionEntry StrafeForward;

	public StrafeDirectionEntry StrafeBack;

	public AnimationClip CrouchAnimation;

	public AnimationClip StandAnimation;

	public AnimationClip RunAnimation;

	public AnimationClip ShootAnimation;

	public AnimationCurve ShootWeightCurve;

	public float ShootWeightAcceleration;

	public float ShootWeightRecover;

	public AnimationCurve ShootRecoilCurve;

	public float ShootRecoilAcceleration;

	public float ShootRecoilRecover;

	public AnimationCurve ShootSpeedBasedOnFireRate;

	public AnimationClip QuickDrawAnimation;

	private LocalCharacterMovement m_movement;

	private AimDirectionEntry[] m_aimDirections;

	private StrafeDirectionEntry[] m_strafeDirections;

	/// <summary>
	/// Kept in 0..2, stepping by one per frame toward 2 while crouching on the ground and toward 0
	/// otherwise. It equals 1 only on the first frame after crouching starts or stops, which is
	/// when the crouch or stand crossfade fires. Example: 0 → 1 (crouch fade) → 2, then stand up: 2
	/// → 1 (stand fade) → 0.
	/// </summary>
	private int m_crouchCounter;

	private AnimationState m_runState;

	private AnimationState m_shootState;

	/// <summary>
	/// Each shot-weight pair works the same way: the target grows while shooting and decays toward
	/// 0, and the current value chases it at the acceleration rate when below and the recover rate
	/// when above.
	/// </summary>
	private float m_currentShootWeight;

	private float m_currentShootWeightTarget;

	private float m_currentShootRecoil;

	private float m_currentShootRecoilTarget;

	/// <summary>
	/// True while aiming or while a scope is visible; it sends every sway, strafe, run and shoot
	/// effect back toward rest.
	/// </summary>
	private bool m_stillAiming;

	private AnimationState m_drawState;

	private void Awake()
	{
		Instance = this;
		// These arrays fix the update order in LateUpdate. All eight entries and their clips must
		// be assigned, because their clip names are used to look up states.
		m_aimDirections = new AimDirectionEntry[4] { AimLeft, AimRight, AimDown, AimUp };
		m_strafeDirections = new StrafeDirectionEntry[4] { StrafeLeft, StrafeRight, StrafeForward, StrafeBack };
		AimDirectionEntry[] aimDirections = m_aimDirections;
		foreach (AimDirectionEntry aimDirectionEntry in aimDirections)
		{
			aimDirectionEntry.AnimState = base.animation[aimDirectionEntry.Clip.name];
			// Aim and strafe sway use layer 10, run 20, crouch and stand 30, jump and land 40 and
			// shoot 60. Additive mode adds each clip's offset on top of the base pose instead of
			// replacing it.
			aimDirectionEntry.AnimState.blendMode = AnimationBlendMode.Additive;
			aimDirectionEntry.AnimState.layer = 10;
			aimDirectionEntry.SpeedFilter = new TimeBasedFilter(aimDirectionEntry.SpeedFilterDelay, false);
		}
		StrafeDirectionEntry[] strafeDirections = m_strafeDirections;
		foreach (StrafeDirectionEntry strafeDirectionEntry in strafeDirections)
		{
			strafeDirectionEntry.AnimState = base.animation[strafeDirectionEntry.Clip.name];
			strafeDirectionEntry.AnimState.blendMode = AnimationBlendMode.Additive;
			strafeDirectionEntry.AnimState.layer = 10;
		}
		// Unit axes for dot products: aim entries use the x and y of the rotation delta, and
		// strafe entries use the x and z of the input vector.
		AimLeft.Direction = new Vector2(-1f, 0f);
		AimRight.Direction = new Vector2(1f, 0f);
		AimDown.Direction = new Vector2(0f, -1f);
		AimUp.Direction = new Vector2(0f, 1f);
		StrafeLeft.Direction = new Vector3(-1f, 0f, 0f);
		StrafeRight.Direction = new Vector3(1f, 0f, 0f);
		StrafeForward.Direction = new Vector3(0f, 0f, 1f);
		StrafeBack.Direction = new Vector3(0f, 0f, -1f);
		base.animation[CrouchAnimation.name].layer = 30;
		base.animation[StandAnimation.name].layer = 30;
		base.animation[JumpAnimation.name].layer = 40;
		base.animation[LandAnimation.name].layer = 40;
		m_runState = base.animation[RunAnimation.name];
		m_runState.layer = 20;
		m_runState.blendMode = AnimationBlendMode.Additive;
		m_shootState = base.animation[ShootAnimation.name];
		m_shootState.layer = 60;
		m_shootState.blendMode = AnimationBlendMode.Additive;
		// The quick-draw state keeps its default layer; only its blend mode changes.
		m_drawState = base.animation[QuickDrawAnimation.name];
		m_drawState.blendMode = AnimationBlendMode.Additive;
	}

	private void Initialize()
	{
		m_movement = LocalCharacter.Instance.localCharacterMovement;
		m_movement.OnJump += new System.Action(OnJump);
	}

	/// <summary>
	/// The event stays subscribed while the component is disabled, so the enabled check keeps a
	/// disabled camera from reacting.
	/// </summary>
	private void OnJump()
	{
		if (base.enabled)
		{
			base.animation.CrossFade(JumpAnimation.name, 0.1f);
		}
	}

	private void UpdateStrafeSingle(StrafeDirectionEntry p_entry, Vector3 p_input)
	{
		if (!LocalCharacter.Instance)
		{
			return;
		}
		// Dot product of the entry's direction with the horizontal input. For example, input (0.7,
		// 0, 0.7) gives 0.7 for both StrafeRight and StrafeForward, so both advance; input (0.3,
		// 0, 1) gives 0.3 for right, which is under 0.5, so only forward advances.
		float num = p_entry.Direction.x * p_input.x + p_entry.Direction.z * p_input.z;
		if (num < 0.5f || m_stillAiming || !LocalCharacter.Instance.state.GetState(PlayerState.State.IsMoving))
		{
			p_entry.CurrentValue = Mathf.Lerp(p_entry.CurrentValue, 0f, 20f * Time.deltaTime);
			p_entry.AnimState.weight = Mathf.Lerp(p_entry.AnimState.weight, 0f, p_entry.RecoverSpeed * Time.deltaTime);
			// Once the faded weight drops under 0.01 the clip rewinds, so the next push plays it
			// from the start.
			if (p_entry.AnimState.weight < 0.01f)
			{
				p_entry.AnimState.normalizedTime = 0f;
			}
		}
		else
		{
			// Advances num seconds of clip per second of input and holds on the last frame at the
			// clip length.
			p_entry.CurrentValue = Mathf.Clamp(p_entry.CurrentValue + num * Time.deltaTime, 0f, p_entry.AnimState.length);
			p_entry.AnimState.time = p_entry.CurrentValue;
			p_entry.AnimState.weight = Mathf.Lerp(p_entry.AnimState.weight, 1f, 20f * Time.deltaTime);
		}
		// Speed 0 stops the animation system from advancing the clip on its own, since its time is
		// set by hand above.
		p_entry.AnimState.speed = 0f;
		p_entry.AnimState.enabled = true;
	}

	private void UpdateAimSingle(AimDirectionEntry p_entry, Vector3 p_input)
	{
		if (LocalCharacter.Instance == null)
		{
			return;
		}
		if (LocalCharacter.Instance.currentWeapon == null)
		{
			return;
		}
		if (LocalCharacter.Instance.currentWeapon.aimController == null)
		{
			return;
		}
		if (LocalCharacter.Instance.currentWeapon.aimController.aimData == null)
		{
			return;
		}
		// A zero delta, such as while paused, would divide by zero in the step below.
		if (Time.deltaTime <= 0f)
		{
			return;
		}
		// Dividing by 50 × deltaTime scales the step to a 50 fps frame. Example: Sensitivity 0.01,
		// multiplier 1, delta 2 along Direction and deltaTime 0.02 give 0.01 × 2 / 1 = 0.02.
		// Movement against the direction gives a negative step.
		float num = p_entry.Sensitivity * LocalCharacter.Instance.currentWeapon.aimController.aimData.InertialSwaySensitivityMultiplier * (p_entry.Direction.x * p_input.x + p_entry.Direction.y * p_input.y) / (50f * Time.deltaTime);
		p_entry.SpeedFilter.Add(num);
		float a = p_entry.SpeedFilter.Get();
		// The smoothed speed decides between recovering and pushing, which keeps single-frame
		// spikes from flipping the state.
		if (a < AimRecoverThreshold.Evaluate(p_entry.AnimState.normalizedTime) || m_stillAiming)
		{
			p_entry.CurrentValue = Mathf.Lerp(p_entry.CurrentValue, 0f, 20f * Time.deltaTime);
			p_entry.AnimState.weight = Mathf.Lerp(p_entry.AnimState.weight, 0f, p_entry.RecoverSpeed * Time.deltaTime);
			if (p_entry.AnimState.weight < 0.01f)
			{
				p_entry.AnimState.normalizedTime = 0f;
			}
		}
		else
		{
			// CurrentValue sums the raw steps, clamped to 0..1. The clip eases toward it at rate
			// 15, and its weight rises at a rate scaled by CurrentValue, so a small offset fades
			// in slowly.
			p_entry.CurrentValue = Mathf.Clamp01(p_entry.CurrentValue + num);
			p_entry.AnimState.normalizedTime = Mathf.Lerp(p_entry.AnimState.normalizedTime, p_entry.CurrentValue, 15f * Time.deltaTime);
			p_entry.AnimState.weight = Mathf.Lerp(p_entry.AnimState.weight, 1f, 20f * p_entry.CurrentValue * Time.deltaTime);
		}
		p_entry.AnimState.speed = 0f;
		p_entry.AnimState.enabled = true;
	}

	private IEnumerator QuickDrawRoutine()
	{
		// Plays the draw clip, then after the warm-up stops it only if the character isn't
		// reloading and any bolt action has finished; otherwise the clip keeps playing.
		base.animation.Play(QuickDrawAnimation.name);
		yield return new WaitForSeconds(QUICK_DRAW_WARMUP_TIME);
		if (!LocalCharacter.Instance.state.GetState(PlayerState.State.IsReloading) && (!(LocalCharacter.Instance.currentWeapon.shootController.BoltActionController != null) || LocalCharacter.Instance.currentWeapon.shootController.BoltActionController.BoltActionFinished))
		{
			base.animation.Stop(QuickDrawAnimation.name);
		}
	}

	public float HolsterWeapon()
	{
		// Cancels any earlier QuickDrawRoutine so its stop can't cut the new draw short. This also
		// ends every other coroutine on this component.
		base.StopAllCoroutines();
		base.animation.Stop(QuickDrawAnimation.name);
		StartCoroutine(QuickDrawRoutine());
		base.animation.Play(QuickDrawAnimation.name);
		// The caller gets the warm-up length so it can time its own step against it.
		return QUICK_DRAW_WARMUP_TIME;
	}

	private void LateUpdate()
	{
		if (m_movement == null)
		{
			return;
		}
		AimController aimController = null;
		if ((bool)LocalCharacter.Instance && (bool)LocalCharacter.Instance.currentWeapon)
		{
			aimController = LocalCharacter.Instance.currentWeapon.aimController;
		}
		if (aimController == null)
		{
			return;
		}
		m_stillAiming = aimController.isAiming;
		if ((bool)aimController.ScopeAnimator && aimController.ScopeAnimator.IsVisible)
		{
			m_stillAiming = true;
		}
		Vector2 p_input = default(Vector2);
		p_input.x = m_movement.RotationDelta.x;
		p_input.y = m_movement.RotationDelta.y;
		for (int i = 0; i < m_aimDirections.Length; i++)
		{
			UpdateAimSingle(m_aimDirections[i], p_input);
		}
		for (int j = 0; j < m_strafeDirections.Length; j++)
		{
			UpdateStrafeSingle(m_strafeDirections[j], m_movement.inputVector);
		}
		// Resetting the local pose every frame stops the recoil offset added at the end from
		// building up across frames.
		base.transform.localPosition = Vector3.zero;
		base.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
		if (m_movement.hitGround)
		{
			base.animation.CrossFade(LandAnimation.name, 0.05f);
		}
		bool state = LocalCharacter.Instance.state.GetState(PlayerState.State.IsCrouching);
		bool state2 = LocalCharacter.Instance.state.GetState(PlayerState.State.IsJumping);
		bool flag = state && !state2;
		if (flag)
		{
			m_crouchCounter++;
			if (m_crouchCounter > 2)
			{
				m_crouchCounter = 2;
			}
		}
		else
		{
			m_crouchCounter--;
			if (m_crouchCounter < 0)
			{
				m_crouchCounter = 0;
			}
		}
		// In manual shoot mode, shoot weight and recoil are zeroed every frame, so these effects
		// never build up.
		if (aimController.shootController.shootData.shootMode == ShootMode.MANUAL)
		{
			m_currentShootRecoil = (m_currentShootRecoilTarget = 0f);
			m_currentShootWeight = (m_currentShootWeightTarget = 0f);
		}
		if (!m_stillAiming)
		{
			if (flag)
			{
				if (m_crouchCounter == 1)
				{
					base.animation.CrossFade(CrouchAnimation.name, 0.06f);
				}
			}
			else if (m_crouchCounter == 1)
			{
				base.animation.CrossFade(StandAnimation.name, 0.06f);
			}
			if (m_movement.IsStartingSprint)
			{
				m_runState.weight = Mathf.Lerp(m_runState.weight, 1f, 3.2f * Time.deltaTime);
			}
			else
			{
				m_runState.weight = Mathf.Lerp(m_runState.weight, 0f, 3f * Time.deltaTime);
			}
			if (LocalCharacter.Instance.state.GetState(PlayerState.State.IsShooting))
			{
				// Each shooting frame adds 1 to both targets, clamped to the time of each curve's
				// last key, while the decay below pulls them back a little every frame. If the
				// last key is at 3, sustained fire keeps the target just under 3.
				m_currentShootWeightTarget += 1f;
				m_currentShootRecoilTarget += 1f;
				m_currentShootWeightTarget = Mathf.Clamp(m_currentShootWeightTarget, 0f, ShootWeightCurve[ShootWeightCurve.length - 1].time);
				m_currentShootRecoilTarget = Mathf.Clamp(m_currentShootRecoilTarget, 0f, ShootRecoilCurve[ShootRecoilCurve.length - 1].time);
			}
			if (m_currentShootWeight < m_currentShootWeightTarget)
			{
				m_currentShootWeight = Mathf.Lerp(m_currentShootWeight, m_currentShootWeightTarget, ShootWeightAcceleration * Time.deltaTime);
			}
			else
			{
				m_currentShootWeight = Mathf.Lerp(m_currentShootWeight, m_currentShootWeightTarget, ShootWeightRecover * Time.deltaTime);
			}
			m_currentShootWeightTarget = Mathf.Lerp(m_currentShootWeightTarget, 0f, ShootWeightRecover * Time.deltaTime);
			if (m_currentShootRecoil < m_currentShootRecoilTarget)
			{
				m_currentShootRecoil = Mathf.Lerp(m_currentShootRecoil, m_currentShootRecoilTarget, ShootRecoilAcceleration * Time.deltaTime);
			}
			else
			{
				m_currentShootRecoil = Mathf.Lerp(m_currentShootRecoil, m_currentShootRecoilTarget, ShootRecoilRecover * Time.deltaTime);
			}
			m_currentShootRecoilTarget = Mathf.Lerp(m_currentShootRecoilTarget, 0f, ShootRecoilRecover * Time.deltaTime);
		}
		else
		{
			// While aiming, run, shoot weight and recoil target fade at rate 10 and recoil at its
			// recover rate; the shoot weight target is left as it is.
			m_runState.weight = Mathf.Lerp(m_runState.weight, 0f, 10f * Time.deltaTime);
			m_currentShootWeight = Mathf.Lerp(m_currentShootWeight, 0f, 10f * Time.deltaTime);
			m_currentShootRecoilTarget = Mathf.Lerp(m_currentShootRecoilTarget, 0f, 10f * Time.deltaTime);
			m_currentShootRecoil = Mathf.Lerp(m_currentShootRecoil, 0f, ShootRecoilRecover * Time.deltaTime);
		}
		if (m_runState.weight > 0.01f)
		{
			m_runState.enabled = true;
			m_runState.speed = 1f;
		}
		else
		{
			m_runState.enabled = false;
		}
		if (m_currentShootWeight > 0.01f)
		{
			m_shootState.enabled = true;
			m_shootState.weight = ShootWeightCurve.Evaluate(m_currentShootWeight);
			float fireRate = LocalCharacter.Instance.currentWeapon.shootController.shootData.fireRate;
			// The clip's playback speed follows the weapon's fire rate through this curve.
			m_shootState.speed = ShootSpeedBasedOnFireRate.Evaluate(fireRate);
		}
		else
		{
			m_shootState.speed = 0f;
			m_shootState.enabled = false;
		}
		// Adds recoil along the parent's negative x axis on top of the pose reset above. Sample
		// then applies all the weights and times set this frame right away.
		base.transform.localPosition += ShootRecoilCurve.Evaluate(m_currentShootRecoil) * Vector3.left;
		base.animation.Sample();
	}
}
