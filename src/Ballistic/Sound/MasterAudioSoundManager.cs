/*
 * Plays game sounds through MasterAudio in response to SoundManager overrides and the
 * weapon-initialized signal. Each sound name is built by joining a weapon, ground, tag or pack
 * name with fixed suffixes, then played at the listener, at a point, or following a transform.
 * Weapon-specific sounds go through a MasterAudioWeaponSoundManager that is created and reset in
 * Awake, reset again after each level load, and set up per weapon when OnWeaponInitialized fires.
 * Other sounds are first checked against MasterAudio's child objects, with the result cached, so
 * names without a matching child are skipped silently. Awake must run before any handler, since it
 * creates both helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ballistic.Signals.Weapons;
using Ballistic.Signals.Environment;

namespace Ballistic.Sound
{
	class MasterAudioSoundManager : SoundManager
	{
		/// <summary>
		/// Handles all weapon-specific sound names; its data is reset whenever a level loads.
		/// </summary>
		private MasterAudioWeaponSoundManager m_weaponSoundManager;

		/// <summary>
		/// Caches whether a sound name has a matching child under the MasterAudio instance; entries
		/// are never cleared, so each name's answer is fixed after its first lookup.
		/// </summary>
		private Dictionary< string, bool > m_soundExists;

		#region Inherit

		protected override void Awake ()
		{
			base.Awake ();

			m_weaponSoundManager = new MasterAudioWeaponSoundManager ();
			m_weaponSoundManager.ResetData ();

			m_soundExists = new Dictionary<string, bool> ();

			OnWeaponInitialized.AddListener ( HandleOnWeaponInitialized );
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Needed because the signal's listener list is static and outlives this object;
			// without removal, later dispatches would still call into this destroyed manager.
			OnWeaponInitialized.RemoveListener( HandleOnWeaponInitialized );
		}

		/// <summary>
		/// Unity calls this after a scene loads; ResetData lets per-weapon state start over for the
		/// new scene.
		/// </summary>
		private void OnLevelWasLoaded()
		{
			m_weaponSoundManager.ResetData();
		}
			
		#endregion

		#region Private Methods

		/// <summary>
		/// Only the first call for a name pays for a Transform.Find under MasterAudio.Instance;
		/// e.g. "bulletWhiz" is looked up once and every later call reads the cached bool.
		/// </summary>
		private bool CheckIfSoundExists( string p_sound )
		{
			if( !m_soundExists.ContainsKey( p_sound ) )
			{
				Transform soundAux = MasterAudio.Instance.transform.Find( p_sound );
				m_soundExists[ p_sound ] = ( soundAux != null );
			}
			return m_soundExists[ p_sound ];
		}

		/// <summary>
		/// Non-positional sounds are played at the audio listener's own transform rather than at a
		/// world point.
		/// </summary>
		private void PlaySound2D( string p_sound )
		{
			if( CheckIfSoundExists( p_sound ) )
				MasterAudio.PlaySound3DAndForget( p_sound, AudioListenerTransform, true );
		}

		/// <summary>
		/// Plays at a fixed point; the sound does not move with whatever caused it.
		/// </summary>
		private void PlaySound3D( string p_sound, Vector3 p_position, float p_volume = 1f )
		{
			if( CheckIfSoundExists( p_sound ) )
				MasterAudio.PlaySound3DAtVector3AndForget( p_sound, p_position, p_volume );
		}

		/// <summary>
		/// Unlike PlaySound3D, the sound follows p_target as it moves.
		/// </summary>
		private void PlaySound3DFollow( string p_sound, Transform p_target, float p_volume = 1f )
		{
			if( CheckIfSoundExists( p_sound ) )
				MasterAudio.PlaySound3DFollowTransformAndForget( p_sound, p_target, p_volume );
		}

		#endregion

		#region Signal Handlers

		private void HandleOnWeaponInitialized( OnWeaponInitializedData p_data )
		{
			// Sets up sounds for the view, first or third person, that the weapon reported.
			m_weaponSoundManager.InitForWeapon( p_data.WeaponName, p_data.WeaponRoot, p_data.IsFirstPerson );

			if ( LocalCharacter.OFFLINE_MODE && p_data.IsFirstPerson )
			{
				// During the tutorial, the player won't be switching between first and third person
				// so that we need to initialize both the first person AND the third person versions of the weapon
				m_weaponSoundManager.InitForWeapon ( p_data.WeaponName, p_data.WeaponRoot, false );
			}
		}

		/// <summary>
		/// The enum member name is lowercased and appended, e.g. a member named Headshot gives
		/// "score_notification_headshot".
		/// </summary>
		internal override void PlayScoreNotificationSound( ScoreSystem.Event p_event )
		{
			PlaySound2D( "score_notification_" + p_event.ToString().ToLower() );
		}

		/// <summary>
		/// Picks "_aim_in" or "_aim_out" after the weapon name, depending on the aim direction.
		/// </summary>
		override protected void HandleOnAim ( OnAimData p_data )
		{
			if ( p_data.IsAimingIn )
			{
				m_weaponSoundManager.PlaySound ( p_data.WeaponName + "_aim_in", true );
			}
			else
			{
				m_weaponSoundManager.PlaySound ( p_data.WeaponName + "_aim_out", true );
			}
		}

		/// <summary>
		/// A quick draw uses "_quickDraw"; every other draw uses "_draw".
		/// </summary>
		override protected void HandleOnDraw ( OnDrawData p_data )
		{
			if ( p_data.IsQuickDraw )
			{
				m_weaponSoundManager.PlaySound ( p_data.WeaponName + "_quickDraw", true );
			}
			else
			{
				m_weaponSoundManager.PlaySound ( p_data.WeaponName + "_draw", true );
			}
		}

		/// <summary>
		/// The step number is appended directly, e.g. weapon "rifle" at step 2 plays
		/// "rifle_reload_step2", with ReloadSpeed passed along.
		/// </summary>
		override protected void HandleOnReload ( OnReloadData p_data )
		{
			m_weaponSoundManager.PlaySound ( p_data.WeaponName + "_reload_step" + p_data.ReloadStep, true, p_data.ReloadSpeed );
		}

		override protected void HandleOnShoot ( OnShootData p_data )
		{
			// First person plays one shot sound; third person always plays "_shoot_3rd" plus one
			// distance layer chosen below.
			if ( p_data.IsFirstPerson )
			{
				if ( p_data.IsAiming )
				{
					m_weaponSoundManager.PlaySoundAtPoint ( p_data.WeaponName + "_aim_shoot", p_data.ShooterOrigin, true );
				}
				else
				{
					m_weaponSoundManager.PlaySoundAtPoint ( p_data.WeaponName + "_shoot_1st", p_data.ShooterOrigin, true );
				}
			}
			else
			{
				m_weaponSoundManager.PlaySoundAtPoint ( p_data.WeaponName + "_shoot_3rd", p_data.ShooterOrigin, false );

				// Squared distance is compared with squared thresholds to avoid a square root.
				// E.g. DistanceForMedium 20 and DistanceForFar 50: a shooter 30 away gives 900,
				// above 400 but not 2500, so "_shoot_medium" plays; exactly 20 away gives 400,
				// which is not above 400, so "_shoot_near" plays.
				float shootDistance = Vector3.SqrMagnitude( AudioListenerTransform.position - p_data.ShooterOrigin.position );
				MasterAudioWeaponSoundManager.DistanceThresholds thresholds = m_weaponSoundManager.GetDistanceThresholdsForWeapon( p_data.WeaponName );
				if ( shootDistance > thresholds.DistanceForFar * thresholds.DistanceForFar )
				{
					m_weaponSoundManager.PlaySoundAtPoint ( p_data.WeaponName + "_shoot_far", p_data.ShooterOrigin, false );
				}
				else if ( shootDistance > thresholds.DistanceForMedium * thresholds.DistanceForMedium )
				{
					m_weaponSoundManager.PlaySoundAtPoint ( p_data.WeaponName + "_shoot_medium", p_data.ShooterOrigin, false );
				}
				else
				{
					m_weaponSoundManager.PlaySoundAtPoint ( p_data.WeaponName + "_shoot_near", p_data.ShooterOrigin, false );
				}
			}
		}

		override protected void HandleOnProjectileHit ( OnProjectileHitData p_data )
		{
			// The weapon sound manager picks the hit sound from the weapon name and the hit
			// surface tag.
			m_weaponSoundManager.PlayProjectileHitForTag ( p_data.WeaponName, p_data.HitPoint, p_data.HitTag );
		}

		override protected void HandleOnProjectileExplode ( OnProjectileExplodeData p_data )
		{
			PlaySound3D( p_data.WeaponName + "_projectile_explode", p_data.ExplosionPoint );
		}

		override protected void HandleOnBulletHit ( OnBulletHitData p_data )
		{
			// "Untagged" and "playerAudioSphere" colliders make no sound; any other tag, e.g.
			// "metal", plays "bulletHit_metal" if such a sound exists.
			switch( p_data.HitCollider.gameObject.tag )
			{
			case "Untagged":
			case "playerAudioSphere":
				// Hit one of the untagged layer-collisions, or the player radar
				break;

			default:
				PlaySound3D( "bulletHit_" + p_data.HitCollider.gameObject.tag, p_data.HitPoint );
				break;
			}
		}

		override protected void HandleOnPlayerTakingFire ( OnPlayerTakingFireData p_data )
		{
			// Plays on about half the calls, each time at a random volume between 0.3 and 0.7.
			if ( UnityEngine.Random.Range(0f, 1f) < 0.5f )
			{
				PlaySound3D ( "bulletWhiz", p_data.BulletPoint, UnityEngine.Random.Range ( 0.3f, 0.7f ) );
			}
		}

		#endregion

		#region Stubs

		private string GetSoundFromPack (string p_soundName, SkinSoundPackDefinition.SkinSoundPackType p_soundPack)
		{
			// Default uses the base name; other packs add a suffix, e.g. "player_death_" plus
			// the pack name in lower case.
			if (p_soundPack != SkinSoundPackDefinition.SkinSoundPackType.Default) p_soundName += "_" + p_soundPack.ToString().ToLower();
			return p_soundName;
		}

		/// <summary>
		/// Sprinting selects the "footstep_sprint_" variant, e.g. "footstep_sprint_grass" instead
		/// of "footstep_grass".
		/// </summary>
		internal override void PlayFootstepSound( string p_groundTag, float p_volume, Transform p_origin, bool p_isSprinting ) 
		{ 
			if (!p_isSprinting) PlaySound3D ("footstep_" + p_groundTag, p_origin.position, p_volume);
			else PlaySound3D ("footstep_sprint_" + p_groundTag, p_origin.position, p_volume);
		}

		internal override void PlayPlayerHitVocalSound( SkinSoundPackDefinition.SkinSoundPackType p_soundPack ) 
		{ 
			PlaySound2D ( GetSoundFromPack( "player_hitVocal", p_soundPack ) );
		}

		/// <summary>
		/// Builds "player_hitImpact_auto" or "player_hitImpact_semi" and plays it where the target
		/// is at this moment.
		/// </summary>
		internal override void PlayPlayerHitImpactSound ( Transform p_target, bool p_isAuto )
		{
			string sound = "player_hitImpact";
			if ( p_isAuto )
			{
				sound += "_auto";
			}
			else
			{
				sound += "_semi";
			}

			PlaySound3D( sound, p_target.position );
		}

		internal override void PlayPlayerHitConfirmationSound()
		{
			PlaySound2D( "player_hitConfirmation" );
		}

		internal override void PlayPlayerLowHealthSound( SkinSoundPackDefinition.SkinSoundPackType p_soundPack ) 
		{ 
			// Played at the listener's current position, not attached to it.
			PlaySound3D( GetSoundFromPack( "player_lowHealth", p_soundPack ), AudioListenerTransform.position );
		}

		internal override void StopPlayerLowHealthSound( SkinSoundPackDefinition.SkinSoundPackType p_soundPack ) 
		{ 
			// Stops by the same pack-derived name, so it must receive the same pack that was
			// passed to PlayPlayerLowHealthSound.
			MasterAudio.StopAllOfSound( GetSoundFromPack( "player_lowHealth", p_soundPack ) );
		}

		internal override void PlayPlayerGoBallisticSound() { PlaySound2D( "player_goBallistic" ); }

		internal override void PlayPlayerDeathSound( SkinSoundPackDefinition.SkinSoundPackType p_soundPack ) 
		{ 
			PlaySound2D( GetSoundFromPack( "player_death", p_soundPack ) ); 
		}

		/// <summary>
		/// Crouch follows the origin, while jump and land below play at a fixed position.
		/// </summary>
		internal override void PlayPlayerCrouchSound(Transform p_origin)
		{
			PlaySound3DFollow("player_crouch", p_origin);
		}

		internal override void PlayPlayerJumpSound(Transform p_origin)
		{
			PlaySound3D("player_jump", p_origin.position);
		}

		internal override void PlayPlayerLandSound(Transform p_origin, string p_groundTag)
		{
			PlaySound3D("player_land_" + p_groundTag, p_origin.position);
		}
			
		#endregion
	}
}
