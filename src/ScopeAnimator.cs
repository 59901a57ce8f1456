using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives the scope overlay: the show clip plays forward or backward for show and hide, idle and
/// walk blend additively, and shoot and shake clips play on their own layers.
/// </summary>
public class ScopeAnimator : MonoBehaviour
{
	/// <summary>
	/// Gets a value indicating whether this scope is currently showing.
	/// </summary>
	public bool IsShowing { get; private set; }

	/// <summary>
	/// Gets a value indicating whether this scope is currently hiding.
	/// </summary>
	public bool IsHiding { get; private set; }

	/// <summary>
	/// Gets a value indicating whether this scope is visible.
	/// </summary>
	public bool IsVisible{
		// Stays true while the show clip is still partway, including during a hide.
		get { return IsShowing || m_showState.time > 0.001f; }
	}

	/// <summary>
	/// Gets a value indicating whether this scope is completely visible.
	/// </summary>
	public bool IsCompletelyVisible{
		get { return m_showState.time > 0.99f; }
	}

	/// <summary>
	/// Gets the show progress (between 0 and 1).
	/// </summary>
	public float ShowProgress{
		get { return Mathf.Clamp01( m_showState.normalizedTime ); }
	}

    AnimationState m_showState;
    AnimationState m_idleState;
    AnimationState m_walkState;

	List<AnimationState> m_shakeStates;
	List<AnimationState> m_shootStates;

	List<Animation> m_invisibleAnimations;
	
	float m_walkWeight;
	int m_currentShoot;

	float m_notVisibleTimer;

	void Awake()
	{
		// Get the main animation states
		m_showState = GetComponent<Animation>()["show"];
		m_idleState = GetComponent<Animation>()["idle"];
		m_walkState = GetComponent<Animation>()["walk"];

		// Get all the shake animation states and "shoot" animations states
		m_shakeStates = new List<AnimationState>();
		m_shootStates = new List<AnimationState>();
		// Each shoot clip gets its own layer from 20 upward so consecutive kicks can overlap
		// instead of cutting each other off.
		int shootLayer = 20;
		foreach( AnimationState state in animation ){
			if( state.name.Contains("shake") ){
				// All shake clips share layer 50, so a new hit shake stops the running one via
				// StopSameLayer.
				state.layer = 50;
				m_shakeStates.Add( state );
			}
			if( state.name.Contains("shoot") ){
				state.layer = shootLayer++;
				state.blendMode = AnimationBlendMode.Additive;
				m_shootStates.Add( state );
			}
		}
		
        m_idleState.weight = 0;
        m_walkState.weight = 0;

		// Force the blend mode of idle and walk states to additive
        m_idleState.blendMode = AnimationBlendMode.Additive;
        m_walkState.blendMode = AnimationBlendMode.Additive;

		ShootController.OnLocalShotFired += OnLocalShotFired;


		if( !LocalCharacter.OFFLINE_MODE ){
			NetworkManager.networkManager.gameController.onUserHit += OnUserHit;
		}

		m_invisibleAnimations = new List<Animation>();
		foreach( Animation anim in GetComponentsInChildren<Animation>(true) ){
			if( anim["invisible"] != null ){
				// Camouflage animators are collected even if inactive, so ActivateCamouflage
				// reaches disabled children too.
				anim.enabled = true;
				m_invisibleAnimations.Add(anim);
			}
		}

		foreach( Renderer ren in GetComponentsInChildren<Renderer>(true) ){
			if( ren.material.HasProperty("_Team") ){
				// Shader value 0 for the blue team, 1 for any other team.
				ren.material.SetFloat( "_Team", LocalCharacter.Instance.team == Team.MFA ? 0 : 1 );
			}
		}
    }

	public void ActivateCamouflage(){
		foreach( Animation anim in m_invisibleAnimations ){
			anim.Play("invisible");
		}
	}

	public void DeactivateCamouflage(){
		foreach( Animation anim in m_invisibleAnimations ){
			anim.Play("visible");
		}
	}

	void OnDestroy()
	{
		ShootController.OnLocalShotFired-=OnLocalShotFired;
		if( !LocalCharacter.OFFLINE_MODE ){
			NetworkManager.networkManager.gameController.onUserHit -= OnUserHit;
		}
	}

	void OnUserHit( UserHitEvent p_event ){
		// Shakes and kicks only play once the scope is almost fully shown.
		if( !IsCompletelyVisible )return;
		if( p_event.victimGameClientId == LocalCharacter.Instance.gameClient.gameClientId ){
			animation.Play( m_shakeStates[ Random.Range(0, m_shakeStates.Count) ].name, PlayMode.StopSameLayer );
		}
	}

	void OnLocalShotFired( ShootController p_sender ){
		if( !IsCompletelyVisible )return;
		if( IsVisible ){
			animation.Play( m_shootStates[m_currentShoot].name, PlayMode.StopSameLayer );
			// Shoot clips are cycled round-robin across their layers.
			m_currentShoot=(m_currentShoot+1)%m_shootStates.Count;
		}
	}

    public void Show( float p_duration )
    {
		m_showState.time = Mathf.Clamp01(m_showState.time);
		float timeLeft = m_showState.length-m_showState.time;
		// Speed is scaled so the remaining part of the clip takes p_duration: from time 0.4 of a
		// 1s clip with duration 0.2, speed is 0.6/0.2 = 3.
		m_showState.speed = timeLeft/p_duration;
		m_showState.weight = 1;
        
        IsShowing = true;

        gameObject.SetActive( true );
        animation.Play( m_showState.name );
		m_idleState.enabled = true;
		m_walkState.enabled = true;
    }

	public void Hide( float p_duration ){
		m_showState.time = Mathf.Clamp01(m_showState.time);
		float timeLeft =  m_showState.time;
		// Floor avoids a division by zero when already hidden.
		if( timeLeft < 0.001f ){
			timeLeft = 0.001f;
		}
		// Negative speed plays the show clip backward to hide it.
		m_showState.speed = -timeLeft/p_duration;
		m_showState.weight = 1;

        IsHiding = true;
    }

	void Update()
	{
		if( IsShowing ){
            // A reverse speed means a Hide call has overridden the show.
            if( m_showState.normalizedTime == 1 || m_showState.speed < 0 )
            {
                IsShowing = false;
            }
        }
        if( IsHiding ){
            if( m_showState.normalizedTime == 0 || m_showState.speed > 0 )
            {
                IsHiding = false;
            }
		}

		// Update the walk weight
		if( LocalCharacter.Instance.localCharacterMovement.isMoving ){
			// Walk blend moves at 3 per second, so a full switch between idle and walk takes about
			// a third of a second.
			m_walkWeight = MathTools.IncrementTowards( m_walkWeight, 1f, 3f*Time.deltaTime );
		}else{
			m_walkWeight = MathTools.IncrementTowards( m_walkWeight, 0f, 3f*Time.deltaTime );
		}

		m_walkState.weight = m_walkWeight;
		m_idleState.weight = 1f-m_walkWeight;

        m_walkState.speed = m_idleState.speed = 1;

		if( IsVisible ){
			m_notVisibleTimer = 0;
		}else{
			m_notVisibleTimer += Time.deltaTime;
		}

		// Deactivated after five seconds without being visible; Show reactivates it.
		if( m_notVisibleTimer > 5 ){
			gameObject.SetActive( false );
		}


		if( IsCompletelyVisible ){
			// Moved to the top layer while in transition so it overrides the other layers, and
			// back to layer 0 once fully shown.
			m_showState.layer=0;
		}else{
			m_showState.layer=100;
		}
	}
}
