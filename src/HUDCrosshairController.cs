/*
 * Drives the crosshair view every frame from the local character's aim controller. It picks the
 * aiming or default crosshair type, turns precision into a spread offset, and adds a shake that
 * rises and then falls after each local shot. When the type is None it tints the crosshair by the
 * targeted character. Start also subscribes to game-controller hit and death events and to local
 * shots. Hits and kills made by the local player are forwarded to the view as hit feedback.
 */
using UnityEngine;
using com.branevia.platform;


public class HUDCrosshairController : BallisticScreenController 
{
	protected HUDCrosshairView m_view
	{
		get { return base.m_view as HUDCrosshairView; }
	}
	
	protected override string Path
	{
		get { return "_hud_crosshair"; }
	}


    /// <summary>
    /// Seconds since the last local shot; it is reset by the shot event and drives the shake curve.
    /// </summary>
    private float m_shakingCrosshairTimer = 0f;

    private void OnLocalShotFired(ShootController obj)
    {
        m_shakingCrosshairTimer = 0f;
    }
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		NetworkManager.networkManager.gameController.onDie += HandlePlayerDeath;
		NetworkManager.networkManager.gameController.onUserHit += HandlePlayerHit;
	    ShootController.OnLocalShotFired += OnLocalShotFired;
        
	}
	
	private void HandlePlayerHit(UserHitEvent p_userHitEvent)
	{
		// Shows hit feedback only when the local player is the shooter, is not the victim, and is
		// spawned.
		if(p_userHitEvent.Sender.isMe == false ||
			p_userHitEvent.victimGameClient.isMe == true ||
			UserProfile.LocalGameClient.spawned == false)
			return;
		m_view.EnemyHit();
	}
	
	private void HandlePlayerDeath(DieEvent p_userDieEvent)
	{
		// Here Sender is the dying player, so feedback shows only when the local player killed
		// someone else.
		if(p_userDieEvent.killer.isMe == false ||
			p_userDieEvent.Sender.isMe == true ||
			UserProfile.LocalGameClient.spawned == false)
			return;
		m_view.EnemyKilled();
	}

	
	private void UpdateSystemCrossHair() 
	{
		if(LocalCharacter.Instance == null)
		{
		    return;
		}
 
        var aimController = LocalCharacter.Instance.currentWeapon.aimController;
        // A precision below 0.001 sends nothing, so the view keeps its previous state.
        if(aimController.CurrentPrecision < 0.001f)
        {
            return;
        }

        var crosshair = aimController.isAiming ? aimController.aimData.aimingCrosshair : aimController.aimData.defaultCrosshair;
        // Precision 100 gives offset 0; precision 60 gives 0.4.
        var offset = (100.0f - aimController.CurrentPrecision) * 0.01f;

	    float shakeOffset = 0f;
	    Color color = new Color(0.4745098f, 0.62352943f, 0.5686275f);
	    m_shakingCrosshairTimer += Time.deltaTime;

	    // t is the timer divided by the shorter of 0.3 s and LastFireRateTimer, clamped to 0–1.
	    // Shake rises as sqrt(2t) times the factor up to t = 0.5, then falls as 1 − sqrt(2(t −
	    // 0.5)). Example with a 0.2 s window: timer 0.05 gives t = 0.25, so 0.707 × factor. Timer
	    // 0.15 gives t = 0.75, so 0.293 × factor.
	    var normalizedShakingDecalage = Mathf.Clamp01(m_shakingCrosshairTimer / Mathf.Min(0.3f, aimController.shootController.LastFireRateTimer));
	    var shakeFactor = aimController.aimData.CrosshairShakeAmount;
        if (normalizedShakingDecalage < 0.5f)
	    {
	        normalizedShakingDecalage = Mathf.Pow(2 * normalizedShakingDecalage, 0.5f);
	        shakeOffset = normalizedShakingDecalage * shakeFactor;
	    }
	    else
	    {
            normalizedShakingDecalage = Mathf.Pow(2 * (normalizedShakingDecalage - 0.5f), 0.5f);
            shakeOffset = (1 - normalizedShakingDecalage) * shakeFactor;
	    }
		
		
		// The friend flag is sent for any targeted non-enemy, whatever the crosshair type; the
		// colour override below applies only to type None.
		bool isFriend = false;
		FPSCharacter targetedCharacter = EnvironmentAwarenessSystem.GetCharacterTargetedByLocalPlayer();
		if(targetedCharacter != null && targetedCharacter.IsEnemy == false)
		{
			isFriend = true;
		}
		
		if(crosshair == AimData.CrosshairType.None && targetedCharacter != null)
		{
			if(targetedCharacter.IsEnemy)
			{
				color = new Color(0.9490196f, 0.21568628f, 0.11764706f);
			}
			else
			{
				color = new Color(0.11764706f, 0.9490196f, 0.6862745f);
			}
		}
		
        m_view.SetCrosshair(crosshair, offset, shakeOffset, color, LocalCharacter.Instance.state.GetState(PlayerState.State.IsMoving), LocalCharacter.Instance.state.GetState(PlayerState.State.IsCrouching), isFriend);
	}
	
	private void Update()
	{
		if(m_view == null)
		{
			return;
		}

		UpdateSystemCrossHair();
	}
	
}
