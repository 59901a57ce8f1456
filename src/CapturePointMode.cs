/*
 * Client side of the capture-point game modes. On Start, only when the running mode equals this
 * subclass's gameMode, it collects the CaptureZone components under a "CaptureZones" child and
 * keys them by locationId. Zones report the local player entering and leaving through
 * StartZoneCapture and StopZoneCapture, which raise network events. Server game-mode updates
 * refresh each known zone. A CompletePointCapture action changes a zone's owner and plays a
 * capture sound.
 */
using Electrotank.Electroserver5.Api;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CapturePointMode : BaseGameMode {
	public Texture MFAFloor;
	public Texture MFAWall;

	public Texture SMKFloor;
	public Texture SMKWall;

	public Texture NeutralFloor;
	public Texture NeutralWall;

	public Dictionary<string, CaptureZone> availableZones;

	protected override void Start() {
		base.Start();

		// Zones are registered only for the mode that is actually running.
		if (GameController.gameModeType != gameMode)
			return;

		InitializeMapZones();
	}

	void InitializeMapZones() {
		var zonesToAdd = transform.Find("CaptureZones");
		if (zonesToAdd == null)
			return;
		availableZones = new Dictionary<string, CaptureZone>();

		Transform zone;
		CaptureZone captureZone;
		List<CaptureZone> zones = new List<CaptureZone>();
		for (int i = 0; i < zonesToAdd.childCount; i++) {
			zone = zonesToAdd.GetChild(i);
			captureZone = zone.GetComponent<CaptureZone>();
			if (captureZone == null) continue;
			// Each zone gets a back-reference so it can raise capture events and read the owner
			// textures held here.
			captureZone.capturePointMode = this;

			if (zones.Contains(captureZone) == false)
				zones.Add(captureZone);
		}

		// Zones are sorted by locationId before they are inserted. OrderBy is stable, so when two
		// zones share an id, the one that comes first in child order is kept and the later one is
		// skipped.
		zones = zones.OrderBy(x => x.locationId).ToList();

		for (var i = 0; i < zones.Count; i++) {
			if (availableZones.ContainsKey(zones[i].locationId) == false) {
				availableZones.Add(zones[i].locationId, zones[i]);
			}
		}
	}

	public virtual void StartZoneCapture(string p_zoneName) {
		NetworkManager.networkManager.gameController.RaiseNetworkEvent(new OnEnterCapture(p_zoneName));
	}

	public virtual void StopZoneCapture(string p_zoneName) {
		NetworkManager.networkManager.gameController.RaiseNetworkEvent(new OnExitCapture(p_zoneName));
	}

	protected void PointCapture(CapturePointEvent evt) {
		if (availableZones.ContainsKey(evt.PointName)) {
			var zone = availableZones[evt.PointName];
			zone.UpdateOwner(evt.Owner);
			// The team passed to the sound encodes ally versus enemy, not the team that captured.
			// It is MFA when the capturing team is the local player's team and SMOKE otherwise. A
			// neutral owner plays no sound.
			if (zone.owner == PointOwner.MFA) {
				if (GameController.localGameClient.team == Team.MFA)
					SoundSystem.Instance.PointCaptured(Team.MFA);
				else
					SoundSystem.Instance.PointCaptured(Team.SMOKE);
			} else if (zone.owner == PointOwner.SMOKES) {
				if (GameController.localGameClient.team == Team.SMOKE)
					SoundSystem.Instance.PointCaptured(Team.MFA);
				else
					SoundSystem.Instance.PointCaptured(Team.SMOKE);
				
			}
		}
	}

	protected override void GameModeUpdate(GameModeUpdateEvent p_evt) {
		base.GameModeUpdate(p_evt);

		if (p_evt.gameModeInfo.points != null) {
			foreach (var pointInfo in p_evt.gameModeInfo.points) {
				if (pointInfo == null)
					continue;

				if (string.IsNullOrEmpty(pointInfo.pointName))
					continue;

				// Point updates whose name matches no registered zone are ignored.
				if (availableZones.ContainsKey(pointInfo.pointName) == false)
					continue;

				availableZones[pointInfo.pointName].UpdateZone(pointInfo);
			}
		}
	}

	protected override void GameModeActionReceived(GameModeEvent p_evt) {
		base.GameModeActionReceived(p_evt);

		var action = p_evt.action;

		switch (action) {
			case GameModeAction.CompletePointCapture:
				PointCapture(new CapturePointEvent(p_evt.parameters));
				break;
		}
	}
}
