/*
 * Network payload types for capture-point play. CaptureEvent writes a point name into an EsObject.
 * GameModeData parses the server's game-mode snapshot: the two team records, the friendly-fire
 * flag, the start time and the per-point list. GameModeEmptyGame is a valid event that carries no
 * payload. EndGameHeroData copies a player hero's XP, level and hero identifier.
 */
using UnityEngine;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;

public class CaptureEvent : INetworkEvent {
	public string pointName;
	private int m_gameClientId;

	public int gameClientId;

	public CaptureEvent() {
	}

	public CaptureEvent(string p_pointName) : this() {
		pointName = p_pointName;
	}

	public CaptureEvent(EsObject data) : this() {
	}

	/// <summary>
	/// Returns null instead of a payload when pointName is null or empty. Otherwise it builds a
	/// small object with the byte code under "a" and the point name under "n".
	/// </summary>
	public virtual EsObject ToEsObject() {
		if (string.IsNullOrEmpty(pointName))
			return null;

		var esEvt = new EsObject();
		esEvt.setByte("a", (byte)21);
		esEvt.setString("n", pointName);

		return esEvt;
	}

	public virtual bool IsValid() {
		return true;
	}
}

public class EndGameHeroData {
	public EndGameHeroData(com.branevia.ballistic.model.item.player.PlayerHero playerHero) {
		XP = playerHero.XP;
		Level = playerHero.Level;
		HeroIdentifier = (playerHero.BaseGameItem as com.branevia.ballistic.model.item.game.hero.Hero).UniqueIdentifier;
	}

	#region Properties
	public int XP { get; private set; }

	public int Level { get; private set; }

	public com.branevia.ballistic.model.item.game.hero.HeroClass HeroIdentifier { get; private set; }
	#endregion
}

public class GameModeData {
	public TeamData mfaData;
	public TeamData smokesData;
	public bool friendlyFire;
	public long startTime;

	public List<PointInfo> points;

	public GameModeData() {
		mfaData = null;
		smokesData = null;
		friendlyFire = false;
		startTime = 0;
		points = new List<PointInfo>();
	}

	/// <summary>
	/// Any key that is missing keeps the default set by the parameterless constructor: null teams,
	/// no friendly fire, start time 0 and an empty point list. Null entries in the "pi" array are
	/// skipped.
	/// </summary>
	public GameModeData(EsObject p_data) : this() {
		if (p_data.variableExists("m")) {
			mfaData = new TeamData(Team.MFA, p_data.getEsObject("m"));
		}

		if (p_data.variableExists("s")) {
			smokesData = new TeamData(Team.SMOKE, p_data.getEsObject("s"));
		}

		friendlyFire = p_data.getBoolean("f", false);
		startTime = p_data.getLong("t", 0L);

		if (p_data.variableExists("pi")) {
			var esPoints = p_data.getEsObjectArray("pi", null);

			if (esPoints != null) {
				for (int i = 0; i < esPoints.Length; i++) {
					if (esPoints[i] == null)
						continue;

					var pInfo = new PointInfo(esPoints[i]);
					points.Add(pInfo);
				}
			}
		}
	}

	/// <summary>
	/// A snapshot counts as usable only when both team records were present and the start time is
	/// positive. For example, a snapshot with no "s" key is invalid.
	/// </summary>
	public bool IsValid() {
		return mfaData != null && smokesData != null && startTime > 0;
	}
}

public class GameModeEmptyGame : INetworkEvent {
	public bool IsValid() {
		return true;
	}

	public Electrotank.Electroserver5.Api.EsObject ToEsObject() {
		return null;
	}
}
