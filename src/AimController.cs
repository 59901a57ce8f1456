/*
 * Runs aiming for the local player's weapon. Each frame, Update reads the aim key in hold or
 * toggle mode and buffers the request for up to half a second. It flips isAiming only when no
 * blocking state is set, and starts a coroutine that plays the iron-sight animations and shows or
 * hides the 3D scope. It then eases the camera fields of view, rebuilds a 0–100 precision value
 * from movement, crouch, jump and shooting, and moves the arms object through recoil or sway.
 * ShootDirection turns precision into a random cone around the stage camera's forward vector.
 * Public Recoil sets the recoil target that AdjustRecoil eases toward and back from.
 */
using System;
using System.Collections;
using Ballistic.Signalling;
using Ballistic.Signals.Weapons;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;
using UnityEngine;

[AddComponentMenu("FPS/Weapons/AimController")]
public class AimController : MonoBehaviour
{
	public const float SYSTEM_CROSSHAIR_WIDTH = 1f;

	public const float SYSTEM_CROSSHAIR_HEIGHT = 20f;

	public ShootController shootController;

	public WeaponController weaponController;

	public AimData aimData;

	/// <summary>
	/// Backing field for isAiming. Write through the property so the state flag, skill events and
	/// blur toggle stay in step.
	/// </summary>
	private bool m_isAiming;

	public SoundEffect IronSightInSound;

	public SoundEffect IronSightOutSound;

	private Transform mouseMovementReference;

	private float finalPrecision;

	private float defaultPrecision;

	private float previousPrecision;

	private float precisionLossAngle;

	private float currentShootPrecision;

	/// <summary>
	/// Per-state precision terms. Each eases toward its configured value while its state is active
	/// and back toward 0 otherwise, then is summed into defaultPrecision.
	/// </summary>
	private float m_movePrecision;

	private float m_crouchPrecision;

	private float m_jumpPrecision;

	/// <summary>
	/// Target local rotation of the arms during the recoil-in phase. During the return phase this
	/// value itself is eased toward identity.
	/// </summary>
	private Quaternion recoilRotation;

	/// <summary>
	/// Upward recoil angle in degrees, capped by the up-recoil limit. During the return phase it is
	/// reset to the angle still left in recoilRotation, so the next shot builds on what remains.
	/// </summary>
	private float currentUpRecoil;

	private bool m_usingOverlayedScope;

	public bool ironSightAnimationDone;

	/// <summary>
	/// Alternates sign on every Recoil call. It starts at 0, becomes 1 and is then negated, so the
	/// first shot kicks to the negative side.
	/// </summary>
	private float m_RecoilDirection;

	private bool m_Recoiling;

	private bool m_BackFromRecoil;

	private bool swaying;

	private Quaternion swayRotation;

	private float m_PerksAccuracyMultiplier;

	private GameObject m_ScopeModel;

	/// <summary>
	/// Pending aim-toggle request. It survives frames where aiming is blocked, until it is used or
	/// 0.5 s pass.
	/// </summary>
	private bool m_wantsToAim;

	private float m_aimBufferTime;

	/// <summary>
	/// Set by InterruptAiming. In hold mode it stops a held key from raising a new request until
	/// the key is released.
	/// </summary>
	private bool m_aimingInterrupted;

	/// <summary>
	/// Added to the slerp factor in AdjustRecoil and reset to 0 when each phase ends.
	/// </summary>
	private float m_RecoilInFactor;

	private float m_RecoilOutFactor;

	/// <summary>
	/// Sway phase accumulator. It is reset to 0 whenever sway stops, so sway restarts from a zero
	/// offset because sin(0) is 0.
	/// </summary>
	private float ang;

	/// <summary>
	/// Sway amplitudes for the negative and positive halves of each axis's sine. AdjustSway
	/// re-rolls them as described there.
	/// </summary>
	private float NegX;

	private float PosX;

	private float NegY;

	private float PosY;

	/// <summary>
	/// The stage camera's current FOV. The spread cone in ShootDirection therefore narrows as the
	/// view zooms in.
	/// </summary>
	private float MAX_PRECISION_ANGLE
	{
		get
		{
			return weaponController.localCharacter.StageCamera.fieldOfView;
		}
	}

	public bool isAiming
	{
		get
		{
			return m_isAiming;
		}
		set
		{
			// Same-value assignments return early, so the state flag, the IronSightIn/Out event
			// and the blur change run once per real change.
			if (value == m_isAiming)
			{
				return;
			}
			m_isAiming = value;
			weaponController.localCharacter.state.SetState(PlayerState.State.IsAiming, m_isAiming);
			SkillEnums.PlayerEvent eventEnum = ((!value) ? SkillEnums.PlayerEvent.IronSightOut : SkillEnums.PlayerEvent.IronSightIn);
			weaponController.localCharacter.Skills.FireEvent(eventEnum);
			if (aimData.useDepthOfFieldEffect && weaponController.localCharacter.FpsCamera != null)
			{
				DepthBlurEffect component = weaponController.localCharacter.FpsCamera.GetComponent<DepthBlurEffect>();
				if (null != component)
				{
					// Blur stays on only while aiming and only above Medium quality.
					component.enabled = m_isAiming && OptionController.CurrentQualityLevel > OptionPresetLevel.Medium;
				}
			}
		}
	}

	public float CurrentPrecision
	{
		get
		{
			// Returns the eased state precision. It does not include the random per-shot extra
			// that ShootDirection adds into finalPrecision.
			return defaultPrecision;
		}
	}

	public ScopeAnimator ScopeAnimator { get; private set; }

	public void InterruptAiming()
	{
		m_aimingInterrupted = true;
	}

	private void Initialize()
	{
		// On a network character, aimData is handed to NetworkWeaponController and this component
		// destroys itself before any local setup runs.
		if (base.transform.root.GetComponent<NetworkCharacter>() != null)
		{
			NetworkWeaponController component = base.GetComponent<NetworkWeaponController>();
			component.aimData = aimData;
			UnityEngine.Object.Destroy(this);
			return;
		}
		shootController = base.GetComponent<ShootController>();
		weaponController = base.GetComponent<WeaponController>();
		DepthBlurEffect component2 = weaponController.localCharacter.FpsCamera.GetComponent<DepthBlurEffect>();
		if (null != component2)
		{
			component2.enabled = false;
		}
		// Recoil reads this transform's forward vector to measure how far the arms already point
		// up.
		GameObject gameObject = GameObject.FindGameObjectWithTag("mouseMovementReference");
		if (gameObject != null)
		{
			mouseMovementReference = gameObject.transform;
		}
		if (aimData != null)
		{
			// Seeds the easing in AdjustStatePrecicion so the first blended value starts from the
			// base precision, not from 0.
			previousPrecision = aimData.precision;
		}
		ironSightAnimationDone = true;
		weaponController.localCharacter.FpsCamera.enabled = true;
		// The 3D scope is created only once and placed at the origin of the FPS camera's parent.
		// It keeps the prefab's own local rotation and scale.
		if ((bool)aimData.Scope3D && ScopeAnimator == null)
		{
			ScopeAnimator = (UnityEngine.Object.Instantiate(aimData.Scope3D) as GameObject).GetComponent<ScopeAnimator>();
			ScopeAnimator.transform.parent = LocalCharacter.Instance.FpsCamera.transform.parent;
			ScopeAnimator.transform.localPosition = Vector3.zero;
			ScopeAnimator.transform.localRotation = aimData.Scope3D.transform.localRotation;
			ScopeAnimator.transform.localScale = aimData.Scope3D.transform.localScale;
		}
	}

	private void OnDestroy()
	{
		// The scope is parented outside this object, so it has to be destroyed explicitly.
		if (ScopeAnimator != null)
		{
			UnityEngine.Object.Destroy(ScopeAnimator.gameObject);
		}
	}

	private void Update()
	{
		if (weaponController == null || weaponController.localCharacter == null || weaponController.localCharacter.state == null || weaponController.generalWeaponData == null || !LocalCharacter.showArms)
		{
			return;
		}
		if (weaponController == null)
		{
			return;
		}
		if (weaponController.localCharacter == null)
		{
			return;
		}
		// Hold mode raises a request when the key state disagrees with isAiming: pressed while not
		// aiming (unless interrupted) or released while aiming.
		if (!OptionControls.currentControls.toggleAim)
		{
			bool key = OptionControls.GetKey(KeyType.Aim);
			if ((key && !isAiming && !m_aimingInterrupted) || (!key && isAiming))
			{
				m_wantsToAim = true;
			}
			if (!key)
			{
				m_aimingInterrupted = false;
			}
		}
		else if (OptionControls.GetKeyDown(KeyType.Aim))
		{
			// Toggle mode raises one request per key press.
			m_wantsToAim = true;
		}
		// The request expires after 0.5 s. Example in toggle mode: a press made during a reload
		// that ends 0.3 s later still toggles aim; if the reload lasts 1 s, the press is dropped.
		if (m_wantsToAim)
		{
			m_aimBufferTime += Time.deltaTime;
			if (m_aimBufferTime > 0.5f)
			{
				m_wantsToAim = false;
			}
		}
		else
		{
			m_aimBufferTime = 0f;
		}
		// While a visible 3D scope is up and the shoot animation runs, requests are discarded
		// outright.
		if (ScopeAnimator != null && ScopeAnimator.IsVisible && weaponController.shootController.isShootAnimationRunning)
		{
			m_wantsToAim = false;
		}
		if (m_wantsToAim)
		{
			// These first checks return from Update entirely, which skips that frame's camera,
			// precision, recoil and sway updates while keeping the request.
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsJumping))
			{
				return;
			}
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsReloading))
			{
				return;
			}
			if (weaponController.shootController.isShootAnimationRunning)
			{
				return;
			}
			if (!weaponController.shootController.BoltActionController.BoltActionFinished)
			{
				return;
			}
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsLastStanding))
			{
				return;
			}
			// The request is consumed here. The states checked after this point cancel it instead
			// of deferring it.
			m_wantsToAim = false;
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsDrawing))
			{
				return;
			}
			if (weaponController.localCharacter.isDead)
			{
				return;
			}
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting) && !aimData.enableIronSightWhileFiring)
			{
				return;
			}
			if (weaponController.generalWeaponData.weaponType == WeaponType.Explosive || weaponController.generalWeaponData.weaponType == WeaponType.MeleeWeapon)
			{
				return;
			}
			isAiming = !isAiming;
			// Entering aim cancels sprint both in the state flags and in the movement component.
			if (isAiming)
			{
				weaponController.localCharacter.state.SetState(PlayerState.State.IsSprinting, false);
				weaponController.localCharacter.localCharacterMovement.InterruptSprint();
			}
			if (weaponController.localCharacter.currentWeapon.aimController.isAiming && weaponController.localCharacter.currentWeapon.aimController.aimData.useIronSightAnimation)
			{
				if (weaponController.localCharacter.currentWeapon.animationData.ironSightIn.clip != null)
				{
					// Stopping coroutines first keeps an in-flight in or out sequence from
					// finishing after the direction reversed and leaving ironSightAnimationDone or
					// the overlay flag wrong.
					StopAllCoroutines();
					StartCoroutine(ToggleIronSightAnimation());
				}
				else if (aimData.Scope3D != null && weaponController.localCharacter.currentWeapon.animationData.ironSightIdle.clip != null)
				{
					// A 3D-scope weapon without an in clip goes straight to the idle sight pose.
					weaponController.localCharacter.PlayAnimation(weaponController.localCharacter.currentWeapon.animationData.ironSightIdle);
				}
			}
			else if (!weaponController.localCharacter.currentWeapon.aimController.isAiming && weaponController.localCharacter.currentWeapon.aimController.aimData.useIronSightAnimation && weaponController.localCharacter.currentWeapon.animationData.ironSightOut.clip != null)
			{
				StopAllCoroutines();
				StartCoroutine(ToggleIronSightAnimation());
			}
		}
		// A reload forces aim off through the setter and quickly hides an overlay scope.
		if (weaponController.localCharacter.state.GetState(PlayerState.State.IsReloading))
		{
			isAiming = false;
			if (m_usingOverlayedScope)
			{
				m_usingOverlayedScope = false;
				QuickHideScope();
			}
		}
		// Order matters. AdjustCamerasActive uses the overlay flag set by the coroutine.
		// AdjustSway writes the arms rotation last, but only when neither recoil phase is active,
		// so the two never fight in one frame.
		AdjustCamerasActive();
		AdjustCameraFOV();
		AdjustStatePrecicion();
		AdjustRecoil();
		AdjustSway();
		// QuickHideScope checks IsHiding, so this per-frame call while not aiming starts one hide,
		// not one per frame.
		if (!isAiming)
		{
			m_usingOverlayedScope = false;
			QuickHideScope();
		}
		// Keeps the FX camera locked to the stage camera's FOV, including values set earlier this
		// frame.
		weaponController.localCharacter.FXCamera.fieldOfView = weaponController.localCharacter.StageCamera.fieldOfView;
	}

	/// <summary>
	/// While an overlay scope is shown, the FPS camera is turned off. Otherwise it is on unless the
	/// character is a spectator. It is only assigned when it differs.
	/// </summary>
	private void AdjustCamerasActive()
	{
		if (isAiming)
		{
			if (m_usingOverlayedScope)
			{
				if (weaponController.localCharacter.FpsCamera.enabled)
				{
					weaponController.localCharacter.FpsCamera.enabled = false;
				}
			}
			else if (!weaponController.localCharacter.FpsCamera.enabled)
			{
				weaponController.localCharacter.FpsCamera.enabled = !weaponController.localCharacter.Spectator;
			}
		}
		else if (!weaponController.localCharacter.FpsCamera.enabled)
		{
			weaponController.localCharacter.FpsCamera.enabled = !weaponController.localCharacter.Spectator;
		}
	}

	private void QuickHideScope()
	{
		if (ScopeAnimator != null && ScopeAnimator.IsVisible && !ScopeAnimator.IsHiding)
		{
			// Hides over 0.25 s and plays the out animation at double speed through the quick-hide
			// flag.
			ScopeAnimator.Hide(0.25f);
			// Unity cannot start a coroutine on an inactive object, so the out animation is
			// skipped in that case.
			if (base.gameObject.activeInHierarchy)
			{
				StartCoroutine(ToggleIronSightAnimation(true));
			}
		}
	}

	/// <summary>
	/// The direction comes from isAiming when the coroutine starts. Duration is clip length / (clip
	/// speed × skill scope speed), and the skill speed is used only for 3D scopes. Example: a 0.6 s
	/// clip at speed 1 with a skill speed of 1.5 takes 0.4 s, or 0.2 s in quick hide.
	/// </summary>
	private IEnumerator ToggleIronSightAnimation(bool p_quickHide = false)
	{
		AnimationData currentAnimationData = weaponController.animationData;
		float scopeInSpeed = 1f;
		if ((bool)aimData.Scope3D)
		{
			scopeInSpeed = weaponController.localCharacter.Skills.GetScopeInSpeed();
		}
		if (isAiming)
		{
			if (currentAnimationData == null || currentAnimationData.ironSightIn == null || currentAnimationData.ironSightIn.clip == null)
			{
				yield break;
			}
			ironSightAnimationDone = false;
			// Waits one frame before starting the animation.
			yield return null;
			AnimationInfo animInfo = currentAnimationData.ironSightIn;
			float realScopeInSpeed = animInfo.speed * scopeInSpeed;
			float animationDuration = animInfo.clip.length / realScopeInSpeed;
			weaponController.localCharacter.SetAnimationRunTimeSpeed(animInfo, realScopeInSpeed);
			weaponController.localCharacter.PlayAnimation(animInfo);
			Signal<OnAimData>.Dispatch(new OnAimData
			{
				WeaponName = weaponController.WeaponModelName,
				IsAimingIn = true
			});
			if ((bool)aimData.Scope3D)
			{
				ScopeAnimator.Show(animationDuration);
			}
			yield return new WaitForSeconds(animationDuration);
			// A texture overlay or 3D scope sets the overlay flag, which disables the FPS camera.
			// Otherwise the weapon holds the idle sight pose.
			if (aimData.textureOverlay != null || aimData.Scope3D != null)
			{
				m_usingOverlayedScope = true;
				yield return null;
			}
			else
			{
				weaponController.localCharacter.PlayAnimation(weaponController.localCharacter.currentWeapon.animationData.ironSightIdle);
			}
			ironSightAnimationDone = true;
			yield break;
		}
		if (currentAnimationData == null || currentAnimationData.ironSightOut == null || currentAnimationData.ironSightOut.clip == null)
		{
			yield break;
		}
		ironSightAnimationDone = false;
		yield return null;
		if (m_usingOverlayedScope)
		{
			m_usingOverlayedScope = false;
		}
		if (weaponController.generalWeaponData.weaponType != WeaponType.Explosive && weaponController.generalWeaponData.weaponType != WeaponType.MeleeWeapon)
		{
			AnimationInfo animInfo2 = currentAnimationData.ironSightOut;
			float scopeOutSpeed = animInfo2.speed * scopeInSpeed;
			if (p_quickHide)
			{
				scopeOutSpeed *= 2f;
			}
			float animationDuration2 = animInfo2.clip.length / scopeOutSpeed;
			weaponController.localCharacter.SetAnimationRunTimeSpeed(animInfo2, scopeOutSpeed);
			weaponController.localCharacter.PlayAnimation(animInfo2);
			Signal<OnAimData>.Dispatch(new OnAimData
			{
				WeaponName = weaponController.WeaponModelName
			});
			// In quick hide, QuickHideScope has already hidden the scope, so it is not hidden
			// again here.
			if (!p_quickHide && (bool)aimData.Scope3D)
			{
				ScopeAnimator.Hide(animationDuration2);
			}
			yield return new WaitForSeconds(animationDuration2);
			ironSightAnimationDone = true;
		}
	}

	private IEnumerator IronSightSound(SoundEffect p_sound)
	{
		// With no clip nothing plays. Otherwise it waits the configured delay and plays once,
		// scaled by the FX volume option.
		if (p_sound.clip != null)
		{
			yield return new WaitForSeconds(p_sound.delay);
			if (weaponController.shootController.audioSource != null)
			{
				weaponController.shootController.audioSource.PlayOneShot(p_sound.clip, p_sound.volume * OptionVolume.currentVolume.fxVolume);
			}
		}
	}

	/// <summary>
	/// Recoil-in phase: the arms slerp toward recoilRotation, and this also runs while shooting in
	/// semi-automatic mode. Within 0.002° of the target it switches to the return phase, which
	/// eases recoilRotation itself back to identity and copies it onto the arms.
	/// </summary>
	private void AdjustRecoil()
	{
		if (m_Recoiling || (weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting) && weaponController.shootController.shootData.shootMode == ShootMode.SEMI_AUTOMATIC))
		{
			weaponController.localCharacter.armsObject.transform.localRotation = Quaternion.Slerp(weaponController.localCharacter.armsObject.transform.localRotation, recoilRotation, m_RecoilInFactor + aimData.recoilSpeed * Time.deltaTime);
			if (Quaternion.Angle(weaponController.localCharacter.armsObject.transform.localRotation, recoilRotation) <= 0.002f)
			{
				m_Recoiling = false;
				m_RecoilInFactor = 0f;
				m_BackFromRecoil = true;
			}
		}
		else if (m_BackFromRecoil)
		{
			recoilRotation = Quaternion.Slerp(recoilRotation, Quaternion.identity, m_RecoilOutFactor + aimData.recoilReturnSpeed * Time.deltaTime);
			weaponController.localCharacter.armsObject.transform.localRotation = recoilRotation;
			currentUpRecoil = Quaternion.Angle(recoilRotation, Quaternion.identity);
			if (Quaternion.Angle(weaponController.localCharacter.armsObject.transform.localRotation, Quaternion.identity) <= 0.002f)
			{
				m_BackFromRecoil = false;
				m_RecoilOutFactor = 0f;
			}
		}
	}

	/// <summary>
	/// Sway runs only while aiming and not shooting or recoiling. Yaw comes from a sine around the
	/// up axis and pitch from a sine around the right axis, each with its own frequency and a
	/// random amplitude per half-swing.
	/// </summary>
	private void AdjustSway()
	{
		if (!weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting) && isAiming && !m_Recoiling && !m_BackFromRecoil)
		{
			ang += Time.deltaTime * aimData.SwaySpeed * weaponController.localCharacter.Skills.GetSway();
			float num = Mathf.Sin(ang * aimData.XSwaySpeed);
			float num2 = Mathf.Sin(ang * aimData.YSwaySpeed);
			Quaternion quaternion = Quaternion.AngleAxis((!(num > 0f)) ? (NegX * num) : (PosX * num), Vector3.up);
			Quaternion quaternion2 = Quaternion.AngleAxis((!(num2 > 0f)) ? (NegY * num2) : (PosY * num2), Vector3.right);
			weaponController.localCharacter.armsObject.transform.localRotation = quaternion * quaternion2;
			// While one half of the sine plays, the opposite half's amplitude is re-rolled between
			// the minimum and the intensity. Each new half-swing therefore uses a fresh amplitude.
			if (num > 0f)
			{
				NegX = UnityEngine.Random.Range(aimData.XSwayMinimum, aimData.XSwayIntensity);
			}
			else
			{
				PosX = UnityEngine.Random.Range(aimData.XSwayMinimum, aimData.XSwayIntensity);
			}
			if (num2 > 0f)
			{
				NegY = UnityEngine.Random.Range(aimData.YSwayMinimum, aimData.YSwayIntensity);
			}
			else
			{
				PosY = UnityEngine.Random.Range(aimData.YSwayMinimum, aimData.YSwayIntensity);
			}
		}
		else
		{
			ang = 0f;
		}
	}

	/// <summary>
	/// Spread angle = (100 − finalPrecision) / 100 × FOV / 2. Example: precision 60 with a 60° FOV
	/// gives up to 12°. At precision 100 the angle is 0 and the exact forward vector is returned.
	/// </summary>
	public Vector3 ShootDirection()
	{
		Vector3 forward = weaponController.localCharacter.StageCamera.transform.forward;
		float num = ExtraPrecision();
		finalPrecision = num + defaultPrecision;
		finalPrecision = Mathf.Clamp(finalPrecision, 0f, 100f);
		precisionLossAngle = (100f - finalPrecision) * 0.01f * MAX_PRECISION_ANGLE * 0.5f;
		// A random in-plane vector crossed with forward gives a random rotation axis. A uniform
		// factor from −1 to 1 then scales the tilt around it.
		Vector3 vector = UnityEngine.Random.insideUnitSphere;
		vector.z = 0f;
		vector = weaponController.localCharacter.StageCamera.transform.InverseTransformDirection(vector);
		Vector3 vector2 = Vector3.Cross(forward, vector);
		float num2 = UnityEngine.Random.Range(-1f, 1f);
		Quaternion quaternion = Quaternion.AngleAxis(precisionLossAngle * num2, vector2);
		forward = Matrix4x4.TRS(Vector3.zero, quaternion, Vector3.one).MultiplyVector(forward);
		Debug.DrawRay(weaponController.localCharacter.StageCamera.transform.position, forward);
		return forward;
	}

	private float ExtraPrecision()
	{
		// The first shot of a single-bullet, non-sniper weapon gets +100, which the clamp in
		// ShootDirection turns into perfect accuracy.
		if (weaponController.generalWeaponData.weaponCategory != WeaponCategory.SniperRifle && shootController.ConsecutiveShotsCount == 1 && shootController.shootData.bulletsPerShot == 1)
		{
			return 100f;
		}
		if (shootController.ConsecutiveShotsCount <= aimData.shotsWithExtraPrecision)
		{
			float num = UnityEngine.Random.Range(0f, 100f);
			// Both probabilities are checked against the same roll, so they act as cumulative
			// thresholds. Example: 20 and 50 give extraAim1 20% of the time and extraAim2 30% of
			// the time.
			if (num <= (float)aimData.extraAimProbability1)
			{
				return (isAiming) ? (aimData.extraAim1 * aimData.aimingExtraAimProbabilityMultiplier) : aimData.extraAim1;
			}
			if (num <= (float)aimData.extraAimProbability2)
			{
				return (isAiming) ? (aimData.extraAim2 * aimData.aimingExtraAimProbabilityMultiplier) : aimData.extraAim2;
			}
		}
		return 0f;
	}

	private void AdjustCameraFOV()
	{
		if (isAiming)
		{
			// An ease rate of 0 falls back to 22. At 60 fps that closes about 35% of the remaining
			// gap each frame.
			float num = aimData.aimingEasyIn;
			if (num == 0f)
			{
				num = 22f;
			}
			// This expression reduces to the absolute value of stageAimingFOV.
			float num2 = Mathf.Abs(aimData.stageNormalFOV - (aimData.stageNormalFOV - aimData.stageAimingFOV));
			// With a 3D scope, the stage view starts zooming only after the scope is more than 75%
			// shown.
			if (!aimData.Scope3D || (ScopeAnimator != null && ScopeAnimator.ShowProgress > 0.75f))
			{
				Camera fXCamera = weaponController.localCharacter.FXCamera;
				float num3 = (weaponController.localCharacter.StageCamera.fieldOfView = (fXCamera.fieldOfView = Mathf.Lerp(weaponController.localCharacter.StageCamera.fieldOfView, num2, num * Time.deltaTime)));
			}
			if ((bool)aimData.Scope3D)
			{
				if (ScopeAnimator != null)
				{
					// The FPS camera FOV follows the scope's show progress through the character's
					// curve instead of easing over time.
					float time = weaponController.localCharacter.ScopeFovAdjustmentCurve.Evaluate(ScopeAnimator.ShowProgress);
					weaponController.localCharacter.FpsCamera.fieldOfView = Mathf.Lerp(aimData.normalFOV, aimData.aimingFOV, time);
				}
			}
			else
			{
				weaponController.localCharacter.FpsCamera.fieldOfView = Mathf.Lerp(weaponController.localCharacter.FpsCamera.fieldOfView, aimData.aimingFOV, num * Time.deltaTime);
			}
		}
		else
		{
			// Explosive, melee and shotgun weapons snap back to normal FOV at once and return
			// early, before the near-clip assignment.
			if (weaponController.generalWeaponData.weaponType == WeaponType.Explosive || weaponController.generalWeaponData.weaponType == WeaponType.MeleeWeapon || weaponController.generalWeaponData.weaponCategory == WeaponCategory.Shotgun)
			{
				Camera fXCamera2 = weaponController.localCharacter.FXCamera;
				float num4 = (weaponController.localCharacter.StageCamera.fieldOfView = (fXCamera2.fieldOfView = aimData.stageNormalFOV));
				weaponController.localCharacter.FpsCamera.fieldOfView = aimData.normalFOV;
				return;
			}
			float num5 = aimData.aimingEasyOut;
			if (num5 == 0f)
			{
				num5 = 22f;
			}
			Camera fXCamera3 = weaponController.localCharacter.FXCamera;
			float num6 = (weaponController.localCharacter.StageCamera.fieldOfView = (fXCamera3.fieldOfView = Mathf.Lerp(weaponController.localCharacter.StageCamera.fieldOfView, aimData.stageNormalFOV, num5 * Time.deltaTime)));
			if ((bool)aimData.Scope3D)
			{
				if (ScopeAnimator != null)
				{
					float time2 = weaponController.localCharacter.ScopeFovAdjustmentCurve.Evaluate(ScopeAnimator.ShowProgress);
					weaponController.localCharacter.FpsCamera.fieldOfView = Mathf.Lerp(aimData.normalFOV, aimData.aimingFOV, time2);
				}
			}
			else
			{
				weaponController.localCharacter.FpsCamera.fieldOfView = Mathf.Lerp(weaponController.localCharacter.FpsCamera.fieldOfView, aimData.normalFOV, num5 * Time.deltaTime);
			}
		}
		weaponController.localCharacter.FpsCamera.nearClipPlane = aimData.nearClip;
	}

	/// <summary>
	/// Higher precision means a narrower cone in ShootDirection. The perk term closes part of the
	/// gap to 100. Example: base 60 with accuracy 1.25 gives 60 + 40 × 0.25 = 70. The result is
	/// clamped and then eased from last frame's value.
	/// </summary>
	private void AdjustStatePrecicion()
	{
		defaultPrecision = 0f;
		m_PerksAccuracyMultiplier = weaponController.localCharacter.Skills.GetAccuracy() - 1f;
		if (isAiming)
		{
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsMoving))
			{
				m_movePrecision = Mathf.Lerp(m_movePrecision, aimData.aimWalkPrecision, aimData.movePrecisionLossSpeed * Time.deltaTime);
			}
			else
			{
				m_movePrecision = Mathf.Lerp(m_movePrecision, 0f, aimData.movePrecisionRecoverySpeed * Time.deltaTime);
			}
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsCrouching))
			{
				m_crouchPrecision = Mathf.Lerp(m_crouchPrecision, aimData.aimCrouchPrecision, aimData.crouchPrecisionSpeedModifier * Time.deltaTime);
			}
			else
			{
				m_crouchPrecision = Mathf.Lerp(m_crouchPrecision, 0f, aimData.crouchPrecisionSpeedModifier * Time.deltaTime);
			}
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsJumping))
			{
				m_jumpPrecision = Mathf.Lerp(m_jumpPrecision, aimData.aimJumpPrecision, aimData.jumpPrecisionSpeedModifier * Time.deltaTime);
			}
			else
			{
				m_jumpPrecision = Mathf.Lerp(m_jumpPrecision, 0f, aimData.jumpPrecisionSpeedModifier * Time.deltaTime);
			}
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting))
			{
				currentShootPrecision = Mathf.Lerp(currentShootPrecision, aimData.aimShootPrecision, aimData.shootPrecisionLossSpeed * Time.deltaTime);
			}
			else
			{
				currentShootPrecision = Mathf.Lerp(currentShootPrecision, 0f, aimData.shootPrecisionRecoverySpeed * Time.deltaTime);
			}
			defaultPrecision += m_movePrecision + m_crouchPrecision + m_jumpPrecision + currentShootPrecision + aimData.aimPrecision;
			defaultPrecision += (100f - defaultPrecision) * m_PerksAccuracyMultiplier;
		}
		else
		{
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsMoving))
			{
				// When not aiming, the accuracy skill also scales how fast movement precision
				// changes.
				m_movePrecision = Mathf.Lerp(m_movePrecision, aimData.walkPrecision, aimData.movePrecisionLossSpeed * weaponController.localCharacter.Skills.GetAccuracy() * Time.deltaTime);
			}
			else
			{
				m_movePrecision = Mathf.Lerp(m_movePrecision, 0f, aimData.movePrecisionRecoverySpeed * Time.deltaTime);
			}
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsCrouching))
			{
				m_crouchPrecision = Mathf.Lerp(m_crouchPrecision, aimData.crouchPrecision, aimData.crouchPrecisionSpeedModifier * Time.deltaTime);
			}
			else
			{
				m_crouchPrecision = Mathf.Lerp(m_crouchPrecision, 0f, aimData.crouchPrecisionSpeedModifier * Time.deltaTime);
			}
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsJumping))
			{
				m_jumpPrecision = Mathf.Lerp(m_jumpPrecision, aimData.jumpPrecision, aimData.jumpPrecisionSpeedModifier * Time.deltaTime);
			}
			else
			{
				m_jumpPrecision = Mathf.Lerp(m_jumpPrecision, 0f, aimData.jumpPrecisionSpeedModifier * Time.deltaTime);
			}
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsShooting))
			{
				currentShootPrecision = Mathf.Lerp(currentShootPrecision, aimData.shootPrecision, aimData.shootPrecisionLossSpeed * Time.deltaTime);
			}
			else
			{
				currentShootPrecision = Mathf.Lerp(currentShootPrecision, 0f, aimData.shootPrecisionRecoverySpeed * Time.deltaTime);
			}
			// Reshapes the shooting term through an exponent. Example: shootPrecision 20, current
			// 10 and exponent 2 give (0.5)² × 20 = 5.
			float value = Mathf.InverseLerp(0f, aimData.shootPrecision, currentShootPrecision);
			value = Mathf.Pow(value, aimData.shootPrecisionExponentAdjustment);
			float num = Mathf.Lerp(0f, aimData.shootPrecision, value);
			defaultPrecision += m_movePrecision + m_crouchPrecision + m_jumpPrecision + num + aimData.precision;
			defaultPrecision += (100f - defaultPrecision) * m_PerksAccuracyMultiplier;
		}
		defaultPrecision = Mathf.Clamp(defaultPrecision, 0f, 100f);
		defaultPrecision = Mathf.Lerp(previousPrecision, defaultPrecision, aimData.precisionChangeSpeed * Time.deltaTime);
		previousPrecision = defaultPrecision;
	}

	/// <summary>
	/// Side kick is chosen by aim and crouch state, then scaled by recoil reduction clamped at 0 or
	/// more. Upward kick accumulates until the angle between mouseMovementReference and the arms
	/// reaches the limit. Setting m_Recoiling starts the recoil-in phase in AdjustRecoil.
	/// </summary>
	public void Recoil()
	{
		float num = 0f;
		float num2 = Mathf.Clamp(weaponController.localCharacter.Skills.GetRecoilReduction(), 0f, float.PositiveInfinity);
		if (isAiming)
		{
			num = ((!weaponController.localCharacter.state.GetState(PlayerState.State.IsCrouching)) ? aimData.aimingRecoil : aimData.aimingCrouchRecoil);
		}
		else
		{
			num = ((!weaponController.localCharacter.state.GetState(PlayerState.State.IsCrouching)) ? aimData.recoil : aimData.crouchRecoil);
		}
		num *= num2;
		// Needs mouseMovementReference, which is looked up by tag in Initialize.
		float num3 = Vector3.Angle(mouseMovementReference.forward, weaponController.localCharacter.armsObject.transform.forward);
		float num4;
		if (isAiming)
		{
			num4 = aimData.aimingUpRecoilLimit;
		}
		else
		{
			num4 = aimData.upRecoilLimit;
		}
		if (num3 < num4)
		{
			if (weaponController.localCharacter.state.GetState(PlayerState.State.IsCrouching))
			{
				if (isAiming)
				{
					currentUpRecoil += aimData.aimingCrouchUpRecoil;
				}
				else
				{
					currentUpRecoil += aimData.crouchUpRecoil;
				}
			}
			else if (isAiming)
			{
				currentUpRecoil += aimData.aimingUpRecoil;
			}
			else
			{
				currentUpRecoil += aimData.upRecoil;
			}
			if (currentUpRecoil > num4)
			{
				currentUpRecoil = num4;
			}
		}
		else
		{
			currentUpRecoil = num4;
		}
		if (m_RecoilDirection == 0f)
		{
			m_RecoilDirection = 1f;
		}
		m_RecoilDirection *= -1f;
		// Horizontal offset lies in [0,1] or [−1,0] on alternate shots. Vertical jitter is added
		// only once the up limit is reached.
		float num5 = UnityEngine.Random.Range(0f, m_RecoilDirection);
		float num6 = 0f;
		if (currentUpRecoil >= num4)
		{
			num6 = UnityEngine.Random.Range(-1f, 1f);
		}
		Vector3 vector = new Vector3(num5, num6, 0f);
		// The axis is perpendicular to the offset, and the side kick angle is scaled by the
		// offset's length. The upward pitch around Vector3.left is applied after it.
		Vector3 axis = Vector3.Cross(Vector3.forward, vector.normalized);
		Quaternion quaternion = Quaternion.AngleAxis(num * vector.magnitude, axis);
		Quaternion quaternion2 = Quaternion.AngleAxis(currentUpRecoil, Vector3.left);
		recoilRotation = quaternion * quaternion2;
		m_Recoiling = true;
	}

	private void OnEnable()
	{
		// Returns without changes until the controller and character are wired, then resets both
		// FOVs to their normal values.
		if (weaponController == null)
		{
			return;
		}
		if (weaponController.localCharacter == null)
		{
			return;
		}
		if (weaponController.localCharacter.FpsCamera != null)
		{
			weaponController.localCharacter.FpsCamera.fieldOfView = aimData.normalFOV;
		}
		if (weaponController.localCharacter.StageCamera != null)
		{
			Camera fXCamera = weaponController.localCharacter.FXCamera;
			float num = (weaponController.localCharacter.StageCamera.fieldOfView = aimData.stageNormalFOV);
			float num2 = (fXCamera.fieldOfView = num);
		}
	}

	private void OnDisable()
	{
		// Goes through the setter, so the IronSightOut event fires if aim was active. Then the
		// overlay and scope are cleared and the FOVs are restored.
		isAiming = false;
		m_usingOverlayedScope = false;
		QuickHideScope();
		ironSightAnimationDone = true;
		if (weaponController == null)
		{
			return;
		}
		if (weaponController.localCharacter == null)
		{
			return;
		}
		if (weaponController.localCharacter.FpsCamera != null)
		{
			weaponController.localCharacter.FpsCamera.fieldOfView = aimData.normalFOV;
		}
		if (weaponController.localCharacter.StageCamera != null && weaponController.localCharacter.FXCamera != null)
		{
			Camera fXCamera = weaponController.localCharacter.FXCamera;
			float num = (weaponController.localCharacter.StageCamera.fieldOfView = aimData.stageNormalFOV);
			float num2 = (fXCamera.fieldOfView = num);
		}
	}
}
