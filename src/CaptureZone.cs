/*
 * A capture point in the scene. It mirrors state sent by the server (owner, blocked flag, per-team
 * conquer gauges, capture values and player counts) and detects the local capturer inside its
 * colliders. Start turns every collider in its hierarchy into a trigger on the CapturePoint layer
 * and attaches a CaptureZoneAux, which forwards qualifying trigger stays back here. The first stay
 * raises StartZoneCapture. Update raises StopZoneCapture once stays have paused for longer than
 * CaptureDelay, and LocalCharacter is told in both cases. Owner changes repaint walls, floors or
 * icons using textures from CapturePointMode.
 */
using UnityEngine;
using System.Text;
using System;

public class CaptureZone : MonoBehaviour {
	/// <summary>
	/// Number of seconds without a trigger stay after which the local player counts as having left
	/// the zone.
	/// </summary>
	private const float CaptureDelay = 0.5f;

	[HideInInspector]
	public CapturePointMode capturePointMode;

	public string locationId;
	public string locationName;

	private PointOwner m_owner;

	private int m_mfaCaptureValue;
	private int m_mfaConquerGauge;
	private float m_mfaCaptureRate;
	private int m_mfaPlayersOnPoint;

	private int m_smokesCaptureValue;
	private int m_smokesConquerGauge;
	private float m_smokesCaptureRate;
	private int m_smokesPlayersOnPoint;

	private bool m_blocked;

	private bool m_capturing;
	private float m_lastCaptureUpdate;
	private float m_lastServerUpdate;
	public event Action<bool> onZoneBlock;


	public GameObject EnvironmentIndication;

	public PointOwner owner {
		get { return m_owner; }
	}

	public bool blocked {
		get { return m_blocked; }
	}

	public float mfaCapturePercentage {
		// Gauge divided by capture value. For example, a gauge of 30 with a value of 120 gives
		// 0.25. A value of zero returns 0 instead of dividing.
		get { return m_mfaCaptureValue == 0 ? 0f : (float)m_mfaConquerGauge / (float)m_mfaCaptureValue; }
	}

	public float smokesCapturePercentage {
		get { return m_smokesCaptureValue == 0 ? 0f : (float)m_smokesConquerGauge / (float)m_smokesCaptureValue; }
	}

	public int mfaPlayersOnPoint {
		get { return m_mfaPlayersOnPoint; }
	}

	public int smkPlayersOnPoint {
		get { return m_smokesPlayersOnPoint; }
	}

	public float MfaCaptureRate {
		get { return m_mfaCaptureRate; }
	}

	public float SmkCaptureRate {
		get { return m_smokesCaptureRate; }
	}

	public void UpdateOwner(PointOwner p_owner) {
		// Returns early when the owner is unchanged, so renderers are not re-textured on every
		// server update.
		if(p_owner == m_owner)
			return;

		m_owner = p_owner;

		if (EnvironmentIndication == null) 
			return;
		
		var renderers = EnvironmentIndication.GetComponentsInChildren<Renderer>(true);

		foreach (var r in renderers) {
			// Renderers are classified in this order: a CapturePointIcon component first, then a
			// lower-cased name containing "wall", then one containing "floor". A name holding both
			// words gets the wall texture, and any other renderer is left alone.
			var loweredCaseName = r.name.ToLower();

			var icon = r.gameObject.GetComponent<CapturePointIcon>();

			if (icon != null)
				icon.SetOwner(m_owner);
			else if (loweredCaseName.Contains("wall"))
				SetOwnerTexture(r, m_owner == PointOwner.NEUTRAL ? capturePointMode.NeutralWall : m_owner == PointOwner.MFA ? capturePointMode.MFAWall : capturePointMode.SMKWall);
			else if (loweredCaseName.Contains("floor"))
				SetOwnerTexture(r, m_owner == PointOwner.NEUTRAL ? capturePointMode.NeutralFloor : m_owner == PointOwner.MFA ? capturePointMode.MFAFloor : capturePointMode.SMKFloor);
		}
	}

	private void SetOwnerTexture(Renderer p_renderer, Texture p_texture) {
		// A null texture leaves the material as it is. Writing through Renderer.material gives
		// this renderer its own material instance, so objects sharing that material are not
		// recoloured.
		if (p_renderer == null || p_texture == null) return;
		p_renderer.material.mainTexture = p_texture;
	}

	public void UpdateZone(PointInfo p_info) {
		// Only info whose pointName equals this zone's locationId is applied.
		if (string.IsNullOrEmpty(p_info.pointName) || !string.Equals(locationId, p_info.pointName))
			return;

		UpdateOwner(p_info.owner);

		// onZoneBlock fires only when the blocked flag actually changes.
		if (m_blocked != p_info.blocked) {
			m_blocked = p_info.blocked;
			OnZoneBlocked(m_blocked);
		}

		m_mfaCaptureValue = p_info.mfaCaptureValue;
		m_smokesCaptureValue = p_info.smokesCaptureValue;

		m_mfaPlayersOnPoint = p_info.mfaPlayersOnPoint;
		m_smokesPlayersOnPoint = p_info.smokesPlayersOnPoint;

		int lastMFA = m_mfaConquerGauge;
		m_mfaConquerGauge = p_info.mfaConquerGauge;

		int lastSMK = m_smokesConquerGauge;
		m_smokesConquerGauge = p_info.smokesConquerGauge;

		// The rate is the gauge change per second between consecutive server updates. For example,
		// a gauge moving from 40 to 55 over 1.5 s gives 10. On the first update m_lastServerUpdate
		// is still 0, so only the time is recorded.
		if (m_lastServerUpdate > 0) {
			float serverTimeDiff = Time.time - m_lastServerUpdate;

			m_mfaCaptureRate = (m_mfaConquerGauge - lastMFA) / serverTimeDiff;
			m_smokesCaptureRate = (m_smokesConquerGauge - lastSMK) / serverTimeDiff;
		}

		m_lastServerUpdate = Time.time;
	}

	protected virtual void Start() {
		// A zone with no locationId disables itself. Update then stops running and OnTriggerStay
		// returns early.
		if (string.IsNullOrEmpty(locationId)) {
			this.enabled = false;
			return;
		}

		m_capturing = false;
		m_lastCaptureUpdate = 0f;

		// Passing transform means the zone's own collider is set up along with every descendant's.
		SetupCaptureZoneRecursively(transform, LayerMask.NameToLayer("CapturePoint"));
	}

	protected virtual void Update() {
		if (m_capturing == false)
			return;

		// Each trigger stay refreshes m_lastCaptureUpdate. Once stays stop for more than
		// CaptureDelay, the capture ends and the local character is told it has left (null zone).
		if (Time.time - m_lastCaptureUpdate > CaptureDelay) {
			capturePointMode.StopZoneCapture(locationId);
			m_capturing = false;

			LocalCharacter.Instance.InsideCaptureZone(m_capturing, null);
		}
	}

	void OnDestroy() {
		// The indication object is destroyed together with the zone.
		if (EnvironmentIndication != null)
			Destroy(EnvironmentIndication);
	}

	protected virtual void OnZoneBlocked(bool p_blocked) {
		if (onZoneBlock != null)
			onZoneBlock(p_blocked);
	}

	private void SetupCaptureZoneRecursively(Transform p_transform, int p_layer) {
		// Every collider becomes a trigger on the given layer and gets a CaptureZoneAux pointing
		// back here, so stays on child colliders reach this zone.
		if (p_transform.collider != null) {
			p_transform.gameObject.layer = p_layer;
			p_transform.collider.isTrigger = true;

			var aux = p_transform.gameObject.AddComponent<CaptureZoneAux>();
			aux.captureZone = this;
		}

		for (int i = 0; i < p_transform.childCount; i++) {
			SetupCaptureZoneRecursively(p_transform.GetChild(i), p_layer);
		}
	}

	/// <summary>
	/// Public so that CaptureZoneAux can forward stays. The timestamp is refreshed before the
	/// m_capturing check so that ongoing stays keep an active capture alive.
	/// </summary>
	public void OnTriggerStay(Collider p_collider) {
		if (this.enabled == false)
			return;

		m_lastCaptureUpdate = Time.time;

		if (m_capturing)
			return;

		capturePointMode.StartZoneCapture(locationId);
		m_capturing = true;

		LocalCharacter.Instance.InsideCaptureZone(m_capturing, this);
	}

	/// <summary>
	/// Lists the owner and then the percentages of the teams that do not own the point. For
	/// example, "POINT [A]: MFA | SMOKES (0.25)", while a neutral point shows both teams.
	/// </summary>
	public string GetDescription() {
		StringBuilder sb = new StringBuilder();
		sb.Append("POINT [").Append(locationId).Append("]: ");
		switch (m_owner) {
			case PointOwner.NEUTRAL:
				sb.Append("NEUTRAL")
					.Append(" | MFA (").Append(this.mfaCapturePercentage.ToString("0.00")).Append(")")
					.Append(" | SMOKES (").Append(this.smokesCapturePercentage.ToString("0.00")).Append(")");
				break;

			case PointOwner.MFA:
				sb.Append("MFA")
					.Append(" | SMOKES (").Append(this.smokesCapturePercentage.ToString("0.00")).Append(")");
				break;

			case PointOwner.SMOKES:
				sb.Append("SMOKES")
					.Append(" | MFA (").Append(this.mfaCapturePercentage.ToString("0.00")).Append(")");
				break;
		}
		return sb.ToString();
	}
}
