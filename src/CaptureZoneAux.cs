/*
 * Relays trigger stays from a zone's colliders to its CaptureZone, but only for colliders named
 * "pointCapturer" that are not zone colliders themselves.
 */
using UnityEngine;

public class CaptureZoneAux : MonoBehaviour {
	public CaptureZone captureZone;

	void OnTriggerStay(Collider p_collider) {

		var aux = p_collider.GetComponent<CaptureZoneAux>();

		if (aux != null)
			return;

		if (p_collider.name.Equals("pointCapturer") == false)
			return;

		captureZone.OnTriggerStay(p_collider);
	}
}
