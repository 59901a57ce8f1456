using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.user.information;
using com.branevia.ballistic.network.request;
using com.branevia.platform;

namespace com.branevia.ballistic.model.match.result
{
	/// <summary>
	/// Child of the local character that checks the hits other players report on it: a bullet hit
	/// names where the shooter saw the victim, and when the local player was nowhere near that spot
	/// during the last second (farther than the server's InvalidHitEventDistanceThreshold), the
	/// shooter is reported for an invalid hit event.
	/// </summary>
	public class HitEventValidatingComponent : MonoBehaviour
	{
		/// <summary>
		/// Seconds of the local player's past positions a hit may refer to.
		/// </summary>
		private const float POSITION_HISTORY_TIME = 1f;

		private readonly Queue<KeyValuePair<float, Vector3>> m_positions = new Queue<KeyValuePair<float, Vector3>>();
		private FPSCharacter m_character;

		private void OnEnable()
		{
			m_character = transform.parent.GetComponent<FPSCharacter>();
			m_positions.Clear();
			NetworkManager.networkManager.gameController.onUserHit += ValidateHit;
		}

		private void OnDisable()
		{
			if (NetworkManager.networkManager != null)
			{
				NetworkManager.networkManager.gameController.onUserHit -= ValidateHit;
			}
		}

		private void Update()
		{
			if (m_character.isDead)
			{
				m_positions.Clear();
				return;
			}

			m_positions.Enqueue(new KeyValuePair<float, Vector3>(Time.time, m_character.state.position));
			while (Time.time - m_positions.Peek().Key > POSITION_HISTORY_TIME)
			{
				m_positions.Dequeue();
			}
		}

		private void ValidateHit(UserHitEvent p_event)
		{
			// Only bullet hits (with a body part) carry where the shooter saw the victim.
			if (p_event.victimGameClient == null || !p_event.victimGameClient.isMe || p_event.Sender == null || p_event.Sender.isMe || p_event.bodyPartHit < 0)
			{
				return;
			}

			CheatDetectionSettings l_settings = SettingsContainer.Instance.GetSettings(SettingType.CheatDetection) as CheatDetectionSettings;
			if (l_settings == null || m_positions.Count == 0)
			{
				return;
			}

			float l_nearest = float.PositiveInfinity;
			foreach (KeyValuePair<float, Vector3> l_position in m_positions)
			{
				l_nearest = Mathf.Min(l_nearest, Vector3.Distance(l_position.Value, p_event.victimPosition));
			}

			if (l_nearest > l_settings.InvalidHitEventDistanceThreshold)
			{
				NetworkManager.networkManager.gameController.RaiseNetworkEvent(new ReportPlayerCheatRequest(p_event.SenderId, CheatType.InvalidHitEvent, l_nearest));
			}
		}
	}
}
