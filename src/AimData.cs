/*
 * Holds a weapon's aiming, crosshair, precision, recoil, field-of-view, extra-aim and sway
 * settings, most of them public fields set in the Unity inspector. ImportDataFromXml overwrites a
 * large subset of them from the "AimData" section returned by GenerateHashtableFromXml, parsing
 * numbers with the invariant culture. It then derives CrosshairShakeAmount from the recoil value
 * it has just read. Several precision values are stored under m_ names and read back negated
 * through get-only properties, so readers of those properties see the opposite sign of what was
 * imported. Four hit and sprint values live in hidden serialized fields behind plain properties
 * and are imported only when their keys exist.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;


public class AimData : XmlBasedData
{
    /// <summary>
    /// Crosshair choices for the normal and the aiming state, held by defaultCrosshair and
    /// aimingCrosshair below.
    /// </summary>
    public enum CrosshairType
    {
        Default,
        None,
        Pistol,
        Shotgun,
        Launcher
    }

    //AIM DATA
    public AimMode aimMode;

    //crosshair
    public bool drawCrosshair;
    public bool drawCrosshairWhileAiming;
    public bool drawSystemCrosshair;
    public bool drawSystemCrosshairWhileAiming;
    public Texture2D systemCrosshair;
    public Texture2D customCrosshair;
    public AimData.CrosshairType defaultCrosshair = CrosshairType.Default;
    public AimData.CrosshairType aimingCrosshair = CrosshairType.Default;

    //overlay
    public Texture2D textureOverlay;

    //overlay 3D
    public GameObject Scope3D;
    public Vector3 Scope3DLocalPosition;
    public Vector3 Scope3DScale;
    public Vector3 Scope3DRotation;

    public bool useDepthOfFieldEffect = true;

    public bool useIronSightAnimation;
    public bool enableIronSightWhileFiring;

    public float precision;
    public float precisionChangeSpeed;

    public float shootPrecisionLossSpeed;
    public float shootPrecisionRecoverySpeed;

    /// <summary>
    /// Starts at 1 and is never read by ImportDataFromXml, so only the inspector value applies.
    /// </summary>
    public float shootPrecisionExponentAdjustment = 1;

    /// <summary>
    /// These two defaults and the two modifiers below are replaced on import, and a value that
    /// fails to parse leaves 0, because float.TryParse writes 0 on failure.
    /// </summary>
    public float movePrecisionLossSpeed = 0.1f;
    public float movePrecisionRecoverySpeed = 10;
    public float jumpPrecisionSpeedModifier = 20;
    public float crouchPrecisionSpeedModifier = 20;

    /// <summary>
    /// The m_ fields are exposed through the negating properties below, while crouchPrecision has
    /// no such property and is read with its stored sign.
    /// </summary>
    public float m_jumpPrecision;
    public float crouchPrecision;
    public float m_walkPrecision;
    public float m_shootPrecision;

    public float aimPrecision;
    public float aimPrecisionChangeSpeed;

    /// <summary>
    /// The aiming values follow the same arrangement, and aimCrouchPrecision again has no negating
    /// property.
    /// </summary>
    public float m_aimJumpPrecision;
    public float aimCrouchPrecision;
    public float m_aimWalkPrecision;
    public float m_aimShootPrecision;


    // Recoil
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

    /// <summary>
    /// cameraLerpSpeed and the FOV, clip, extra-aim multiplier, sensitivity, sway and grid fields
    /// below are not set by ImportDataFromXml and keep their inspector values.
    /// </summary>
    public float cameraLerpSpeed = 5;

    public float normalFOV;
    public float aimingFOV;
    public float stageNormalFOV;
    public float stageAimingFOV;
    public float aimingEasyIn;
    public float aimingEasyOut;
    public float nearClip;

    public int shotsWithExtraPrecision;
    public float extraAimDelay;
    public float extraAim1;
    public float extraAim2;
    public float extraAimProbability1;
    public float extraAimProbability2;
    public float aimingExtraAimProbabilityMultiplier;

    public float mouseSensitivityAiming;

    public float aimingSway;

    public bool drawGrid;

    public float InertialSwaySensitivityMultiplier = 1;
    public float XSwayIntensity;
    public float XSwayMinimum;
    public float YSwayIntensity;
    public float YSwayMinimum;
    public float XSwaySpeed;
    public float YSwaySpeed;
    public float SwaySpeed;
    /// <summary>
    /// Overwritten from recoil at the end of every successful import, so an inspector value here
    /// lasts only until ImportDataFromXml returns true.
    /// </summary>
    public float CrosshairShakeAmount = 0.1f;

    /// <summary>
    /// These four fields are serialized by Unity but hidden in the inspector, and are read and
    /// written through OnHitAccuracyLoss and the three properties that follow.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    float m_onHitAccuracyLoss;

    [HideInInspector]
    [SerializeField]
    float m_onHitCameraShake;

    [SerializeField]
    [HideInInspector]
    float m_sprintAccuracyLoss;

    [SerializeField]
    [HideInInspector]
    float m_sprintAccuracyRecoverSpeed;

    /// <summary>
    /// Returns the stored value negated, so an imported jumpPrecision of 5 reads back as -5, and
    /// the five properties below follow the same rule.
    /// </summary>
    public float jumpPrecision
    {
        get
        {
            return m_jumpPrecision * -1;
        }
    }
    public float walkPrecision
    {
        get
        {
            return m_walkPrecision * -1;
        }
    }
    public float shootPrecision
    {
        get
        {
            return m_shootPrecision * -1; ;
        }
    }
    public float aimJumpPrecision
    {
        get
        {
            return m_aimJumpPrecision * -1;
        }
    }
    public float aimWalkPrecision
    {
        get
        {
            return m_aimWalkPrecision * -1;
        }
    }
    public float aimShootPrecision
    {
        get
        {
            return m_aimShootPrecision * -1;
        }
    }

    /// <summary>
    /// Plain pass-through to the hidden field, as are the three properties below.
    /// </summary>
    public float OnHitAccuracyLoss
    {
        get { return m_onHitAccuracyLoss; }
        set { m_onHitAccuracyLoss = value; }
    }

    public float OnHitCameraShake
    {
        get { return m_onHitCameraShake; }
        set { m_onHitCameraShake = value; }
    }

    public float SprintAccuracyLoss
    {
        get { return m_sprintAccuracyLoss; }
        set { m_sprintAccuracyLoss = value; }
    }

    public float SprintAccuracyRecoverSpeed
    {
        get { return m_sprintAccuracyRecoverSpeed; }
        set { m_sprintAccuracyRecoverSpeed = value; }
    }

    /// <summary>
    /// Returns false without touching any field when the section is missing or empty, and otherwise
    /// parses every key and returns true even if some values failed to parse.
    /// </summary>
    public override bool ImportDataFromXml()
    {
        Hashtable properties = GenerateHashtableFromXml("AimData");

        if (properties == null || properties.Count <= 0)
            return false;

        // Parsing uses the invariant culture, so '.' is the decimal point and ',' is accepted only
        // as a thousands separator: "1,250.5" becomes 1250.5.
        float.TryParse(properties["precision"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.precision);
        float.TryParse(properties["precisionChangeSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.precisionChangeSpeed);
        float.TryParse(properties["shootPrecisionLossSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.shootPrecisionLossSpeed);
        float.TryParse(properties["shootPrecisionRecoverySpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.shootPrecisionRecoverySpeed);
        float.TryParse(properties["movePrecisionLossSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.movePrecisionLossSpeed);
        float.TryParse(properties["movePrecisionRecoverySpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.movePrecisionRecoverySpeed);
        float.TryParse(properties["jumpPrecisionSpeedModifier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.jumpPrecisionSpeedModifier);
        float.TryParse(properties["crouchPrecisionSpeedModifier"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.crouchPrecisionSpeedModifier);

        // The keys jumpPrecision, walkPrecision and shootPrecision land in the m_ fields, so the
        // negation happens when the properties are read, not here.
        float.TryParse(properties["jumpPrecision"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.m_jumpPrecision);
        float.TryParse(properties["crouchPrecision"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.crouchPrecision);
        float.TryParse(properties["walkPrecision"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.m_walkPrecision);
        float.TryParse(properties["shootPrecision"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.m_shootPrecision);

        float.TryParse(properties["aimPrecision"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.aimPrecision);
        float.TryParse(properties["aimPrecisionChangeSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.aimPrecisionChangeSpeed);

        float.TryParse(properties["aimJumpPrecision"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.m_aimJumpPrecision);
        float.TryParse(properties["aimCrouchPrecision"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.aimCrouchPrecision);
        float.TryParse(properties["aimWalkPrecision"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.m_aimWalkPrecision);
        float.TryParse(properties["aimShootPrecision"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.m_aimShootPrecision);

        float.TryParse(properties["recoilReturnSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.recoilReturnSpeed);
        float.TryParse(properties["recoilSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.recoilSpeed);
        float.TryParse(properties["recoil"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.recoil);
        float.TryParse(properties["upRecoil"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.upRecoil);
        float.TryParse(properties["upRecoilLimit"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.upRecoilLimit);

        float.TryParse(properties["crouchRecoil"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.crouchRecoil);
        float.TryParse(properties["crouchUpRecoil"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.crouchUpRecoil);

        float.TryParse(properties["aimingRecoil"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.aimingRecoil);
        float.TryParse(properties["aimingUpRecoil"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.aimingUpRecoil);
        float.TryParse(properties["aimingUpRecoilLimit"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.aimingUpRecoilLimit);

        float.TryParse(properties["aimingRecoilReturnSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.aimingRecoilReturnSpeed);

        float.TryParse(properties["aimingCrouchRecoil"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.aimingCrouchRecoil);
        float.TryParse(properties["aimingCrouchUpRecoil"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.aimingCrouchUpRecoil);

        // int.TryParse uses the integer style, which takes no decimal point, so a value written as
        // "3.0" leaves 0.
        int.TryParse(properties["shotsWithExtraPrecision"].ToString(), out this.shotsWithExtraPrecision);
        float.TryParse(properties["extraAimDelay"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.extraAimDelay);
        float.TryParse(properties["extraAim1"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.extraAim1);
        float.TryParse(properties["extraAim2"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.extraAim2);
        float.TryParse(properties["extraAimProbability1"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.extraAimProbability1);
        float.TryParse(properties["extraAimProbability2"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.extraAimProbability2);

        // Shared scratch value that is copied into a property only when its own TryParse succeeds.
        float tempFloat;

        // Unlike the keys above, these four may be absent: a missing key becomes an empty string,
        // TryParse fails, and the hidden field keeps its previous value instead of being set to 0.
        if (float.TryParse(properties["onHitaccLoss"] == null ? string.Empty : properties["onHitaccLoss"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempFloat))
        {
            OnHitAccuracyLoss = tempFloat;
        }

        if (float.TryParse(properties["onHitCameraShake"] == null ? string.Empty : properties["onHitCameraShake"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempFloat))
        {
            OnHitCameraShake = tempFloat;
        }

        if (float.TryParse(properties["sprintAccLoss"] == null ? string.Empty : properties["sprintAccLoss"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempFloat))
        {
            SprintAccuracyLoss = tempFloat;
        }

        if (float.TryParse(properties["sprintAccRecoverSpeed"] == null ? string.Empty : properties["sprintAccRecoverSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempFloat))
        {
            SprintAccuracyRecoverSpeed = tempFloat;
        }

        // Maps recoil linearly from the range 0.2 to 0.8 onto a shake of 0.01 to 0.05, and
        // InverseLerp clamps, so recoil 0.5 gives t 0.5 and a shake of 0.03, recoil at or under
        // 0.2 gives 0.01, and recoil at or over 0.8 gives 0.05.
        float inputMin = 0.2f;
        float inputMax = 0.8f;
        float outputMin = 0.01f;
        float outputMax = 0.05f;

        float t = Mathf.InverseLerp(inputMin, inputMax, recoil);
        CrosshairShakeAmount = Mathf.Lerp(outputMin, outputMax, t);

        return true;
    }
}
