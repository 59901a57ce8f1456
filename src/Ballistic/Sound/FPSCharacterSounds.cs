/*
 * Plays the owning character's sounds from its per-frame state and from network game events, and
 * shapes its audio with a low-pass filter. Update counts down the hit throttle, raises the filter
 * cutoff, times footsteps and plays crouch, jump and land sounds when the matching state changes
 * from false to true since the last frame. HandleUserHit and HandleOnDie run from game controller
 * events subscribed in Initialize and removed in OnDisable, both only outside offline mode.
 * Initialize must run before Update, because m_Character is set there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.weapon;

namespace Ballistic.Sound
{
	public class FPSCharacterSounds : MonoBehaviour {
		public float HitSoundDelay = 1.5f;//in seaconds
		/// <summary>
		/// Hertz added to the filter cutoff per second by ControlReverbEffect.
		/// </summary>
		public float ReverbEffectDecaySpeed = 2.0f;
		/// <summary>
		/// Cutoff the filter jumps to half a second after an explosive hit.
		/// </summary>
		public float LowPassCutOffFrequency = 2000.0f;
		/// <summary>
		/// Compared with GetEnergyRatio: at or below it the low-health alert may play once, and a
		/// later hit above it arms the alert again.
		/// </summary>
		public float MinLifeToPlayAlert;
		
		public AudioLowPassFilter LowPassFilter;
		/// <summary>
		/// Set through SetSkinSoundPack; picks the voice used for hit, death and low-health sounds.
		/// </summary>
		private SkinSoundPackDefinition.SkinSoundPackType m_currentSkinSoundPack;
		
		private FPSCharacter m_Character;
		private float m_StepsTimer;
		private SoundEffect m_FootStepSoundToPlay;
		private float m_HitTimer;
		/// <summary>
		/// One-shot flags: each alert plays once, then stays off until the condition clears on a
		/// later hit.
		/// </summary>
		private bool canPlayLowHealthSound;
		private bool canPlayGoBallisticSound;
	
		/// <summary>
		/// States from the previous frame, kept so that sounds fire on changes and not on every
		/// frame a state holds.
		/// </summary>
		private bool m_characterWasCrouching;
		private bool m_characterWasJumping;
		private bool m_characterWasGrounded;
		
		void Initialize()
		{
			m_Character = GetComponent<FPSCharacter>();
			canPlayLowHealthSound = true;
			canPlayGoBallisticSound = true;
			
			// The event subscriptions run only when online; OnDisable checks the same condition
			// before removing them.
			if(!LocalCharacter.OFFLINE_MODE){
				NetworkManager.networkManager.gameController.onUserHit += HandleUserHit;
				NetworkManager.networkManager.gameController.onDie += HandleOnDie;
			}
			audio.volume = 1.0f;
		}
		
		public void SetSkinSoundPack(SkinSoundPackDefinition.SkinSoundPackType p_soundPack) 
		{
			m_currentSkinSoundPack = p_soundPack;
		}
		
		void HandleOnDie (DieEvent p_event)
		{
			// Plays the death sound only for the local player's death with a non-null killer.
			if(p_event.killer != null && p_event.Sender.isMe) {
				SoundManager.Instance.PlayPlayerDeathSound(m_currentSkinSoundPack);
			}
		}
		
		void OnDisable()
		{
			if(!LocalCharacter.OFFLINE_MODE){
				NetworkManager.networkManager.gameController.onUserHit -= HandleUserHit;
				NetworkManager.networkManager.gameController.onDie -= HandleOnDie;
				SoundManager.Instance.StopPlayerLowHealthSound(m_currentSkinSoundPack);
			}
			StopAllCoroutines();
		}
		
		void Update () {

			// Can go slightly below zero; HandleUserHit treats any value at or below zero as
			// ready.
			if(m_HitTimer > 0) {
				m_HitTimer -= Time.deltaTime;
			}
			ControlReverbEffect();	
			PlayFootstepSounds();
			ControlCapturePointSound();
			PlayJumpAndCrouchSounds();
			
			
		}

		private void PlayJumpAndCrouchSounds()
		{
			bool characterIsCrouching = m_Character.state.GetState(PlayerState.State.IsCrouching);
			bool characterIsJumping = m_Character.state.GetState(PlayerState.State.IsJumping);
			bool characterIsGrounded = m_Character.state.GetState(PlayerState.State.IsGrounded);
				
			// Example: crouching false last frame and true now plays one crouch sound, while
			// holding crouch plays none.
			if(!m_characterWasCrouching && characterIsCrouching) {
				SoundManager.Instance.PlayPlayerCrouchSound(transform);
			}
			
			if(!m_characterWasJumping && characterIsJumping) {
				SoundManager.Instance.PlayPlayerJumpSound(transform);
			}

			if(!m_characterWasGrounded && characterIsGrounded) {
				SoundManager.Instance.PlayPlayerLandSound(transform, GetGroundTag());		
			}

			// Saved only after all three checks, so each check compares against the previous
			// frame.
			m_characterWasCrouching = characterIsCrouching;
			m_characterWasJumping = characterIsJumping;
			m_characterWasGrounded = characterIsGrounded;
		}
		
		private void ControlCapturePointSound()
		{
			if(m_Character is LocalCharacter) {
			}
		}
		
		private void ControlReverbEffect()
		{
			if(LowPassFilter == null) {
				return;
			}
			// Once the cutoff reaches 22000 the filter is switched off. At a speed of 2, a frame
			// of 0.02 s raises the cutoff by 0.04 Hz.
			if(LowPassFilter.cutoffFrequency < 22000.0f) {
				LowPassFilter.cutoffFrequency += Time.deltaTime * ReverbEffectDecaySpeed;
			}
			else {
				LowPassFilter.enabled = false;
			}
		}
		
		private string GetGroundTag()
		{
			RaycastHit hit;
			// The ray starts one unit above the pivot and is 1.2 long, so it finds ground up to
			// 0.2 below the pivot. Returns that collider's tag, or null if nothing is hit.
			if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 1.2f, World.AllShootableLayers)) {
				string terrainTag = hit.collider.tag;
				return terrainTag;
			}
			
			return null;
		}
		
		void PlayFootstepSounds()
		{
			//Check for footstep sounds
			if(m_StepsTimer>0)
			{
				m_StepsTimer -= Time.deltaTime;
			}
			else 
			{
				if(!m_Character.state.GetState(PlayerState.State.IsMoving))
					return;

				if(!m_Character.state.GetState(PlayerState.State.IsGrounded))
					return;
					
					string terrainTag = GetGroundTag();

					if(terrainTag != null)
					{
						bool isSprinting = m_Character.state.GetState(PlayerState.State.IsSprinting);

						SoundManager.Instance.PlayFootstepSound(terrainTag, m_Character.Skills.GetFootstepSound(), transform, isSprinting);
						
						// The step interval is chosen with sprinting first, then crouching, then
						// normal.
						if(m_Character.state.GetState(PlayerState.State.IsSprinting))
							m_StepsTimer = SingletonBehaviour<PlayerSounds>.Instance.SprintStepInterval;
						else if(m_Character.state.GetState(PlayerState.State.IsCrouching))
							m_StepsTimer = SingletonBehaviour<PlayerSounds>.Instance.CrouchStepInterval;
						else 
							m_StepsTimer = SingletonBehaviour<PlayerSounds>.Instance.NormalStepInterval;

					}
			}
		}
		
		private void HandleUserHit (UserHitEvent p_event)
		{
			// Reacts only when this character is the victim and belongs to the local player.
			if(p_event.victimGameClientId == m_Character.ownerID && p_event.victimGameClient.isMe) { 
				if(!canPlayLowHealthSound && m_Character.GetEnergyRatio() > MinLifeToPlayAlert) {
					canPlayLowHealthSound = true;
				}
				if(!canPlayGoBallisticSound && !m_Character.isBallistic) {
					canPlayGoBallisticSound = true;
				}
				
				// Throttles the hit vocal to at most one per HitSoundDelay.
				if(m_HitTimer <= 0) {
					SoundManager.Instance.PlayPlayerHitVocalSound(m_currentSkinSoundPack);
					m_HitTimer = HitSoundDelay;
				}
				
				// On a single hit, the go-ballistic sound takes priority and blocks the low-health
				// alert.
				bool hasPlayedSpecialOnHitSound = false;
				
				if(canPlayGoBallisticSound && m_Character.isBallistic) { 
					canPlayGoBallisticSound = false;
					SoundManager.Instance.PlayPlayerGoBallisticSound();
					hasPlayedSpecialOnHitSound = true;
				}
				if(canPlayLowHealthSound && !hasPlayedSpecialOnHitSound && m_Character.GetEnergyRatio() <= MinLifeToPlayAlert) {
					canPlayLowHealthSound = false;
					SoundManager.Instance.PlayPlayerLowHealthSound(m_currentSkinSoundPack);
				}

				if(p_event.weaponCategory == WeaponCategory.Explosive || p_event.weaponCategory == WeaponCategory.GrenadeLauncher){
					StartCoroutine(ExplosionLowPassEffect());
				}
			}
				
			// Confirms every hit the local player lands, whichever character receives the event.
			if(p_event.Sender.isMe){
				SoundManager.Instance.PlayPlayerHitConfirmationSound();
			}
				
			// Plays the impact at the victim, found as the local character or through the network
			// list by session id.
			if(p_event.victimGameClientId == m_Character.ownerID) {
				FPSCharacter victimCharacter = null;
				if(p_event.victimGameClient.isMe) {
					victimCharacter = LocalCharacter.Instance;
				}
				else {
					victimCharacter = NetworkCharacterList.Instance.GetCharacterFromSessionId(p_event.victimGameClientId);
				}
			
				bool isRifleCategory = false;
				switch(p_event.weaponCategory) {
					case WeaponCategory.AssaultRifle: case WeaponCategory.LightMachineGun: case WeaponCategory.MachinePistol: 
					case WeaponCategory.SubMachineGun: case WeaponCategory.DualWield:
					isRifleCategory = true;
					break;
				}
				SoundManager.Instance.PlayPlayerHitImpactSound(victimCharacter.transform, isRifleCategory);
			}
		
		}
		
		/// <summary>
		/// Waits half a second, then drops the cutoff. ControlReverbEffect raises it again each
		/// frame. StopAllCoroutines in OnDisable cancels a pending run.
		/// </summary>
		private IEnumerator ExplosionLowPassEffect()
		{
			yield return new WaitForSeconds(0.5f);
			if(LowPassFilter != null) { 
				LowPassFilter.enabled = true;
				LowPassFilter.cutoffFrequency = LowPassCutOffFrequency;
			}
		}
	}
}
