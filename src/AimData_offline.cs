/*
 * Holds tuning values for aiming as a Unity ScriptableObject asset: precision and how fast it
 * changes, recoil, field of view, first-person camera offsets and extra-aim chances, with most
 * groups repeated for the aimed state. It has no behaviour of its own. Other code reads these
 * public fields, and Unity serializes them so each asset can be edited separately.
 */
using UnityEngine;

public class AimData_offline : ScriptableObject
{
	public float precision;
	public float precisionChangeSpeed;
	public float shootPrecisionLossSpeed;
	public float shootPrecisionRecoverySpeed;
	
	public float jumpPrecision;
	public float crouchPrecision;
	public float walkPrecision;
	
	public float shootPrecision;

	
	public float aimPrecision;
	public float aimPrecisionChangeSpeed;
	public float aimJumpPrecision;
	public float aimCrouchPrecision;
	public float aimWalkPrecision;
	public float aimShootPrecision;
	
	public float recoilReturnSpeed;
	public float recoilSpeed;
	public float recoil;
	public float upRecoil;
	public float upRecoilLimit;
	public float crouchRecoil;
	public float crouchUpRecoil;
	
	public float aimingRecoil;
	public float aimingUpRecoil;
	public float aimingUpRecoilLimit;
	public float aimingRecoilReturnSpeed;
	public float aimingCrouchRecoil;
	public float aimingCrouchUpRecoil;
	
	public float normalFOV;
	public float aimingFOV;
	public float stageNormalFOV;
	public float stageAimingFOV;
	public float aimingEasyIn;
	public float aimingEasyOut;
	public float nearClip;
	
	public Vector3 fpsCameraPosition;
	/// <summary>
	/// Both camera rotations default to a 270 degree turn about the Y axis, which any asset keeps
	/// unless the field is edited.
	/// </summary>
	public Vector3 fpsCameraRotation = new Vector3(0, 270, 0);
	
	public Vector3 fpsCameraAimingPosition;
	public Vector3 fpsCameraAimingRotation = new Vector3(0, 270, 0);
	
	/// <summary>
	/// Only this field has a non-zero float default. Every other float starts at zero, so an
	/// unedited asset has zero precision, recoil and field of view values.
	/// </summary>
	public float cameraLerpSpeed = 5;
	
	public int shotsWithExtraPrecision;
	public float extraAimDelay;
	
	public float extraAim1;
	public float extraAim2;
	
	public float extraAimProbability1;
	public float extraAimProbability2;
	
	public float mouseSensitivityAiming;
	public float aimingSway;
}
