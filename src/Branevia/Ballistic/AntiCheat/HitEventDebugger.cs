/*
 * Debug helper that fabricates a hit from inspector settings and logs every hit event the game
 * controller reports. Ticking m_createHit builds a UserHitEvent from the serialized fields, the
 * character found by nickname and the local player's current weapon, then raises it as a network
 * event. The handler is attached in Start and detached in OnDestroy.
 */
using UnityEngine;

namespace Branevia.Ballistic.AntiCheat
{
	internal class HitEventDebugger : MonoBehaviour
	{
		[SerializeField]
		private Vector3 m_hitPosition;

		[SerializeField]
		private float m_damage;

		[SerializeField]
		private string m_hitClientName;

		[SerializeField]
		private BodyElement m_bodyPart;

		/// <summary>
		/// Works as a one-shot inspector button: Update clears it before generating, so each tick
		/// produces exactly one hit.
		/// </summary>
		[SerializeField]
		private bool m_createHit;

		private void Start()
		{
			NetworkManager.networkManager.gameController.onUserHit += OnUserHit;
		}

		private void Update()
		{
			if(m_createHit)
			{
				m_createHit = false;
				GenerateFakeHit();
			}
		}

		private void OnUserHit(UserHitEvent p_userHitEvent)
		{
			Debug.Log(p_userHitEvent);
		}

		private void OnDestroy()
		{
			NetworkManager.networkManager.gameController.onUserHit -= OnUserHit;
		}

		private void GenerateFakeHit()
		{
			if(string.IsNullOrEmpty(m_hitClientName))
			{
				Debug.LogWarning("No client found!");
				return;
			}

			// An empty name and a nickname with no matching character both end with the same
			// warning, and no event is sent.
			var hitClient = NetworkCharacterList.Instance.GetCharacterByNickname(m_hitClientName);

			if(hitClient == null)
			{
				Debug.LogWarning("No client found!");
				return;
			}

			var userHitEvent = new UserHitEvent();

			var weaponController = LocalCharacter.Instance.currentWeapon;

			userHitEvent.bodyPartHit 		= (int)m_bodyPart;
			userHitEvent.damage 			= m_damage;
			// Headshot is derived only from the chosen body part, never set separately.
			userHitEvent.headshot 			= m_bodyPart.Equals(BodyElement.HEAD);
			userHitEvent.shooterPosition 	= m_hitPosition;
			userHitEvent.victimGameClientId = hitClient.ownerID;
			userHitEvent.victimPosition 	= hitClient.transform.position;
			userHitEvent.weaponCategory 	= weaponController.generalWeaponData.weaponCategory;
			userHitEvent.weaponId 			= weaponController.weaponId;
			userHitEvent.weaponModel 		= weaponController.WeaponModelName;
			// The shot count is copied and then reset to 0, so the next fabricated hit reports
			// only shots fired since this one.
			userHitEvent.shotsFired			= weaponController.shootController.shotsFired;

			weaponController.shootController.shotsFired = 0;
			
			NetworkManager.networkManager.gameController.RaiseNetworkEvent(userHitEvent);
		}
	}
}
