using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.user.information;
using com.branevia.ballistic.network.request;
using com.branevia.platform;

namespace Branevia.Ballistic.AntiCheat
{
	/// <summary>
	/// Checks the state packets received from another player against the server's
	/// CheatDetectionSettings: how many arrive over a time window (a client sends
	/// STATE_PACKETS_PER_SECOND), and how fast the player moves between them (never faster than
	/// the loadout's hero can sprint). A failed check is reported to the server with a
	/// ReportPlayerCheatRequest.
	/// </summary>
	public static class PlayerStateValidator
	{
		#region Nested types
		private class PlayerRecord
		{
			public float WindowStart;
			public int PacketCount;

			/// <summary>
			/// Timestamp of the newest state when a speed hack was last reported; the next speed
			/// check waits for a window of newer states.
			/// </summary>
			public uint LastSpeedReport;
		}
		#endregion

		/// <summary>
		/// State packets a client sends per second (NetworkGameController sends one every 0.05 s).
		/// </summary>
		public const float STATE_PACKETS_PER_SECOND = 20f;

		private static readonly Dictionary<int, PlayerRecord> s_records = new Dictionary<int, PlayerRecord>();

		/// <summary>
		/// Starts the player's packet count and speed history afresh (a new life, a new weapon).
		/// </summary>
		public static void ResetPacketCount(int p_ownerId)
		{
			s_records.Remove(p_ownerId);
		}

		/// <summary>
		/// Validates the newest received state (p_states[0], newest first). Invalid when the server
		/// sent no cheat detection settings, Fail when a check failed (and was reported), else Pass.
		/// </summary>
		public static ValidationResult Validate(int p_ownerId, GameLoadout p_loadout, List<PlayerState> p_states, Transform p_transform)
		{
			CheatDetectionSettings l_settings = SettingsContainer.Instance.GetSettings(SettingType.CheatDetection) as CheatDetectionSettings;
			if (l_settings == null || p_states == null || p_states.Count == 0)
			{
				return ValidationResult.Invalid;
			}

			PlayerRecord l_record;
			if (!s_records.TryGetValue(p_ownerId, out l_record))
			{
				l_record = new PlayerRecord();
				l_record.WindowStart = Time.time;
				s_records.Add(p_ownerId, l_record);
			}

			ValidationResult l_result = CountPacket(p_ownerId, l_record, l_settings);

			GeneralSettings l_general = SettingsContainer.Instance.GetSettings(SettingType.General) as GeneralSettings;
			if (l_general == null || l_general.SpeedHackDetection)
			{
				if (CheckSpeed(p_ownerId, p_loadout, p_states, l_record, l_settings) == ValidationResult.Fail)
				{
					l_result = ValidationResult.Fail;
				}
			}

			return l_result;
		}

		#region Checks
		/// <summary>
		/// Counts the packet; once the window has passed, compares the count with the expected
		/// rate, within the error margins (fractions of the expected count), and starts a new window.
		/// </summary>
		private static ValidationResult CountPacket(int p_ownerId, PlayerRecord p_record, CheatDetectionSettings p_settings)
		{
			p_record.PacketCount++;

			float l_elapsed = Time.time - p_record.WindowStart;
			if (l_elapsed < p_settings.PacketCountingTimeWindow)
			{
				return ValidationResult.Pass;
			}

			float l_expected = l_elapsed * STATE_PACKETS_PER_SECOND;
			int l_count = p_record.PacketCount;
			p_record.WindowStart = Time.time;
			p_record.PacketCount = 0;

			if (l_count < l_expected * (1f - p_settings.TooLittlePacketsErrorMargin))
			{
				Report(p_ownerId, CheatType.TooLittleStatePackets, l_count / l_expected);
				return ValidationResult.Fail;
			}
			if (l_count > l_expected * (1f + p_settings.TooManyPacketsErrorMargin))
			{
				Report(p_ownerId, CheatType.TooManyStatePackets, l_count / l_expected);
				return ValidationResult.Fail;
			}
			return ValidationResult.Pass;
		}

		/// <summary>
		/// The horizontal speed over the newest SpeedHackValidationWindowSize steps between states,
		/// against the hero's highest sprint speed plus the error margin. Steps shorter than the
		/// pruning threshold (seconds) and dashes are left out.
		/// </summary>
		private static ValidationResult CheckSpeed(int p_ownerId, GameLoadout p_loadout, List<PlayerState> p_states, PlayerRecord p_record, CheatDetectionSettings p_settings)
		{
			int l_window = p_settings.SpeedHackValidationWindowSize;
			if (l_window <= 0 || p_states.Count <= l_window || p_loadout == null || HeroDataFactory.Instance == null)
			{
				return ValidationResult.Pass;
			}

			// After a report, only a window made wholly of newer states is checked again.
			if (p_record.LastSpeedReport != 0 && p_states[l_window].timeStamp <= p_record.LastSpeedReport)
			{
				return ValidationResult.Pass;
			}

			HeroData l_hero = HeroDataFactory.Instance.GetHeroData(p_loadout.HeroClassSelected);
			if (l_hero == null)
			{
				return ValidationResult.Pass;
			}
			float l_maxSpeed = HeroDataFactory.Instance.BaseData.SprintMoveSpeed * l_hero.SprintSpeedMultiplier.GetHighestPossibleValue();

			float l_distance = 0f;
			float l_time = 0f;
			for (int i = 0; i < l_window; i++)
			{
				PlayerState l_newer = p_states[i];
				PlayerState l_older = p_states[i + 1];
				if (l_newer.timeStamp <= l_older.timeStamp || l_newer.GetState(PlayerState.State.IsDashing) || l_older.GetState(PlayerState.State.IsDashing))
				{
					continue;
				}

				float l_step = (l_newer.timeStamp - l_older.timeStamp) * 0.001f;
				if (l_step < p_settings.SpeedHackOutlierPruningThreshold)
				{
					continue;
				}

				l_distance += XMath.XZDistance(l_newer.position, l_older.position);
				l_time += l_step;
			}

			if (l_time <= 0f)
			{
				return ValidationResult.Pass;
			}

			float l_speed = l_distance / l_time;
			if (l_speed > l_maxSpeed * (1f + p_settings.SpeedHackErrorMargin))
			{
				p_record.LastSpeedReport = p_states[0].timeStamp;
				Report(p_ownerId, CheatType.SpeedHack, l_maxSpeed > 0f ? l_speed / l_maxSpeed : l_speed);
				return ValidationResult.Fail;
			}
			return ValidationResult.Pass;
		}
		#endregion

		private static void Report(int p_ownerId, CheatType p_type, float p_level)
		{
			NetworkManager.networkManager.gameController.RaiseNetworkEvent(new ReportPlayerCheatRequest(p_ownerId, p_type, p_level));
		}
	}
}
