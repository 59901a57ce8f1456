/*
 * Drives a RadialBlur on this camera's object when explosions happen nearby. Each trigger starts a
 * coroutine: a projectile-explode signal uses EffectMultiplierIfNotHit, an online explosive hit on
 * the local character uses full strength, and an editor test point does too. Coroutines raise
 * static strength and width values each frame by taking the maximum. Update pushes them into the
 * blur and zeroes them, so overlapping explosions combine by maximum instead of adding up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ballistic.Signalling;
using Ballistic.Signals.Weapons;
using com.branevia.ballistic.model.item.game.weapon;

public class GrenadeExplosionEffect : MonoBehaviour
{
	public float MinDistance;
	
	public float MaxDistance;
	
	public float MinBlurStrength;
	
	public float MaxBlurStrength;
	
	public AnimationCurve BlurStrengthCurve;
	
	public float MinBlurWidth;
	
	public float MaxBlurWidth;
	
    public AnimationCurve BlurWidthCurve;
	
	public Transform TestGrenadePoint;
	
	public bool TestGrenade;
	
	private RadialBlur m_radialBlur;
	
	private Vector3 m_lastOrigin;
	
	/// <summary>
	/// Static, so every instance's coroutines feed the same per-frame maximum.
	/// </summary>
	private static float m_blurStrength;
	
	private static float m_blurWidth;
	
	public float EffectMultiplierIfNotHit = 0.5f;

    // Effect e.g. explodes near the player, in the distance >MaxDistance the effect will not even fire
	private IEnumerator DoEffectCR(Vector3 p_explosionOrigin, float p_multiplier = 1f)
	{
		// Distance is checked only at the start; later frames re-measure it and fade the effect
		// through distanceFactor.
		if (Vector3.Distance(p_explosionOrigin, transform.position) > MaxDistance)
		{
			yield break;
		}
		
		// Runs for the later last-key time of the two curves plus 0.1 seconds.
		float totalTime = Mathf.Max(BlurStrengthCurve.keys[BlurStrengthCurve.keys.Length - 1].time,
            BlurWidthCurve.keys[BlurWidthCurve.keys.Length - 1].time);
		
		float time = 0;
		
		// The most recently started explosion decides where the blur is centered.
		m_lastOrigin = p_explosionOrigin;
		
		while (time < (totalTime + 0.1f))
		{
			// compute how close the explosion point and the player are
			float distanceFactor = Mathf.InverseLerp(MaxDistance, MinDistance, Vector3.Distance(p_explosionOrigin, transform.position));

            // Compute the blur according to the animation curve
			float strengthFactor = p_multiplier * distanceFactor * BlurStrengthCurve.Evaluate(time);
			float widthFactor = p_multiplier * distanceFactor * BlurWidthCurve.Evaluate(time);
			
			// Linear interpolate according to the distance
			float strength = Mathf.Lerp(MinBlurStrength, MaxBlurStrength, strengthFactor);
			float width = Mathf.Lerp(MinBlurWidth, MaxBlurWidth, widthFactor);
			// Combined with other running coroutines by maximum; Update resets both values after
			// applying them.
			m_blurStrength = Mathf.Max(m_blurStrength, strength);
			m_blurWidth = Mathf.Max(m_blurWidth, width);
			
			// Update the time
			time += Time.deltaTime;
			
			yield return null;
		}
	}
	
	private void Start()
	{
		m_radialBlur = GetComponent<RadialBlur>();

		// Hit events exist only online; OnDestroy unsubscribes under the same condition.
		if (!LocalCharacter.OFFLINE_MODE)
		{
			NetworkManager.networkManager.gameController.onUserHit += OnUserHit;
		}

        Signal<OnProjectileExplodeData>.AddListener(HandleOnProjectileExplode);
	}
	
	private void OnDestroy()
	{
		if (!LocalCharacter.OFFLINE_MODE)
		{
			NetworkManager.networkManager.gameController.onUserHit -= OnUserHit;
		}

        Signal<OnProjectileExplodeData>.RemoveListener(HandleOnProjectileExplode);
	}

	private void HandleOnProjectileExplode(OnProjectileExplodeData p_data)
	{
        // OnDestroy special case
        if (this == null)
        {
            return;
        }

        if (gameObject == null)
        {
            return;
        }

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(DoEffectCR(p_data.ExplosionPoint, EffectMultiplierIfNotHit));
	}
	
	private void OnUserHit(UserHitEvent p_hit)
	{
        if (LocalCharacter.Instance != null
            && p_hit.victimGameClientId == LocalCharacter.Instance.gameClient.gameClientId
            && p_hit.weaponCategory == WeaponCategory.Explosive)
        {
            StartCoroutine(DoEffectCR(p_hit.shooterPosition, 1));
        }
	}
	
	private void Update()
	{
		if (TestGrenadePoint != null)
		{
            if (TestGrenade || (Application.isEditor && Input.GetKeyDown(KeyCode.P)))
			{
                TestGrenade = false;

                StartCoroutine(DoEffectCR(TestGrenadePoint.position, 1));
			}
		}
		
		// The blur is switched off once both values fall under 0.01, which happens when no
		// coroutine wrote this frame.
		if ((m_blurStrength < 0.01f) && (m_blurWidth < 0.01f))
		{
            m_radialBlur.enabled = false;
		}
		else
		{
			m_radialBlur.enabled = true;
			
			// The explosion's world position becomes the blur center, clamped to the visible
			// screen range 0..1.
			Vector3 gPos = camera.WorldToViewportPoint(m_lastOrigin);
			
			m_radialBlur.X_Screen = Mathf.Clamp01(gPos.x);
			m_radialBlur.Y_Screen = Mathf.Clamp01(gPos.y);
			m_radialBlur.blurStrength = m_blurStrength;
			m_radialBlur.blurWidth = m_blurWidth;

            // Reset blur values for next frame
			m_blurStrength = m_blurWidth = 0;
		}
	}
}
