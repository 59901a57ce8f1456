/*
 * Shows the crosshair selected by type and the hit-feedback panel. Awake indexes m_crosshairList
 * by Type and caches the unit direction of each part's starting localPosition. SetCrosshair is
 * called every frame by the controller, or by Update in test mode. It activates the chosen root,
 * computes the spread and movement offsets, and places each part along its cached direction scaled
 * by the offset. Spread widens after each local shot and otherwise eases toward the requested
 * value. EnemyHit and EnemyKilled set hit state that Update turns into a fade-in, hold and
 * fade-out of the panel alpha.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class HUDCrosshairView : BallisticScreen
{
    #region Classes
    /// <summary>
    /// One crosshair layout. Precision parts follow aim spread and shake; moving parts follow the
    /// still, moving or crouching spread. Spread values are local distances from the centre.
    /// </summary>
    [Serializable]
    public class Crosshair
    {
        public AimData.CrosshairType Type;
        public GameObject Root;
        public UISprite Top;
        public UISprite Bottom;
        public UISprite Left;
        public UISprite Right;
        public List<Transform> PrecisionParts;
        public List<Transform> MovingParts;
        public List<Transform> StillParts;
        public List<UISprite> TintedSprites;
        public List<UITexture> TintedTextures;

        /// <summary>
        /// Filled in Awake in the same order as PrecisionParts and MovingParts, so index i in one
        /// list matches index i in the other.
        /// </summary>
        [HideInInspector]
        public List<Vector3> PrecisionDirections;
        [HideInInspector]
        public List<Vector3> MovingDirections;

        public float ScreenFactor;
        public float MinSpread;
        public float AdaptSpeed;
        public float StillSpread;
        public float MovingSpread;
        public float CrouchingSpread;
        public float MovingAdaptSpeed;

        public float OpenTimeAfterFiring;
        public float OpenAfterFiringFactor = 1f;
        
    }
    #endregion



    [SerializeField]
    private float m_alphaSpeed = 10f;
    [SerializeField]
    private float m_hitFeedbackDuration = 0.1f;
    [SerializeField]
    private UIPanel m_pnlHitFeedbackDefault;
    [SerializeField]
    private AnimationClip m_animKillAnimationClip;
    [SerializeField]
    private List<Crosshair> m_crosshairList;
    [SerializeField]
    private GameObject FriendMarker;

    private AimData.CrosshairType m_currentCrosshair = AimData.CrosshairType.None;

    /// <summary>
    /// Lookup by Type; if the list holds a Type twice, the later entry wins.
    /// </summary>
    private Dictionary<AimData.CrosshairType, Crosshair> m_crosshairs;

    private float m_currentAlpha = 0f;
    
    private float m_hitTimer = 0f;
    
    private bool m_hit = false;
    
    private UIPanel m_panel;
    
    private Vector3 x;

    private float m_currentOffset = 0f;
    private Color m_currentCrosshairColor = Color.black;

    private bool m_recoveringFromShot;
    /// <summary>
    /// Reset by the local shot event and advanced only inside SetCrosshair.
    /// </summary>
    private float m_timeSinceLastShot;

    private int m_framesSinceStatic;
    /// <summary>
    /// Starts at -1, so the first unchanged call after a change still takes the screen-height
    /// branch.
    /// </summary>
    private float m_lastHeight = -1.0f;

    /// <summary>
    /// A negative value means the next movement offset is set directly instead of eased.
    /// </summary>
    private float m_currentMovingOffset = -1f;

    public bool IsTesting;
	public AimData.CrosshairType TestCrossHairType;
    public float TestCrossHairOffset;
    public float TestCrossHairShaking;
    public Color TestCrossHairColor;
    public bool TestCrossHairMoving;
    public bool TestIsFriend;

    internal Transform FriendMarkerTransform
    {
        get
        {
            return FriendMarker.transform;
        }
    }

    protected override void Awake ()
    {
        base.Awake();
        m_crosshairs = new Dictionary<AimData.CrosshairType, Crosshair>();
        foreach(var crosshair in m_crosshairList)
        {
            m_crosshairs[crosshair.Type] = crosshair;
            foreach(var part in crosshair.PrecisionParts)
            {
                crosshair.PrecisionDirections.Add(part.transform.localPosition.normalized);
            }
            foreach (var part in crosshair.MovingParts)
            {
                crosshair.MovingDirections.Add(part.transform.localPosition.normalized);
            }
        }

        m_panel = GetComponent<UIPanel>();

	    ShootController.OnLocalShotFired += OnLocalShotFired;
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
		ShootController.OnLocalShotFired -= OnLocalShotFired;
    }

    private void OnLocalShotFired(ShootController p_sender)
    {
		m_timeSinceLastShot = 0f;
	}
    
    
    /// <summary>
    /// Three phases. While m_hit is set, alpha rises by m_alphaSpeed per second until it reaches 1;
    /// at 10 that takes 0.1 s. The hold timer counts down only after that. Alpha then falls back to
    /// 0.
    /// </summary>
    private void ComputeCurrentAlphaValue()
    {
        if(m_hit)
        {
            m_currentAlpha += Time.deltaTime * m_alphaSpeed;
            if(m_currentAlpha >= 1)
            {
                m_currentAlpha = 1;
                m_hit = false;
            }
        }
        else if(m_hitTimer > 0)
        {
            m_hitTimer -= Time.deltaTime;
        }
        else
        {
            m_currentAlpha -= Time.deltaTime * m_alphaSpeed;
            if(m_currentAlpha <= 0)
            {
                m_currentAlpha = 0;
            }
        }
    }
    
    
    private void SetPanelAlpha()
    {
        if(m_pnlHitFeedbackDefault.alpha == m_currentAlpha)
            return;
        m_pnlHitFeedbackDefault.alpha = m_currentAlpha;
    }
    
    
    public void EnemyHit()
    {
        m_hit = true;
        m_hitTimer = m_hitFeedbackDuration;
    }
    
    public void EnemyKilled()
    {
        m_hit = true;
        // For a kill, the hold lasts as long as the kill animation clip.
        m_hitTimer = m_animKillAnimationClip.length;
        m_pnlHitFeedbackDefault.animation.Play(m_animKillAnimationClip.name);
    }

    public void SetCrosshair(AimData.CrosshairType p_type, float p_offset = 0.0f, float p_shakeOffset = 0.0f, Color p_color = default(Color), bool p_isMoving = false, bool p_isCrouching = false, bool p_isFriend = false)
    {
        Crosshair crosshair = null;
        // An unknown type leaves crosshair null. The roots are still toggled and the friend marker
        // updated, but no part is moved.
        m_crosshairs.TryGetValue(p_type, out crosshair);

        bool changedCrosshair = false;
        if(p_type != m_currentCrosshair)
        {
            // Every root whose Type differs is deactivated, so an unknown type hides all
            // crosshairs.
            for(int i = 0; i < m_crosshairList.Count; ++i)
            {
                if(p_type != m_crosshairList[i].Type)
                    m_crosshairList[i].Root.SetActive(false);
                else
                    m_crosshairList[i].Root.SetActive(true);
                m_currentMovingOffset = -1f;
                m_currentCrosshair = p_type;
                changedCrosshair = true;
            }
        }

        if(p_isFriend)
            TweenAlpha.Begin(FriendMarker, 0.1f, 1.0f);
        else
            TweenAlpha.Begin(FriendMarker, 0.1f, 0.0f);

        if(crosshair != null)
        {
            // Example: offset 0.4 with ScreenFactor 50 gives 20, which is then raised to MinSpread
            // if it is smaller.
            float desiredOffset = p_offset * crosshair.ScreenFactor;
            desiredOffset = Mathf.Max(desiredOffset, crosshair.MinSpread);

            float crosshairOffset = m_currentOffset;
            // During the post-shot window, spread jumps to desired × OpenAfterFiringFactor with no
            // easing. For example, 20 × 1.5 gives 30.
            if (m_timeSinceLastShot < crosshair.OpenTimeAfterFiring)
            {
                m_recoveringFromShot = true;
                crosshairOffset = desiredOffset * crosshair.OpenAfterFiringFactor;
            }
            else
            {
                m_recoveringFromShot = false;
            }
            
			m_timeSinceLastShot += Time.deltaTime;

            if (m_recoveringFromShot == false)
            {
                // After switching crosshair the spread snaps to the desired value. Otherwise it
                // moves from the stored offset through MathTools.IncrementTowards with step
                // AdaptSpeed × deltaTime.
                if (changedCrosshair)
                    crosshairOffset = desiredOffset;
                else
                    crosshairOffset = MathTools.IncrementTowards(m_currentOffset, desiredOffset, crosshair.AdaptSpeed * Time.deltaTime);
            }
            // Shake is added after easing and stored in m_currentOffset, so the next frame eases
            // on from the shaken value.
            crosshairOffset += p_shakeOffset * crosshair.ScreenFactor;

            // Moving without crouching gives MovingSpread, and crouching without moving gives
            // CrouchingSpread. Both or neither give StillSpread.
            var desiredMovingOffset = (p_isMoving == true && p_isCrouching == false) ? crosshair.MovingSpread :
                                      (p_isCrouching == true && p_isMoving == false) ? crosshair.CrouchingSpread :
                                      crosshair.StillSpread;

            var crosshairMovingOffset = m_currentMovingOffset < 0f ? desiredMovingOffset : MathTools.IncrementTowards(m_currentMovingOffset, desiredMovingOffset, crosshair.MovingAdaptSpeed * Time.deltaTime);


			// Parts are moved and tinted only when an offset changed by more than 0.001 since the
			// last call or the colour differs.
			if(Mathf.Abs(m_currentOffset - crosshairOffset) > 0.001f || Mathf.Abs(m_currentMovingOffset- crosshairMovingOffset) > 0.001f || p_color != m_currentCrosshairColor)
			{
				for(int i = 0; i < crosshair.PrecisionParts.Count; ++i)
				{
					crosshair.PrecisionParts[i].transform.localPosition = crosshairOffset * crosshair.PrecisionDirections[i];
				}

                for(int j = 0; j < crosshair.MovingParts.Count; ++j)
                {
                    crosshair.MovingParts[j].transform.localPosition = crosshairMovingOffset * crosshair.MovingDirections[j];
                }

                for(int k = 0; k < crosshair.TintedSprites.Count; ++k)
                {
                    crosshair.TintedSprites[k].color = p_color;
                }

                for (int k = 0; k < crosshair.TintedTextures.Count; ++k)
                {
                    crosshair.TintedTextures[k].color = p_color;
                }

				m_framesSinceStatic = 0;
				m_panel.widgetsAreStatic = false;
			}
			else if(m_lastHeight != Screen.height)
			{
				m_lastHeight = Screen.height;
				m_framesSinceStatic = 0;
				m_panel.widgetsAreStatic = false;
			}
			else
			{
				m_framesSinceStatic++;
				// After four unchanged calls in a row, the panel is marked static so NGUI treats
				// its widgets as not moving. Any change or screen-height change clears the mark.
				if(m_framesSinceStatic > 3)
				{
					m_panel.widgetsAreStatic = true;
				}
			}
            
            m_currentOffset = crosshairOffset;
            m_currentMovingOffset = crosshairMovingOffset;
            m_currentCrosshairColor = p_color;
        }
    }



	void Update()
	{
        if(IsTesting)
        {
            // Test mode drives the crosshair from inspector values, with crouching always false.
            SetCrosshair(TestCrossHairType, TestCrossHairOffset, TestCrossHairShaking, TestCrossHairColor, TestCrossHairMoving, false, TestIsFriend);
        }
		ComputeCurrentAlphaValue();
		SetPanelAlpha();
	}
}
