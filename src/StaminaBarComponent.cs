/*
 * Shows a stamina bar for the local character that fades in while stamina drops and fades out
 * after a pause. A start-up coroutine waits for the local character, subscribes to its stamina
 * events and sizes the bar. Update then polls the character's stamina each frame. Falling stamina
 * drives ShowBar, and idling past the stay time drives HideBar. AdjustBarAlpha eases the panel
 * alpha between the two.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StaminaBarComponent : MonoBehaviour {
	
	[SerializeField]
	private float m_maxBarScale;
	[SerializeField]
	private float m_minBarScale;
	[SerializeField]
	private float m_maxStamina;
	[SerializeField]
	private float m_barVanishDuration;
	[SerializeField]
	private float m_barAppearDuration;
	[SerializeField]
	private float m_barStayDuration;
	[SerializeField]
	private UISprite m_barFillSprite;
	[SerializeField]
	private List<UITweener> m_barTweens;
	[SerializeField]
	private UITweener m_emptyTween;
	[SerializeField]
	private Transform m_barStretcher;
	[SerializeField]
	private UIPanel m_barAlphaPanel;
	
	/// <summary>
	/// The bar is scaled by the total stamina and filled by the current stamina as a fraction of
	/// that total.
	/// </summary>
	private float m_totalStamina;
	private float m_currentStamina;
	private float m_lastTotalStamina;
	private float m_barAlpha;
	
	private float m_lastKnownStamina = 0f;
	private float m_barTimer = 0f;
	private float m_barStayTimer = 0f;
	private bool m_isUsingStamina = false;
	private bool m_isRechargingStamina = false;
	
	private bool m_shouldVanish = false;
	private bool m_shouldAppear = false;
	/// <summary>
	/// Flips after every failed use so the empty tween alternates between forward and reverse play.
	/// </summary>
	private bool m_errorTweenDirection = true;
	// Use this for initialization
	void Start () {
		StartCoroutine(FirstSpawnCR());
	}
	
	/// <summary>
	/// Polls once per frame until LocalCharacter.Instance exists. Update reads that instance on
	/// every frame.
	/// </summary>
	IEnumerator FirstSpawnCR() {
		while(LocalCharacter.Instance == null) yield return null;
		LocalCharacter.Instance.localCharacterMovement.onStaminaUseAttempt += StaminaUnavailable;
		LocalCharacter.Instance.localCharacterMovement.onStaminaDepleted += StaminaEnded;
		LocalCharacter.Instance.localCharacterMovement.onStaminaRecharged += StaminaRecharged;
		SetupBar(LocalCharacter.Instance.localCharacterMovement.totalStamina);
		yield return null;
	}
	
	private void StaminaRecharged() {
		// Recharge ends the lock that keeps the bar visible, so it can fade out again.
		BlackenBar(false);
		m_isRechargingStamina = false;
	}
	
	private void StaminaEnded() {
		// Depletion locks the bar visible until StaminaRecharged clears the flag.
		BlackenBar(true);
		m_isRechargingStamina = true;
	}
	
	public void SetupBar(float p_totalStamina) {
		m_totalStamina = p_totalStamina;
		m_currentStamina = p_totalStamina;
		m_lastKnownStamina = p_totalStamina;
		m_lastTotalStamina = p_totalStamina;
		// Lerp clamps t, so a total above m_maxStamina gives the largest scale. With min 0.5, max
		// 1.5, maxStamina 100 and total 50, t is 0.5 and the scale is 1.0.
		float t = p_totalStamina/m_maxStamina;
		float barScale = Mathf.Lerp(m_minBarScale, m_maxBarScale, t);
		m_barStretcher.localScale = new Vector3(barScale, m_barStretcher.localScale.y, m_barStretcher.localScale.z);
		
		// Any re-setup refills the bar and undoes the darkening.
		SetBarFill(1f);
		BlackenBar(false);
	}
	
	public void SetStamina(float p_currentStamina) {
		m_currentStamina = p_currentStamina;
		SetBarFill(m_currentStamina/m_totalStamina);
	}
	
	public void BlackenBar(bool p_forward) {
		foreach(UITweener ut in m_barTweens) {
			ut.Play(p_forward);
		}
	}
	
	private void SetBarFill(float p_percent) {
		m_barFillSprite.fillAmount = p_percent;
	}
	
	// Update is called once per frame
	void Update () {
		// A change in the character's total stamina re-runs SetupBar, which rescales and refills
		// the bar.
		if( !Mathf.Approximately(m_lastTotalStamina, LocalCharacter.Instance.localCharacterMovement.totalStamina) ) {
			SetupBar(LocalCharacter.Instance.localCharacterMovement.totalStamina);
		}
		
		// Only a drop since last frame counts as use, so steady or rising stamina lets the stay
		// timer run.
		if(m_lastKnownStamina > LocalCharacter.Instance.localCharacterMovement.currentStamina) {
			m_isUsingStamina = true;
			m_barStayTimer = 0f;
		}
		else m_isUsingStamina = false;
		
		// Fill is only refreshed while the bar is at least partly visible.
		if(m_barAlphaPanel.alpha > 0f) {
			SetStamina(LocalCharacter.Instance.localCharacterMovement.currentStamina);
		}
		
		if(m_shouldVanish || m_shouldAppear) {
			m_barTimer += Time.deltaTime;
			AdjustBarAlpha();
		}
		
		//Bar appears
		if(m_isUsingStamina && m_barAlpha < 1f && !m_shouldAppear) {
			ShowBar();
		}
		
		if(!m_isUsingStamina) {
			// While recharging after depletion, the timer is frozen and the bar is not hidden.
			if(m_barStayTimer < m_barStayDuration && !m_isRechargingStamina) {
				m_barStayTimer += Time.deltaTime;
			}
			else {
				if(!m_shouldVanish && !m_isRechargingStamina && m_barAlpha > 0f) {
					HideBar();
				}
			}
		}
		
		m_lastKnownStamina = LocalCharacter.Instance.localCharacterMovement.currentStamina;
	}
	
	private void StaminaUnavailable() {
		m_emptyTween.Play(m_errorTweenDirection);
		m_errorTweenDirection = !m_errorTweenDirection;
	}
	
	private void ShowBar() {
		// Starts the timer where the current alpha already is, so the fade continues smoothly.
		// With alpha 0.4 and an appear time of 0.5, the timer becomes 0.2 and Lerp(0,1,0.2/0.5)
		// gives 0.4.
		m_barTimer = m_barAlpha * m_barAppearDuration;
		m_shouldVanish = false;
		m_shouldAppear = true;
	}
	
	private void HideBar() {
		// Mirrors ShowBar for fading out. With alpha 0.4 and a vanish time of 1, the timer becomes
		// 0.6 and Lerp(1,0,0.6) gives 0.4.
		m_barTimer = (1f-m_barAlpha) * m_barVanishDuration;
		m_shouldVanish = true;
		m_shouldAppear = false;
	}
	
	private void AdjustBarAlpha() {
		if(m_shouldVanish) {
			m_barAlpha = Mathf.Lerp(1f, 0f, 
				m_barTimer/m_barVanishDuration);
			
			// Lerp clamps t at 1, so once the timer passes the duration the alpha is exactly 0 and
			// the fade ends.
			if(m_barAlpha == 0f)
			{
				m_shouldVanish = false;
				m_barTimer = 0f;
			}
		}
		
		if(m_shouldAppear) {
			m_barAlpha = Mathf.Lerp(0f, 1f, 
				m_barTimer/m_barAppearDuration);
			
			if (m_barAlpha == 1f) {
				m_shouldAppear = false;
				// Reaching full alpha restarts the stay countdown.
				m_barStayTimer = 0f;
				m_barTimer = 0f;
			}
		}
		
		m_barAlphaPanel.alpha = Mathf.Lerp(0f, 1f, m_barAlpha);
	}
}
