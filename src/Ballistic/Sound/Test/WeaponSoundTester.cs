/*
 * Debug helper for checking weapon sound by distance. The P key moves this object to the local
 * character's mouse movement reference point. The O key dispatches an OnShootData signal that
 * names the current weapon model and uses this transform as the shooter origin. When
 * DebugShooterDistance is set, an on-screen box shows the distance from the audio listener to this
 * object, and which band (near, medium or far) that distance falls in under the current weapon's
 * WeaponSounds thresholds.
 */
using UnityEngine;

using Ballistic.Sound;
using Ballistic.Signals.Weapons;
using Ballistic.Signalling;

namespace Ballistic.Sound.Test
{
	public class WeaponSoundTester : MonoBehaviour
	{
		public KeyCode KeyToPlace = KeyCode.P;
		public KeyCode KeyToShoot = KeyCode.O;
		
		public bool DebugShooterDistance = false;
		
		private void Awake()
		{
			Destroy(this);
		}
	
		void OnGUI()
		{
			if(DebugShooterDistance)
			{
				float armDistance = (SoundManager.AudioListenerTransform.position - transform.position).magnitude;
				
				Rect displayRect = new Rect(20,20,200,45);
				
				// The box is the display rect grown by 10 on every side: (20,20,200,45) becomes
				// (10,10,220,65), so it frames the labels.
				Rect boxRect = displayRect;
				boxRect.x -= 10;
				boxRect.y -= 10;
				boxRect.width += 20;
				boxRect.height += 20;
				
				GUI.Box(boxRect, string.Empty);
				
				GUILayout.BeginArea(displayRect);
				GUILayout.BeginVertical();
				GUILayout.Label("Distance to shooter: " + armDistance);
				
				WeaponController controller = LocalCharacter.Instance.currentWeapon;
				WeaponSounds weaponSounds = controller.GetComponentInChildren<WeaponSounds>();
				string distanceString = "";				
				// Far is tested first, so a distance equal to a threshold falls into the lower
				// band. For example, if the far threshold is 50, a distance of exactly 50 reads as
				// medium or near.
				if(armDistance > weaponSounds.FarDistanceThreshold)
				{
					distanceString = "far";
				}
				else if(armDistance > weaponSounds.MediumDistanceThreshold)
				{
					distanceString = "medium";
				}
				else
				{
					distanceString = "near";
				}
				
				GUILayout.Label("Distance range: " + distanceString);
			
				GUILayout.EndVertical();
				GUILayout.EndArea();
			}
		}
		
		void Update()
		{
			if(Input.GetKeyDown(KeyToPlace))
			{
				transform.position = LocalCharacter.Instance.localCharacterMovement.mouseMovementReference.position;
			}
			
			if(Input.GetKeyDown(KeyToShoot))
			{
				WeaponController weaponController = LocalCharacter.Instance.currentWeapon;
				
				// The shooter origin is this transform, so the sound plays from wherever the place
				// key last put this object.
				Signal<OnShootData>.Dispatch( new OnShootData
				{
					WeaponName = weaponController.WeaponModelName,
					ShooterOrigin = transform
				});
			}
		}
	}
}
